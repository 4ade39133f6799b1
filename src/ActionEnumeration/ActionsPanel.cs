/*
 * Shows the actions contained in the selected incident as a two-level list, with an open group and
 * a completed group, and sends add, edit, navigate and report requests through
 * DiagramSelectionPanel.Instance. Setting SelectedIncident or re-enabling the panel calls
 * RefreshContent, which rebuilds the tooltips, the list, the button visibility and the list size.
 * Each rebuild saves the selected entities first and selects them again afterwards. The seven
 * columns are created once in SetupListEntries, and their positions (0 to 6) are relied on by
 * AddClvItem, FixColumnsWidths and the mouse handlers. Pixel sizes are given at 96 DPI and scaled
 * with deviceDPI, which RescaleConstantsForDpi keeps current.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Resources;
using System.Web;
using System.Windows.Forms;
using Tordaza.BowTieXP.Data;
using Tordaza.BowTieXP.Data.Incidents;
using Tordaza.Windows.Forms;
using Action = Tordaza.BowTieXP.Data.Action;

namespace ActionEnumeration
{
   /// <summary>
   /// A UserControl for tracking actions within bowties and other management tools.
   /// </summary>
   /// <remarks>In this UserControl we use the term "entry" because in generic terms
   /// this kind of UserControl should be applicable to all kinds of entities, not
   /// just actions.</remarks>
   public sealed class ActionsPanel : UserControl
   {
      /// <summary>
      /// Current device DPI used to scale every 96-DPI pixel constant in this class;
      /// RescaleConstantsForDpi updates it before images and sizes are recomputed.
      /// </summary>
      int deviceDPI;

      private Incident incidentSource; //the incident that owns the entities here, if any
      protected ClvListView ActionsList;
      private ImageList imageList;
      private Button buttonAdd;
      private Button buttonDel;
      private ToolTip toolTipsHelp;
      private Button buttonXLSX;

      /// <summary>
      /// Read once at construction; true while the control is hosted in the Visual Studio designer,
      /// where the SVG-based image list is not built.
      /// </summary>
      readonly bool designMode = System.ComponentModel.LicenseManager.UsageMode == LicenseUsageMode.Designtime;
      
      private System.ComponentModel.IContainer components = null;

      public ActionsPanel()
      {
         InitializeComponent();

         
         EnabledChanged += incidentPanel_EnabledChanged;
         SizeChanged += IncidentPanel_SizeChanged;

         // Needs ActionsList to exist, so it must follow InitializeComponent.
         SetupListEntries();

         buttonAdd.FlatAppearance.MouseOverBackColor = Color.LightYellow;
         buttonDel.FlatAppearance.MouseOverBackColor = Color.LightYellow;
         buttonXLSX.FlatAppearance.MouseOverBackColor = Color.LightYellow;

         deviceDPI = this.GetDeviceDpi();
         // The same DPI is passed as old and new because this is the first build of the images
         // rather than a change.
         RescaleImages(this.GetDeviceDpi(), this.GetDeviceDpi());
      }

     
      /// <summary>
      /// WinForms calls this when the control moves to a monitor with a different DPI; deviceDPI is
      /// stored first so the image rebuild and later column and row sizing use the new value.
      /// </summary>
      protected override void RescaleConstantsForDpi(int deviceDpiOld, int deviceDpiNew)
      {
         deviceDPI = deviceDpiNew;

         base.RescaleConstantsForDpi(deviceDpiOld, deviceDpiNew);

         RescaleImages(deviceDpiOld, deviceDpiNew);
      }

      private void RescaleImages(int oldDPI, int newDPI)
      {
         // Bullet icon edge length, derived from 16 pixels at 96 DPI.
         int imgHeight = DpiTools.From96Dpi(newDPI, 16);

         if (!designMode)
         {
            ImageList imgList = new ImageList();
            imgList.ImageSize = new Size(imgHeight, imgHeight);
            imgList.ColorDepth = ColorDepth.Depth32Bit;

            // Order matters: index 0 is the blue bullet and index 1 the green one, and AddClvItem
            // sets ImageIndex 0 on every action row.
            imgList.Images.Add(DpiTools.ImageFromSvg(GraphicResources.bullet_blue_16xLG_color.ToString(), imgHeight));
            imgList.Images.Add(DpiTools.ImageFromSvg(GraphicResources.bullet_green_16xLG_color.ToString(), imgHeight));
            // The new list is attached before the previous one is disposed, so the list view never
            // refers to a disposed ImageList.
            ActionsList.SelectedImageList = imgList;
            ActionsList.SmallImageList = imgList;

            // On the first call this disposes the designer-created list from InitializeComponent.
            imageList?.Dispose();
            imageList = imgList;
         }

         // Button images use a 24-pixel base size at 96 DPI, scaled to newDPI.
         buttonAdd.UpdateOptionalImageFromSvg(24, newDPI);
         buttonXLSX.UpdateOptionalImageFromSvg(24, newDPI);
         buttonDel.UpdateOptionalImageFromSvg(24, newDPI);

         // Forces a repaint so rows draw with the resized images.
         ActionsList.Invalidate();
      }

      private void IncidentPanel_SizeChanged(object sender, EventArgs e)
      {
         FixEntryListWidth();
      }

      private void incidentPanel_EnabledChanged(object sender, EventArgs e)
      {
         RefreshContent();
      }


      /// <summary>
      /// Setter rebuilds only when a different incident reference is assigned; to redisplay the
      /// same incident after its data changed, call RefreshContent directly.
      /// </summary>
      public Incident SelectedIncident
      {
         get
         {
            return incidentSource;
         }
         set
         {
            if (incidentSource!=value)
            {
               incidentSource = value;
               RefreshContent();
            }
         }
      }


      public void RefreshContent()
      {
         // A disabled panel leaves the list as it was, and a missing incident empties it.
         // Re-enabling raises EnabledChanged, which refreshes it.
         if (!Enabled) return;

         // UpdateTooltips reads incidentSource.OwningBowTieCaseFile, so it is skipped when no
         // incident is set.
         if (incidentSource != null) UpdateTooltips();

         UpdateEntryList();

         // Adding is offered only for an incident that exists and is not read-only.
         buttonAdd.Visible = incidentSource != null && !incidentSource.IsReadOnly;
         UpdateEntryListButtons();
         FixEntryListWidth();
      }

      

      private void UpdateTooltips()
      {
         // The owning case file translates UI terms through ToTerm, so labels follow that file's
         // terminology.
         BowTieCaseFile bowTFile = incidentSource.OwningBowTieCaseFile;

         string recommendationsTerm = bowTFile.ToTerm(UiText.Recommendations);

         toolTipsHelp.SetToolTip(buttonAdd, string.Format(UiText.PanelRecommendations_AddNew0, recommendationsTerm));
         toolTipsHelp.SetToolTip(buttonXLSX, UiText.PanelRecommendations_CreateXLList);

      }

      /// <summary>
      /// Sizes the list to fill the panel, leaving a 75-pixel (96 DPI) strip to its right.
      /// Non-positive results are ignored, so a panel shrunk below the list's origin keeps the
      /// previous size. Example at 96 DPI: Width 600 and Left 10 give 600 - 10 - 75 = 515.
      /// </summary>
      private void FixEntryListWidth()
      {
         //set width of visible list, taking into account the height of a
         // vertical scroll bar if one will be displayed
         int width = Width - ActionsList.Left - DpiTools.From96Dpi(deviceDPI, 75);
         if (width > 0) ActionsList.Width = width;
         int height = Height - ActionsList.Top;
         if (height > 0) { ActionsList.Height = height; }
      }

      /// <summary>
      /// Builds the seven columns with blank headings; UpdateEntryList fills the headings with
      /// translated terms each time the list is rebuilt.
      /// </summary>
      private void SetupListEntries()
      {
         ActionsList.SelectedImageList = imageList;
         ActionsList.SmallImageList = imageList;

         ActionsList.Items.Clear();
         ActionsList.Columns.Clear();

         ActionsList.UseRecursiveSortForColumnClicks = true;
         ActionsList.ShowTreeLines = false;
         ActionsList.ShowRootTreeLines = false;
         ActionsList.GridLines = GridLines.None;
         ActionsList.HeaderStyle = ColumnHeaderStyle.Clickable;
        
         
         // Column 0 sorts with ActionTextComparer, which uses the tagged Action's Text instead of
         // the cell text.
         ClvColumnHeader columnHeader = ActionsList.Columns.Add("",DpiTools.From96Dpi(deviceDPI, 275 ));//Action
         columnHeader.SortDataType = SortDataType.Custom;
         columnHeader.CustomSortComparer = new ActionTextComparer();

         columnHeader = ActionsList.Columns.Add("", DpiTools.From96Dpi(deviceDPI, 10), ContentAlignment.MiddleLeft); //Code
         columnHeader.SortDataType = SortDataType.String;

         columnHeader = ActionsList.Columns.Add("", DpiTools.From96Dpi(deviceDPI, 10), ContentAlignment.MiddleLeft); //Target date
         // Date sort type, so target dates order chronologically rather than as strings.
         columnHeader.SortDataType = SortDataType.Date;

         columnHeader = ActionsList.Columns.Add("", DpiTools.From96Dpi(deviceDPI, 10), ContentAlignment.MiddleLeft);//Action party
         columnHeader.SortDataType = SortDataType.String;

         columnHeader = ActionsList.Columns.Add("", DpiTools.From96Dpi(deviceDPI, 10), ContentAlignment.MiddleLeft); //Priority
         columnHeader.SortDataType = SortDataType.String;

         columnHeader = ActionsList.Columns.Add("", DpiTools.From96Dpi(deviceDPI, 10), ContentAlignment.MiddleLeft); //Category
         columnHeader.SortDataType = SortDataType.String;

         columnHeader = ActionsList.Columns.Add("", DpiTools.From96Dpi(deviceDPI, 10), ContentAlignment.MiddleLeft); //From
         columnHeader.SortDataType = SortDataType.String;

         FixColumnsWidths();

      }

      /// <summary>
      /// Auto-sizes every column, then clamps each width to 70..250 pixels at 96 DPI, or 70..350
      /// for columns 0 (action) and 5 (category). Example at 96 DPI: an auto-sized width of 40
      /// becomes 70, and a 400-wide column 3 becomes 250.
      /// </summary>
      private void FixColumnsWidths()
      {
         //Fix bad column widths - Resize them unless we are sure that they are reasonable
         ActionsList.AutoSizeColumnWidths(true);
         //iterate through the columns and keep each width between a minimum and a maximum
         for (int i = 0; i < ActionsList.Columns.Count; i++)
         {
            ClvColumnHeader colHeader = ActionsList.Columns[i];

            int maxWidth = DpiTools.From96Dpi(deviceDPI, 250);
            if (i == 0 || i == 5) maxWidth = DpiTools.From96Dpi(deviceDPI, 350);

            int minWidth = DpiTools.From96Dpi(deviceDPI, 70);
            if (colHeader.Width > maxWidth) colHeader.Width = maxWidth;
            else if (colHeader.Width < minWidth)
            {
               colHeader.Width = minWidth;
            }
         }
      }


      /// <summary>
      /// Returns every Action inside the incident, except those whose nearest IncidentDiagram
      /// ancestor is not methodology-licensed; actions with no such ancestor are kept. The query is
      /// deferred, so each enumeration runs the containment search and filter again;
      /// UpdateEntryList enumerates it three times.
      /// </summary>
      private IEnumerable<Action> GetActions()
      {

         var actions = incidentSource.GetAllContainedOfType<Action>();
            var actionsToDiagram =
                    from action in actions
                    select new { a = action, inc = action.GetNearestParent<IncidentDiagram>() } into aa
                    where aa.inc == null || aa.inc.IsMethodologyLicensed
                    select aa.a;
         return actionsToDiagram;
                
      }

      /// <summary>
      /// With no incident the list is just emptied. Otherwise the list is rebuilt inside
      /// BeginUpdate/EndUpdate, and the selection is captured before Items.Clear discards the
      /// selected rows.
      /// </summary>
      private void UpdateEntryList()
      {
            if (incidentSource == null)
            {
                ActionsList.BeginUpdate();
                ActionsList.Items.Clear();
                ActionsList.EndUpdate();
            }
            else
            {
                ActionsList.BeginUpdate();

                List<Entity> selection = GetSelectedEntities();

                ActionsList.Items.Clear();

                var bowTFile = incidentSource.OwningBowTieCaseFile;

                //Set column headings appropriate to the editing context
                ActionsList.Columns[0].Text = bowTFile.ToTerm(UiText.Recommendations);
                ActionsList.Columns[1].Text = bowTFile.ToTerm(UiText.Code);
                ActionsList.Columns[2].Text = bowTFile.ToTerm(UiText.TargetDate);
                ActionsList.Columns[3].Text = bowTFile.ToTerm(UiText.ActionParty);
                ActionsList.Columns[4].Text = bowTFile.ToTerm(UiText.Priority);
                ActionsList.Columns[5].Text = bowTFile.ToTerm(UiText.Category);
                ActionsList.Columns[6].Text = bowTFile.ToTerm(UiText.IncidentManager_BelongsTo);

                // Each later enumeration of this query re-evaluates it.
                var actions = GetActions();

                //construct groups
                ClvItem lstEntries1 = new ClvItem("");
                // Group rows carry no Tag, so handlers that cast Tag to Action ignore them.
                ConstructStandardListItem(lstEntries1);
                    ActionsList.Items.Add(lstEntries1);
                    lstEntries1.Expanded = true;
                CopyColors(lstEntries1);
                lstEntries1.SetItemRowColors(DiagramSelectionPanel.AccentColor, SystemColors.Window);
                ClvItem lstEntries2 = new ClvItem("");
                ConstructStandardListItem(lstEntries2);
                    ActionsList.Items.Add(lstEntries2);
                    lstEntries2.Expanded = true;
                CopyColors(lstEntries2);
                lstEntries2.SetItemRowColors(DiagramSelectionPanel.AccentColor, SystemColors.Window);

                // fillNodeList takes the completed root first: lstEntries2 receives completed
                // actions and lstEntries1 open ones.
                fillNodeList(actions, lstEntries2, lstEntries1);

                var openEntities = actions.Count(a => !a.Completed);
                var closedEntities  = actions.Count()- openEntities;

                // The singular term is used only for exactly one: 1 open action uses ActionText,
                // while 0 or 3 use ActionsText. The translated term is appended after the count
                // formatted with GroupHeaderFormat.
                if (openEntities!=1)
                {
                    lstEntries1.Text = string.Format(UiText.GroupHeaderFormat, openEntities.ToString()) + bowTFile.ToTerm(UiText.ActionsText + UiText.IncidentManager_Action_Open);
                }
                else
                {
                    lstEntries1.Text = string.Format(UiText.GroupHeaderFormat, openEntities.ToString()) + bowTFile.ToTerm(UiText.ActionText + UiText.IncidentManager_Action_Open);
                }

                if (closedEntities!=1)
                {
                    lstEntries2.Text = string.Format(UiText.GroupHeaderFormat, closedEntities.ToString()) + bowTFile.ToTerm(UiText.ActionsCompleted);
                }
                else
                {
                    lstEntries2.Text = string.Format(UiText.GroupHeaderFormat, closedEntities.ToString()) + bowTFile.ToTerm(UiText.ActionCompleted);
                }
                // Widths are refitted after the new rows and headings are in place.
                FixColumnsWidths();

                ActionsList.EndUpdate();

                // Selection is restored by matching the saved entities against the rebuilt rows.
                RestoreSelection(ActionsList.Items, selection);
            }
      }

      /// <summary>
      /// Sends each action to exactly one root according to Completed, keeping the enumeration
      /// order within each group.
      /// </summary>
      private void fillNodeList(IEnumerable<Action> actions, ClvItem closedRoot, ClvItem openRoot)
      {
         foreach (Action a in actions)
         {
            if (a.Completed)
            {
               AddClvItem(closedRoot, a);
            }
            else
            {
               AddClvItem(openRoot, a);
            }
         }
      }

      /// <summary>
      /// Adds one 30-pixel (96 DPI), multiline row for an action, with the Action stored in Tag for
      /// the click handlers and the comparer. CopyColors runs before any SubItems index is written.
      /// </summary>
      private void AddClvItem(ClvItem parent, Action a)
      {
         ClvItem clvi = new ClvItem();
            CopyColors(clvi);
            clvi.Height = DpiTools.From96Dpi(deviceDPI, 30);
            clvi.SubItems[0].Multiline = true;
            clvi.Text = a.Name;
            clvi.Tag = a;
            parent.Items.Add(clvi);

            clvi.ImageIndex = 0;
            clvi.SelectedImageIndex = 0;

            clvi.SetItemRowColors(Color.Black, Color.White);

            clvi.SubItems[1].Text = a.Code;
            if (a.HasDateTarget)
            {
                clvi.SubItems[2].Text = a.DateTarget.ToShortDateString();
                // Overdue target dates are drawn in red.
                if (a.IsOverdue) clvi.SubItems[2].ForeColor = Color.Red;
            }
            else clvi.SubItems[2].Text = "";
            // Null-valued party, priority and category fields show as empty cells rather than
            // text.
            if (!a.ActionParty.IsNullValue) clvi.SubItems[3].Text = a.ActionParty.Description;
            else clvi.SubItems[3].Text = "";

            if (!a.Priority.IsNullValue) clvi.SubItems[4].Text = a.Priority.Text;
            else clvi.SubItems[4].Text = "";

            if (!a.Category.IsNullValue) clvi.SubItems[5].Text = a.Category.Text;
            else clvi.SubItems[5].Text = "";

            // FROM column, include the parent name
            Entity[] path = EntityUtility.Inst.GetPathTo(a, false);
            string from = "";
            // The From cell is filled only when the action sits under another entity, not directly
            // under the incident. In that case it is styled like a link, and listEntries_Click and
            // listEntries_MouseMove treat only a non-empty column 6 as clickable.
            if (a.Parent != null && !ReferenceEquals(a.Parent, incidentSource))
            {
               from = a.Parent.GetAbbreviatedTypeDescription()+": "+a.Parent.Text;
               clvi.SubItems[6].ForeColor = SystemColors.Highlight;
               clvi.SubItems[6].Font = new Font(ActionsList.Font.FontFamily,8.25f, FontStyle.Underline);
            }
            clvi.SubItems[6].Text = from;
            
            clvi.SubItems[6].Multiline = true;
            // Rows are taller than one text line, so every cell is aligned to the top left.
            foreach (ClvSubItem c in clvi.SubItems)
            {
               c.ControlContentAlignment = ContentAlignment.TopLeft;
            }
      }

      /// <summary>
      /// Delegates to DiagramSelectionPanel.EnsureSubItemCount with this list and the item.
      /// </summary>
      private void CopyColors(ClvItem clv)
      {
         DiagramSelectionPanel.EnsureSubItemCount(ActionsList, clv);
      }

      private void ConstructStandardListItem(ClvItem clvi)
      {
            clvi.Height = DpiTools.From96Dpi(deviceDPI, 30);
      }


     /// <summary>
     /// Shows a hand cursor over a row icon or a non-empty From cell, matching what
     /// listEntries_ItemIconClick and listEntries_Click act on.
     /// </summary>
     private void listEntries_MouseMove(object sender, MouseEventArgs e)
     {
            Cursor newCursor = Cursors.Default;
            ClvSubItem csi = ActionsList.GetItemUnderMouse();
            if (csi != null && csi.Item != null)
            {
               if (csi.Item.IsMouseOnIcon)
               {
                  newCursor = Cursors.Hand;
               }
               else if ((                        csi.Item.SubItems.IndexOf(csi)==6)
                     && csi.Text != "")
               {
                  newCursor = Cursors.Hand;
               }
            }
            ActionsList.Cursor = newCursor;
     }


      #region AddNew
      /// <summary>
      /// Raises an add request for the incident's Actions collection. The handler sets args.Added
      /// when it creates an entity, and that entity is then selected by matching it against the
      /// rows currently in the list.
      /// </summary>
      private void AddNewIncEntry(object sender, EventArgs e)
      {
         RequestAddNewEntityEventArgs args = new RequestAddNewEntityEventArgs(incidentSource.Actions);
         DiagramSelectionPanel.Instance.RaiseAddNewEntityRequest(args);
         if (args.Added != null)
         {
            //deselect any currently selected items
            ActionsList.SelectedItems.Clear();
            RestoreSelection(ActionsList.Items, new List<Entity> { args.Added });
         }

      }
      #endregion

      #region Edit entry
      /// <summary>
      /// Wired to buttonDel's Click. Collects the Actions of all selected rows, skipping group
      /// rows, and raises the alternate edit request with them.
      /// </summary>
      private void EditIncEntry(object sender, EventArgs e)
      {

         var lstEntries = new List<Entity>();

         foreach (ClvItem item in ActionsList.SelectedItems)
         {
            Action lOPEntryTemp = item.Tag as Action;
            if (lOPEntryTemp != null)
            {
               lstEntries.Add(lOPEntryTemp);
            }
         }

         RequestEditEntitiesEventArgs args = new RequestEditEntitiesEventArgs(lstEntries);
         DiagramSelectionPanel.Instance.RaiseEditEntitiesAltRequest(args);
      }


      #endregion

      private void listEntries_SelectedItemsChanged(object sender, EventArgs e)
      {
         UpdateEntryListButtons();
      }

      /// <summary>
      /// buttonDel is shown only for a writable incident with at least one selected entity. Its
      /// tooltip uses the Recommendations term for one selection and the ActionsText term for
      /// several.
      /// </summary>
      private void UpdateEntryListButtons()
      {
         if (incidentSource == null)
         {
            buttonDel.Visible = false;
         }
         else
         {
            BowTieCaseFile bowTFile = incidentSource.OwningBowTieCaseFile;

            int count = GetSelectedEntities().Count;
            // The null check repeats the outer branch; here incidentSource is already known to be
            // non-null.
            bool show = incidentSource != null && !incidentSource.IsReadOnly && count> 0;
            buttonDel.Visible = show;
            if (show)
            {
                    string ACTIONorraising = bowTFile.ToTerm(UiText.Recommendations);

               if (count > 1)
               {
                        ACTIONorraising = bowTFile.ToTerm(UiText.ActionsText);
               }
                toolTipsHelp.SetToolTip(buttonDel, string.Format(UiText.PanelAttachments_DeleteSelected0, ACTIONorraising));
            }
         }
      }


      /// <summary>
      /// Clicking a row icon opens that row's action; group rows yield null and are ignored by
      /// DisplayLOPEntry.
      /// </summary>
      private void listEntries_ItemIconClick(object sender,ClvEventArgs e)
      {
         Action iType= e.Item.Tag as Action;
         DisplayLOPEntry(iType);

      }

      /// <summary>
      /// Raises an edit request for one action, then resets the list selection to just that action.
      /// </summary>
      private void DisplayLOPEntry(Action ioe)
      {
         if (ioe != null)
         {
            RequestEditEntitiesEventArgs args = new RequestEditEntitiesEventArgs(new List<Entity>() { ioe });
               DiagramSelectionPanel.Instance.RaiseEditEntitiesRequest(args);

            //deselect all items
            ActionsList.SelectedItems.Clear();
            //restore selection
            RestoreSelection(ActionsList.Items, new List<Entity> { ioe });
         }
      }

       /// <summary>
       /// Selects the items in rootCollection whose entities appear in selection, through
       /// DiagramSelectionPanel.SelectMatchingItems.
       /// </summary>
       private void RestoreSelection(ClvItemCollection rootCollection, List<Entity> selection)
       {
           DiagramSelectionPanel.SelectMatchingItems<Entity>(rootCollection, selection);
       }

       /// <summary>
       /// Returns the entities of the selected rows, as gathered by
       /// DiagramSelectionPanel.GetSelectedItems from ActionsList.
       /// </summary>
       private List<Entity> GetSelectedEntities()
       {
           return DiagramSelectionPanel.GetSelectedItems<Entity>(ActionsList);
       }
               

      /// <summary>
      /// Wired to the list's DoubleClick, not to buttonDel; opens the action on the row under the
      /// mouse.
      /// </summary>
      private void buttonDel_Click(object sender, EventArgs e)
      {
         ClvSubItem csi = ActionsList.GetItemUnderMouse();
         if (csi != null && csi.Item != null)
         {
            Action lOPEntryTemp = csi.Item.Tag as Action;
            DisplayLOPEntry(lOPEntryTemp);
         }

      }

      /// <summary>
      /// Acts only on a click in a non-empty From cell (column 6) of an action row, asking the host
      /// to navigate to that action's parent.
      /// </summary>
      private void listEntries_Click(object sender, EventArgs e)
      {
         ClvSubItem csi = ActionsList.GetItemUnderMouse();
         if (csi != null && csi.Item != null)
         {
            Action lOPEntryTemp = csi.Item.Tag as Action;
            if (lOPEntryTemp == null) return;

             if (csi.Item.SubItems.IndexOf(csi) == 6 && csi.Text != "")
             {
                 RequestGoToDefinitionEventArgs args = new RequestGoToDefinitionEventArgs(lOPEntryTemp.Parent);
                 DiagramSelectionPanel.Instance.RaiseGoToDefinitionRequest(args);
             }
         }
      }

      /// <summary>
      /// With no incident nothing happens. Otherwise the report list holds all open actions
      /// followed by all completed ones, each part in GetActions order; for example, actions
      /// A(open), B(done), C(open) become A, C, B.
      /// </summary>
      private void buttonXLSX_Click(object sender, EventArgs e)
      {
         if (incidentSource == null)
         {
         }
         else
         {
               DiagramSelectionPanel.ActionsReportEventArgs summaryForm = new DiagramSelectionPanel.ActionsReportEventArgs();

               //copy all actions to the new object in two parts - incomplete ones first then the completed ones
               summaryForm.ActionsForReport = new List<Action>();

                List<Action> tempActs= new List<Action> ();
               foreach (Action a in GetActions())
               {
                  if (a.Completed == false)
                  {
                     summaryForm.ActionsForReport.Add(a);
                  }
                  else
                  {
                     tempActs.Add(a);
                  }
               }
               summaryForm.ActionsForReport.AddRange(tempActs);



               DiagramSelectionPanel.Instance.RaiseActionsReport(summaryForm);
         }

      }
      /// <summary>
      /// The components container owns the designer-created ImageList and the ToolTip.
      /// </summary>
      protected override void Dispose(bool disposing)
      {
         if (disposing && (components != null))
         {
            components.Dispose();
         }
         base.Dispose(disposing);
      }

      /// <summary>
      /// Designer-generated layout and event wiring. The list's DoubleClick goes to buttonDel_Click
      /// and buttonDel's Click goes to EditIncEntry; sizes and positions come from the resource
      /// file.
      /// </summary>
      private void InitializeComponent()
      {
         this.components = new System.ComponentModel.Container();
         System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ActionsPanel));
         this.imageList = new System.Windows.Forms.ImageList(this.components);
         this.ActionsList = new Tordaza.Windows.Forms.ClvListView();
         this.buttonAdd = new System.Windows.Forms.Button();
         this.buttonDel = new System.Windows.Forms.Button();
         this.toolTipsHelp = new System.Windows.Forms.ToolTip(this.components);
         this.buttonXLSX = new System.Windows.Forms.Button();
         this.SuspendLayout();
         // 
         // imageList
         // 
         this.imageList.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("imageList.ImageStream")));
         this.imageList.TransparentColor = System.Drawing.Color.Transparent;
         this.imageList.Images.SetKeyName(0, "bullet_blue_16xLG_color.svg");
         this.imageList.Images.SetKeyName(1, "bullet_green_16xLG_color.svg");
         // 
         // listEntries
         // 
         this.ActionsList.AllowColumnReorder = true;
         this.ActionsList.AllowDrop = true;
         this.ActionsList.AllowMultiColumnSort = true;
         this.ActionsList.AllowMultiSelect = true;
         resources.ApplyResources(this.ActionsList, "listEntries");
         this.ActionsList.BorderStyle = System.Windows.Forms.BorderStyle.None;
         this.ActionsList.ColumnSortColor = System.Drawing.Color.Transparent;
         this.ActionsList.Cursor = System.Windows.Forms.Cursors.Default;
         this.ActionsList.ExpandAndCollapseOnDoubleClick = false;
         this.ActionsList.GridLines = Tordaza.Windows.Forms.GridLines.Both;
         this.ActionsList.Name = "listEntries";
         this.ActionsList.NonReorderableColumnsFromLeft = 1;
         this.ActionsList.ShowPlusMinus = true;
         this.ActionsList.ShowRootTreeLines = true;
         this.ActionsList.VerticalScrollBarValue = 0;
         this.ActionsList.SelectedItemsChanged += new System.EventHandler(this.listEntries_SelectedItemsChanged);
         this.ActionsList.ItemIconClick += new Tordaza.Windows.Forms.ClvListViewEventHandler(this.listEntries_ItemIconClick);
         this.ActionsList.Click += new System.EventHandler(this.listEntries_Click);
         this.ActionsList.DoubleClick += new System.EventHandler(this.buttonDel_Click);
         this.ActionsList.MouseMove += new System.Windows.Forms.MouseEventHandler(this.listEntries_MouseMove);
         // 
         // buttonAdd
         // 
         this.buttonAdd.Cursor = System.Windows.Forms.Cursors.Hand;
         this.buttonAdd.FlatAppearance.BorderSize = 0;
         resources.ApplyResources(this.buttonAdd, "buttonAdd");
         this.buttonAdd.Name = "buttonAdd";
         this.buttonAdd.Tag = "ok";
         this.buttonAdd.UseVisualStyleBackColor = true;
         this.buttonAdd.Click += new System.EventHandler(this.AddNewIncEntry);
         // 
         // buttonDel
         // 
         this.buttonDel.Cursor = System.Windows.Forms.Cursors.Hand;
         this.buttonDel.FlatAppearance.BorderSize = 0;
         resources.ApplyResources(this.buttonDel, "buttonDel");
         this.buttonDel.Name = "buttonDel";
         this.buttonDel.Tag = "delete";
         this.buttonDel.UseVisualStyleBackColor = true;
         this.buttonDel.Click += new System.EventHandler(this.EditIncEntry);
         // 
         // buttonXLSX
         // 
         this.buttonXLSX.Cursor = System.Windows.Forms.Cursors.Hand;
         this.buttonXLSX.FlatAppearance.BorderSize = 0;
         resources.ApplyResources(this.buttonXLSX, "buttonXLSX");
         this.buttonXLSX.Name = "buttonXLSX";
         this.buttonXLSX.Tag = "excel";
         this.buttonXLSX.UseVisualStyleBackColor = true;
         this.buttonXLSX.Click += new System.EventHandler(this.buttonXLSX_Click);
         // 
         // ActionsPanel
         // 
         this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Inherit;
         this.Controls.Add(this.buttonXLSX);
         this.Controls.Add(this.buttonAdd);
         this.Controls.Add(this.buttonDel);
         this.Controls.Add(this.ActionsList);
         this.Name = "ActionManagerPanel";
         resources.ApplyResources(this, "$this");
         this.ResumeLayout(false);

      }

      /// <summary>
      /// Orders column 0 by the tagged Action's Text. A null sub-item sorts after any non-null one,
      /// and a row without an Action, such as a group row, compares as an empty string, so it sorts
      /// before actions with text. Example: an empty string against "Audit" gives a negative
      /// result.
      /// </summary>
      private sealed class ActionTextComparer : IComparer<ClvSubItem>
      {
          public int Compare(ClvSubItem x, ClvSubItem y)
          {
              if (x == null && y == null) return 0;
              else if (x == null && y != null) return 1;
              else if (x != null && y == null) return -1;
              else
              {
                  string ax = "";
                  string ay = "";
                  if (x.Item != null && x.Item.Tag != null && x.Item.Tag is Action) ax = ((Action)x.Item.Tag).Text;
                  if (y.Item != null && y.Item.Tag != null && y.Item.Tag is Action) ay = ((Action)y.Item.Tag).Text;
                  // string.CompareTo compares using the current culture.
                  return ax.CompareTo(ay);
              }
          }
      }
   }
}
