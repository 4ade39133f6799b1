/*
 * Draws a timeline actor as a diagram item with a caption from the entity text, a gray border, a
 * vertical gradient fill and a contrasting text color. LayoutText measures the wrapped caption,
 * stacks the extra-info panels beneath it, and stretches the text when MinimumBottom demands a
 * taller shape. ApplyColors clears the fill brushes. RefreshGradientBrushes rebuilds them each
 * time Bounds is set outside initialization, because the gradient runs from the top to the current
 * Height.
 */
using System;
using System.Drawing;

using Northwoods.Go;
using Tordaza.BowTieXP.Data;
using Tordaza.BowTieXP.Data.Incidents;
using Tordaza.BowTieXP.Diagram;

namespace ActionEnumeration {
  sealed class TimelineActorShape : DiagramItem {

    protected override int MinTextHeight { get { return 20; } }
    protected override ColorsAndPattern DefaultColors { get { return new ColorsAndPattern(Color.White, (System.Drawing.Drawing2D.HatchStyle)(-1), Color.White); } }
    protected override int BottomMargin { get { return 0; } }
    protected override int LeftInset { get { return 1; } }
    protected override int Margin { get { return 3; } }
    protected override int TextPadding { get { return 1; } }
    protected override int TextPaddingY { get { return 1; } }

    /// <summary>
    /// Lower limit on the laid-out height, checked in LayoutText; the default of 0 never triggers
    /// stretching.
    /// </summary>
    private int minimumBottom = 0;
    public int MinimumBottom {
      get { return minimumBottom; }
      set { minimumBottom = value;  }
    }

    ColumnLayout owningColumn;

    public TimelineActorShape(Entity entity, IBowTieList owningList, ColumnLayout owningColumn) : base(entity, owningList, owningColumn) {
      this.owningColumn = owningColumn;
    }

    public override void RefreshAll() {
      this.Caption = Entity.Text;
      base.RefreshAll();
    }

    /// <summary>
    /// Brushes are rebuilt after each resize so the gradient end point tracks the new Height.
    /// </summary>
    public override RectangleF Bounds {
      set {
        base.Bounds = value;
        if (!Initializing)
          RefreshGradientBrushes();
      }
    }

    protected override void InitializeShape() {
      base.InitializeShape();
      Width = 150f;
      BodyFrame.MinimumSize = new SizeF(1, 1);
      HandlePadding = new Size(8, 8);
    }

    internal override bool DropShadowed {
      get {
        return false;
      }
      set { }
    }

    /// <summary>
    /// Falls back to the display-option default when no entity is attached, and otherwise reads the
    /// width from the entity's case file.
    /// </summary>
    internal override float EventWidth {
      get {
        if (this.Entity == null)
          return DiagramDisplayOptions.TimelineShapeWidthDefault;
        return this.Entity.OwningBowTieCaseFile.DisplayOptions.TimelineShapeWidth;
      }
    }

    internal override LayerKey DefaultLayer { get { return LayerNames.TimelineActors; } }

    /// <summary>
    /// The collapse handle shows only when the point is inside the bounds, a column is known, and
    /// the mouse is not over the column headers.
    /// </summary>
    protected override void UpdateHoverState(PointF docPoint) {
      RectangleF r = Bounds;
      bool i = false;
      if (r.Contains(docPoint))
        if (owningColumn != null)
          if (!owningColumn.IsMouseInsideColumnHeaders)
            i = true;

      CollapseHandleVisible = i;
    }

    protected override void UpdateAdornmentVisibility() {
      // A null-value entity hides every adornment instead of using the base visibility rules.
      if (Entity != null && Entity.IsNullValue) {
        foreach (EntityShape subObj in adornments) {
          subObj.Visible = false;
        }
      } else
        base.UpdateAdornmentVisibility();
    }

