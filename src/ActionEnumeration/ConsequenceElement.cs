/*
 * Draws a consequence node in the diagram and summarises the incidents and events linked to it.
 * CreateAdornments builds a button, plus an expand indicator when risk assessments are enabled.
 * LayoutAdornments and UpdateAdornmentVisibility then place and show them. Clicking the button
 * adds or opens a control and selects it. GetExtraInfoCount fills the linked-item fields from the
 * current TraversalState and reserves extra-info rows. ApplyCauseText later writes text into those
 * rows from the same fields, so it depends on the count step having run first.
 */
using System;
using System.Collections.Generic;

using Northwoods.Go;

using System.Drawing;
using System.Drawing.Drawing2D;

using Tordaza.BowTieXP.Data;
using Tordaza.BowTieXP.Data.Incidents;

namespace ActionEnumeration
{
    /// <summary>
    /// Represents a consequence on the diagram.
    /// </summary>
    sealed class ConsequenceElement : RiskAssessmentNodeBase
    {

        // Has Incidents Button
        protected ActionHandle bowTieButton;
        //----

        protected EditGroupIndicator expandControl;
        //----


        // Incidents and bbmEvents affected by this control to allow us to summarise
        private List<Incident> linkedIncidents = new List<Incident>();
        /// <summary>
        /// Filled by DiagramItem.CountBbmAppearances during GetExtraInfoCount, together with
        /// linkedIncidents and appearancesCount; ApplyCauseText reads these results and does not
        /// recompute them.
        /// </summary>
        private List<IncidentDiagram> linkedDiagrams = new List<IncidentDiagram>();
        /// <summary>
        /// Holds one row per appearance key, with its count; each key adds one extra-info line.
        /// </summary>
        private OrderedDictionary<BbmEvent.Appearances, int> appearancesCount = new OrderedDictionary<BbmEvent.Appearances, int>();

        /// <summary>
        /// Receives the out count from CountBbmAppearances; zero suppresses both event-related
        /// lines.
        /// </summary>
        private int linkedBbmEvents = 0;
        //----


        public ConsequenceElement(string text) : base(text)
        {

        }

        public ConsequenceElement(GraphableEntity graphableEntity, IBowTieList owningBowTieList, ActionCollector bridge)
            : base(graphableEntity, owningBowTieList, bridge)
        {
        }


        //********************** ADD/REMOVE **********************//

        protected override void CreateAdornments()
        {
            // Base adornments are created first so this button and indicator are added after them
            // in the adornments list.
            base.CreateAdornments();

            bowTieButton = new ActionHandle(DiagramView, Entity, delegate() { this.AddControlClicked(); }, typeof(BowTieControl));

            adornments.Add(bowTieButton);

            if (FeatureFlags.Options.EnableRiskAssessments)
            {


                // Created only under this flag; every later use of expandControl checks the same
                // flag, because otherwise the field stays null.
                expandControl = new EditGroupIndicator(DiagramView, this);
                // Set to non-interactive, so it only shows state and takes no clicks itself.
                expandControl.IsInteractive = false;

                adornments.Add(expandControl);

            }
        }

        protected override void LayoutAdornments()
        {
            #region LayoutAdornments
            // With no entity the method returns before base layout, so no adornment is moved.
            if (Entity == null)
                return;
            else
                base.LayoutAdornments();

            // Centres the button 26 units left of and 26 below the node Location, by subtracting
            // half its size from that point.
            this.bowTieButton.Location = new PointF(this.Location.X - 26 - bowTieButton.Width / 2f, this.Location.Y + 26 - bowTieButton.Height / 2f);


            if (FeatureFlags.Options.EnableRiskAssessments)
            {
                // Anchors the indicator to the bottom-left of the text frame, 4 units in from the
                // left, with its bottom edge 1 unit above the frame's bottom.
                float x = TextFrame.Position.X + 4;
                float y = TextFrame.Position.Y + TextFrame.Height - 1 - expandControl.Height;
                expandControl.Location = new PointF(x, y);
                expandControl.RefreshVisibility();
            }



        }
            #endregion


