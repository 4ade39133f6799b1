/*
 * Lists one row per entity type the current case file can assign colors to, and draws each row's
 * second column as a swatch of that type's fill, pattern and pattern color. Each row's Tag holds
 * the null-value entity for its type, so painting and clicking both read colors straight from that
 * entity. Clicking a row opens ColorPatternDialog, and on OK any change is written back to the
 * entity, with diagrams laid out again when needed. Paint handlers are detached before each
 * rebuild and when the form closes.
 */
#region Using directives

using System;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;

using Tordaza.Windows.Forms;
using Tordaza.BowTieXP;
using Tordaza.BowTieXP.Data;

#endregion

namespace ActionEnumeration 
{
	public sealed class ColorAssignmentForm : System.Windows.Forms.Form 
	{
  
#region Private Members

		
  /// <summary>
  /// Captured once in the constructor; when it is null the list stays empty.
  /// </summary>
  private readonly BowTieCaseFile m_file = null;
		
   Button m_btnClose;
   ClvListView m_lview;
   ClvColumnHeader chName;
   ClvColumnHeader chColors;
   Panel m_upperPanel;
   Panel m_lowerPanel;
		
		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.IContainer components = null;

#endregion

#region Constructor and Destructor
		
		public ColorAssignmentForm()
		{
			DpiTools.PatchDpi(this);
			
			//
			// Required for Windows Form Designer support
			//
			InitializeComponent();
			// Must follow InitializeComponent, because CreateItems uses m_lview, which
			// InitializeComponent creates.
			m_file = Config.Inst.CurrentFile;
			CreateItems();
		}
		
		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing && components != null )
			{
				components.Dispose();
			}
			base.Dispose( disposing );
		}

#endregion

#region Private Utility Functions
		/// <summary>
		/// Pads the item with empty subitems until it has at least min of them; a null item or a
		/// min of zero or less leaves it untouched.
		/// </summary>
		private void EnsureSubItems(ClvItem item, int min)
		{
			if (item == null)
			{
				return;
			}
			if (min <= 0)
			{
				return;
			}
			while (item.SubItems.Count < min)
			{
				item.SubItems.Add(new ClvSubItem(""));
			}
		}

		/// <summary>
		/// The selection is kept across a rebuild by matching each new row's Tag against the old
		/// selected Tag by reference. From the constructor the list starts empty, so nothing is
		/// selected.
		/// </summary>
		private void CreateItems()
		{
			m_lview.BeginUpdate();
			// Detaches the paint handler from the old rows before Clear drops them.
			HookupColorPaints();

			Entity selectedValue = null;

			if (m_lview.SelectedItems.Count > 0)
				selectedValue = m_lview.SelectedItems[0].Tag as Entity;

			m_lview.Items.Clear();

			if (m_file != null)
			{
				Type[] types =  m_file.GetAllPossibleAssignUnassignedColorTypes();
				foreach (Type t in types)
				{
					Entity entity = m_file.GetNullValueForType(t);

					string tag = entity.GetTypeDescription() + Strings.EntityBrowser_AssureTypeColors;
					ClvItem item = new ClvItem(tag);
					// Two subitems guarantee that index 1 exists for the paint handler hookup.
					EnsureSubItems(item, 2);
					item.Expanded = true;
					item.Tag = entity;
					m_lview.Items.Add(item);

					if (item.Tag == selectedValue)
						item.Selected = true;
				}

			}
			// Attached only after every row exists, so each row gets exactly one handler.
			SetupColorPaints() ;
			m_lview.EndUpdate();
		}

		private void SetupColorPaints() 
		{
			foreach (ClvItem item in m_lview.Items)
				item.SubItems[1].PaintLocation += new ClvSubItem.PaintLocationEventHandler(this.OnItemPaintLocation);
		}

		/// <summary>
		/// Despite its name this removes the handler, mirroring SetupColorPaints.
		/// </summary>
		private void HookupColorPaints() 
		{
			foreach (ClvItem item in m_lview.Items)
				item.SubItems[1].PaintLocation -= new ClvSubItem.PaintLocationEventHandler(this.OnItemPaintLocation);
		}
