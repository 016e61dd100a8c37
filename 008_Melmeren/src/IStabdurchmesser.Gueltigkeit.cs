namespace Melmeren
{
    public partial interface IStabdurchmesser
    {
        /// <summary>Ein Durchmesser ist ungültig, wenn er nicht größer als 0 oder NaN ist.</summary>
        public static bool IsUngueltigOrNaN(float dmsr) => !(dmsr > 0);
    }
}
