/*
 * Defines report diagrams over a risk case file, one sealed class per report, each derived from
 * BowTieDiagramBase. Each constructor stores its root entity, a diagram kind and a title and
 * description localized through the owning case file's ToTerm. Two case-file reports hand drawing
 * to DiagramHost.ReportMethods. The others override GetChildEntities to gather the entities drawn
 * under the root, either by walking threats, consequences, controls and escalation factors, or by
 * scanning a job title's property back links. The XML export of every IXmlExportable report here
 * is simply the SVG document from CreateSvgDocument.
 */
namespace ActionEnumeration
{
    /// <summary>
    /// Whole-case-file diagram of operations and hazards; it selects no child entities and relies
    /// entirely on BuildDiagram.
    /// </summary>
    internal sealed class CaseFileOperationsAndHazardsFullReport : BowTieDiagramBase
    {
        public CaseFileOperationsAndHazardsFullReport(Tordaza.BowTieXP.Data.CaseFileContainer caseFileContainer)
        {
            RootEntity = caseFileContainer;
            KindValue = BowTieDiagramBase.DiagramKind.ActivitiesAndHazards;
            // The title is read through caseFileContainer and the description through RootEntity;
            // both reach the same case file because RootEntity was just set to caseFileContainer.
            DiagramTitle = caseFileContainer.OwningBowTieCaseFile.ToTerm(DiagramStrings.CaseFileOperationsAndHazardsFullModel_Name);
            DiagramDescription = RootEntity.OwningBowTieCaseFile.ToTerm(DiagramStrings.CaseFileOperationsAndHazardsFullModel_Description);
        }

        /// <summary>
        /// Delegates all layout to the host's full operations-and-hazards builder instead of using
        /// a GetChildEntities list.
        /// </summary>
        public override void BuildDiagram()
        {
            DiagramHost.ReportMethods.BuildOperationsAndHazardsFullDiagram();
        }
    }

    /// <summary>
    /// Same setup as the full report, but with the reduced title, description and builder.
    /// </summary>
    internal sealed class CaseFileOperationsAndHazardsReducedReport : BowTieDiagramBase
    {
        public CaseFileOperationsAndHazardsReducedReport(Tordaza.BowTieXP.Data.CaseFileContainer caseFileContainer)
        {
            RootEntity = caseFileContainer;
            KindValue = BowTieDiagramBase.DiagramKind.ActivitiesAndHazards;
            DiagramTitle = caseFileContainer.OwningBowTieCaseFile.ToTerm(DiagramStrings.CaseFileOperationsAndHazardsReducedModel_Name);
            DiagramDescription = RootEntity.OwningBowTieCaseFile.ToTerm(DiagramStrings.CaseFileOperationsAndHazardsReducedModel_Description);
        }

        public override void BuildDiagram()
        {
            DiagramHost.ReportMethods.BuildOperationsAndHazardsReducedDiagram();
        }
    }

    /// <summary>
    /// Lists the operations linked directly to a single consequence.
    /// </summary>
    internal sealed class ConsequenceOperationsReport : BowTieDiagramBase, IXmlExportable
    {
        public ConsequenceOperationsReport(Tordaza.BowTieXP.Data.Consequence consequence)
        {
            RootEntity = consequence;
            KindValue = BowTieDiagramBase.DiagramKind.ThreatsAndConsequences;
            DiagramTitle = consequence.OwningBowTieCaseFile.ToTerm(StringTable.GetResourceString(277652));
            DiagramDescription = RootEntity.OwningBowTieCaseFile.ToTerm(DiagramStrings.ConsequenceOperationsModel_Description);
        }

        public override Tordaza.BowTieXP.Data.EntityList<Tordaza.BowTieXP.Data.Entity> GetChildEntities()
        {
            Tordaza.BowTieXP.Data.EntityList<Tordaza.BowTieXP.Data.Entity> entities = new Tordaza.BowTieXP.Data.EntityList<Tordaza.BowTieXP.Data.Entity>();
            // Root is expected to be the consequence given to the constructor; any other type
            // makes this cast throw InvalidCastException.
            Tordaza.BowTieXP.Data.Consequence consequence = (Tordaza.BowTieXP.Data.Consequence)Root;
            // Operations are added in the consequence's own order, and a consequence with none
            // yields an empty list.
            foreach (Tordaza.BowTieXP.Data.Operation operation in consequence.Operations) entities.Add(operation);
            return entities;
        }

