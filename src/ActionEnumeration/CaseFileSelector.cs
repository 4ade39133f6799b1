using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using System.IO;
using Tordaza.BowTieXP;
using Tordaza.BowTieXP.Data;
using Tordaza.BowTieXP.Data.Incidents;
using Tordaza.BowTieXP.Data.UI;
using Tordaza.Windows.Forms;

namespace ActionEnumeration
{
    /**<summary>This user control lets the user pick two case files, or two objects of the same type
     * contained in them.</summary>
     * <remarks>The tree displays all loaded case files and their contained bow tie
     * objects; the panels beside it show the first and the second selected item.</remarks>*/
    internal sealed partial class CaseFileSelector : System.Windows.Forms.UserControl
    {
        /// <summary>
        /// Maps each loaded case file to the path it was opened from. Each key occurs only once.
        /// </summary>
        private Dictionary<BowTieCaseFile, string> caseFiles = new Dictionary<BowTieCaseFile, string>();

        // Use by the designer to detect design time mode
        private bool isDesignMode = System.ComponentModel.LicenseManager.UsageMode == System.ComponentModel.LicenseUsageMode.Designtime;

        /// <summary>
        /// item1 and item2 back Primary and Secondary. They are set through the properties so the
        /// labels stay in step.
        /// </summary>
        private Object item1 = null;
        private Object item2 = null;


        public CaseFileSelector()
        {
            // All later steps use controls created here. SummaryCaseFile writes lTitle, and the
            // event attach needs clvCaseFiles.
            InitializeComponent();

            SummaryCaseFile = null;

            AttachClvCaseFilesEvents();

            // No rescaling has happened yet, so the current DPI serves as both the old and the new
            // value.
            SizeUIControls(this.GetDeviceDpi(), this.GetDeviceDpi());
        }

        protected override void RescaleConstantsForDpi(int deviceDpiOld, int deviceDpiNew)
        {
            base.RescaleConstantsForDpi(deviceDpiOld, deviceDpiNew);
            // A DPI change rebuilds the image list for the new size and re-places the splitter
            // buttons.
            SizeUIControls(deviceDpiOld, deviceDpiNew);
        }

        private void SizeUIControls(int deviceDpiOld, int deviceDpiNew)
        {
            // Icons.Inst is only used outside the designer.
            if (!isDesignMode)
                clvCaseFiles.SmallImageList = Icons.Inst.GetEntityTreeSmallImageList(this);

            bOpen.UpdateOptionalImageFromSvg(16);  // Scaling from Designer can cause loss of icon
            SizeAddRemoveCaseFileButtons();
        }


        // Event stuff                
        public event EventHandler ContentChanged;
        /// <summary>
        /// bAdd_Click and bRemove_Click always raise ContentChanged, even when nothing changed. A
        /// double-click raises it only after a slot was filled.
        /// </summary>
        private void OnSelectionChanged()
        {
            if (ContentChanged != null)
                ContentChanged(this, new EventArgs());
        }


        /**<summary>The position of the splitter.</summary>*/
        public int SplitterPosition
        {
            get
            {
                return splitter.Left;
            }
            set
            {
                splitter.Left = value;
            }
        }


        /**<summary>True when two different objects of the same type are selected.</summary>*/
        public bool ArePrimarySecondaryDistinct()
        {
            // GetType compares exact runtime types, so a derived type and its base count as
            // different. != on object compares references. Both null checks come first, so GetType
            // is never called on null.
            return (item1 != null && item2 != null && (Primary.GetType() == Secondary.GetType()) && (Primary != Secondary));
        }


