/*
 * Keyboard navigation between diagram nodes, status-grid warnings about filters and display
 * options, header, footer and info-box texts, case-file event wiring, and info-box placement for
 * the bow-tie diagram view. Arrow navigation first follows links through the selected node's port
 * in that direction; up and down then fall back to a geometric probe one and then two node heights
 * away. The warning and status methods read the current filter registry and the case file's
 * display options and write rows through SetGridInfo. LayoutInfoBoxes clears the old header and
 * footer objects, picks a spot below the diagram that avoids other objects, and adds five labelled
 * rows.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using Tordaza.BowTieXP.Data;
using Northwoods.Go;
using System.Drawing;
using Tordaza.BowTieXP.Diagram;

namespace ActionEnumeration
{
    public sealed partial class BowTieDiagramView : BaseDiagramForm
    {
        /// <summary>
        /// Only an ActionShape can be removable. It is removable when Presenter.HitTest finds
        /// nothing for its entity's parent within that parent's ParentCollection, or finds
        /// something that IsExcludedObject accepts. Every other kind of object returns false.
        /// </summary>
        private bool IsRemovableNode(GoObject aGoObject)
        {
            if (aGoObject is ActionShape myActionShape)
            {
                var ent = myActionShape.Entity.Parent;
                var entParent = Presenter.HitTest(ent, ent.ParentCollection);
                return entParent == null || IsExcludedObject(entParent);
            }
            return false;
        }

        /// <summary>
        /// Left and right navigation only follow links. Unlike up and down, there is no geometric
        /// fallback, so nothing happens when the side port has no links.
        /// </summary>
        protected override void SelectUpstreamPort(object sender, EventArgs e)
        {
            SelectConnectedNode(NavigationDirection.Left);
        }
        protected override void SelectDownstreamPort(object sender, EventArgs e)
        {
            SelectConnectedNode(NavigationDirection.Right);
        }
        protected override void SelectNodeAbove(object sender, EventArgs e)
        {
            // When the top port leads nowhere, the selected bounds are shifted up by one node
            // height and the node under the shifted centre is selected. If nothing is there, the
            // probe moves up by a second height. Example: Y=100, height 40 probes centre Y=80,
            // then Y=40.
            if (SelectConnectedNode(NavigationDirection.Up) == false)
            {
                DiagramItem aSelectedItem = SelectedDiagramNode;
                if (aSelectedItem != null)
                {
                    RectangleF aBounds = aSelectedItem.Bounds;
                    aBounds.Y = aBounds.Y - aBounds.Size.Height;

                    if (SelectNodeAtCenter(aBounds) == false)
                    {
                        aBounds.Y = aBounds.Y - aBounds.Size.Height;

                        SelectNodeAtCenter(aBounds);
                    }
                }
            }
        }
        /// <summary>
        /// Mirror of SelectNodeAbove. Example: Y=100, height 40 probes centre Y=160, then Y=200.
        /// </summary>
        protected override void SelectNodeBelow(object sender, EventArgs e)
        {
            if (SelectConnectedNode(NavigationDirection.Down) == false)
            {
                DiagramItem aSelectedItem = SelectedDiagramNode;
                if (aSelectedItem != null)
                {
                    RectangleF aBounds = aSelectedItem.Bounds;
                    aBounds.Y = aBounds.Y + aBounds.Size.Height;

                    if (SelectNodeAtCenter(aBounds) == false)
                    {
                        aBounds.Y = aBounds.Y + aBounds.Size.Height;

                        SelectNodeAtCenter(aBounds);
                    }
                }
            }
        }

        /// <summary>
        /// Picks the selected item's port for the direction and collects the ports at the far end
        /// of each attached link: ToPort for links leaving it, FromPort for links arriving at it.
        /// Each far port's first observer is taken as the owning DiagramItem, and the one with the
        /// smallest Y wins. Returns false when there is no selection, no port in that direction, or
        /// no link with a far port.
        /// </summary>
        private bool SelectConnectedNode(NavigationDirection direction)
        {
            DiagramItem aSelectedItem = SelectedDiagramNode;
            if (aSelectedItem == null)
                return false;
            GoPort myPort = null;

            if (direction == NavigationDirection.Left)
                myPort = aSelectedItem.LeftPort;
            if (direction == NavigationDirection.Right)
                myPort = aSelectedItem.RightPort;
            if (direction == NavigationDirection.Up)
                myPort = aSelectedItem.TopPort;
            if (direction == NavigationDirection.Down)
                myPort = aSelectedItem.BottomPort;
            if (myPort == null)
                return false;

            List<GoPort> aLinksConnected = new List<GoPort>();

            GoPortFilteredLinkEnumerator goPortFilteredLinkEnumerator = myPort.DestinationLinks.GetEnumerator();
            while (goPortFilteredLinkEnumerator.MoveNext())
            {
                GoLink goLink = ((GoLink)goPortFilteredLinkEnumerator.Current);
                if (goLink.ToPort != null)
                    aLinksConnected.Add((GoPort)goLink.ToPort);
            }
            foreach (IGoLink goLink in myPort.SourceLinks)
            {
                if (goLink.FromPort != null)
                    aLinksConnected.Add((GoPort)((GoLink)goLink).FromPort);
            }
            if (aLinksConnected.Count == 0)
                return false;

            DiagramItem aHighestBox = null;
            foreach (GoPort goPort in aLinksConnected)
            {
                var goCollectionEnumerator = goPort.Observers;
                // Only the first observer of each port is examined, and the cast requires it to be
                // a DiagramItem.
                goCollectionEnumerator.MoveNext();
                DiagramItem obs = (DiagramItem)goCollectionEnumerator.Current;
                // The comparison is strict, so on equal Y the earliest collected item is kept,
                // with destination links before source links.
                if (aHighestBox == null || (obs.Location.Y < aHighestBox.Location.Y))
                    aHighestBox = obs;
             }
            SelectEntity(aHighestBox.Entity);
            return true;
        }
        /// <summary>
        /// Probes the centre of the given rectangle against every object in the document, in
        /// document order. The first object that contains the point and is a DiagramItem is
        /// selected. This path also calls OnSelectionChanged, which SelectConnectedNode does not.
        /// Objects containing the point that are not DiagramItems are skipped.
        /// </summary>
        private bool SelectNodeAtCenter(RectangleF aRectangle)
        {
            foreach (GoObject aGoObj in View.Document)
            {
                if (aGoObj.ContainsPoint(new PointF(aRectangle.X + aRectangle.Width / 2f, aRectangle.Y + aRectangle.Height / 2f)))   //center of rectangle
                {
                    if (aGoObj is DiagramItem aDiagramItem)
                    {
                        SelectEntity(aDiagramItem.Entity);
                        OnSelectionChanged();
                        return true;
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// Shows the user-data warning as soon as any display setting refers to a user-data key.
        /// Three places are checked in turn: diagram colours, extra info, and advanced filter
        /// criteria. The method only shows the warning. When nothing matches it returns without
        /// changing the warning state, and with no hazard loaded it does nothing.
        /// </summary>
        protected override void RefreshUserDataWarning(object sender, EventArgs e)
        {
            if (hazard == null)
                return;
            BowTieCaseFile aCaseFile = hazard.OwningBowTieCaseFile;
            Dictionary<Type, StylingPropertyInfo> aColors = aCaseFile.DisplayOptions.GetAllColorsToDisplay();
            foreach (Type aType in aColors.Keys)
            {
                if (aColors[aType].PropertyKind == StylingPropertyInfo.PropertyKindEnum.UserDataKey)
                {
                    ShowUserDataWarning();
                    return;
                }
            }
            Dictionary<Type, StylingPropertyInfo[]> aExtraInfo = aCaseFile.DisplayOptions.GetAllExtraInfoToDisplay();
            foreach (Type aType in aExtraInfo.Keys)
            {
                foreach (StylingPropertyInfo aInfo in aExtraInfo[aType])
                {
                    if (aInfo.PropertyKind == StylingPropertyInfo.PropertyKindEnum.UserDataKey)
                    {
                        ShowUserDataWarning();
                        return;
                    }
                }
            }
            AdvancedDiagramFilter aAdvancedFilter = FilterRegistry.Instance.CurrentFilter.Get<AdvancedDiagramFilter>();
            if (aAdvancedFilter != null)
            {
                foreach (AdvFilterCriterium aCriterium in aAdvancedFilter.Criteria)
                {
                    string aProperty = aCriterium.Property;
                    Type aEntityType = aCriterium.EntityType;
                    // A criterion counts only when its property is non-empty and its entity type
                    // derives from Entity. The key match ignores case, so a criterion on "Owner"
                    // matches a user-data key "owner".
                    if (aProperty != "" && aEntityType != null && aEntityType.IsSubclassOf(typeof(Tordaza.BowTieXP.Data.Entity)))
                    {
                        foreach (string aKey in ActiveBowTieCaseFile.GetUserDataKeys(aEntityType))
                        {
                            if (string.Compare(aKey, aProperty, true) == 0)
                            {
                                ShowUserDataWarning();
                                return;
                            }
                        }
                    }
                }
            }
        }

        protected override void OnKeyDown(object sender, KeyEventArgs e)
        {
            base.OnKeyDown(sender, e);
            // The Apps key opens the entity menu at the mouse position, converted to View
            // client coordinates.
            if (e.KeyCode == Keys.Apps)
            {
                Point aPoint = View.PointToClient(Control.MousePosition);
                EntityContextMenuStrip.Show(View, aPoint);
            }
        }

        /// <summary>
        /// Writes two red grid-info rows: the general filter warning and the audit-filter warning.
        /// Each row is written on both branches, with empty text when inactive, so a warning from
        /// an earlier state is overwritten. The audit row needs both an AuditFilter in the current
        /// filter and hasQuestionMatch to be set.
        /// </summary>
        protected void ReportFilterStatus()
        {
            if (FilterRegistry.Instance.CurrentFilter.ShowWarning)
            {
                string myWarning = FilterRegistry.Instance.CurrentFilter.FilterName
                    + StringTable.GetResourceString(3451)
                    + DiagramStrings.GoDiagramBowTieModelView_IsOn;
                SetGridInfo(
                    StringTable.GetResourceString(3653),
                    myWarning,
                    System.Drawing.Color.Red);
            }
            else
            {
                SetGridInfo(StringTable.GetResourceString(3653), "", System.Drawing.Color.Red);
            }
            AuditFilter auditFilter = FilterRegistry.Instance.CurrentFilter.Get<AuditFilter>();
            if (auditFilter != null && hasQuestionMatch)
            {
                string myWarning = auditFilter.FilterName + StringTable.GetResourceString(35671)
                    + ActiveBowTieCaseFile.ToTerm(DiagramStrings.BowTieDiagramControl_WarningAuditsOuConstrained);
                SetGridInfo(StringTable.GetResourceString(246524),
                    myWarning,
                    System.Drawing.Color.Red);
            }
            else
            {
                SetGridInfo(StringTable.GetResourceString(246524),
                    "",
                    System.Drawing.Color.Red);
            }
        }

        /// <summary>
        /// The layout drop-down turns light salmon while the current filter has any active filter,
        /// and otherwise uses the system control colour.
        /// </summary>
        private void UpdateBackColorForFilters()
        {
            var aColor = System.Drawing.SystemColors.Control;
            if (FilterRegistry.Instance.CurrentFilter.ActiveFilters.Any())
                aColor = System.Drawing.Color.LightSalmon;
            layoutDropDown.BackColor = aColor;
        }
        /// <summary>
        /// After the base messages, writes two more red rows. The first is a SOOB-category hint,
        /// shown only when the view is editable, the SoobCategory type is licensed, and control
        /// colours are driven by SoobCategory. Its text names whichever of Matrix and
        /// SelectedOperation is missing; when both are set the row is empty. The second row reports
        /// when visual barrier grouping is not Off.
        /// </summary>
        protected override void UpdateStatusMessages()
        {
            base.UpdateStatusMessages();
            string aSoobCategory = "";
            if (CanEdit
                && ActiveBowTieCaseFile != null
                && ActiveBowTieCaseFile.IsLicensedType(typeof(SoobCategory))
                && ActiveBowTieCaseFile.DisplayOptions.GetColorToDisplay(typeof(BowTieControl)).PropertyItemType == typeof(SoobCategory))
            {
                BowTieCaseFile aBowtie = ActiveBowTieCaseFile;
                if (Matrix == null && SelectedOperation != null)
                    aSoobCategory = aBowtie.ToTerm(DiagramStrings.GoDiagramBowTieModelView_SoobCategoryControlColorsNoSoobMatrixChosen);
                else if (Matrix != null && SelectedOperation == null)
                    aSoobCategory = aBowtie.ToTerm(DiagramStrings.GoDiagramBowTieModelView_SoobCategoryControlColorsNoOperationChosen);
                else if (Matrix == null && SelectedOperation == null)
                    aSoobCategory = aBowtie.ToTerm(DiagramStrings.GoDiagramBowTieModelView_SoobCategoryBowTieControlColorsNoSoobMatrixAndNoOperationChosen);
            }
            SetGridInfo(StringTable.GetResourceString(246547), aSoobCategory, System.Drawing.Color.Red);
            string aVisBarrGrouping = "";
            if (CanEdit
                 && ActiveBowTieCaseFile != null
                 && ActiveBowTieCaseFile.DisplayOptions.VisualBarrierGrouping != DiagramDisplayOptions.VisualBarrierGroupingMode.Off)
            {
                var a = ActiveBowTieCaseFile;
                aVisBarrGrouping = a.ToTerm(DiagramStrings.BowTieDiagramControl_BowTieControlSGroupingIsOn);
            }
            SetGridInfo(StringTable.GetResourceString(246556), aVisBarrGrouping, System.Drawing.Color.Red);
        }
        /// <summary>
        /// HeaderText and FooterText both depend on this alignment, so None hides header and footer
        /// text even when the hazard has them.
        /// </summary>
        protected override BowTieAlignment DiagramAlignment
        {
            get
            {
                if (ActiveBowTieCaseFile == null || CurrentHazard == null)
                    return BowTieAlignment.None;
                return CurrentHazard.HeaderAndFooterAlignment;
            }
        }
        protected override string HeaderText
        {
            get
            {
                if (ActiveBowTieCaseFile == null || CurrentHazard == null || DiagramAlignment == BowTieAlignment.None)
                    return "";
                return CurrentHazard.HeaderForDiagram;
            }
        }
        protected override string FooterText
        {
            get
            {
                if (ActiveBowTieCaseFile == null || CurrentHazard == null || DiagramAlignment == BowTieAlignment.None)
                    return "";
                return CurrentHazard.FooterForDiagram;
            }
        }

        //InfoBox
        private string AuthorInfo
        {
            // Each info-box property returns an empty string when no case file or hazard is open,
            // so the rows render blank rather than reading hazard data.
            get
            {
                if (ActiveBowTieCaseFile == null || CurrentHazard == null)
                    return "";
                return hazard.InfoBoxAuthor;
            }
        }
        private string RevisionInfo
        {
            get
            {
                if (ActiveBowTieCaseFile == null || CurrentHazard == null) return "";
                return hazard.InfoBoxRevNumber;
            }
        }
        private string RevisionDateInfo
        {
            get
            {
                if (ActiveBowTieCaseFile == null || CurrentHazard == null) return "";
                // DateTime.MinValue is treated as "no date" and shown as blank. Any other date is
                // formatted with the current culture's short date pattern.
                if (hazard.InfoBoxRevDate == DateTime.MinValue) return "";
                return hazard.InfoBoxRevDate.ToShortDateString();
            }
        }
        private string ReferenceInfo
        {
            get
            {
                if (ActiveBowTieCaseFile == null || CurrentHazard == null) return "";
                return hazard.InfoBoxRefNumber;
            }
        }
        private string NotesInfo
        {
            get
            {
                if (ActiveBowTieCaseFile == null || CurrentHazard == null) return "";
                return hazard.InfoBoxNotes;
            }
        }

        protected override void OnDocumentOpening(GoDocument aDocument)
        {
            base.OnDocumentOpening(aDocument);
        }
        protected override void OnDocumentClosing(GoDocument aDocument)
        {
            base.OnDocumentClosing(aDocument);
        }

        /// <summary>
        /// Attaches four case-file event handlers after the base subscription.
        /// UnsubscribeFromCaseFile detaches exactly the same four. Any handler added here must also
        /// be removed there, or the old case file keeps calling into this view.
        /// </summary>
        protected override void SubscribeToCaseFile(BowTieCaseFile newCaseFile)
        {
            base.SubscribeToCaseFile(newCaseFile);
            newCaseFile.EntityRegisterRebuilt += OnEntityRegisterRebuilt;
            newCaseFile.EntityInserted += OnEntityInserted;
            newCaseFile.EntityDeleted += OnEntityDeleted;
            newCaseFile.EntityPropertiesChanged += OnEntityChanged;
        }

        protected override void UnsubscribeFromCaseFile(BowTieCaseFile oldCaseFile)
        {
            base.UnsubscribeFromCaseFile(oldCaseFile);
            oldCaseFile.EntityRegisterRebuilt -= OnEntityRegisterRebuilt;
            oldCaseFile.EntityInserted -= OnEntityInserted;
            oldCaseFile.EntityDeleted -= OnEntityDeleted;
            oldCaseFile.EntityPropertiesChanged -= OnEntityChanged;
        }

        /// <summary>The org-unit and fill-out lists are loaded from the opened case file.</summary>
        protected override void OnFileOpened()
        {
            base.OnFileOpened();
            SetContext();
        }

        /// <summary>
        /// Every document change triggers a full relayout of the info box.
        /// </summary>
        private void HandleDocumentChanged(object sender, EventArgs e)
        {
            LayoutInfoBoxes(View.Document);
        }
        /// <summary>
        /// Header and footer objects are removed before the alignment check. This way, setting the
        /// alignment to None clears an existing info box instead of leaving it, and repeated calls
        /// do not stack copies.
        /// </summary>
        private void LayoutInfoBoxes(GoDocument aDocument)
        {
            RemoveHeaderFooterObjects(aDocument);
            if (CurrentHazard == null || CurrentHazard.InfoBoxAlignment == BowTieAlignment.None)
                return;
            var aMargin = (float)16.0;
            var aBounds = aDocument.ComputeBounds();
            float aXPosition;
            // The box is doubleMediumSpacing wide. TopEvent puts it outside the diagram on the
            // left at -mediumSpacing. Right makes it end at the bounds' right edge, and Left
            // starts it at the left edge. Any other alignment centres it: Left 0, Width 1000,
            // doubleMediumSpacing 200 gives X=400, spanning 400–600.
            switch (CurrentHazard.InfoBoxAlignment)
            {
                case BowTieAlignment.TopEvent:
                    aXPosition = -mediumSpacing;   //outside on left side
                    break;
                case BowTieAlignment.Right:
                    aXPosition = aBounds.Right - doubleMediumSpacing;
                    break;
                case BowTieAlignment.Left:
                    aXPosition = aBounds.Left;
                    break;
                default:
                    aXPosition = aBounds.Width / 2 + aBounds.Left - doubleMediumSpacing / 2;
                    break;
            }
            // The box is fiveRowHeights tall, so its top starts five rows above the bounds' bottom
            // plus the 16-unit margin, putting its bottom 16 below the diagram. Example: Bottom
            // 800, fiveRowHeights 100 gives Y=716 and a box spanning 716–816.
            var yPosition = aBounds.Bottom - fiveRowHeights + aMargin;
            var aRect = new RectangleF(aXPosition, yPosition, doubleMediumSpacing, fiveRowHeights);
            var doesInfoBoxOverlap = IsRectangleOccupied(aDocument, aRect);
            // On overlap, the box drops below the lowest object in a full-height column at the
            // chosen X, again leaving the 16-unit margin.
            if (doesInfoBoxOverlap)  //infobox overlaps something in document
                yPosition = GetMaxBottomInRectangle(aDocument,
                    new RectangleF(aXPosition, aBounds.Top, doubleMediumSpacing, aBounds.Height)) + aMargin;
            // Writes the chosen position to the console using a resource format string.
            System.Console.WriteLine(StringTable.GetResourceString(246587), aXPosition, yPosition);
            //Line 1
            AddHeaderFooterItem(aDocument, aXPosition, yPosition, 0, 0, 2, 1, false,
                CurrentHazard.GetPropertyDescription(StringTable.GetResourceString(246652)),
                AuthorInfo, out legendBox1, out legendEntry1, out legendLabel1);
            //Line 2 
            AddHeaderFooterItem(aDocument, aXPosition, yPosition, 0, 1, 1, 1, false,
                CurrentHazard.GetPropertyDescription(StringTable.GetResourceString(246679)),
                RevisionInfo, out legendBox2, out legendEntry2, out legendLabel2);
            //Line 3
            AddHeaderFooterItem(aDocument, aXPosition, yPosition, 1, 1, 1, 1, false,
                CurrentHazard.GetPropertyDescription(StringTable.GetResourceString(246712)),
                RevisionDateInfo, out legendBox3, out legendEntry3, out legendLabel3);
          
            //Line 4
            AddHeaderFooterItem(aDocument, aXPosition, yPosition, 0, 2, 2, 1, false,
                CurrentHazard.GetPropertyDescription(StringTable.GetResourceString(246741)),
                ReferenceInfo, out legendBox4, out legendEntry4, out legendLabel4);
            //Line 5
            AddHeaderFooterItem(aDocument, aXPosition, yPosition, 0, 3, 2, 1, true,
                CurrentHazard.GetPropertyDescription(StringTable.GetResourceString(246774)),
                NotesInfo, out legendBox5, out legendEntry5, out legendLabel5);
        }

        /// <summary>
        /// Picks up to 10000 objects whose bounds intersect the rectangle; an empty pick means free
        /// space. Links derived from ArrowLinkBase count only when IsSegmentInsideRectangle is true
        /// for one of the four edges, checked top, bottom, left, then right. A link whose bounds
        /// merely touch the rectangle therefore does not block it.
        /// </summary>
        private bool IsRectangleOccupied(GoDocument aDocument, RectangleF aRectangle)
        {
            var aGoCollectionRect = aDocument.PickObjectsInRectangle(aRectangle, GoPickInRectangleStyle.AnyIntersectsBounds, null, 10000);
            foreach (var aGoObj in aGoCollectionRect)
            {
                if (aGoObj is ArrowLinkBase aLink)
                {
                    if (aLink.IsSegmentInsideRectangle(new PointF(aRectangle.X, aRectangle.Y), new PointF(aRectangle.X + aRectangle.Width, aRectangle.Y)))
                        return true;
                    if (aLink.IsSegmentInsideRectangle(new PointF(aRectangle.X, aRectangle.Y + aRectangle.Height),
                        new PointF(aRectangle.X + aRectangle.Width, aRectangle.Y + aRectangle.Height)))
                        return true;
                    if (aLink.IsSegmentInsideRectangle(new PointF(aRectangle.X, aRectangle.Y),
                        new PointF(aRectangle.X, aRectangle.Y + aRectangle.Height)))
                        return true;
                    if (aLink.IsSegmentInsideRectangle(new PointF(aRectangle.X + aRectangle.Width, aRectangle.Y),
                        new PointF(aRectangle.X + aRectangle.Width, aRectangle.Y + aRectangle.Height)))
                        return true;

                }
                else
                {
                    // Any picked object that is not an ArrowLinkBase marks the rectangle as
                    // occupied immediately.
                    return true;
                }
            }
            return false;
        }
    }
}
