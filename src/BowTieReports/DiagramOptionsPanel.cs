/*
 * Copies the settings held in currentDisplayOptions into the panel's controls, so the panel shows
 * the current diagram options. ApplyOptionsToControls does most of the work: it maps each enum
 * setting to one radio button, splits each flag-style risk assessment mode into two checkboxes,
 * and copies booleans to checkboxes and sizes to numeric fields. Partway through it calls
 * RefreshExtraInfoItems and RefreshColorItems. Those two mark the child items of the ListTypes and
 * ListCaseFiles lists as checked, using IsSamePropertyInfo to match items against the displayed
 * properties. UpdateAssessmentCheckStates then enables or disables the dependent risk assessment
 * checkboxes from the state of the boxes they depend on.
 */
using System;
using System.Windows.Forms;
using Tordaza.Windows.Forms;
using Tordaza.BowTieXP.Data;

namespace ActionEnumeration
{
    public sealed partial class DiagramOptionsPanel : UserControl
    {
        /// <summary>
        /// Reads currentDisplayOptions only and writes control state. It does not write anything
        /// back to the options.
        /// </summary>
        private void ApplyOptionsToControls()
        {
            // Each switch sets Checked only on the radio button for the current value. When a
            // value matches no case, no button is set here and the earlier selection stays.
            // Clearing the other buttons in a group relies on WinForms radio auto-check within the
            // same container.
            switch (currentDisplayOptions.HazardCodeDisplayOption)
            {
                case DiagramDisplayOptions.HazardCodeDisplayOptionEnum.Hide:
                    RadioLineDotted.Checked = true;
                    break;
                case DiagramDisplayOptions.HazardCodeDisplayOptionEnum.ShowOnEventShape:
                    RadioLineDashed.Checked = true;
                    break;
                case DiagramDisplayOptions.HazardCodeDisplayOptionEnum.ShowOnHazardShape:
                    RadioLineSolid.Checked = true;
                    break;
            }

            // Only All and None are mapped for the activities state. Any other value leaves
            // RadioModeOne and RadioModeTwo as they were.
            switch (currentDisplayOptions.ShowActivitiesState)
            {
                case DiagramDisplayOptions.ShowActivitiesStateEnum.All:
                    RadioModeTwo.Checked = true;
                    break;
                case DiagramDisplayOptions.ShowActivitiesStateEnum.None:
                    RadioModeOne.Checked = true;
                    break;
            }

            // The consequence display mode is a bit-flag value, so Initial and Residual are tested
            // separately. For example, Initial|Residual sets both CheckUnderline and CheckItalic,
            // while a mode containing neither flag clears both.
            bool showInitialOnConsequences = (currentDisplayOptions.RiskAssessmentsOnConsequencesDisplayMode
                    & DiagramDisplayOptions.RiskAssessmentsDisplayModeEnum.Initial)
                == DiagramDisplayOptions.RiskAssessmentsDisplayModeEnum.Initial;
            bool showResidualOnConsequences = (currentDisplayOptions.RiskAssessmentsOnConsequencesDisplayMode
                    & DiagramDisplayOptions.RiskAssessmentsDisplayModeEnum.Residual)
                == DiagramDisplayOptions.RiskAssessmentsDisplayModeEnum.Residual;
            CheckUnderline.Checked = showInitialOnConsequences;
            CheckItalic.Checked = showResidualOnConsequences;
            // The "show empty" setting is copied even when neither assessment box is checked.
            // Whether the box can be used is decided separately by UpdateAssessmentCheckStates.
            CheckBold.Checked = currentDisplayOptions.ShowEmptyRiskAssessmentsOnCons;


            // Uses the same flag test as for consequences, applied to the hazard mode. Its results
            // drive CheckShowNotes and CheckShowLinks.
            bool showInitialOnHazard = (currentDisplayOptions.RiskAssessmentsOnHazardDisplayMode
                    & DiagramDisplayOptions.RiskAssessmentsDisplayModeEnum.Initial)
                == DiagramDisplayOptions.RiskAssessmentsDisplayModeEnum.Initial;
            bool showResidualOnHazard = (currentDisplayOptions.RiskAssessmentsOnHazardDisplayMode
                    & DiagramDisplayOptions.RiskAssessmentsDisplayModeEnum.Residual)
                == DiagramDisplayOptions.RiskAssessmentsDisplayModeEnum.Residual;
            CheckShowNotes.Checked = showInitialOnHazard;
            CheckShowLinks.Checked = showResidualOnHazard;
            CheckShowLabels.Checked = currentDisplayOptions.ShowEmptyRiskAssessmentsOnHaz;

            CheckShowHidden.Checked = currentDisplayOptions.ShowHazardRiskAssessmentsOnTopEvent;

            // Each of the four action states maps to a different radio button.
            switch (currentDisplayOptions.ShowActionState)
            {
                case DiagramDisplayOptions.ShowActionStateEnum.None:
                    RadioLayoutRight.Checked = true;
                    break;
                case DiagramDisplayOptions.ShowActionStateEnum.Overdue:
                    RadioToggleOn.Checked = true;
                    break;
                case DiagramDisplayOptions.ShowActionStateEnum.Uncompleted:
                    RadioLayoutLeft.Checked = true;
                    break;
                case DiagramDisplayOptions.ShowActionStateEnum.All:
                    RadioLayoutTop.Checked = true;
                    break;
            }

            switch (currentDisplayOptions.BowTieGroupNameDisplayOption)
            {
                case DiagramDisplayOptions.LocationNameDisplayOptionEnum.Hide:
                    RadioColorNone.Checked = true;
                    break;
                case DiagramDisplayOptions.LocationNameDisplayOptionEnum.ShowOnEventShape:
                    RadioColorCustom.Checked = true;
                    break;
                case DiagramDisplayOptions.LocationNameDisplayOptionEnum.ShowOnHazardShape:
                    RadioColorAuto.Checked = true;
                    break;
            }


            // HideCategories is handled as a fourth case alongside Off, Below and Above. It
            // selects RadioPreviewOne.
            switch (currentDisplayOptions.BscatCausationDescriptionDisplayMode)
            {
                case DiagramDisplayOptions.BscatCausationDescriptionDisplayModeEnum.Off:
                    RadioSideHidden.Checked = true;
                    break;
                case DiagramDisplayOptions.BscatCausationDescriptionDisplayModeEnum.Below:
                    RadioSideLeft.Checked = true;
                    break;
                case DiagramDisplayOptions.BscatCausationDescriptionDisplayModeEnum.Above:
                    RadioSideRight.Checked = true;
                    break;
                case DiagramDisplayOptions.BscatCausationDescriptionDisplayModeEnum.HideCategories:
                    RadioPreviewOne.Checked = true;
                    break;
            }


            CheckToggleTwo.Checked = currentDisplayOptions.ShowDirectEquivalentItems;
            CheckToggleOne.Checked = currentDisplayOptions.ShowBacklinkedEquivalentItems;

            // Re-marks the extra-information list before the colour switches below run. It reads
            // only currentDisplayOptions, so its position among the other assignments does not
            // change the outcome.
            RefreshExtraInfoItems();

            switch (currentDisplayOptions.ActionColorStyle)
            {
                case DiagramDisplayOptions.ActionColorStyleEnum.Default:
                    RadioShapeDiamond.Checked = true;
                    break;
                case DiagramDisplayOptions.ActionColorStyleEnum.Priority:
                    RadioShapeOval.Checked = true;
                    break;
                case DiagramDisplayOptions.ActionColorStyleEnum.Category:
                    RadioPreviewTwo.Checked = true;
                    break;
                case DiagramDisplayOptions.ActionColorStyleEnum.Overdue:
                    RadioToggleOff.Checked = true;
                    break;
                case DiagramDisplayOptions.ActionColorStyleEnum.Completeness:
                    RadioShapeRect.Checked = true;
                    break;
            }
            switch (currentDisplayOptions.ColorizeExtraInfo)
            {
                case DiagramDisplayOptions.ColorizeExtraInfoModeEnum.Off:
                    RadioHeaderCaps.Checked = true;
                    break;
                case DiagramDisplayOptions.ColorizeExtraInfoModeEnum.Solid:
                    RadioHeaderPlain.Checked = true;
                    break;
                case DiagramDisplayOptions.ColorizeExtraInfoModeEnum.Gradients:
                    RadioHeaderBold.Checked = true;
                    break;
            }
            switch (currentDisplayOptions.ExtraInfoColorLocation)
            {
                case DiagramDisplayOptions.ExtraInfoColorLocationEnum.FullyFill:
                    RadioGridOff.Checked = true;
                    break;
                case DiagramDisplayOptions.ExtraInfoColorLocationEnum.FlagBox:
                    RadioGridOn.Checked = true;
                    break;
            }

            // Re-marks the colour list from GetColorToDisplay for each item type.
            RefreshColorItems();


            // An Empty FontAndColor leaves the preview button's existing font and colour
            // untouched, so the button keeps whatever it showed before. A non-empty font is passed
            // through From96Dpi before being assigned.
            if (currentDisplayOptions.DefaultFont != DiagramDisplayOptions.FontAndColor.Empty)
            {
                ButtonDefaultFontPreview.Font = this.From96Dpi(currentDisplayOptions.DefaultFont.Font);
                ButtonDefaultFontPreview.ForeColor = currentDisplayOptions.DefaultFont.Color;
            }
            if (currentDisplayOptions.DefaultExtraInfoFont != DiagramDisplayOptions.FontAndColor.Empty)
            {
                ButtonExtraInfoFont.Font = this.From96Dpi(currentDisplayOptions.DefaultExtraInfoFont.Font);
                ButtonExtraInfoFont.ForeColor = currentDisplayOptions.DefaultExtraInfoFont.Color;
            }
            // The three sizing modes are tested in turn. A value outside them checks none of the
            // three buttons.
            if (currentDisplayOptions.ShapeSizingMode == DiagramDisplayOptions.ShapeSizingModeEnum.Dynamic)
                RadioAlignCenter.Checked = true;
            else if (currentDisplayOptions.ShapeSizingMode == DiagramDisplayOptions.ShapeSizingModeEnum.Fixed)
                RadioAlignLeft.Checked = true;
            else if (currentDisplayOptions.ShapeSizingMode == DiagramDisplayOptions.ShapeSizingModeEnum.FixedNoExtraInfo)
                RadioBorderThick.Checked = true;

            switch (currentDisplayOptions.BowTieAlignment)
            {
                case DiagramDisplayOptions.BowTieAlignmentEnum.Default:
                    RadioBorderThin.Checked = true;
                    break;
                case DiagramDisplayOptions.BowTieAlignmentEnum.JustifyThreatsAndConsequences:
                    RadioBorderNone.Checked = true;
                    break;
            }

            // Each numeric setting is cast to decimal before assignment. NumericUpDown.Value
            // throws ArgumentOutOfRangeException when the value lies outside the control's Minimum
            // and Maximum, and the decimal cast throws OverflowException for NaN or infinity. A
            // stored value outside a field's range therefore stops the method partway.
            NumericMargin.Value = (decimal)currentDisplayOptions.DiagramLineThickness;
            compactDiagramCheck.Checked = currentDisplayOptions.CompactDiagram;
            CheckPreviewEnabled.Checked = currentDisplayOptions.DrawBowTieEdgesAsBeziers;
            CheckVisibleOnly.Checked = currentDisplayOptions.HideBarrierExtraInfoUnderEF;
            NumericSpacingY.Value = (decimal)currentDisplayOptions.BarrierWidth;
            NumericOffset.Value = (decimal)currentDisplayOptions.BowTieEventWidth;
            NumericPadding.Value = (decimal)currentDisplayOptions.TopEventDiameter;
            NumericSpacingX.Value = (decimal)currentDisplayOptions.TopEventToHazardDistance;
            NumericHeight.Value = (decimal)currentDisplayOptions.TopEventToShapeDistance;

            NumericWidth.Value = (decimal)currentDisplayOptions.HorizShapeSpacing;
            NumericRadius.Value = (decimal)currentDisplayOptions.VerticalShapeSpacing;
            NumericScale.Value = (decimal)currentDisplayOptions.IncidentShapeWidth;
            NumericLimit.Value = (decimal)currentDisplayOptions.TimelineShapeWidth;

            CheckAutoSize.Checked = currentDisplayOptions.AddDropShadows;

            // The five visual barrier grouping flags map one-to-one onto the CheckFlag boxes. Note
            // the order: CheckFlagFive holds the long text format flag.
            CheckFlagOne.Checked = currentDisplayOptions.VisualBarrierGroupingColorizeMainShape;
            CheckFlagTwo.Checked = currentDisplayOptions.VisualBarrierGroupingColorizeMemberBackground;
            CheckFlagFive.Checked = currentDisplayOptions.VisualBarrierGroupingLongTextFormat;
            CheckFlagThree.Checked = currentDisplayOptions.VisualBarrierGroupingShowAggregateExtraInfo;
            CheckFlagFour.Checked = currentDisplayOptions.VisualBarrierGroupingShowControlCount;
        }


