using System;
using System.Collections.Generic;
using System.Windows.Forms;
using Tordaza.BowTieXP.Data;
using Tordaza.Windows.Forms;

namespace ActionEnumeration {
    public sealed partial class DiagramOptionsPanel : UserControl {
        private void RebuildTree() {
            this.ListCaseFiles.BeginUpdate();
            RemovePaintHandlers(this.ListCaseFiles.Items, 1, 2, PaintCheckIcon);
            Dictionary<object, bool> oldExpandedStates = CaptureExpandedState(this.ListCaseFiles.Items);
            object lastSelected = GetSelectedTag(this.ListCaseFiles);
            this.ListCaseFiles.Items.Clear();
            if (this.currentDisplayOptions != null) {
                List<Type> typeList = GetSortedGraphableTypes();
                foreach (Type t in typeList) {
                    if (t == typeof(Tordaza.BowTieXP.Data.Action)) { continue; }
                    List<StylingPropertyInfo> types = this.currentDisplayOptions.GetAllPossibleColorizingPropertiesForType(t);
                    if (types.Count > 1) {
                        TypeDescription td = this.currentDisplayOptions.OwningCaseFile.GetTypeDescriptionObject(t);
                        string name = td.ActiveDescription;
                        ClvItem clvItemForType = new ClvItem(name);
                        EnsureSubItemCount(clvItemForType, this.ListCaseFiles.Columns.Count);
                        clvItemForType.Tag = t;
                        if (oldExpandedStates.ContainsKey(clvItemForType.Tag)) {
                            clvItemForType.Expanded = oldExpandedStates[t];
                        } else {
                            clvItemForType.Expanded = false;
                        }
                        this.ListCaseFiles.Items.Add(clvItemForType);
                        foreach (StylingPropertyInfo propertyInfo in types) {
                            int propertyInfoCat = 0;
                            string propertyMemberName = "";
                            if (propertyInfo == StylingPropertyInfo.Empty) {
                                propertyMemberName = DiagramStrings.FormDiagramDisplaySwitchboard_Default;
                            } else if (t == typeof(BowTieControl) && propertyInfo.PropertyItemType == typeof(SoobCategory)) {
                                propertyMemberName = this.currentDisplayOptions.OwningCaseFile.ToTerm(StringTable.GetResourceString(281383));
                            } else {
                                propertyMemberName = this.currentDisplayOptions.GetPropertyDisplayName(t, propertyInfo, out propertyInfoCat);
                            }
                            string prefixStr = "";
                            if (propertyInfoCat == 1) { prefixStr = StringTable.GetResourceString(281370); }
                            ClvItem clvItemForProperty = new ClvItem(prefixStr + propertyMemberName);
                            EnsureSubItemCount(clvItemForProperty, this.ListCaseFiles.Columns.Count);
                            PropertyItemTag propTag = new PropertyItemTag();
                            propTag.Type = t;
                            propTag.Cat = propertyInfoCat;
                            propTag.PropertyInfo = propertyInfo;
                            clvItemForProperty.Tag = propTag;
                            clvItemForType.Items.Add(clvItemForProperty);
                        }
                        clvItemForType.Items.Sort(new ClvItemComparer(), false);
                    }
                }
            }
            SelectItemByTag(this.ListCaseFiles.Items, lastSelected);//Reselect the same item.
            AddPaintHandlers(this.ListCaseFiles.Items, 1, 2, PaintCheckIcon);
            this.ListCaseFiles.EndUpdate();
            if (!colorTreeSized) {
                colorTreeSized = true;
                int treeMaxWidth = this.ListCaseFiles.Width - 75;
                this.ListCaseFiles.Columns[0].AutoSizeWidth(true);
                if (this.ListCaseFiles.Columns[0].Width > treeMaxWidth) { this.ListCaseFiles.Columns[0].Width = treeMaxWidth; }
            }
        }

        private string GetPropertyDescription(Type t, string s, out int cat) {
            TypeDescription td = this.currentDisplayOptions.OwningCaseFile.GetTypeDescriptionObject(t);
            string desc;
            if (td.TryGetPropertyDescription(s, out desc, out cat)) { return desc; }
            return s;
        }

