namespace Melmeren
{
    /// <summary>
    /// The level of the building work a folder or name belongs to: the root folder holding the
    /// projects, a project, or a component of a project.
    /// </summary>
    public enum Bauaufsichtsebene : byte
    {
        Stammordner,
        Projekt,
        Bauteil,
        /// <summary>The component as opened in the component dialog.</summary>
        An,
    }
}
