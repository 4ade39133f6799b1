namespace ActionEnumeration
{
    /// <summary>
    /// Fixed names the spreadsheet reports write into their tables.
    /// </summary>
    internal static class CSReportNames
    {
        internal static class TableDefs
        {
            internal static class ControlRegister
            {
                /// <summary>
                /// Goes between the values of a list written into one cell (activities, document
                /// links, actions, controls).
                /// </summary>
                internal const string DelimitedValueSeparator = "; ";
            }
        }
    }

    /// <summary>
    /// The generic terms the reports pass through BowTieCaseFile.ToTerm, which puts the case
    /// file's own names in their place. The key names give the texts.
    /// </summary>
    internal static class PropertyTags
    {
        internal static string ResCtrl { get { return "Control"; } }
        internal static string ResBarrier { get { return "Barrier"; } }
        internal static string Group { get { return "Group"; } }
        internal static string Hazard { get { return "Hazard"; } }
    }
}

namespace ActionEnumeration
{
    /// <summary>
    /// The captions the sectioned hazard report puts before its records. The key names give the
    /// texts.
    /// </summary>
    internal static class RecordCaptions
    {
        internal static string RecordCaption_Hazard { get { return "Hazard "; } }
        internal static string RecordCaption_Colon { get { return ": "; } }
    }
}

namespace ActionEnumeration
{
    /// <summary>
    /// The chooser category names of the reports on the activity structure. The key names give
    /// the texts.
    /// </summary>
    internal static class Images
    {
        internal static string ActivityStructureBranch { get { return "Activity structure branch"; } }
    }
}