        /// <summary>
        /// Handles the PaintLocation event on the clvSubItem for formatting the Switchboard Is-Checked styling.
        /// </summary>
        /// <param name="sender">Object that raised the event.</param>
        /// <param name="e">Event information.</param>
        private void PaintCheckIcon(object sender, ClvSubItem.PaintLocationEventArgs e) {
            ClvSubItem sub = (ClvSubItem)sender;
            ClvItem item = new ClvItem();

            PropertyItemTag tag = (PropertyItemTag)sub.Item.Tag;
            if (tag != null) {
                if (tag.IsChecked) {
                    e.Graphics.DrawImageUnscaled(this.cachedImageSmall, e.PaintRectangle.X, e.PaintRectangle.Y + 2);
                } else {
                    e.Graphics.DrawImageUnscaled(this.cachedImageLarge, e.PaintRectangle.X, e.PaintRectangle.Y + 2);
                }
            }

        }

        #region This adds and removes the subitem[] from the Display Switching Board as needs be.

        private void RemovePaintHandlers(ClvItemCollection itemsList, int subItemPosition, int offset, ClvSubItem.PaintLocationEventHandler subItemDelegate) {
            foreach (ClvItem itm in itemsList) {
                if (itm.Depth >= offset) { // Do not reference parent headers
                    itm.SubItems[subItemPosition].PaintLocation -= subItemDelegate;
                }
                RemovePaintHandlers(itm.Items, subItemPosition, offset, subItemDelegate);
            }
        }

        private void AddPaintHandlers(ClvItemCollection itemsList, int subItemPosition, int offset, ClvSubItem.PaintLocationEventHandler subItemDelegate) {
            foreach (ClvItem itm in itemsList) {
                if (itm.Depth >= offset) { // Do not reference parent headers
                    itm.SubItems[subItemPosition].PaintLocation += subItemDelegate;
                }
                AddPaintHandlers(itm.Items, subItemPosition, offset, subItemDelegate);
            }
        }

        private void EnsureSubItemCount(ClvItem parent, int itemColumnCount) {
            if (parent == null) { return; }
            if (itemColumnCount <= 0) { return; }
            while (parent.SubItems.Count < itemColumnCount) {
                parent.SubItems.Add(new ClvSubItem(""));
            }
        }
        #endregion

        #region This keeps a track of which node on the switchboard are expanded or collapsed - so we can rebuild the tree later.

        private Dictionary<object, bool> CaptureExpandedState(ClvItemCollection listItems) {
            Dictionary<object, bool> expandedStates = new Dictionary<object, bool>();
            foreach (object o in listItems) {
                ClvItem itm = (ClvItem)o;
                if (itm.Tag != null && !expandedStates.ContainsKey(itm.Tag)) { expandedStates.Add(itm.Tag, itm.Expanded); }
            }
            return expandedStates;
        }

        private object GetSelectedTag(ClvListView lv) {
            if (lv.SelectedItems.Count > 0) { return lv.SelectedItems[0].Tag; }
            return null;
        }

        private void SelectItemByTag(ClvItemCollection items, object o) {
            if (o == null) { return; }
            foreach (ClvItem item in items) {
                if (item.Tag != null) {
                    if (o.GetType() == typeof(Type) && item.Tag.GetType() == typeof(Type)) {
                        Type exp = (Type)o;
                        Type crnt = (Type)item.Tag;
                        if (exp == crnt) {
                            item.Selected = true;
                            break;
                        }
                    } else if (o.GetType() == typeof(PropertyItemTag) && item.Tag.GetType() == typeof(PropertyItemTag)) {
                        PropertyItemTag exp = (PropertyItemTag)item.Tag;
                        PropertyItemTag crnt = (PropertyItemTag)o;
                        if (exp.Type == crnt.Type && exp.PropertyInfo == crnt.PropertyInfo) {
                            item.Selected = true;
                            break;
                        }
                    }
                }
                SelectItemByTag(item.Items, o);
            }

        }
        #endregion

