/*
 * Draws a root-cause-analysis event as an incident diagram node and exports it to SVG.
 * InitializeShape adds the badge shapes, the badge label and a marker for a linked equivalent
 * diagram to ShapeGroup, and all but the marker start hidden. After the base text layout,
 * LayoutText shows at most one badge near the top-right corner, chosen by the event's Appearance,
 * and shows the marker near the bottom-right corner when a diagram is linked. RefreshAll re-points
 * the marker, and CreateShape copies geometry, caption, appearance and id into an SVG shape.
 */
using Tordaza.BowTieXP.Data;
using Tordaza.BowTieXP.Data.Incidents;
using Tordaza.BowTieXP.Diagram.Svg;
using Northwoods.Go;
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;

namespace ActionEnumeration {
	internal sealed class RcaEventNode : IncidentNode, ISvgShapeFactory {
		# region Constants - Mine
		/// <summary>
		/// Returned as RightInset, so the base layout gets a fixed 25 for the right-hand inset
		/// whatever the node's size.
		/// </summary>
		internal const int DefaultHeight2 = 25;
		# endregion Constants - Mine

		#region Child Shapes
		private GoStroke _gsRibbonLine;
		private GoEllipse _gerRCACause;
		private GoEllipse _gerRCANotCause;
		private GoTriangle _gerRCAWtf;
		private EntityMarkerShape _bxGoRCIncImage;
		private AlignedTextBlock _glblImageText;
		#endregion


		#region Constructors

		public RcaEventNode(GraphableEntity pTree, IBowTieList pList, IncidentLayoutTool pParentCanvas)
			: base(pTree, pList, pParentCanvas) {
		}

		#endregion


		#region Save/Restore and Copy

		/// <summary>
		/// Direct cast: Entity must be an RcaEvent, or this throws. InitializeShape and the layout
		/// methods rely on this property.
		/// </summary>
		private RcaEvent _Incident {
			get { return (RcaEvent)Entity; }
		}

		/// <summary>
		/// Falls back to the default thickness when no entity is attached yet; otherwise it reads
		/// the owning case file's display options.
		/// </summary>
		private int _DiagramLineThickness {
			get
			{
				if (Entity == null) { return DiagramDisplayOptions.DiagramLineThicknessDefault; }
				return Entity.OwningBowTieCaseFile.DisplayOptions.DiagramLineThickness;
			}
		}

		/// <summary>
		/// Same fallback rule as the line thickness: the default width without an entity, otherwise
		/// the case file's setting.
		/// </summary>
		internal override float EventWidth {
			get
			{
				if (Entity == null) { return DiagramDisplayOptions.IncidentShapeWidthDefault; }
				return Entity.OwningBowTieCaseFile.DisplayOptions.IncidentShapeWidth;
			}
		}

		#endregion Save/Restore and Copy


		#region Create Children

		/// <summary>
		/// Badge shapes and the label are built once and left hidden. UpdateImageAndText alone
		/// decides which ones show and where, on each layout.
		/// </summary>
		protected override void InitializeShape() {
			base.InitializeShape();

			this._gsRibbonLine = new CircleArrowLink();
			this._gsRibbonLine.Pen = new System.Drawing.Pen(System.Drawing.Color.DarkBlue, _DiagramLineThickness);
			this._gsRibbonLine.Visible = false;
			this.ShapeGroup.Add(this._gsRibbonLine);

			this._gerRCACause = new GoEllipse();
			this._gerRCACause.Pen = new System.Drawing.Pen(System.Drawing.Color.Red, 5);
			this._gerRCACause.Brush = new SolidBrush(System.Drawing.Color.OrangeRed);
			this._gerRCACause.Size = new SizeF(20, 20);
			this._gerRCACause.Visible = false;
			this.ShapeGroup.Add(this._gerRCACause);

			this._gerRCANotCause = new GoEllipse();
			this._gerRCANotCause.Pen = new System.Drawing.Pen(System.Drawing.Color.DarkGreen, 5);
			this._gerRCANotCause.Brush = new SolidBrush(System.Drawing.Color.Green);
			this._gerRCANotCause.Size = new SizeF(20, 20);
			this._gerRCANotCause.Visible = false;
			this.ShapeGroup.Add(this._gerRCANotCause);

			this._gerRCAWtf = new GoTriangle();
			this._gerRCAWtf.Pen = new System.Drawing.Pen(System.Drawing.Color.Red, 3);
			this._gerRCAWtf.Brush = new SolidBrush(System.Drawing.Color.Orange);
			this._gerRCAWtf.Size = new SizeF(20, 20);
			this._gerRCAWtf.Visible = false;
			this.ShapeGroup.Add(this._gerRCAWtf);

			this._glblImageText = new AlignedTextBlock();
			this._glblImageText.Size = new System.Drawing.SizeF(19, 19);
			this._glblImageText.Visible = false;
			this._glblImageText.Font = new System.Drawing.Font(FontFamily.GenericSansSerif, 7, System.Drawing.FontStyle.Bold);
			this._glblImageText.TextColor = System.Drawing.Color.White;
			this.ShapeGroup.Add(this._glblImageText);

			// Needs Entity to be set already, because _Incident is read to give the marker its
			// linked diagram.
			this._bxGoRCIncImage = new EntityMarkerShape(_Incident.EquivalentIncidentDiagram);
			this.ShapeGroup.Add(this._bxGoRCIncImage);
		}