        /// <summary>
        /// XML export returns the rendered SVG, so it needs whatever state CreateSvgDocument
        /// depends on.
        /// </summary>
        public System.Xml.XmlDocument ToXml()
        {
            return CreateSvgDocument();
        }
    }

    /// <summary>
    /// Gathers every activity attached to any control on either side of a hazard, including
    /// controls nested under escalation factors.
    /// </summary>
    internal sealed class HazardActivitiesReport : BowTieDiagramBase, IXmlExportable
    {
        public HazardActivitiesReport(Tordaza.BowTieXP.Data.Hazard hazard)
        {
            RootEntity = hazard;
            KindValue = BowTieDiagramBase.DiagramKind.ActivitiesAndHazards;
            DiagramTitle = hazard.OwningBowTieCaseFile.ToTerm(StringTable.GetResourceString(184316));
            DiagramDescription = RootEntity.OwningBowTieCaseFile.ToTerm(DiagramStrings.HazardActivitiesModel_Description);
        }

        public override Tordaza.BowTieXP.Data.EntityList<Tordaza.BowTieXP.Data.Entity> GetChildEntities()
        {
            // A fresh list is built on each call, so the result reflects the hazard as it is now
            // and callers may change it freely.
            Tordaza.BowTieXP.Data.EntityList<Tordaza.BowTieXP.Data.Entity> entities = new Tordaza.BowTieXP.Data.EntityList<Tordaza.BowTieXP.Data.Entity>();
            Tordaza.BowTieXP.Data.Hazard hazard = (Tordaza.BowTieXP.Data.Hazard)Root;
            // Threat-side controls are visited before consequence-side ones, which fixes the order
            // of the returned activities.
            foreach (Tordaza.BowTieXP.Data.Threat threat in hazard.Threats)
            {
                foreach (object child in threat.Children)
                {
                    // Every child of a threat is assumed to be a control; a child of another type
                    // throws InvalidCastException here.
                    Tordaza.BowTieXP.Data.BowTieControl control = (Tordaza.BowTieXP.Data.BowTieControl)child;
                    AddActivities(control, entities);
                }
            }

            foreach (Tordaza.BowTieXP.Data.Consequence consequence in hazard.Consequences)
            {
                foreach (object child in consequence.Children)
                {
                    Tordaza.BowTieXP.Data.BowTieControl control = (Tordaza.BowTieXP.Data.BowTieControl)child;
                    AddActivities(control, entities);
                }
            }

            return entities;
        }

        public System.Xml.XmlDocument ToXml()
        {
            return CreateSvgDocument();
        }

        /// <summary>
        /// Depth-first recursion: a control's own activities come first, then, for each escalation
        /// factor under it, the activities of that factor's controls and their descendants.
        /// Example: control C1 with activity A1 and escalation factor E1 holding control C2 with
        /// activity A2 gives A1 then A2.
        /// </summary>
        private void AddActivities(Tordaza.BowTieXP.Data.BowTieControl control, Tordaza.BowTieXP.Data.EntityList<Tordaza.BowTieXP.Data.Entity> entities)
        {
            // No duplicate check is made here, so an activity reached through two controls may be
            // added twice.
            foreach (Tordaza.BowTieXP.Data.Activity activity in control.Activities) entities.Add(activity);
            foreach (object child in control.Children)
            {
                // Children of a control are assumed to be escalation factors, and their children
                // controls; the recursion stops at controls without escalation factors.
                Tordaza.BowTieXP.Data.EscalationFactor escalationFactor = (Tordaza.BowTieXP.Data.EscalationFactor)child;
                foreach (object subChild in escalationFactor.Children)
                {
                    Tordaza.BowTieXP.Data.BowTieControl subControl = (Tordaza.BowTieXP.Data.BowTieControl)subChild;
                    AddActivities(subControl, entities);
                }
            }
        }
    }