        /// <summary>
        /// A negative insertionIndex appends the root row. Any other value inserts it at that
        /// top-level position. A case file already present is ignored, and its stored path is not
        /// updated.
        /// </summary>
        public void AddCaseFile(BowTieCaseFile caseFile, string caseFileFilePath, int insertionIndex)
        {
            if (!caseFiles.ContainsKey(caseFile))
            {
                // The path must be stored before the tree is built, because
                // CaseFileSingleLineDescr throws for a case file that is not yet in this
                // dictionary.
                caseFiles.Add(caseFile, caseFileFilePath);

                clvCaseFiles_AddCaseFileToTree(caseFile, insertionIndex);
            }          
        }

        public BowTieCaseFile SummaryCaseFile
        {
           set
            {
                BowTieCaseFile caseFile = value;
                // A null value falls back to the empty case file, so ToTerm always has a case file
                // for its terminology.
                if (caseFile == null)
                {
                    caseFile = Config.Inst.EmptyCaseFile;
                }

                lTitle.Text = caseFile.ToTerm(DiffStrings.LoadCaseFilesControl_EitherSelectTwoEntireCaseFilesOrTwoObjectsOfTheSame);
            }
        }


        /**<summary>Remove a case file from the GUI.</summary>
        /**<note>The caller should delete the case file instance by itself.</note>*/
        public void RemoveCaseFile(BowTieCaseFile caseFile)
        {
            if (caseFiles.ContainsKey(caseFile))
            {
                // Remove from our internal list
                caseFiles.Remove(caseFile);

                // And remove from the tree
                foreach (Tordaza.Windows.Forms.ClvItem cfi in this.clvCaseFiles.Items)
                {
                    if (cfi.Tag == caseFile)
                    {
                        // Removing an item from the collection being enumerated would break the
                        // enumerator on its next step, so the loop must stop right after the
                        // removal. Only top-level rows are searched, matched by their Tag
                        // reference.
                        this.clvCaseFiles.Items.Remove(cfi);
                        break;
                    }
                }
            }
        }

        private string CaseFileSingleLineDescr(BowTieCaseFile caseFile)
        {
            // Every caller must register the case file first. This includes Primary and Secondary,
            // which look up an entity's owning case file.
            if (!caseFiles.ContainsKey(caseFile))
                throw new ArgumentException("Case file not in our tree");

            string name = "";
            // A non-empty RemoteName takes precedence over the stored path.
            if (caseFile.RemoteName != null && caseFile.RemoteName != "")
                name = caseFile.RemoteName;
            else
            {
                try
                {
                    // In .NET Framework, Path.GetFileName throws ArgumentException on invalid path
                    // characters. In that case the whole stored string is shown. For example, a
                    // stored path of C:\cases\plant.btf shows as plant.btf.
                    name = Path.GetFileName(caseFiles[caseFile]);
                }
                catch
                {
                    name = caseFiles[caseFile];
                }
            }

            return name;
        }