    protected override void LayoutText() {
      // This first call anchors the extra info at the origin, and its return value is used as the
      // extra-info height when computing the bottom space.
      float top = this.LayoutExtraInfo(new PointF(0, 0));
      // With Width 150, Margin 3, TextPadding 1 and LeftInset 1, w = 150 - 6 - 2 - 2 = 140.
      int w = (int)Width - 2 * Margin - 2 * TextPadding - 2 * LeftInset;

      int textHeight = MeasureTextHeight(TextBlock.Text, TextBlock.Font, w);
      TextFrame.Size = new SizeF(w + 2 * TextPadding, textHeight + 2 * TextPaddingY);
      TextBlock.Size = new SizeF(w, textHeight);

      float bottom = top + 2 * Margin + BottomMargin;
      int hh = (int)Math.Round(TextFrame.Size.Height + bottom);
      // If the shape would be shorter than MinimumBottom, the text height is recomputed as
      // MinimumBottom minus the bottom space, which enlarges the frame.
      if (hh < MinimumBottom) {
        textHeight = (int)Math.Round(MinimumBottom - bottom);
        TextFrame.Size = new SizeF(w + 2 * TextPadding, textHeight + 2 * TextPaddingY);
        TextBlock.Size = new SizeF(w, textHeight);
      }

      TextFrame.Position = new PointF(Position.X + Margin + LeftInset, Position.Y + Margin);
      TextBlock.Position = new PointF(Position.X + Margin + LeftInset + TextPadding, Position.Y + Margin + TextPaddingY);
      TextBlock.WrappingWidth = w;

      PointF bottomGetter = new PointF(Position.X + Margin + LeftInset, TextFrame.Position.Y + TextFrame.Size.Height);
      // Second pass places the extra info directly below the text frame, and its return value
      // feeds the final height.
      top = LayoutExtraInfo(bottomGetter);

      SizeF newSize = new SizeF(Width, TextFrame.Size.Height + top + 2 * Margin + BottomMargin);
      Size = newSize;

      BodyFrame.Size = new SizeF(Size.Width - 2 * LeftInset, Size.Height + 1);
      BodyFrame.Position = new PointF(Position.X + LeftInset, Position.Y);
    }

    protected override void ApplyColors() {
      base.ApplyColors();

      // Clears OwningEntity on each extra-info item.
      foreach (var additionPanel in ExtraInfoItems) {
        additionPanel.OwningEntity = null;
      }


      // Contract text color for timeline
      TimelineActor actor = this.Entity as TimelineActor;
      // The old background brush is disposed after detaching it, since a new one is created by
      // RefreshGradientBrushes.
      if (TextBlock.BackgroundBrush != null) {
        Brush oldBrush = TextBlock.BackgroundBrush;
        TextBlock.BackgroundBrush = null;
        oldBrush.Dispose();
      }
      if (actor != null) {
        TextBlock.TextColor = GetContrastColor(GetActualFillColor(actor.TextColor));
      }


      TextFrame.Pen = null;
      TextFrame.Brush = null;
      TextBlock.Bordered = false;
      BodyFrame.Brush = null;
      BodyFrame.Pen = new Pen(Color.Gray, 1);
    }

    private void RefreshGradientBrushes() {
      TimelineActor actor = this.Entity as TimelineActor;
      // Only TimelineActor entities get gradients, and three separate brushes are created, one for
      // each frame and one for the text background.
      if (actor != null) {
        PointF topPoint = new PointF(0, 0);
        PointF bottomPoint = new PointF(0, Height);
        BodyFrame.Brush = CreateGradientBrush(topPoint, bottomPoint, actor);
        TextFrame.Brush = CreateGradientBrush(topPoint, bottomPoint, actor);
        TextBlock.BackgroundBrush = CreateGradientBrush(topPoint, bottomPoint, actor);
      }
    }

    protected override bool HasCollapseHandle {
      get { return false; }
    }

    public override string GetTooltipText(PointF p) {
      return (StringTable.GetResourceString(14444));
    }
  }
}
