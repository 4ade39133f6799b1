namespace Tordaza.BowTieXP.Data
{
    public partial class Attachment
    {
        /// <summary>
        /// Names of the parameters a report attachment keeps about the diagrams it was made of.
        /// </summary>
        public static class pfd
        {
            /// <summary>Set when the report's tree cut-ups are to be restored on its next run.</summary>
            public const string RestoreCutups = "RestoreCutups";

            /// <summary>The timelines the report covers, their guids joined by TimeLineDiagramGuidsSep.</summary>
            public const string TimeLineDiagramGuids = "TimeLineDiagramGuids";

            public const string TimeLineDiagramGuidsSep = ";";
        }
    }
}