        /**<summary>Loads the specified file into the visual bow tie case file object explorer.</summary>*/
        private void clvCaseFiles_AddCaseFileToTree(BowTieCaseFile caseFile, int insertionIndex)
        {
            // Add the case file to the case file tree view

            // Add the root
            string name = CaseFileSingleLineDescr(caseFile);
            Tordaza.Windows.Forms.ClvItem caseFileTreeItem = new Tordaza.Windows.Forms.ClvItem(DiffStrings.LoadCaseFilesControl_CaseFile + " '" + name);
            // The index refers to the image list assigned in SizeUIControls.
            caseFileTreeItem.ImageIndex = (int)caseFile.CaseFileContainer.TreeViewImageIndex;
            caseFileTreeItem.Font = new Font(caseFileTreeItem.Font, FontStyle.Bold);
            // SelectedClvItem returns the Tag, and RemoveCaseFile finds the row by it, so the Tag
            // must be the model object itself.
            caseFileTreeItem.Tag = caseFile;
            caseFileTreeItem.Expanded = true;
            caseFileTreeItem.SetItemRowColors(Color.Black, System.Drawing.Color.FromArgb(255, 255, 225));
            
            // Add the incidents
            if (FeatureFlags.Options.IsRuntime && caseFile.Incidents.Incidents.Count > 0)
            {
                // This row's Tag is the incident container, not an incident.
                Tordaza.Windows.Forms.ClvItem incidentRoot = new Tordaza.Windows.Forms.ClvItem(caseFile.ToTerm(DiffStrings.IncidentS));
                incidentRoot.ImageIndex = (int)caseFile.Incidents.TreeViewImageIndex;
                incidentRoot.Tag = caseFile.Incidents;
                incidentRoot.Expanded = false;
                caseFileTreeItem.Items.Add(incidentRoot);

                foreach (Incident incident in caseFile.Incidents.Incidents)
                {
                    Tordaza.Windows.Forms.ClvItem incidentItem = new Tordaza.Windows.Forms.ClvItem(incident.Text);
                    incidentItem.ImageIndex = (int)incident.TreeViewImageIndex;
                    incidentItem.Tag = incident;
                    incidentItem.Expanded = false;
                    incidentRoot.Items.Add(incidentItem);

                    // Add incident diagrams
                    foreach (IncidentDiagram incidentDiagram in incident.IncidentDiagrams)
                    {
                        Tordaza.Windows.Forms.ClvItem idClvItem = new Tordaza.Windows.Forms.ClvItem(incidentDiagram.Text);
                        idClvItem.ImageIndex = (int)incidentDiagram.TreeViewImageIndex;
                        idClvItem.Tag = incidentDiagram;
                        idClvItem.Expanded = false;
                        incidentItem.Items.Add(idClvItem);
                    }
                }
            }  
            
            // Add the groups
            if (FeatureFlags.Options.BowTieIsRiskAssessment && caseFile.BowTieGroupContainer.BowTieGroups.Count > 0)
            {
                // Groups appear only in risk-assessment mode, with their hazards as children.
                foreach (BowTieGroup group in caseFile.BowTieGroupContainer.BowTieGroups)
                {
                    Tordaza.Windows.Forms.ClvItem groupItem = new Tordaza.Windows.Forms.ClvItem(group.GetAbbreviatedTypeDescription() + ": " + group.Text);
                    groupItem.ImageIndex = (int)group.TreeViewImageIndex;
                    groupItem.Tag = group;
                    groupItem.Expanded = false;
                    caseFileTreeItem.Items.Add(groupItem);

                    foreach (Hazard hazard in group.Hazards)
                    {
                        Tordaza.Windows.Forms.ClvItem hazardItem = new Tordaza.Windows.Forms.ClvItem(hazard.GetAbbreviatedTypeDescription() + ": " + hazard.Text);
                        hazardItem.ImageIndex = (int)hazard.TreeViewImageIndex;
                        hazardItem.Tag = hazard;
                        hazardItem.Expanded = true;
                        groupItem.Items.Add(hazardItem);
                    }
                }
            }

            // Actually add the case file to the tree view.
            if (insertionIndex < 0)
                clvCaseFiles.Items.Add(caseFileTreeItem);
             else
                clvCaseFiles.Items.Insert(insertionIndex, caseFileTreeItem);
        }

        /**<summary>Removes all case files and clears both selections.</summary>*/
        public void ResetCaseFiles()
        {
            // Events are detached while resetting, so clearing the items does not run
            // UpdateAddRemoveButtonsEnabled halfway through. ContentChanged is not raised here.
            DetachClvCaseFilesEvents();

            caseFiles.Clear();
            // The setters also clear the detail labels, so they must run rather than clearing
            // item1 and item2 directly.
            Primary = null;
            Secondary = null;
            clvCaseFiles.Items.Clear();

            AttachClvCaseFilesEvents();
        }

        private void AttachClvCaseFilesEvents()
        {
            this.clvCaseFiles.SelectedItemsChanged += new System.EventHandler(this.clvCaseFiles_SelectedItemsChanged);
        }