#endregion
		
#region Event Handlers

      private void OnButtonClose(object sender, System.EventArgs e)
      {
      	Close();
      }

		private void OnClose(object sender, System.Windows.Forms.FormClosingEventArgs e)
		{	
			HookupColorPaints() ;
		}

		private void OnItemPaintLocation(object sender, ClvSubItem.PaintLocationEventArgs e)
		{
			ClvSubItem si = sender as ClvSubItem;
			if (si == null)			{
				return;
			}
			Entity entity = si.Item.Tag as Entity;
			if (entity == null)
				return;
			
			Rectangle r = e.PaintRectangle;
			ColorsAndPattern cp = ColorsAndPattern.GetFromEntity(entity);
			// Insets by one pixel on each side, so a 75x18 cell gives a 73x16 swatch.
			Rectangle rPan = new Rectangle(new Point(r.Location.X + 1, r.Location.Y + 1), new Size(r.Width - 2, r.Height - 2));
			Pen p = System.Drawing.Pens.Gray;
	
			// A negative pattern means no hatch, and the swatch becomes a gradient instead.
			if (cp.Pattern >= 0)
			{
				using (HatchBrush br = new HatchBrush(cp.Pattern, cp.PatternColor, cp.Color))
				{
					e.Graphics.FillRectangle(br, rPan);
					e.Graphics.DrawRectangle(p, rPan);
				}
			}
			else
			{
				using (LinearGradientBrush br = new LinearGradientBrush(rPan, cp.Color, cp.PatternColor, (float)0.0))
				{
					// With a focus of 0.5 and a scale of 1.0, the pattern color peaks at mid-width
					// and fades back to the fill color at both edges.
					br.SetSigmaBellShape((float)0.5,(float)1.0);
					e.Graphics.FillRectangle(br, rPan);
					e.Graphics.DrawRectangle(p, rPan);
				}

			}
		}

		private void OnItemClicked(object sender, EventArgs e)
		{
			// Uses the subitem under the mouse, since the Click event itself does not say which
			// row was hit.
			ClvSubItem si = m_lview.GetItemUnderMouse();
			if (si == null)
				return;
			
			ClvItem item = si.Item;

			Entity entity = item.Tag as Entity;
			if (entity == null)
				return;

			using (ColorPatternDialog ecf = new ColorPatternDialog())
			{
				
				ColorsAndPattern cp = ColorsAndPattern.GetFromEntity(entity);
				
				ecf.PatternColor = cp.PatternColor;
				ecf.FillColor = cp.Color;
				ecf.Pattern   = cp.Pattern;

				bool doTextColor = false;
				// Holds the dialog's default text color until it is overwritten, so a text-color
				// change is only detected for IHasColors entities.
				Color colorBefore = ecf.TextColor;

				if (entity is IHasColors)
				{
					doTextColor = true;
					ecf.TextColor = ((IHasColors)entity).TextColor;
				}				
				if (doTextColor == false)
					ecf.AllowTextColor = false;

				
				DialogResult dr = ecf.ShowDialog(this);
				if (dr == DialogResult.OK)
				{
					ColorsAndPattern cpNew = new ColorsAndPattern(ecf.FillColor, ecf.Pattern, ecf.PatternColor);
					
					// Nothing is written when both the colors and the text color are unchanged.
					if ((cp != cpNew) || 
						(doTextColor == true && ecf.TextColor != colorBefore))
					{
						if (doTextColor == true && entity is IHasColors)
							((IHasColors)entity).TextColor = ecf.TextColor;
 						
						cpNew.SetEntityColors(entity);

						DiagramDisplayOptions ddo = entity.OwningBowTieCaseFile.DisplayOptions;
						// Diagrams are laid out again only if the display options color or show
						// this entity type.
						if (ddo.IsColoring(entity.GetType()) || 
							ddo.IsShowing(entity.GetType()))
						{
							BowTieDiagramView.Instance.DoLayout();
							IncidentDiagramEvents.Instance.DoLayout();
						}
					}
					
				}
			}
		}

      /// <summary>
      /// Required method for Designer support - do not modify
      /// the contents of this method with the code editor.
      /// </summary>
      private void InitializeComponent() 
		{
         System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ColorAssignmentForm));
         this.m_btnClose = new System.Windows.Forms.Button();
   this.m_lview = new Tordaza.Windows.Forms.ClvListView();
            this.chName = new Tordaza.Windows.Forms.ClvColumnHeader();
            this.chColors = new Tordaza.Windows.Forms.ClvColumnHeader();
            this.m_upperPanel = new System.Windows.Forms.Panel();
            this.m_lowerPanel = new System.Windows.Forms.Panel();
            this.m_upperPanel.SuspendLayout();
            this.SuspendLayout();
            // 
            // btnClose
            // 
            resources.ApplyResources(this.m_btnClose, "m_btnClose");
            this.m_btnClose.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.m_btnClose.Name = "m_btnClose";
            this.m_btnClose.UseVisualStyleBackColor = true;
            this.m_btnClose.Click += new System.EventHandler(this.OnButtonClose);
            // 
            // lview
            // 
            this.m_lview.AllowColumnResize = false;
            this.m_lview.Columns.AddRange(new Tordaza.Windows.Forms.ClvColumnHeader[] {
            this.chName,
            this.chColors});
            this.m_lview.ColumnSortColor = System.Drawing.Color.Transparent;
            this.m_lview.ColumnTrackingColor = System.Drawing.Color.Transparent;
            this.m_lview.Cursor = System.Windows.Forms.Cursors.Hand;
            resources.ApplyResources(this.m_lview, "m_lview");
            this.m_lview.GridLineColor = System.Drawing.Color.Gainsboro;
            this.m_lview.GridLines = Tordaza.Windows.Forms.GridLines.Horizontal;
            this.m_lview.HideSelection = false;
            this.m_lview.ItemTracking = true;
            this.m_lview.ItemTrackingColor = System.Drawing.SystemColors.GradientInactiveCaption;
            this.m_lview.Name = "m_lview";
            this.m_lview.NonReorderableColumnsFromLeft = 1;
            this.m_lview.VerticalScrollBarValue = 0;
            this.m_lview.Click += new System.EventHandler(this.OnItemClicked);
            // 
            // chName
            // 
            this.chName.BackColor = System.Drawing.SystemColors.Control;
            this.chName.SortDataType = Tordaza.Windows.Forms.SortDataType.String;
            this.chName.Tag = null;
            resources.ApplyResources(this.chName, "chName");
            this.chName.Width = 200;
            // 
            // chColors
            // 
            this.chColors.BackColor = System.Drawing.SystemColors.Control;
            this.chColors.DisplayIndex = 1;
            this.chColors.Tag = null;
            resources.ApplyResources(this.chColors, "chColors");
            this.chColors.Width = 75;
            // 
            // upperPanel
            // 
            this.m_upperPanel.Controls.Add(this.m_btnClose);
            resources.ApplyResources(this.m_upperPanel, "m_upperPanel");
            this.m_upperPanel.Name = "m_upperPanel";
            // 
            // lowerPanel
            // 
            resources.ApplyResources(this.m_lowerPanel, "m_lowerPanel");
            this.m_lowerPanel.Name = "m_lowerPanel";
            // 
            // ColorAssignmentForm
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.CancelButton = this.m_btnClose;
            this.Controls.Add(this.m_lview);
            this.Controls.Add(this.m_lowerPanel);
            this.Controls.Add(this.m_upperPanel);
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "EntityColorEdit";
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.OnClose);
            this.m_upperPanel.ResumeLayout(false);
            this.ResumeLayout(false);

		} 
#endregion


	}
} 