    /// <summary>
    /// Same traversal as the activities report, but it collects the BRF code set on each control.
    /// </summary>
    internal sealed class HazardBrfCodesReport : BowTieDiagramBase, IXmlExportable
    {
        public HazardBrfCodesReport(Tordaza.BowTieXP.Data.Hazard hazard)
        {
            RootEntity = hazard;
            KindValue = BowTieDiagramBase.DiagramKind.HazardsOnly;
            DiagramTitle = hazard.OwningBowTieCaseFile.ToTerm(StringTable.GetResourceString(277679));
            DiagramDescription = RootEntity.OwningBowTieCaseFile.ToTerm(DiagramStrings.HazardBrfCodesModel_Description);
        }

        public override Tordaza.BowTieXP.Data.EntityList<Tordaza.BowTieXP.Data.Entity> GetChildEntities()
        {
            Tordaza.BowTieXP.Data.EntityList<Tordaza.BowTieXP.Data.Entity> entities = new Tordaza.BowTieXP.Data.EntityList<Tordaza.BowTieXP.Data.Entity>();
            Tordaza.BowTieXP.Data.Hazard hazard = (Tordaza.BowTieXP.Data.Hazard)Root;
            foreach (Tordaza.BowTieXP.Data.Threat threat in hazard.Threats)
            {
                foreach (object child in threat.Children)
                {
                    Tordaza.BowTieXP.Data.BowTieControl control = (Tordaza.BowTieXP.Data.BowTieControl)child;
                    AddBrfCodes(control, entities);
                }
            }

            foreach (Tordaza.BowTieXP.Data.Consequence consequence in hazard.Consequences)
            {
                foreach (object child in consequence.Children)
                {
                    Tordaza.BowTieXP.Data.BowTieControl control = (Tordaza.BowTieXP.Data.BowTieControl)child;
                    AddBrfCodes(control, entities);
                }
            }

            return entities;
        }

        public System.Xml.XmlDocument ToXml()
        {
            return CreateSvgDocument();
        }

        private void AddBrfCodes(Tordaza.BowTieXP.Data.BowTieControl control, Tordaza.BowTieXP.Data.EntityList<Tordaza.BowTieXP.Data.Entity> entities)
        {
            // Controls whose BrfCode is a null value are skipped, and their escalation-factor
            // controls are still visited.
            if (!control.BrfCode.IsNullValue) entities.Add(control.BrfCode);
            foreach (object child in control.Children)
            {
                Tordaza.BowTieXP.Data.EscalationFactor escalationFactor = (Tordaza.BowTieXP.Data.EscalationFactor)child;
                foreach (object subChild in escalationFactor.Children)
                {
                    Tordaza.BowTieXP.Data.BowTieControl subControl = (Tordaza.BowTieXP.Data.BowTieControl)subChild;
                    AddBrfCodes(subControl, entities);
                }
            }
        }
    }

    /// <summary>
    /// Collects accountable job titles: the hazard's own first, then those of every control on both
    /// sides, including nested ones.
    /// </summary>
    internal sealed class HazardJobTitlesReport : BowTieDiagramBase, IXmlExportable
    {
        public HazardJobTitlesReport(Tordaza.BowTieXP.Data.Hazard hazard)
        {
            RootEntity = hazard;
            KindValue = BowTieDiagramBase.DiagramKind.HazardsOnly;
            DiagramTitle = hazard.OwningBowTieCaseFile.ToTerm(DiagramStrings.HazardJobTitlesModel_Name);
            DiagramDescription = hazard.OwningBowTieCaseFile.ToTerm(DiagramStrings.HazardJobTitlesModel_Description);
        }