        /// <summary>
        /// Handles the button click by adding a control, or navigating to one, for this
        /// consequence. The in-place editing setting is read twice: once when adding and once to
        /// decide whether editing starts.
        /// </summary>
        private void AddControlClicked()
        {
            // Nav to or create

            GraphableEntity linkedEntity = (GraphableEntity)(EntityEditor2.Instance.AddBowTieControl((Consequence)Entity, Tordaza.BowTieXP.Config.Inst.UseInPlaceEditing));

            // Only a non-null result has its parents expanded; selection and editing below still
            // receive the value as it is.
            if (linkedEntity != null)
                linkedEntity.ExpandParents();


            BowTieDiagramView.Instance.SelectEntity(linkedEntity);

            if (Tordaza.BowTieXP.Config.Inst.UseInPlaceEditing)
                BowTieDiagramView.Instance.BeginInPlaceEditing(linkedEntity, true);

        }

        protected override void UpdateAdornmentVisibility()
        {
            if (Entity == null)
                return;

            // Shows the button only while IsNearProbePoint reports it near, so it appears on
            // approach rather than all the time.
            bowTieButton.Visible = this.IsNearProbePoint(bowTieButton);

            //SHOW/HIDE RISK ASSESSMENTS
            if (FeatureFlags.Options.EnableRiskAssessments) expandControl.RefreshVisibility();


            base.UpdateAdornmentVisibility();
        }

        /// <summary>
        /// Red fill with a white pattern colour.
        /// </summary>
        protected override ColorsAndPattern DefaultColors { get { return new ColorsAndPattern(Color.Red, (HatchStyle)(-1), Color.White); } }


        //********************** EXPOSED PROPERTIES **********************//

        // OTHER OBJECTS THAT FLOAT ON TOP
        protected override bool ShowInitialAssessments
        {
            get
            {
                if (Entity == null || Entity.OwningBowTieCaseFile == null)
                    return false;

                DiagramDisplayOptions options = Entity.OwningBowTieCaseFile.DisplayOptions;

                // Masks the display-mode flags, so Initial and Residual can both be on at once;
                // the residual property below tests the other bit.
                return (options.RiskAssessmentsOnConsequencesDisplayMode & DiagramDisplayOptions.RiskAssessmentsDisplayModeEnum.Initial) == DiagramDisplayOptions.RiskAssessmentsDisplayModeEnum.Initial;
            }
        }

        // OTHER OBJECTS THAT FLOAT ON TOP
        protected override bool ShowResidualAssessments
        {
            get
            {
                if (Entity == null || Entity.OwningBowTieCaseFile == null)
                    return false;

                DiagramDisplayOptions options = Entity.OwningBowTieCaseFile.DisplayOptions;

                return (options.RiskAssessmentsOnConsequencesDisplayMode & DiagramDisplayOptions.RiskAssessmentsDisplayModeEnum.Residual) == DiagramDisplayOptions.RiskAssessmentsDisplayModeEnum.Residual;
            }
        }


        // OTHER OBJECTS THAT FLOAT ON TOP
        protected override bool AlwaysShowLabels
        {
            get
            {
                if (Entity == null || Entity.OwningBowTieCaseFile == null)
                    return false;

                DiagramDisplayOptions options = Entity.OwningBowTieCaseFile.DisplayOptions;
                // When set, assessment labels show even if empty; with no entity or case file,
                // false is returned.
                return options.ShowEmptyRiskAssessmentsOnCons;
            }
        }


        private bool showLinkedIncidentDetails
        {
            get
            {
                // Each of these three toggles is false when the diagram filter has no
                // TraversalState.
                return DiagramFilter.Has<TraversalState>() && DiagramFilter.Get<TraversalState>().ShowIncidentDetails;
            }
        }

        private bool showLinkedBbmDetails
        {
            get
            {
                return DiagramFilter.Has<TraversalState>() && DiagramFilter.Get<TraversalState>().ShowActions;
            }
        }

