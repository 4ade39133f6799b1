/*
 * A panel whose text comes from the owning case file's terminology through ToTerm and
 * GetPropertyDescription, plus a two-level list of types and the properties the user may choose to
 * show on the diagram. RebuildAll first fills the list with PopulatePropertyTree and then calls
 * RebuildTree. Three paint handlers draw image markers for the property rows. The methods share
 * currentDisplayOptions, the typeListSized flag and the two cached images.
 * BuildGroupingRadioButtons reads the DisplayOptions property instead of the field.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using Tordaza.BowTieXP.Data;
using Tordaza.Windows.Forms;
namespace ActionEnumeration
{
	public sealed partial class DiagramOptionsPanel : UserControl
	{
		/// <summary>
		/// Sets every caption and tooltip on the panel. Most texts pass through the case file's
		/// ToTerm. Some are joined from a term, a "-" and a plain resource string, and the
		/// remaining texts are set as they are.
		/// </summary>
		private void RefreshLabelTexts()
		{
			// The case file is reached only through the display options, so with no options bound
			// the method returns at once and leaves every existing caption unchanged.
			if (currentDisplayOptions == null)
			{
				return;
			}
			BowTieCaseFile caseFile = currentDisplayOptions.OwningCaseFile;
			RadioLevelDebug.Text = DiagramStrings.FormDiagramDisplaySwitchboard_Off;
			TabDiagnostics.Text = caseFile.ToTerm(DiagramStrings.DiagramDisplayOptionsControl_BowTieControlSGrouping);
			GroupShapes.Text = caseFile.ToTerm("[minor_risk_category]") + "-" + DiagramStrings.FormMain_Colors;
			RadioShapeDiamond.Text = DiagramStrings.FormDiagramDisplaySwitchboard_Default;
			RadioShapeOval.Text = caseFile.ToTerm(StringTable.GetResourceString(183193));
			RadioShapeRect.Text = caseFile.ToTerm(StringTable.GetResourceString(183563));
			RadioPreviewTwo.Text = caseFile.ToTerm(StringTable.GetResourceString(183277));
			GroupFontSize.Text = caseFile.ToTerm(DiagramStrings.FormDiagramDisplaySwitchboard_ActivityMOnDiagram);
			GroupLineStyle.Text = caseFile.ToTerm(@"[minor_BezierCurves]");
			GroupFontStyle.Text = caseFile.ToTerm(StringTable.GetResourceString(3420)) + "-" + DiagramStrings.FormDiagramDisplaySwitchboard_RiskAssessments;
			GroupWindowMode.Text = caseFile.ToTerm(@"[minor_hazard_companion]") + "-" + DiagramStrings.FormDiagramDisplaySwitchboard_RiskAssessments;
			CheckShowHidden.Text = caseFile.ToTerm(DiagramStrings.FormDiagramDisplaySwitchboard_ShowOnHazardPTopEvent);
			GroupPreview.Text = caseFile.ToTerm(DiagramStrings.FormDiagramDisplaySwitchboard_ActionSShapes);
			GroupColors.Text = caseFile.ToTerm(@"[minor_group_m_by_property]");
			GroupSideBar.Text = caseFile.ToTerm(DiagramStrings.FormDiagramDisplaySwitchboard_CausationSDescriptions);
			GroupToggles.Text = caseFile.ToTerm(@"[bowtiecontrol_grouping_minors]");
			CheckToggleTwo.Text = caseFile.ToTerm(DiagramStrings.ShowDirectEquivalentTopEvents);
			CheckToggleOne.Text = caseFile.ToTerm(DiagramStrings.ShowBackLinkedEquivalentTopEvents);
			RadioModeOne.Text = DiagramStrings.ChooseEntityControl_None;
			RadioModeTwo.Text = DiagramStrings.FormDiagramDisplaySwitchboard_All;
			// These four checkbox texts are the case file's own descriptions of the initial and
			// residual risk-assessment description properties on Consequence and Hazard, not fixed
			// strings. Renaming those properties in the case file therefore changes the labels.
			CheckUnderline.Text = caseFile.GetPropertyDescription(typeof(Consequence), "InitialRiskAssessmentDescription");
			CheckItalic.Text = caseFile.GetPropertyDescription(typeof(Consequence), "ResidualRiskAssessmentDescription");
			CheckBold.Text = DiagramStrings.FormDiagramDisplaySwitchboard_ShowUnassessed;
			CheckShowNotes.Text = caseFile.GetPropertyDescription(typeof(Hazard), "InitialRiskAssessmentDescription");
			CheckShowLinks.Text = caseFile.GetPropertyDescription(typeof(Hazard), "ResidualRiskAssessmentDescription");
			CheckShowLabels.Text = DiagramStrings.FormDiagramDisplaySwitchboard_ShowUnassessed;
			RadioLayoutRight.Text = DiagramStrings.ChooseEntityControl_None;
			RadioLayoutLeft.Text = DiagramStrings.FormDiagramDisplaySwitchboard_Uncompleted;
			RadioLayoutTop.Text = DiagramStrings.FormDiagramDisplaySwitchboard_All;
			RadioLineDotted.Text = DiagramStrings.FormDiagramDisplaySwitchboard_Hide;
			RadioLineDashed.Text = caseFile.ToTerm(DiagramStrings.FormDiagramDisplaySwitchboard_ShowOnHazardPTopEvent);
			RadioLineSolid.Text = caseFile.ToTerm(DiagramStrings.FormDiagramDisplaySwitchboard_ShowOnHazardS);
			RadioColorNone.Text = DiagramStrings.FormDiagramDisplaySwitchboard_Hide;
			RadioColorCustom.Text = caseFile.ToTerm(DiagramStrings.FormDiagramDisplaySwitchboard_ShowOnHazardPTopEvent);
			RadioColorAuto.Text = caseFile.ToTerm(DiagramStrings.FormDiagramDisplaySwitchboard_ShowOnHazardS);
			RadioSideHidden.Text = DiagramStrings.DiagramDisplayOptionsControl_CategoriesOnly;
			RadioSideRight.Text = DiagramStrings.DiagramDisplayOptionsControl_CatAboveText;
			RadioSideLeft.Text = DiagramStrings.DiagramDisplayOptionsControl_CatBelowText;
			RadioPreviewOne.Text = DiagramStrings.DiagramDisplayOptionsControl_TextOnly;
			RadioAlignCenter.Text = DiagramStrings.FormDiagramDisplaySwitchboard_Dynamic;
			RadioAlignLeft.Text = DiagramStrings.FormDiagramDisplaySwitchboard_Fixed;
			RadioBorderThick.Text = DiagramStrings.FormDiagramDisplaySwitchboard_FixedNoExtraInfo;
			compactDiagramCheck.Text = DiagramStrings.FormDiagramDisplaySwitchboard_VerticalDiagramCompacting;
			CheckPreviewEnabled.Text = DiagramStrings.DiagramDisplayOptionsControl_DrawBowtieEdgesAsBezierCurves;
			RadioBorderThin.Text = DiagramStrings.FormDiagramDisplaySwitchboard_Default;
			RadioBorderNone.Text = caseFile.ToTerm(DiagramStrings.DiagramDisplayOptionsControl_AlignThreatMAndConsequenceM);
			ColumnHeaderSecond.Text = DiagramStrings.DiagramDisplayOptionsControl_L;
			ColumnHeaderSecond.ToolTip = DiagramStrings.DiagramDisplayOptionsControl_LongFormat;
			ColumnHeaderFirst.Text = DiagramStrings.DiagramDisplayOptionsControl_S;
			ColumnHeaderFirst.ToolTip = DiagramStrings.DiagramDisplayOptionsControl_ShortFormat;
			ColumnHeaderLabel.Text = DiagramStrings.DiagramDisplayOptionsControl_Property;
			ColumnHeaderWidth.Text = DiagramStrings.FormDiagramDisplaySwitchboard_Off;
			LabelCaptionFour.Text = caseFile.ToTerm(DiagramStrings.DiagramDisplayOptionsControl_BowTieControlSWidth);
			LabelCaptionTwo.Text = caseFile.ToTerm(DiagramStrings.DiagramDisplayOptionsControl_HazardPTopEventDiameter);
			LabelCaptionOne.Text = caseFile.ToTerm(DiagramStrings.DiagramDisplayOptionsControl_HazardSToHazardPTopEventDistance);
			LabelCaptionFive.Text = caseFile.ToTerm(DiagramStrings.DiagramDisplayOptionsControl_HazardPTopEventToShapeDistance);
			LabelScale.Text = caseFile.ToTerm(DiagramStrings.DiagramDisplayOptionsControl_IncidentSDiagramShapeWidth);
			CheckVisibleOnly.Text = caseFile.ToTerm(DiagramStrings.DiagramDisplayOptionsControl_HideExtraInfoOnEscalationFactorA);
			LabelTitle.Text = caseFile.ToTerm(DiagramStrings.DiagramDisplayOptionsControl_IncidentSDiagrams + StringTable.GetResourceString(83244));
			GroupDiagnosticLevel.Text = caseFile.ToTerm(DiagramStrings.DiagramDisplayOptionsControl_VisuallyGroupBowTieControlMBy);
			GroupDiagnosticFlags.Text = caseFile.ToTerm(DiagramStrings.DiagramDisplayOptionsControl_VisualBarrierSGroupingOptions);
			RadioLevelInfo.Text = caseFile.ToTerm(StringTable.GetResourceString(185204));
			RadioLevelWarn.Text = caseFile.ToTerm(StringTable.GetResourceString(185369));
			RadioLevelError.Text = caseFile.ToTerm(StringTable.GetResourceString(185263));
			RadioLevelFatal.Text = caseFile.ToTerm(StringTable.GetResourceString(185141));
			RadioLevelTrace.Text = caseFile.ToTerm(StringTable.GetResourceString(185420));
			RadioLevelOff.Text = caseFile.ToTerm(StringTable.GetResourceString(9948));
			RadioLevelAll.Text = caseFile.ToTerm(StringTable.GetResourceString(185473));
			RadioLevelNone.Text = caseFile.ToTerm(StringTable.GetResourceString(185096));
		}
		/// <summary>
		/// Clears the group box and adds one auto-sized radio button per VisualBarrierGroupingMode
		/// value, each docked to the top and tagged with its mode.
		/// </summary>
		private void BuildGroupingRadioButtons()
		{
			GroupDiagnosticLevel.Controls.Clear();
			Array firstToLast = Enum.GetValues(typeof(DiagramDisplayOptions.VisualBarrierGroupingMode));
			// In WinForms, top-docked controls added later are docked first and end up higher, so
			// reversing the values makes the buttons read in the enum's declaration order from top
			// to bottom.
			Array.Reverse(firstToLast);
			foreach (DiagramDisplayOptions.VisualBarrierGroupingMode mode in firstToLast)
			{
				// Each mode's name is used as a property name on BowTieControl to look up its
				// caption. Off has no such property, so it gets the fixed Off string instead.
				string description = mode.ToString();
				string caption = description;
				if (mode != DiagramDisplayOptions.VisualBarrierGroupingMode.Off)
				{
					caption = DisplayOptions.OwningCaseFile.GetPropertyDescription(typeof(BowTieControl), description);
				}
				else
				{
					caption = DiagramStrings.FormDiagramDisplaySwitchboard_Off;
				}
				RadioButton newButton = new RadioButton();
				newButton.Text = caption;
				newButton.Tag = mode;
				newButton.AutoSize = true;
				newButton.Padding = new Padding(12, 0, 0, 0);
				newButton.Dock = DockStyle.Top;
				// The checked state is set before the handler is attached, so marking the current
				// mode does not raise BarrierGroupingModeChanged while the buttons are being
				// built.
				newButton.Checked = DisplayOptions.VisualBarrierGrouping == mode;
				newButton.CheckedChanged += BarrierGroupingModeChanged;
				GroupDiagnosticLevel.Controls.Add(newButton);
			}
		}
		/// <summary>
		/// DisplayOptionList contains a collection of types and properties for each type that the user may
		/// choose to display on the diagram.  This method redisplays that collection.
		/// </summary>
		private void RebuildAll()
		{
			PopulatePropertyTree();
			RebuildTree();
		}
		/// <summary>
		/// Rebuilds the type list between BeginUpdate and EndUpdate. Each remove call is paired
		/// with an AddPaintHandlers call with the same arguments, so the old rows are detached
		/// before Clear and the new rows are attached afterwards. Expanded states and the selected
		/// tag are captured before Clear and restored on the new rows.
		/// </summary>
		private void PopulatePropertyTree()
		{
			ListTypes.BeginUpdate();
			RemovePaintHandlers(ListTypes.Items, 1, 2, PaintShortFormatMarker);
			RemovePaintHandlers(ListTypes.Items, 2, 2, PaintLongFormatMarker);
			RemovePaintHandlers(ListTypes.Items, 3, 2, PaintCheckMark);
			// Save the expanded states of the known groups so we can restore them afterwards...
			//
			Dictionary<object,bool> expanded = CaptureExpandedState(ListTypes.Items);
			// Group rows are tagged with a Type and property rows with a PropertyItemTag, so the
			// saved tag can be either kind when it is reselected after the rebuild.
			object savedScrollToPosition = GetSelectedTag(ListTypes);
			// Initialize...
			//
			ListTypes.Items.Clear();
			// With no display options bound, the list is left empty, but the selection, paint
			// handlers and first-time column sizing below still run.
			if (currentDisplayOptions != null)
			{
				// Get the list of types we know about (that are licensed)...
				//
				List<Type> knownTypes = GetSortedGraphableTypes();
				// Populate the list for each known type...
				//
				foreach (Type type in knownTypes)
				{
					// BowTieSystem may have been added to the list by GetSortedGraphableTypes, but
					// like Action it gets no group row here.
					if ((type == typeof(Tordaza.BowTieXP.Data.Action)) ||
							(type == typeof(BowTieSystem)))
					{
						// Not a type that can be displayed in the normal way on a BowTie,
						// so we will not display any properties for it.
						//
						continue;
					}
					List<StylingPropertyInfo> properties = currentDisplayOptions.GetAllPossibleExtraInfoPropertiesForType(type);
					// A type with no possible extra-info properties gets no group row at all.
					if (properties.Count > 0)
					{
						// Add all these properties to our collection...
						//
						TypeDescription typeDescription = currentDisplayOptions.OwningCaseFile.GetTypeDescriptionObject(type);
						string typeDescText = typeDescription.ActiveDescription;
						ClvItem item = new ClvItem(typeDescText);
						EnsureSubItemCount(item, ListTypes.Columns.Count);
						item.Tag = type;
						// Expanded state is restored by Type. A type that had no row before the
						// rebuild starts collapsed.
						if (expanded.ContainsKey(item.Tag))
							item.Expanded = expanded[type];
						else
							item.Expanded = false;
						ListTypes.Items.Add(item);
						foreach (StylingPropertyInfo propertyInfo in properties)
						{
							// Only the first four kinds can set catFlag, through the out
							// parameter. A value of 1 prefixes "[cat]" to the row text, so a
							// property described as "Owner" appears as "[cat]Owner". Linked
							// collections and user-data keys always keep 0.
							int catFlag = 0;
							string propertyDescr = "";
							switch (propertyInfo.PropertyKind)
							{
								case StylingPropertyInfo.PropertyKindEnum.Simple:
								case StylingPropertyInfo.PropertyKindEnum.PropertyLookUp:
								case StylingPropertyInfo.PropertyKindEnum.Calculated:
								case StylingPropertyInfo.PropertyKindEnum.Custom:
									propertyDescr = GetPropertyDescription(type, propertyInfo.PropertyName,
										out catFlag);
									break;
								case StylingPropertyInfo.PropertyKindEnum.LinkedChildCollection:
									propertyDescr = currentDisplayOptions.OwningCaseFile.GetPluralTypeDescription(propertyInfo.PropertyItemType);
									break;
								case StylingPropertyInfo.PropertyKindEnum.UserDataKey:
									propertyDescr = currentDisplayOptions.OwningCaseFile.GetUserDataDisplayNameFor(type,
										propertyInfo.PropertyName);
									break;
								// Any PropertyKind value not handled above makes the whole
								// population throw, so a new kind must get a case here.
								default:
									throw new ApplicationException(String.Format("Unknown PropertyKind calculating display name: \"{0}\"",
										propertyInfo.PropertyKind));
							}
							string anyCategoriesProp = "";
							if (catFlag == 1)
								anyCategoriesProp = "[cat]";
							
							ClvItem sub = new ClvItem(anyCategoriesProp + propertyDescr);
							EnsureSubItemCount(sub, ListTypes.Columns.Count);
							// The tag carries the type, the property info and the category flag.
							// The paint handlers later read IsChecked and PropertyInfo.Format from
							// it.
							PropertyItemTag dt = new PropertyItemTag();
							dt.Type = type;
							dt.PropertyInfo = propertyInfo;
							sub.Tag = dt;
							dt.Cat = catFlag;
							item.Items.Add(sub);
						}
						// Only the children of this group are sorted. The group rows themselves
						// stay in the order of the sorted type list.
						item.Items.Sort(new ClvItemComparer(), false);	// false => no nested sorting
					}		// if some properties to display for type
				}				// for each known type
			}
			SelectItemByTag(ListTypes.Items, savedScrollToPosition);
			AddPaintHandlers(ListTypes.Items, 1, 2, PaintShortFormatMarker);
			AddPaintHandlers(ListTypes.Items, 2, 2, PaintLongFormatMarker);
			AddPaintHandlers(ListTypes.Items, 3, 2, PaintCheckMark);
			ListTypes.EndUpdate();
			// The widths are given in 96-DPI units through From96Dpi and are set only on the first
			// population. Later rebuilds leave whatever widths the columns have by then.
			if (typeListSized == false)
			{
				typeListSized = true;
				ListTypes.Columns[0].Width = this.From96Dpi(170);
				ListTypes.Columns[1].Width = this.From96Dpi(30);
				ListTypes.Columns[2].Width = this.From96Dpi(30);
				ListTypes.Columns[3].Width = this.From96Dpi(30);
			}
		}
		/// <summary>
		/// Copies the licensed graphable types into a new list, so the Add and Sort below do not
		/// touch the collection returned by the options. BowTieSystem is appended only when the
		/// case file licenses it, and the result is ordered with a TypeNameComparer built from the
		/// case file.
		/// </summary>
		private List<Type> GetSortedGraphableTypes()
		{
			List<Type> toReturn = new List<Type>(currentDisplayOptions.GetAllLicensedGraphableTypes());
			Type configType = typeof(BowTieSystem);
			if (currentDisplayOptions.OwningCaseFile.IsLicensedType(configType))
			{
				toReturn.Add(configType);
			}
			toReturn.Sort(new TypeNameComparer(currentDisplayOptions.OwningCaseFile));
			return toReturn;
		}
		
		/// <summary>
		/// Only property rows carry a PropertyItemTag, so the as-cast yields null for group rows
		/// and nothing is drawn on them. Checked rows get the large cached image and unchecked rows
		/// get the small one, drawn 2 pixels below the top of the paint rectangle.
		/// </summary>
		private void PaintCheckMark(object sender, ClvSubItem.PaintLocationEventArgs e)
		{
			ClvSubItem clvSubItem = (ClvSubItem)sender;
			
			PropertyItemTag dp = clvSubItem.Item.Tag as PropertyItemTag;
			
			if (dp != null)
			{
				if (dp.IsChecked == true)
					e.Graphics.DrawImageUnscaled(cachedImageLarge, e.PaintRectangle.X, e.PaintRectangle.Y + 2);
				else
					e.Graphics.DrawImageUnscaled(cachedImageSmall, e.PaintRectangle.X, e.PaintRectangle.Y + 2);
			}
		}
		/// <summary>
		/// This uses the images the other way round from PaintCheckMark: the small image marks a
		/// row that is checked and has Short format, and every other property row gets the large
		/// one. For a checked Long-format property, this column shows large, the long-format column
		/// shows small and the check column shows large.
		/// </summary>
		private void PaintShortFormatMarker(object sender, ClvSubItem.PaintLocationEventArgs e)
		{
			ClvSubItem clvSubItem = (ClvSubItem)sender;
			
			PropertyItemTag dp = clvSubItem.Item.Tag as PropertyItemTag;
			
			if (dp != null)
			{
				if ((dp.IsChecked == true) && (dp.PropertyInfo.Format == StylingPropertyInfo.FormatEnum.Short))
					e.Graphics.DrawImageUnscaled(cachedImageSmall, e.PaintRectangle.X, e.PaintRectangle.Y + 2);
				else
					e.Graphics.DrawImageUnscaled(cachedImageLarge, e.PaintRectangle.X, e.PaintRectangle.Y + 2);
			}
		}
		/// <summary>
		/// This mirrors PaintShortFormatMarker for Long format. Because Format holds a single
		/// value, a checked row gets the small image in at most one of the two format columns.
		/// </summary>
		private void PaintLongFormatMarker(object sender, ClvSubItem.PaintLocationEventArgs e)
		{
			ClvSubItem clvSubItem = (ClvSubItem)sender;
			
			PropertyItemTag dp = clvSubItem.Item.Tag as PropertyItemTag;
			if (dp != null)
			{
				if ((dp.IsChecked == true) && (dp.PropertyInfo.Format == StylingPropertyInfo.FormatEnum.Long))
					e.Graphics.DrawImageUnscaled(cachedImageSmall, e.PaintRectangle.X, e.PaintRectangle.Y + 2);
				else
					e.Graphics.DrawImageUnscaled(cachedImageLarge, e.PaintRectangle.X, e.PaintRectangle.Y + 2);
			}
		}
		
	}
}
