namespace ActionEnumeration
{
    using System;
    using System.Xml;
    using Tordaza.BowTieXP.Data;

    /// <summary>
    /// Supplies the hazards linked to an activity and its child activities as diagram content.
    /// </summary>
    internal sealed class ActivityWithChildrenHazardsSource : BowTieDiagramBase, IXmlExportable
    {
        /// <summary>
        /// Constructor
        /// </summary>
        public ActivityWithChildrenHazardsSource(Activity activity)
        {
            RootEntity = activity;
            KindValue = DiagramKind.ControlsOnly;
            DiagramTitle = activity.OwningBowTieCaseFile.ToTerm(DiagramStrings.GoDiagramRelationshipModelView_HazardsIncludingChildActivities);
            DiagramDescription = activity.OwningBowTieCaseFile.ToTerm(DiagramStrings.ActivityWithChildrenHazardsModel_Description);
        }

        /// <summary>
        /// Gets the hazards linked to the target activity and its child activities.
        /// </summary>
        public override EntityList<Entity> GetChildEntities()
        {
            EntityList<Entity> hazards = new EntityList<Entity>();
            Activity activity = (Activity)Root;

            // Result order is first-found: this activity's direct links, then its property links,
            // then each child subtree depth-first.
            CollectHazards(activity, hazards);

            return hazards;
        }

        private void CollectHazards(Activity activity, EntityList<Entity> el)
        {
            // Only back-links whose parent is a BowTieControl count.
            foreach (BackLink c in activity.BackLinks)
            {
                // Clipboard back-links are ignored.
                if (c.IsOnClipboard) continue;

                if (c.Parent is BowTieControl)
                {
                    GraphableEntity hazard = (GraphableEntity)((BowTieControl)c.Parent).ConsequenceOrThreat;
                    if (hazard == null) continue;

                    // The hazard is the parent of the control's consequence or threat; the cast
                    // throws if that parent is not a GraphableEntity.
                    hazard = (GraphableEntity)hazard.Parent;
                    if (!el.Contains(hazard))
                        el.Add(hazard);
                }
            }

            // Controls that refer to the activity through one of their properties count the same
            // way.
            foreach (PropertyBackLink l in activity.PropertyBackLinks)
            {
                if (l.IsOnClipboard) continue;

                if (l.PropertyOwner.Parent is BowTieControl)
                {
                    GraphableEntity hazard = (GraphableEntity)((BowTieControl)l.PropertyOwner.Parent).ConsequenceOrThreat;
                    if (hazard == null) continue;

                    hazard = (GraphableEntity)hazard.Parent;

                    // Several controls and child activities can lead to one hazard; it is listed
                    // once.
                    if (!el.Contains(hazard))
                        el.Add(hazard);
                }
            }

            foreach (Activity child in activity.Activities)
            {
                // The same list goes down the recursion, so duplicates are dropped across the
                // whole subtree.
                CollectHazards(child, el);
            }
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