        private bool showAppearancesAndCountsOfLinkedBbmInDetails
        {
            get
            {
                return DiagramFilter.Has<TraversalState>() && DiagramFilter.Get<TraversalState>().ShowLatentFailures;
            }
        }


        protected override bool ShowsExtraInfo
        {
            get
            {


                // Reports extra info when either the base class or any of the three traversal
                // toggles asks for it, even if no linked items exist.
                bool hadExtraInfo = base.ShowsExtraInfo || showLinkedIncidentDetails || showLinkedBbmDetails || showAppearancesAndCountsOfLinkedBbmInDetails;

                return hadExtraInfo;
            }
        }

        /// <summary>
        /// Adds one row for incidents, one for events and one per appearance key to the base count.
        /// For example, a base of 1 with 2 incidents, 3 events and 2 appearance keys gives 1+1+1+2
        /// = 5. The method returns the base count early when there is no entity, view or
        /// TraversalState.
        /// </summary>
        protected override int GetExtraInfoCount()
        {
            int count = base.GetExtraInfoCount();

            if (Entity == null)
                return count;

            if (this.DiagramView == null)
                return count;

            TraversalState traversalState = DiagramFilter.Get<TraversalState>();
            if (traversalState == null)
                return count;


            // Refreshes the linked lists and counts as a side effect; ApplyCauseText relies on
            // these values.
            DiagramItem.CountBbmAppearances(traversalState, Entity, linkedIncidents, linkedDiagrams, appearancesCount, out linkedBbmEvents);

            if (showLinkedIncidentDetails && linkedIncidents.Count > 0)
                count += 1;
            if (showLinkedBbmDetails && linkedBbmEvents > 0)
                count += 1;
            if (showAppearancesAndCountsOfLinkedBbmInDetails && linkedBbmEvents > 0)
                count += appearancesCount.Keys.Count;


            return count;
        }

        /// <summary>
        /// Fills the rows reserved by GetExtraInfoCount backwards from the end of ExtraInfoItems.
        /// With five items, appearance keys take slots 4 and 3, events take slot 2 and incidents
        /// take slot 1; lower slots are not touched here.
        /// </summary>
        protected override void ApplyCauseText()
        {
            base.ApplyCauseText();

            int index = ExtraInfoItems.Count;


            if (showAppearancesAndCountsOfLinkedBbmInDetails && appearancesCount.Keys.Count > 0)
            {
                foreach (BbmEvent.Appearances appearance in appearancesCount.Keys)
                {
                    // Each row combines the appearance description with its stored count through a
                    // resource format string.
                    string text = String.Format(StringTable.GetResourceString(13852), BbmEvent.GetAppearanceDescription(this.Entity.OwningBowTieCaseFile, appearance), appearancesCount[appearance]);

                    ExtraInfoItems[--index].Attach(Entity, text, WashOutColors, Emphasized, 1);
                }
            }


            if (showLinkedBbmDetails && linkedBbmEvents > 0)
            {
                // The count picks the singular resource when it equals 1 and the plural resource
                // otherwise, and the case file's ToTerm passes the result through before the
                // prefix is added.
                string usedOnText = DiagramStrings.BowTieGoControl_UsedOn + Entity.OwningBowTieCaseFile.ToTerm(String.Format(StringTable.GetResourceString(290142), linkedBbmEvents, (linkedBbmEvents == 1 ? StringTable.GetResourceString(290184) : StringTable.GetResourceString(290181))));

                ExtraInfoItems[--index].Attach(Entity, usedOnText, WashOutColors, Emphasized, 1);

            }

            int linkedIncidentCount = linkedIncidents.Count;
            if (showLinkedIncidentDetails && linkedIncidentCount > 0)
            {

                string usedOnText = DiagramStrings.BowTieGoControl_UsedOn + Entity.OwningBowTieCaseFile.ToTerm(String.Format(StringTable.GetResourceString(290187), linkedIncidentCount, (linkedIncidentCount == 1 ? StringTable.GetResourceString(290184) : StringTable.GetResourceString(290181))));

                ExtraInfoItems[--index].Attach(Entity, usedOnText, WashOutColors, Emphasized, 1);

            }
        }
    }
}