        private void DetachClvCaseFilesEvents()
        {
            // A fresh delegate still unsubscribes, because delegates compare equal by target and
            // method.
            this.clvCaseFiles.SelectedItemsChanged -= new System.EventHandler(this.clvCaseFiles_SelectedItemsChanged);
        }

        // Used to update the various controls to correspond with the currently selected browser tree 'row'.
        private void clvCaseFiles_SelectedItemsChanged(object sender, System.EventArgs e)
        {
            UpdateAddRemoveButtonsEnabled();
        }


        /**<summary>Returns the absolute filepath for the given bow tie case file.</summary>*/
        public string GetFilePath(BowTieCaseFile caseFile)
        {
            // An unknown case file yields an empty string rather than null.
            if (caseFiles.ContainsKey(caseFile))
                return caseFiles[caseFile];
            else
                return "";
        }


        /**<summary>The first selected object in the case file controls tree.</summary>*/
        public object Primary
        {
            get
            {
                return item1;
            }
            set
            {
                if (value == null)
                {
                    // No selection, so just clear the labels.
                    lType.Text = "";
                    lCaseFileFileName.Text = "";
                    lCaseFileName.Text = "";
                }
                else
                {
                    // If the selected bow tie case file object is a bow tie case file, then set the textboxes as needed for
                    // that object.
                    if (value is BowTieCaseFile)
                    {
                        // For a case file, lCaseFileFileName gets the short name and lCaseFileName
                        // gets the full stored path.
                        lType.Text = DiffStrings.LoadCaseFilesControl_CaseFile;
                        BowTieCaseFile caseFile = (BowTieCaseFile)value;

                        lCaseFileFileName.Text = CaseFileSingleLineDescr(caseFile);
                        lCaseFileName.Text = caseFiles[caseFile];
                    }
                    else
                    // Else just use the textboxes associated with the bow tie object's owning bow tie case file.
                    {
                        // Any value that is neither a BowTieCaseFile nor an Entity fails this cast
                        // with an InvalidCastException.
                        Entity bto = (Entity)value;
                        lType.Text = bto.GetTypeDescription();
                        lCaseFileFileName.Text = CaseFileSingleLineDescr(bto.OwningBowTieCaseFile);
                        lCaseFileName.Text = bto.Text;
                    }
                }

                // The field is set only after the labels are filled. If CaseFileSingleLineDescr
                // throws for an unregistered case file, Primary keeps its previous value, though
                // lType may already show the new type.
                item1 = value;
            }
        }

        /**<summary>The second selected object in the case file controls tree.</summary>*/
        public object Secondary
        {
            get
            {
                return item2;
            }
            set
            {
                if (value == null)
                {
                    // No selection so just use the empty value.
                    lType2.Text = "";
                    lCaseFileFileName2.Text = "";
                    lCaseFileName2.Text = "";
                }
                else
                {
                    // If the selected bow tie case file object is a bow tie case file, then set the textboxes as needed
                    // for that object.
                    if (value is BowTieCaseFile)
                    {
                        BowTieCaseFile caseFile = (BowTieCaseFile)value;
                        lType2.Text = DiffStrings.LoadCaseFilesControl_CaseFile;
                        lCaseFileFileName2.Text = CaseFileSingleLineDescr(caseFile);
                        lCaseFileName2.Text = caseFiles[caseFile];
                    }
                    else
                    // Else just use the textboxes associated with the bow tie object's owning bow tie case file.
                    {
                        Entity bto = (Entity)value;
                        lType2.Text = bto.GetTypeDescription();
                        lCaseFileFileName2.Text = CaseFileSingleLineDescr(bto.OwningBowTieCaseFile);
                        lCaseFileName2.Text = bto.Text;
                    }
                }

                // As with Primary, the field is set only after the labels succeed.
                item2 = value;
            }
        }

        
        // Used to add a new already existing bow tie case file to the visual representation of the current bow tie case
        // files.
        private void bOpen_Click(object sender, System.EventArgs e)
        {
            // Let the dialog service pick the case file.
            CaseDiffDialog.CaseFileSelectedEventArgs args = new CaseDiffDialog.CaseFileSelectedEventArgs();
            // The handler fills args synchronously. BowTieCaseFile stays null when no file was
            // chosen.
            CaseDiffDialog.Instance.RaiseCaseFileSelected(this, args);

            // If a file has been selected, retrieve it.
            if (args.BowTieCaseFile != null)
            {
                // Add the newly-retrieved bow tie case file to the visual representation.
                this.AddCaseFile(args.BowTieCaseFile, args.FilePath, -1);
            }
        }