        private void SetExtraInfoFormat(object sender, EventArgs e) {
            if (!this.isLoaded) { return; }
            ClvSubItem subItem = this.ListTypes.GetItemUnderMouse();
            if (subItem != null) {
                ClvItem item = subItem.Item;
                PropertyItemTag tag = item.Tag as PropertyItemTag;
                if (tag == null) { return; }
                if (item.SubItems.IndexOf(subItem) == 0) { return; }
                Type type = tag.Type;
                StylingPropertyInfo oldFormat = tag.PropertyInfo;
                StylingPropertyInfo[] oldExtraFormats = this.currentDisplayOptions.GetExtraInformationToDisplay(type, true);
                List<StylingPropertyInfo> newExtra = new List<StylingPropertyInfo>();
                foreach (StylingPropertyInfo spi in oldExtraFormats) { newExtra.Add(spi); }
                int idx = item.SubItems.IndexOf(subItem);
                if (idx <= 3) {
                    foreach (StylingPropertyInfo spi in newExtra) {
                        if (IsSamePropertyInfo(spi, oldFormat)) {
                            newExtra.Remove(spi);//Old version
                            break;
                        }
                    }
                }
                switch (idx) {
                    case 1: oldFormat.Format = StylingPropertyInfo.FormatEnum.Short; newExtra.Add(oldFormat); break;
                    case 2: oldFormat.Format = StylingPropertyInfo.FormatEnum.Long; newExtra.Add(oldFormat); break;
                }
                this.currentDisplayOptions.SetExtraInformationToDisplay(type, newExtra);

            }
        }

        private void PickColorOnClick(object sender, EventArgs e) {
            if (!this.isLoaded) { return; }
            ClvSubItem subItem = this.ListCaseFiles.GetItemUnderMouse();
            if (subItem != null) {
                ClvItem item = subItem.Item;
                PropertyItemTag tag = item.Tag as PropertyItemTag;
                if (tag == null) { return; }
                if (item.SubItems.IndexOf(subItem) != 1) { return; }
                Type type = tag.Type;
                StylingPropertyInfo spi = tag.PropertyInfo;
                this.currentDisplayOptions.SetColorToDisplay(type, spi);
            }
        }

        private void HazardCodeDisplayChanged(object sender, EventArgs e) {
            if (!this.isLoaded) { return; }
            if (this.RadioLineDashed.Checked) {
                this.currentDisplayOptions.HazardCodeDisplayOption = DiagramDisplayOptions.HazardCodeDisplayOptionEnum.ShowOnEventShape;
            } else if (this.RadioLineDotted.Checked) {
                this.currentDisplayOptions.HazardCodeDisplayOption = DiagramDisplayOptions.HazardCodeDisplayOptionEnum.Hide;
            } else if (this.RadioLineSolid.Checked) {
                this.currentDisplayOptions.HazardCodeDisplayOption = DiagramDisplayOptions.HazardCodeDisplayOptionEnum.ShowOnHazardShape;
            }
        }

        private void ShowActionStateChanged(object sender, EventArgs e) {
            if (!this.isLoaded) { return; }
            if (this.RadioLayoutRight.Checked) {
                this.currentDisplayOptions.ShowActionState = DiagramDisplayOptions.ShowActionStateEnum.None;
            } else if (this.RadioToggleOn.Checked) {
                this.currentDisplayOptions.ShowActionState = DiagramDisplayOptions.ShowActionStateEnum.Overdue;
            } else if (this.RadioLayoutLeft.Checked) {
                this.currentDisplayOptions.ShowActionState = DiagramDisplayOptions.ShowActionStateEnum.Uncompleted;
            } else if (this.RadioLayoutTop.Checked) {
                this.currentDisplayOptions.ShowActionState = DiagramDisplayOptions.ShowActionStateEnum.All;
            }
        }

