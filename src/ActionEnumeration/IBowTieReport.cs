namespace ActionEnumeration
{
    /// <summary>
    /// A report whose layout can be chosen in the entity chooser: detailed, or the plain list.
    /// </summary>
    public interface IBowTieReport
    {
        bool DetailedLayout { get; set; }
    }

    /// <summary>
    /// A report that can leave out what the current diagram filter hides.
    /// </summary>
    public interface IReportExport
    {
        bool ApplyCurrentDiagramFilter { get; set; }
    }
}