        // Returns the object of the first highlighted item in the tree, or null when nothing is highlighted.
        private object SelectedClvItem
        {
            get
            {
                // This is null both when nothing is highlighted and when the first highlighted row
                // has no Tag.
                return clvCaseFiles.SelectedItems.Count > 0 ? clvCaseFiles.SelectedItems[0].Tag : null;
            }
        }

        // Used to enable the buttons that take over the highlighted tree item as first or second selection.
        private void UpdateAddRemoveButtonsEnabled()
        {
            // bAdd fills Primary and bRemove fills Secondary. The button for an occupied slot
            // stays usable for replacing it, even with another type. The button for the empty slot
            // only accepts a distinct object of the occupied slot's type.
            if (Primary != null && Secondary != null)
            {
                // If item1 and item2 are both not null, enable both buttons when an item is highlighted.
                bAdd.Enabled = SelectedClvItem != null;
                bRemove.Enabled = SelectedClvItem != null;
            } 
            else if (Primary == null && Secondary == null)
            {
                // If item1 and item2 are both null, enable both buttons when an item is highlighted.
                bAdd.Enabled = SelectedClvItem != null;  
                bRemove.Enabled = SelectedClvItem != null;              
            }
            else if (Primary == null && Secondary != null)
            {
                // If item1 is null and item2 is not, detect if a bow tie object different to that of item2, but still
                // of the same type, is selected within the visual representation of the current bow tie case files.
                bAdd.Enabled = (SelectedClvItem != null) && 
                    (Secondary.GetType() == SelectedClvItem.GetType()) &&
                    (Secondary != SelectedClvItem);

                // Secondary can always be replaced. With nothing highlighted, a click keeps it and
                // still raises ContentChanged.
                bRemove.Enabled = true;
            }
            else if (Primary != null && Secondary == null)
            {
                // If item1 is not null and item2 is, then the first button stays enabled.
                bAdd.Enabled = true;

                // Next, detect if a bow tie object different to that of item1, but still of the same type, is selected
                // within the visual representation of the current bow tie case files.
                bRemove.Enabled = (SelectedClvItem != null) &&
                    (Primary.GetType() == SelectedClvItem.GetType()) &&
                    (Primary != SelectedClvItem);
            }  
        }

        /**<summary>Needed after a font size change to the splitter icons</summary>*/
        private void SizeAddRemoveCaseFileButtons()
        {
            // The buttons sit 3 pixels inside the splitter's left edge, so they follow it when it
            // is dragged.
            this.bAdd.Left = this.splitter.Left + 3;
            this.bRemove.Left = this.splitter.Left + 3;
            
            // The buttons sit at 22.2% and 66.6% of the splitter height, so a height of 450 gives
            // tops of 100 and 300. Convert.ToInt32 rounds halves to even.
            this.bAdd.Top = Convert.ToInt32(this.splitter.Height * 0.222);
            this.bRemove.Top = Convert.ToInt32(this.splitter.Height * 0.666);
        }

        // Location changed by the user
        private void splitter_LocationChanged(object sender, System.EventArgs e)
        {
            SizeAddRemoveCaseFileButtons();
        }

        private void SelectCasFilesControl_SizeChanged(object sender, System.EventArgs e)
        {
            SizeAddRemoveCaseFileButtons();
        }