		#endregion Create Children


		#region Overrides

		protected override int RightInset {
			get { return DefaultHeight2; }
		}


		/// <summary>
		/// The base layout runs first, so Right, Top and Bottom are final before the marker and
		/// badge are placed against them.
		/// </summary>
		protected override void LayoutText()
		{
			base.LayoutText();
			UpdateEquivLinkShape();
			UpdateImageAndText();
		}

		/// <summary>
		/// Every badge part is hidden first, so a change of Appearance leaves no earlier badge
		/// showing. The Regular appearance ends here with everything hidden.
		/// </summary>
		private void UpdateImageAndText() {
			this._gsRibbonLine.Visible = false;
			this._gerRCACause.Visible = false;
			this._gerRCANotCause.Visible = false;
			this._gerRCAWtf.Visible = false;
			this._glblImageText.Visible = false;

			if (this._Incident.Appearance == RcaEvent.Appearances.Regular) { }
			else
			{
				switch (this._Incident.Appearance) {
					case RcaEvent.Appearances.ContribCause: this._glblImageText.Text = Resource1.Diag_RCA_Event_Icon_Text_ResCausalFactor_CF; break;
					case RcaEvent.Appearances.RootCause: this._glblImageText.Text = Resource1.Diag_RCA_Event_Icon_Text_ResCausal_RC; break;
					case RcaEvent.Appearances.NotCause: this._glblImageText.Text = Resource1.Diag_RCA_Event_Icon_Text_NotCausal_NC; break;
					case RcaEvent.Appearances.Stop: this._glblImageText.Text = Resource1.Diag_RCA_Event_Icon_Text_Stop_S; break;
					case RcaEvent.Appearances.MoreInfoNeeded: this._glblImageText.Text = Resource1.Diag_RCA_Event_Icon_Text_MoreInfo_WTF; break;
					// Any appearance value not listed above still shows a badge, with the fallback
					// label text.
					default: this._glblImageText.Text = Resource1.Diag_RCA_Event_Icon_Text_Unknown_XX; break;
				}
				this._glblImageText.Visible = true;

				if (this._Incident.Appearance == RcaEvent.Appearances.MoreInfoNeeded) {
					this._gerRCAWtf.Visible = true;
					// The triangle sits 20 units in from the inset right edge. For example, with
					// Right=200, Top=100 and LeftInset=4, Position is (176,104), A is (186,108), B
					// is (196,125) and C is (176,125). That gives an apex at the middle top and a
					// base 20 wide, with the label at (177,105).
					this._gerRCAWtf.Position = new System.Drawing.PointF(this.Right - LeftInset - 20, this.Top + LeftInset);
					this._gerRCAWtf.A = new System.Drawing.PointF(this._gerRCAWtf.Position.X + 10, this._gerRCAWtf.Position.Y + LeftInset);
					this._gerRCAWtf.B = new System.Drawing.PointF(this._gerRCAWtf.Position.X + 20, this._gerRCAWtf.Position.Y + LeftInset + 17);
					this._gerRCAWtf.C = new System.Drawing.PointF(this._gerRCAWtf.Position.X, this._gerRCAWtf.Position.Y + LeftInset + 17);
					this._glblImageText.Position = new System.Drawing.PointF(this._gerRCAWtf.Position.X + 1, this._gerRCAWtf.Position.Y + 1);

				} else if (this._Incident.Appearance == RcaEvent.Appearances.NotCause) {
					this._gerRCANotCause.Visible = true;
					// The circle's right edge lies LeftInset inside the node's right edge. The
					// 19x19 label sits one unit inside the 20x20 circle.
					this._gerRCANotCause.Position = new System.Drawing.PointF(this.Right - LeftInset - this._gerRCANotCause.Width, this.Top + LeftInset);
					this._glblImageText.Position = new System.Drawing.PointF(this._gerRCANotCause.Position.X + 1, this._gerRCANotCause.Position.Y + 1);

				} else {
					this._gerRCACause.Visible = true;
					this._gerRCACause.Position = new System.Drawing.PointF(this.Right - LeftInset - this._gerRCACause.Width, this.Top + LeftInset);
					this._glblImageText.Position = new System.Drawing.PointF(this._gerRCACause.Position.X + 1, this._gerRCACause.Position.Y + 1);
				}
			}
		}

