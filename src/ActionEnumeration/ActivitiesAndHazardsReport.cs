#region Using directives

using Tordaza.BowTieXP.Data;

#endregion

namespace ActionEnumeration
{
	/// <summary>
	/// Case file activities and hazards reduced model.
	/// </summary>
    internal sealed class ActivitiesAndHazardsReport : BowTieDiagramBase
    {
        /// <summary>
        /// The reduced model constructor.
        /// </summary>
        /// <param name="bowTieCaseFile">A value the BowTie case file can be assigned in order to initialise the field.</param>
        public ActivitiesAndHazardsReport(CaseFileContainer bowTieCaseFile)
        {
            RootEntity = bowTieCaseFile;
            KindValue = BowTieDiagramBase.DiagramKind.ActivitiesAndHazards;

            // A null case file throws here, before any title is set.
            DiagramTitle = bowTieCaseFile.OwningBowTieCaseFile.ToTerm
                  (DiagramStrings.CaseFileActivitiesAndHazardsReducedModel_Name);
            // This reads RootEntity rather than the parameter, so it depends on RootEntity being
            // assigned first.
            DiagramDescription = RootEntity.OwningBowTieCaseFile.ToTerm
                  (DiagramStrings.CaseFileActivitiesAndHazardsReducedModel_Description);
        }

        /// <summary>
        /// Builds the activities and hazards diagram.
        /// </summary>
        public override void BuildDiagram()
        {
			// Drawing is left to the shared report routine.
			DiagramHost.ReportMethods.ShowActivitiesAndHazards();
		}
    }
}