        /// <summary>
        /// Walks each top-level item whose Tag is a Type and asks the options which properties are
        /// displayed for that type. Every child is first reset to unchecked and then checked only
        /// if it matches one of those properties. The child loop compares every child against every
        /// displayed property until a match is found.
        /// </summary>
        private void RefreshExtraInfoItems()
        {

            foreach (ClvItem typeItem in ListTypes.Items)
            {

                ClvItem parentItem = typeItem;
                System.Type itemType = typeItem.Tag as System.Type;
                // Top-level items whose Tag is not a Type are skipped, and their children keep
                // their previous check state.
                if (itemType != null)
                {
                    StylingPropertyInfo[] displayedProperties =
                        currentDisplayOptions.GetExtraInformationToDisplay(itemType, true);

                    foreach (ClvItem propertyItem in parentItem.Items)
                    {
                        // The direct cast expects every child Tag to be a PropertyItemTag. Any
                        // other tag throws InvalidCastException.
                        PropertyItemTag tag =
                            (PropertyItemTag)propertyItem.Tag;
                        tag.IsChecked = false;

                        foreach (StylingPropertyInfo displayedProperty in
                            displayedProperties)
                        {
                            if (IsSamePropertyInfo(displayedProperty,
                                tag.PropertyInfo))
                            {
                                tag.IsChecked = true;
                                // Replaces the tag's PropertyInfo with the instance returned by
                                // the options. Later comparisons against that same instance can
                                // then succeed on the identity test in IsSamePropertyInfo.
                                tag.PropertyInfo = displayedProperty;
                                break;
                            }
                        }
                    }
                }
            }
            // Asks the list to repaint so the changed check states are drawn.
            ListTypes.Invalidate();
        }