        private void BowTieGroupNameChanged(object sender, EventArgs e) {
            if (!this.isLoaded) { return; }
            if (this.RadioColorNone.Checked) {
                this.currentDisplayOptions.BowTieGroupNameDisplayOption = DiagramDisplayOptions.LocationNameDisplayOptionEnum.Hide;
            } else if (this.RadioColorCustom.Checked) {
                this.currentDisplayOptions.BowTieGroupNameDisplayOption = DiagramDisplayOptions.LocationNameDisplayOptionEnum.ShowOnEventShape;
            } else if (this.RadioColorAuto.Checked) {
                this.currentDisplayOptions.BowTieGroupNameDisplayOption = DiagramDisplayOptions.LocationNameDisplayOptionEnum.ShowOnHazardShape;
            }
        }

        private void ShowActivitiesChanged(object sender, EventArgs e) {
            if (!this.isLoaded) { return; }
            if (this.RadioModeOne.Checked) {
                this.currentDisplayOptions.ShowActivitiesState = DiagramDisplayOptions.ShowActivitiesStateEnum.None;
            } else if (this.RadioModeTwo.Checked) {
                this.currentDisplayOptions.ShowActivitiesState = DiagramDisplayOptions.ShowActivitiesStateEnum.All;
            }
        }

        private void RiskAssessmentsOnConsequencesChanged(object sender, EventArgs e) {
            if (!this.isLoaded) { return; }
            DiagramDisplayOptions.RiskAssessmentsDisplayModeEnum mode = DiagramDisplayOptions.RiskAssessmentsDisplayModeEnum.Off;
            if (this.CheckUnderline.Checked) {
                mode |= DiagramDisplayOptions.RiskAssessmentsDisplayModeEnum.Initial;
            }
            if (this.CheckItalic.Checked) {
                mode |= DiagramDisplayOptions.RiskAssessmentsDisplayModeEnum.Residual;
            }
            this.currentDisplayOptions.RiskAssessmentsOnConsequencesDisplayMode = mode;
        }

        private void ShowEmptyConsequenceAssessmentsChanged(object sender, EventArgs e) {
            if (!this.isLoaded) { return; }
            this.currentDisplayOptions.ShowEmptyRiskAssessmentsOnCons = this.CheckBold.Checked;
        }

        private void RiskAssessmentsOnHazardChanged(object sender, EventArgs e) {
            if (!this.isLoaded) { return; }
            DiagramDisplayOptions.RiskAssessmentsDisplayModeEnum mode = DiagramDisplayOptions.RiskAssessmentsDisplayModeEnum.Off;
            if (this.CheckShowNotes.Checked) {
                mode |= DiagramDisplayOptions.RiskAssessmentsDisplayModeEnum.Initial;
            }
            if (this.CheckShowLinks.Checked) {
                mode |= DiagramDisplayOptions.RiskAssessmentsDisplayModeEnum.Residual;
            }
            this.currentDisplayOptions.RiskAssessmentsOnHazardDisplayMode = mode;
        }

        private void ShowEmptyHazardAssessmentsChanged(object sender, EventArgs e) {
            if (!this.isLoaded) { return; }
            this.currentDisplayOptions.ShowEmptyRiskAssessmentsOnHaz = this.CheckShowLabels.Checked;
        }

        private void ShowHazardAssessmentsOnTopEventChanged(object sender, EventArgs e) {
            if (!this.isLoaded) { return; }
            this.currentDisplayOptions.ShowHazardRiskAssessmentsOnTopEvent = this.CheckShowHidden.Checked;
        }

        private void ActionColorStyleChanged(object sender, EventArgs e) {
            if (!this.isLoaded) { return; }
            if (this.RadioShapeDiamond.Checked) {
                this.currentDisplayOptions.ActionColorStyle = DiagramDisplayOptions.ActionColorStyleEnum.Default;
            } else if (this.RadioShapeOval.Checked) {
                this.currentDisplayOptions.ActionColorStyle = DiagramDisplayOptions.ActionColorStyleEnum.Priority;
            } else if (this.RadioPreviewTwo.Checked) {
                this.currentDisplayOptions.ActionColorStyle = DiagramDisplayOptions.ActionColorStyleEnum.Category;
            } else if (this.RadioToggleOff.Checked) {
                this.currentDisplayOptions.ActionColorStyle = DiagramDisplayOptions.ActionColorStyleEnum.Overdue;
            } else if (this.RadioShapeRect.Checked) {
                this.currentDisplayOptions.ActionColorStyle = DiagramDisplayOptions.ActionColorStyleEnum.Completeness;
            }
        }

