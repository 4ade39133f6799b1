/*
 * Finds RcaEvent nodes that have no outgoing edges yet keep the Regular appearance, in diagrams of
 * either Rca methodology. GetEntities walks every incident and each of its diagrams, skips
 * diagrams of other methodology types, and tests every event in the rest. License ties the check
 * to the two matching license flags.
 */
using System;
using Tordaza.BowTieXP.Data.Incidents;
using Tordaza.BowTieXP.Data;

namespace ActionEnumeration
{
    public sealed class RcaRegularEndNodeCheck : EntityQualityCheck<RcaEvent>, IHasTreeViewFilterTopLevelCriteria
    {
        public override BowTieCaseFile.LicenseEnum License
        {
            // The two flags are combined with a bitwise OR, so the value carries both licenses at
            // once.
            get { return BowTieCaseFile.LicenseEnum.Rca | BowTieCaseFile.LicenseEnum.TopSetRca; }
        }

        public override string GetCheckDescription(BowTieCaseFile file)
        {
            return file.ToTerm(CheckMessages.CheckForRcaEndNodesWithRegularAppearance_Description);
        }

        public TreeViewFilterTopLevelCrit TvwFilterTopLevelCrit
        {
            get
            {
                TreeViewFilterTopLevelCrit filter = new TreeViewFilterTopLevelCrit();
                filter.Required = new Type[] { typeof(IncidentContainer) };
                return filter;
            }
        }

        public override EntityList<Entity> GetEntities(BowTieCaseFile file)
        {
            EntityList<Entity> qualifyingObjects = new EntityList<Entity>();

            foreach (Incident incident in file.Incidents.Incidents)
            {
                foreach (IncidentDiagram diagram in incident.IncidentDiagrams)
                {
                    if (diagram.MethodologyType != IncidentDiagram.MethodologyTypes.Rca
                        && diagram.MethodologyType != IncidentDiagram.MethodologyTypes.TopSetRca)
                        continue;

                    foreach (RcaEvent rcaEvent in diagram.RcaEvents)
                    {
                        // Both conditions must hold. An event with outgoing edges is not added,
                        // and neither is an end event with a non-Regular appearance.
                        if (0 == rcaEvent.OutgoingEdges.Length && RcaEvent.Appearances.Regular == rcaEvent.Appearance)
                        {
                            qualifyingObjects.Add(rcaEvent);
                        }
                    }
                }
            }

            return qualifyingObjects;
        }
    }
}