        public override Tordaza.BowTieXP.Data.EntityList<Tordaza.BowTieXP.Data.Entity> GetChildEntities()
        {
            Tordaza.BowTieXP.Data.EntityList<Tordaza.BowTieXP.Data.Entity> entities = new Tordaza.BowTieXP.Data.EntityList<Tordaza.BowTieXP.Data.Entity>();
            Tordaza.BowTieXP.Data.Hazard hazard = (Tordaza.BowTieXP.Data.Hazard)Root;
            // A null-value Accountable on the hazard is skipped, so the list may start with a
            // control's job title.
            if (!hazard.Accountable.IsNullValue)
            {
                entities.Add(hazard.Accountable);
            }

            foreach (Tordaza.BowTieXP.Data.Threat threat in hazard.Threats)
            {
                foreach (object child in threat.Children)
                {
                    Tordaza.BowTieXP.Data.BowTieControl control = (Tordaza.BowTieXP.Data.BowTieControl)child;
                    AddAccountables(control, entities);
                }
            }

            foreach (Tordaza.BowTieXP.Data.Consequence consequence in hazard.Consequences)
            {
                foreach (object child in consequence.Children)
                {
                    Tordaza.BowTieXP.Data.BowTieControl control = (Tordaza.BowTieXP.Data.BowTieControl)child;
                    AddAccountables(control, entities);
                }
            }

            return entities;
        }

        public System.Xml.XmlDocument ToXml()
        {
            return CreateSvgDocument();
        }

        /// <summary>
        /// Recurses like AddActivities; a job title accountable for several controls is added once
        /// per control, since nothing filters repeats.
        /// </summary>
        private void AddAccountables(Tordaza.BowTieXP.Data.BowTieControl control, Tordaza.BowTieXP.Data.EntityList<Tordaza.BowTieXP.Data.Entity> entities)
        {
            if (!control.Accountable.IsNullValue) entities.Add(control.Accountable);
            foreach (object child in control.Children)
            {
                Tordaza.BowTieXP.Data.EscalationFactor escalationFactor = (Tordaza.BowTieXP.Data.EscalationFactor)child;
                foreach (object subChild in escalationFactor.Children)
                {
                    Tordaza.BowTieXP.Data.BowTieControl subControl = (Tordaza.BowTieXP.Data.BowTieControl)subChild;
                    AddAccountables(subControl, entities);
                }
            }
        }
    }

    /// <summary>
    /// Gathers operations linked at three levels of one hazard, without walking into controls.
    /// </summary>
    internal sealed class HazardOperationsReport : BowTieDiagramBase, IXmlExportable
    {
        public HazardOperationsReport(Tordaza.BowTieXP.Data.Hazard hazard)
        {
            RootEntity = hazard;
            KindValue = BowTieDiagramBase.DiagramKind.ThreatsAndConsequences;
            DiagramTitle = hazard.OwningBowTieCaseFile.ToTerm(StringTable.GetResourceString(277652));
            DiagramDescription = RootEntity.OwningBowTieCaseFile.ToTerm(DiagramStrings.HazardOperationsModel_Description);
        }

        public override Tordaza.BowTieXP.Data.EntityList<Tordaza.BowTieXP.Data.Entity> GetChildEntities()
        {
            Tordaza.BowTieXP.Data.EntityList<Tordaza.BowTieXP.Data.Entity> entities = new Tordaza.BowTieXP.Data.EntityList<Tordaza.BowTieXP.Data.Entity>();
            Tordaza.BowTieXP.Data.Hazard hazard = (Tordaza.BowTieXP.Data.Hazard)Root;
            // Order is the hazard's own operations, then those of each threat, then those of each
            // consequence; for example, one on the hazard and two on a threat give hazard, threat,
            // threat.
            foreach (Tordaza.BowTieXP.Data.Operation operation in hazard.Operations) entities.Add(operation);
            foreach (Tordaza.BowTieXP.Data.Threat threat in hazard.Threats)
            {
                foreach (Tordaza.BowTieXP.Data.Operation operation in threat.Operations) entities.Add(operation);
            }

            foreach (Tordaza.BowTieXP.Data.Consequence consequence in hazard.Consequences)
            {
                foreach (Tordaza.BowTieXP.Data.Operation operation in consequence.Operations) entities.Add(operation);
            }

            return entities;
        }