        /// <summary>
        /// Treats two StylingPropertyInfo values as the same when the == test holds, or when kind,
        /// item type and name are all equal. Other members are not compared, so two values with
        /// matching keys count as the same even if they differ elsewhere.
        /// </summary>
        private bool IsSamePropertyInfo(
            StylingPropertyInfo first,
            StylingPropertyInfo second)
        {
            if (first == second)
                return true;

            if (first.PropertyKind == second.PropertyKind &&
                first.PropertyItemType == second.PropertyItemType &&
                first.PropertyName == second.PropertyName)
                return true;

            return false;
        }


        /// <summary>
        /// Only one colour property is returned per type. A child is checked when its property
        /// matches that value, and every other child under the type is unchecked.
        /// </summary>
        private void RefreshColorItems()
        {

            foreach (ClvItem typeItem in ListCaseFiles.Items)
            {
                System.Type itemType = typeItem.Tag as System.Type;
                if (itemType != null)
                {
                    StylingPropertyInfo colorProperty =
                        currentDisplayOptions.GetColorToDisplay(itemType);

                    foreach (ClvItem propertyItem in typeItem.Items)
                    {
                        PropertyItemTag tag =
                            (PropertyItemTag)propertyItem.Tag;
                        // Sets IsChecked straight from the comparison, so this loop needs no
                        // separate reset.
                        tag.IsChecked =
                            IsSamePropertyInfo(colorProperty, tag.PropertyInfo);
                    }
                }
            }
            ListCaseFiles.Invalidate();
        }


        /// <summary>
        /// CheckBold, CheckShowLabels and CheckShowHidden depend on other assessment boxes. Each
        /// one is usable only while at least one of its controlling boxes is checked.
        /// </summary>
        private void UpdateAssessmentCheckStates()
        {
            // Disabling a box here does not clear its Checked value. The stored setting survives
            // while the box is greyed out.
            CheckBold.Enabled = CheckUnderline.Checked || CheckItalic.Checked;
            CheckShowLabels.Enabled = CheckShowNotes.Checked || CheckShowLinks.Checked;
            CheckShowHidden.Enabled = CheckShowNotes.Checked || CheckShowLinks.Checked;
        }
    }
}