        private void ColorizeExtraInfoChanged(object sender, EventArgs e) {
            if (!this.isLoaded) { return; }
            if (this.RadioHeaderCaps.Checked) {
                this.currentDisplayOptions.ColorizeExtraInfo = DiagramDisplayOptions.ColorizeExtraInfoModeEnum.Off;
            } else if (this.RadioHeaderPlain.Checked) {
                this.currentDisplayOptions.ColorizeExtraInfo = DiagramDisplayOptions.ColorizeExtraInfoModeEnum.Solid;
            } else if (this.RadioHeaderBold.Checked) {
                this.currentDisplayOptions.ColorizeExtraInfo = DiagramDisplayOptions.ColorizeExtraInfoModeEnum.Gradients;
            }
        }

        private void EditDefaultFont(object sender, EventArgs e) {
            if (!this.isLoaded) { return; }
            DiagramDisplayOptions.FontAndColor fac = this.currentDisplayOptions.DefaultFont;
            using (System.Windows.Forms.FontDialog fd = ShowFontDialog((System.Drawing.Font)fac.Font, fac.Color)) {
                DialogResult dlgRes = fd.ShowDialog(this);
                if (dlgRes == DialogResult.OK) {
                    try {
                        fac.Font = (BowTieFont)fd.Font;
                        fac.Color = fd.Color;
                        this.currentDisplayOptions.DefaultFont = fac;
                    }
                    catch (Exception ex) {
                        ErrorReporter2.Instance.WriteLog(ex);
                        string strTitle = DiagramStrings.AdvFilterEditorControl_Error;
                        string strMsg = DiagramStrings.DiagramDisplayOptionsControl_SorryCanTSelectThisFont;
                        MessageBox.Show(this, strMsg, strTitle, MessageBoxButtons.OK, MessageBoxIcon.Warning, MessageBoxDefaultButton.Button1);
                    }
                }
            }
        }

        private void EditDefaultExtraInfoFont(object sender, EventArgs e) {
            if (!this.isLoaded) { return; }
            DiagramDisplayOptions.FontAndColor fac = this.currentDisplayOptions.DefaultExtraInfoFont;
            using (System.Windows.Forms.FontDialog fd = ShowFontDialog((System.Drawing.Font)fac.Font, fac.Color)) {
                DialogResult dlgRes = fd.ShowDialog(this);
                if (dlgRes == DialogResult.OK) {
                    try {
                        fac.Font = (BowTieFont)fd.Font;
                        fac.Color = fd.Color;
                        this.currentDisplayOptions.DefaultExtraInfoFont = fac;
                    }
                    catch (Exception ex) {
                        ErrorReporter2.Instance.WriteLog(ex);
                        string strTitle = DiagramStrings.AdvFilterEditorControl_Error;
                        string strMsg = DiagramStrings.DiagramDisplayOptionsControl_SorryCanTSelectThisFont;
                        MessageBox.Show(this, strMsg, strTitle, MessageBoxButtons.OK, MessageBoxIcon.Warning, MessageBoxDefaultButton.Button1);
                    }
                }
            }
        }

        private void ResetDefaults(object sender, EventArgs e) {
            if (!this.isLoaded) { return; }
            DiagramDisplayOptions resetObject = this.currentDisplayOptions.Clone() as DiagramDisplayOptions;
            resetObject.SetDefaults();
            this.currentDisplayOptions.DefaultFont = resetObject.DefaultFont;
            this.currentDisplayOptions.DefaultExtraInfoFont = resetObject.DefaultExtraInfoFont;
        }
    }
}
