namespace Tordaza.BowTieXP.Data
{
    public partial class Attachment
    {
        /// <summary>
        /// Names of the parameters a report entry keeps about the diagrams it was made of: the
        /// incident manager's names, which it reads them under.
        /// </summary>
        public static class pfd
        {
            /// <summary>Set when the report's tree cut-ups are to be restored on its next run.</summary>
            public const string RestoreCutups = ActionEnumeration.DiagramSelectionPanel.RestoreCutUps;

            /// <summary>The timelines the report covers, their guids joined by TimeLineDiagramGuidsSep.</summary>
            public const string TimeLineDiagramGuids = ActionEnumeration.DiagramSelectionPanel.TimelineGuids;

            public const string TimeLineDiagramGuidsSep = ";";
        }
    }
}
