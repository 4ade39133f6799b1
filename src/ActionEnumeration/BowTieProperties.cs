namespace ActionEnumeration
{
    /// <summary>
    /// Names of entity properties, as the case file describes them and back-links name them.
    /// </summary>
    internal static class BowTieProperties
    {
        /// <summary>
        /// Full names are needed: this file has no using for the data namespace, and inside this
        /// class Hazard means the nested class.
        /// </summary>
        internal static class Control
        {
            /// <summary>
            /// nameof yields the bare member name, "Type" here; renaming the property changes the
            /// string these names are matched by.
            /// </summary>
            public static readonly string type = nameof(Tordaza.BowTieXP.Data.BowTieControl.Type);
            public static readonly string name = nameof(Tordaza.BowTieXP.Data.BowTieControl.Name);
            public static readonly string family = nameof(Tordaza.BowTieXP.Data.BowTieControl.Family);
            public static readonly string effectiveness = nameof(Tordaza.BowTieXP.Data.BowTieControl.Effectiveness);
            public static readonly string criticality = nameof(Tordaza.BowTieXP.Data.BowTieControl.Criticality);
            public static readonly string code = nameof(Tordaza.BowTieXP.Data.BowTieControl.Code);
            public static readonly string category = nameof(Tordaza.BowTieXP.Data.BowTieControl.Category);
            public static readonly string brfcode = nameof(Tordaza.BowTieXP.Data.BowTieControl.BrfCode);
        }

        internal static class Hazard
        {
            public static readonly string globalHazard = nameof(Tordaza.BowTieXP.Data.Hazard.GlobalHazard);
        }
    }
}