        // Used to get the currently selected bow tie case file object from the visual representation of the current bow tie
        // case files.
        private void bAdd_Click(object sender, EventArgs e)
        {
            // If the currently-selected visual representation of a bow tie case file object is not null, set item1 equal to it.
            if (SelectedClvItem != null)
            {
                // Primary is replaced first, and then Secondary is dropped if its type differs, so
                // a kept pair is always of one type.
                Primary = SelectedClvItem;
            }

            // If item1  is not null, then detect if its type is the same as that of item2. If not, then set item2 to null.
            if (Secondary != null && Primary != null)
            {
                if (Secondary.GetType() != Primary.GetType())
                {
                    Secondary = null;
                }
            }

            // Correctly update the buttons.
            UpdateAddRemoveButtonsEnabled();

            // Raise the change event.
            OnSelectionChanged();
        }

        // Used to get the currently selected bow tie case file object from the visual representation of the current bow tie
        // case files.
        private void bRemove_Click(object sender, System.EventArgs e)
        {
            // If the currently-selected visual representation of a bow tie case file object is not null, set item2 equal to
            // it.
            if (SelectedClvItem != null)
            {
                // This mirrors bAdd_Click. The new Secondary wins, and a Primary of another type
                // is dropped.
                Secondary = SelectedClvItem;
            }

            // If item1  is not null, then detect if its type is the same as that of item2. If not, then set item1 to null.
            if (Secondary != null && Primary != null)
            {
                if (Secondary.GetType() != Primary.GetType())
                {
                    Primary = null;
                }
            }

            // Correctly update the buttons.
            UpdateAddRemoveButtonsEnabled();

            // Raise the change event.
            OnSelectionChanged();
        }

        // Used to correctly update the various fields within the bow tie case file and object view fields and the
        // visual representation of the current bow tie case files.
        private void clvCaseFiles_DoubleClick(object sender, System.EventArgs e)
        {
            // A double-click fills only the empty slot, under the same same-type, distinct-object
            // rule as the buttons. When both slots are filled it changes nothing, and the event is
            // raised only if a slot changed.
            bool toBeFired = false;

            // If item1 and item2 are both not null, do nothing.
            if (Primary != null && Secondary != null)
            {
                // Do nothing.
            }
            else if (Primary == null && Secondary == null)
            {
                // If the currently-selected visual representation of a bow tie case file object is not null, correctly
                // update the visual representation of those currently selected bow tie case file objects.
                if (SelectedClvItem != null)
                {
                    Primary = SelectedClvItem;
                    toBeFired = true;
                }
            }
            // If item1 is null, but item2 is not, then detect if the currently-selected visual representation of bow tie
            // case file objects type is the same as item2's type, as well as not being item2.
            else if (Primary == null && Secondary != null)
            {
                // The type and identity rules match ArePrimarySecondaryDistinct, so a double-click
                // cannot create an invalid pair.
                if ((SelectedClvItem != null) && Secondary.GetType() == SelectedClvItem.GetType() && (Secondary != SelectedClvItem))
                {
                    // If so, then correctly update the visual representation of those currently selected bow tie case file objects.
                    Primary = SelectedClvItem;
                    toBeFired = true;
                }
            }
            // If item2 is null, but item1 is not, then detect if the currently-selected visual representation of bow tie
            // case file objects type is the same as item1's type, as well as not being item1.
            else if (Primary != null && Secondary == null)
            {
                if ((SelectedClvItem != null) && Primary.GetType() == SelectedClvItem.GetType() && (Primary != SelectedClvItem))
                {
                    // If so, then correctly update the visual representation of those currently selected bow tie case file objects.
                    Secondary = SelectedClvItem;
                    toBeFired = true;
                }
            }

            // Correctly update the buttons.
            UpdateAddRemoveButtonsEnabled();

            // Raise the change event
            if (toBeFired)
                OnSelectionChanged();
        }
    }
}