        public System.Xml.XmlDocument ToXml()
        {
            return CreateSvgDocument();
        }
    }

    /// <summary>
    /// Lists the activities for which a given job title is responsible, found through the job
    /// title's back links rather than by walking a hazard.
    /// </summary>
    internal sealed class JobTitleActivitiesReport : BowTieDiagramBase, IXmlExportable
    {
        public JobTitleActivitiesReport(Tordaza.BowTieXP.Data.JobTitle jobTitle)
        {
            RootEntity = jobTitle;
            KindValue = BowTieDiagramBase.DiagramKind.ActivitiesAndHazards;
            DiagramTitle = jobTitle.OwningBowTieCaseFile.ToTerm(StringTable.GetResourceString(184316));
            DiagramDescription = jobTitle.OwningBowTieCaseFile.ToTerm(DiagramStrings.JobTitleActivitiesModel_Description);
        }

        /// <summary>
        /// Overrides the license requirement with the bitwise OR of the BowTieXP and Advanced
        /// flags.
        /// </summary>
        public override Tordaza.BowTieXP.Data.BowTieCaseFile.LicenseEnum RequiredLicense
        {
            get
            {
                return Tordaza.BowTieXP.Data.BowTieCaseFile.LicenseEnum.BowTieXP | Tordaza.BowTieXP.Data.BowTieCaseFile.LicenseEnum.Advanced;
            }
        }

        public override Tordaza.BowTieXP.Data.EntityList<Tordaza.BowTieXP.Data.Entity> GetChildEntities()
        {
            Tordaza.BowTieXP.Data.EntityList<Tordaza.BowTieXP.Data.Entity> entities = new Tordaza.BowTieXP.Data.EntityList<Tordaza.BowTieXP.Data.Entity>();
            Tordaza.BowTieXP.Data.JobTitle jobTitle = (Tordaza.BowTieXP.Data.JobTitle)Root;
            // Each back link names an entity (PropertyOwner) that refers to this job title through
            // one of its properties.
            foreach (Tordaza.BowTieXP.Data.PropertyBackLink backLink in jobTitle.PropertyBackLinks)
            {
                // Links marked IsOnClipboard are skipped, so entities held on the clipboard never
                // appear in the report.
                if (backLink.IsOnClipboard) continue;
                // An activity may refer to the job title through another property; only those
                // whose Responsible is this exact job title count. Casting to object makes == a
                // reference comparison even if an overload exists.
                if (backLink.PropertyOwner is Tordaza.BowTieXP.Data.Activity && ((Tordaza.BowTieXP.Data.Activity)backLink.PropertyOwner).Responsible == (object)jobTitle) entities.Add(backLink.PropertyOwner);
            }

            return entities;
        }

        public System.Xml.XmlDocument ToXml()
        {
            return CreateSvgDocument();
        }
    }

    /// <summary>
    /// Combines controls, responsible activities, operations and accountable hazards linked to one
    /// job title into a single sorted list.
    /// </summary>
    internal sealed class JobTitleControlsActivitiesOperationsHazardsReport : BowTieDiagramBase, IXmlExportable
    {
        public JobTitleControlsActivitiesOperationsHazardsReport(Tordaza.BowTieXP.Data.JobTitle jobTitle)
        {
            RootEntity = jobTitle;
            KindValue = BowTieDiagramBase.DiagramKind.ActivitiesAndHazards;
            DiagramTitle = jobTitle.OwningBowTieCaseFile.ToTerm(DiagramStrings.JobTitleControlsActivitiesOperationsHazardsModel_Name);
            DiagramDescription = jobTitle.OwningBowTieCaseFile.ToTerm(DiagramStrings.JobTitleControlsActivitiesOperationsHazardsModel_Description);
        }

        public override Tordaza.BowTieXP.Data.BowTieCaseFile.LicenseEnum RequiredLicense
        {
            get
            {
                return Tordaza.BowTieXP.Data.BowTieCaseFile.LicenseEnum.BowTieXP | Tordaza.BowTieXP.Data.BowTieCaseFile.LicenseEnum.Advanced;
            }
        }

