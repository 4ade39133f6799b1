namespace ActionEnumeration
{
    using System;
    using System.Xml;
    using Tordaza.BowTieXP.Data;

    /// <summary>
    /// Supplies the hazards linked to an activity as diagram content.
    /// </summary>
    internal sealed class ActivityHazardsSource : BowTieDiagramBase, IXmlExportable
    {
        /// <summary>
        /// Constructor
        /// </summary>
        public ActivityHazardsSource(Activity activity)
        {
            RootEntity = activity;
            KindValue = DiagramKind.ControlsOnly;
            DiagramTitle = activity.OwningBowTieCaseFile.ToTerm("Activity");
            DiagramDescription = activity.OwningBowTieCaseFile.ToTerm(DiagramStrings.ActivityHazardsModel_Description);
        }

        /// <summary>
        /// Gets all of the Hazard objects from the target activity.
        /// </summary>
        /// <returns>The hazards linked to the activity.</returns>
        public override EntityList<Entity> GetChildEntities()
        {
            EntityList<Entity> hazards = new EntityList<Entity>();
            Activity activity = (Activity)Root;

            foreach (BackLink c in activity.BackLinks)
            {
                if (c.IsOnClipboard) continue;

                if (c.Parent is BowTieControl)
                {
                    GraphableEntity hazard = (GraphableEntity)((BowTieControl)c.Parent).ConsequenceOrThreat;
                    if (hazard == null) continue;

                    hazard = (GraphableEntity)hazard.Parent;

                    if (!hazards.Contains(hazard))
                        hazards.Add(hazard);
                }
            }

            foreach (PropertyBackLink l in activity.PropertyBackLinks)
            {
                if (l.IsOnClipboard) continue;

                if (l.PropertyOwner.Parent is BowTieControl)
                {
                    GraphableEntity hazard = (GraphableEntity)((BowTieControl)l.PropertyOwner.Parent).ConsequenceOrThreat;
                    if (hazard == null) continue;
                    
                    hazard = (GraphableEntity)hazard.Parent;

                    if (!hazards.Contains(hazard))
                        hazards.Add(hazard);
                }
            }

            return hazards;
        }

        /// <summary>
        /// Creates an XmlDocument for the diagram content.
        /// </summary>
        /// <returns>An XmlDocument representing the entity's children.</returns>
        public XmlDocument ToXml()
        {
            return CreateSvgDocument();
        }
    }
}
