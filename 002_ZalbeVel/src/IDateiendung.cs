namespace Melmeren
{
    /// <summary>
    /// Names of the data file kinds; a form's data saved as <see cref="XML"/> go below the root
    /// element of that name (see GenericForm.Datenspeichern).
    /// </summary>
    public interface IDateiendung
    {
        public const string XML = "XML";
    }
}