        public override Tordaza.BowTieXP.Data.EntityList<Tordaza.BowTieXP.Data.Entity> GetChildEntities()
        {
            Tordaza.BowTieXP.Data.EntityList<Tordaza.BowTieXP.Data.Entity> entities = new Tordaza.BowTieXP.Data.EntityList<Tordaza.BowTieXP.Data.Entity>();
            Tordaza.BowTieXP.Data.JobTitle jobTitle = (Tordaza.BowTieXP.Data.JobTitle)Root;
            foreach (Tordaza.BowTieXP.Data.PropertyBackLink backLink in jobTitle.PropertyBackLinks)
            {
                if (backLink.IsOnClipboard) continue;
                // Controls and operations are taken for any back link, whatever property holds the
                // job title; activities need Responsible and hazards need Accountable to be this
                // same instance, both compared by reference.
                if (backLink.PropertyOwner is Tordaza.BowTieXP.Data.BowTieControl || (backLink.PropertyOwner is Tordaza.BowTieXP.Data.Activity && ((Tordaza.BowTieXP.Data.Activity)backLink.PropertyOwner).Responsible == (object)jobTitle) || backLink.PropertyOwner is Tordaza.BowTieXP.Data.Operation || (backLink.PropertyOwner is Tordaza.BowTieXP.Data.Hazard && ((Tordaza.BowTieXP.Data.Hazard)backLink.PropertyOwner).Accountable == (object)jobTitle)) entities.Add(backLink.PropertyOwner);
            }

            // Unlike the other reports, the list is sorted with EntityComparer before being
            // returned, so back-link order does not decide the diagram order.
            BowTieDiagramBase.EntityComparer.SortEntities(entities);
            return entities;
        }

        public System.Xml.XmlDocument ToXml()
        {
            return CreateSvgDocument();
        }
    }

    /// <summary>
    /// Lists only the controls that refer to the job title, through any property.
    /// </summary>
    internal sealed class JobTitleControlsReport : BowTieDiagramBase, IXmlExportable
    {
        public JobTitleControlsReport(Tordaza.BowTieXP.Data.JobTitle jobTitle)
        {
            RootEntity = jobTitle;
            KindValue = BowTieDiagramBase.DiagramKind.HazardsOnly;
            DiagramTitle = jobTitle.OwningBowTieCaseFile.ToTerm(StringTable.GetResourceString(9843));
            DiagramDescription = jobTitle.OwningBowTieCaseFile.ToTerm(DiagramStrings.JobTitleControlsModel_Description);
        }

        public override Tordaza.BowTieXP.Data.BowTieCaseFile.LicenseEnum RequiredLicense
        {
            get
            {
                return Tordaza.BowTieXP.Data.BowTieCaseFile.LicenseEnum.BowTieXP | Tordaza.BowTieXP.Data.BowTieCaseFile.LicenseEnum.Advanced;
            }
        }

        public override Tordaza.BowTieXP.Data.EntityList<Tordaza.BowTieXP.Data.Entity> GetChildEntities()
        {
            Tordaza.BowTieXP.Data.EntityList<Tordaza.BowTieXP.Data.Entity> entities = new Tordaza.BowTieXP.Data.EntityList<Tordaza.BowTieXP.Data.Entity>();
            Tordaza.BowTieXP.Data.JobTitle jobTitle = (Tordaza.BowTieXP.Data.JobTitle)Root;
            foreach (Tordaza.BowTieXP.Data.PropertyBackLink backLink in jobTitle.PropertyBackLinks)
            {
                if (backLink.IsOnClipboard) continue;
                // Every non-clipboard back link owned by a control is added as is, without
                // checking which property points at the job title.
                if (backLink.PropertyOwner is Tordaza.BowTieXP.Data.BowTieControl) entities.Add(backLink.PropertyOwner);
            }

            return entities;
        }

        /// <summary>
        /// As in the other reports, the exported XML is the SVG built from this report's state.
        /// </summary>
        public System.Xml.XmlDocument ToXml()
        {
            return CreateSvgDocument();
        }
    }
}
