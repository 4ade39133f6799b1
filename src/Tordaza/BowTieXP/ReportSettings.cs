namespace Tordaza.BowTieXP
{
    /// <summary>
    /// The report options of the options dialog: the paper size of new documents, whether
    /// diagrams go in as EMF, and the template incident reports are written on.
    /// </summary>
    public class ReportSettings
    {
        public PaperSizeValue PaperSize { get; set; } = PaperSizeValue.A4;
        public bool InsertDiagramsAsEmf { get; set; }
        public string CustomTemplatePath { get; set; } = "";
        public bool UseDefaultBuiltInTemplate { get; set; } = true;
    }
}
