using System;
using System.Drawing;
using Northwoods.Go;
using Color = System.Drawing.Color;

namespace ActionEnumeration
{
	/// <summary>
	/// Diagram shape that draws a two-part outlined glyph, coloured
	/// differently while the mouse is over it, and invokes a callback
	/// when its action is triggered.
	/// </summary>
	internal sealed class ActionTool : EntityShape
	{
		/// <summary>
		/// Scale applied to the pen widths and to the glyph points.
		/// </summary>
		private const float Scale = 1.0f;

		/// <summary>
		/// May be null; InvokeAction then does nothing.
		/// </summary>
		private Action action;

		/// <summary>
		/// Blue used for the outer stroke (#0066FF).
		/// </summary>
		private static Color outerColor = Color.FromArgb(0x00, 0x66, 0xFF);

		/// <summary>
		/// Darker blue used for the inner stroke.
		/// </summary>
		private static Color innerColor = Color.FromArgb(0x00, 0x66, 0xCC);

		/// <summary>
		/// Cyan used for the outer stroke while the mouse is over the shape.
		/// </summary>
		private static Color hoverOuterColor = Color.FromArgb(0x00, 0xDA, 0xFF);

		/// <summary>
		/// Cyan used for the inner stroke while the mouse is over the shape.
		/// </summary>
		private static Color hoverInnerColor = Color.FromArgb(0x00, 0xDA, 0xEA);

		/// <summary>
		/// Points describing the outer outline of the glyph.
		/// </summary>
		private static PointF[] outerPoints = new PointF[]
		{
			new PointF(3, 1),
			new PointF(4, 0),
			new PointF(9, 0),
			new PointF(9, 5),
			new PointF(8, 6),
			new PointF(7, 4),
			new PointF(4, 7),
			new PointF(2, 5),
			new PointF(5, 2),
			new PointF(3, 1)
		};

		/// <summary>
		/// Points describing the inner outline of the glyph.
		/// </summary>
		private static PointF[] innerPoints = new PointF[]
		{
			new PointF(4, 3),
			new PointF(0, 3),
			new PointF(0, 9),
			new PointF(6, 9),
			new PointF(6, 5)
		};

		/// <summary>
		/// Constructs a new instance of <see cref="ActionTool"/>.
		/// </summary>
		/// <param name="view">The containing view.</param>
		/// <param name="action">Callback invoked when the action is triggered.</param>
		internal ActionTool(ICollapsibleDiagramView view, Action action) : base(view)
		{
			this.action = action;
		}

		public override string GetCursorName(GoView view)
		{
			return StringTable.GetResourceString(245650);
		}


		public override void InitializeShape()
		{
			base.InitializeShape();
			// Runs after the base initialisation so that the highlight frame is taken out of the
			// highlight group once the base setup is complete.
			bool removed = highlightGroup.Remove(highlightFrame);
		}

		/// <summary>
		/// Renders the shape and, unless printing, the glyph on top of it.
		/// </summary>
		/// <param name="g">Target graphics object.</param>
		/// <param name="view">Host view component.</param>
		public override void Paint(Graphics g, GoView view)
		{
			base.Paint(g, view);
			// While printing only the base shape is drawn, so printed output never shows the
			// glyph.
			if (!view.IsPrinting)
			{
				DrawGlyph(g, view);
			}
		}

		private void DrawGlyph(Graphics graphics, GoView view)
		{
			using (Pen hoverOuterPen = new Pen(hoverOuterColor))
			using (Pen hoverInnerPen = new Pen(hoverInnerColor))
			using (Pen outerPen = new Pen(outerColor))
			using (Pen innerPen = new Pen(innerColor))
			{
				// All four pens get the same width, so hovering changes only the colour and never
				// the thickness.
				ConfigurePen(outerPen, Scale);
				ConfigurePen(innerPen, Scale);
				ConfigurePen(hoverOuterPen, Scale);
				ConfigurePen(hoverInnerPen, Scale);
				/// <summary>
				/// Transform the authored point arrays into view coordinates,
				/// offset from the shape's current position.  Two arrays are
				/// prepared: one for the outer stroke and one for the inner stroke.
				/// </summary>
				PointF[] outline = TransformPoints(outerPoints, Scale, new PointF(Position.X + 1f, Position.Y + 1f));
				// Both outlines share the same one-unit offset from Position on each axis, which
				// keeps the inner and outer strokes aligned.
				PointF[] inline = TransformPoints(innerPoints, Scale, new PointF(Position.X + 1f, Position.Y + 1f));
				// The inner stroke is drawn first so the outer stroke lies on top wherever the two
				// cross, in both states.
				if (IsMouseOver)
				{
					GoShape.DrawLines(graphics, view, hoverInnerPen, inline);
					GoShape.DrawLines(graphics, view, hoverOuterPen, outline);
				}
				else
				{
					GoShape.DrawLines(graphics, view, innerPen, inline);
					GoShape.DrawLines(graphics, view, outerPen, outline);
				}
			}
		}

		/// <summary>
		/// Gets tooltip text shown when the user hovers over this shape.
		/// </summary>
		public override string GetToolTip(GoView view)
		{
			return StringTable.GetResourceString(246072);
		}

		/// <summary>
		/// Invokes the callback supplied at construction time, if any.
		/// </summary>
		public void InvokeAction()
		{
			action?.Invoke();
		}

		/// <summary>
		/// Invokes <see cref="InvokeAction"/>.
		/// </summary>
		public override void OnAppearanceChanged()
		{
			// Every appearance change runs the callback, including a change made only by a
			// repaint.
			InvokeAction();
		}

		public override string Label => StringTable.GetResourceString(246137);
	}
}