		private void UpdateEquivLinkShape()
		{
			// The marker shows only when a diagram is linked. It is placed in the bottom-right
			// corner, inset by LeftInset from both edges.
			if (this._Incident.EquivalentIncidentDiagram.IsNullValue) { this._bxGoRCIncImage.Visible = false; }
			else
			{
				this._bxGoRCIncImage.Visible = true;
				this._bxGoRCIncImage.Position = new System.Drawing.PointF(this.Right - LeftInset - this._bxGoRCIncImage.Width, this.Bottom - LeftInset - this._bxGoRCIncImage.Height);
			}
		}

		/// <summary>
		/// Passes the same layer change on to the marker after the base handling, so the marker is
		/// told of it too.
		/// </summary>
		protected override void OnLayerChanged(GoLayer oldlayer, GoLayer newlayer, GoObject mainObj)
		{
			base.OnLayerChanged(oldlayer, newlayer, mainObj);
			this._bxGoRCIncImage.OnLayerChanged(oldlayer, newlayer, mainObj);
		}

		/// <summary>
		/// Fixed sizes for this node type, used in place of the base values: default height 50,
		/// minimum text height 40 and margin 4.
		/// </summary>
		internal override float DefaultHeight => 50;

		protected override int MinTextHeight{
			get {return 40;}
		}

		protected override int Margin
		{
			get {return 4;}
		}

		/// <summary>
		/// Updates the marker's linked entity after the base refresh, so it follows any change to
		/// the event's equivalent diagram.
		/// </summary>
		public override void RefreshAll()
		{
			base.RefreshAll();
			this._bxGoRCIncImage.LinkedEntity = _Incident.EquivalentIncidentDiagram;
		}

		protected override void UpdateAdornmentVisibility()
		{
			base.UpdateAdornmentVisibility();
		}

		#endregion Overrides


		#region SVG output

		/// <summary>
		/// The fill and gradient always come from the Regular palette, and the appearance travels
		/// separately in Appearance. The label is as wide as the node and as tall as the current
		/// text block.
		/// </summary>
		public Tordaza.BowTieXP.Diagram.Svg.ISvgShape CreateShape(BowTieCaseFile pBTCF)
		{
			Tordaza.BowTieXP.Diagram.Svg.SvgRcaIncidentShape s = new Tordaza.BowTieXP.Diagram.Svg.SvgRcaIncidentShape(pBTCF);
			s.Location = this.Location;
			s.Size = this.Size;
			s.Text = this.Caption;
			s.Color = ColorBrewer.BrewColorCollection.RcaEvent.Regular;
			s.GradientColor = ColorBrewer.BrewColorCollection.RcaEvent.RegularGradient;
			s.Font = this.TextFont;
			s.TextColor = this.TextColor;
			s.TextLabelSize = new SizeF(this.Size.Width, this.TextBlock.Size.Height);

			RcaEvent e = this.Entity as RcaEvent;
			// If the entity is not an RcaEvent, Appearance and Id keep whatever values the SVG
			// shape starts with.
			if (e != null)
			{
				s.Appearance = e.Appearance;
				s.Id = e.Guid.ToString();
			}
			DiagramItem.CopyExtraInfoRows(pBTCF, this, s);
			return s;
		}
		#endregion SVG output


	} //class RcaEventNode
} //namespace
