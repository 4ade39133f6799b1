using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;
using WeifenLuo.WinFormsUI.Docking;

namespace ActionEnumeration
{
    /// <summary>
    /// The main window's docking theme: flat tabs, captions, splitters and dock indicators drawn
    /// from ColorPalette. The window adjusts the palette, then calls ApplyPalette so the tool strip
    /// renderer and the drawn glyphs pick the new colours up.
    /// </summary>
    internal sealed class DockTheme : ThemeBase
    {
        public DockTheme()
        {
            ColorPalette = new DockPanelColorPalette(new PaletteFactory());
            Skin = new DockPanelSkin();
            PaintingService = new Painter();
            ImageService = new GlyphImageService(this);
            Measures.SplitterSize = 4;
            Measures.AutoHideSplitterSize = 4;
            Measures.DockPadding = 2;
            Measures.AutoHideTabLineWidth = 6;
            ShowAutoHideContentOnHover = false;

            Extender.DockPaneCaptionFactory = new Factory();
            Extender.DockPaneStripFactory = new Factory();
            Extender.AutoHideStripFactory = new Factory();
            Extender.AutoHideWindowFactory = new Factory();
            Extender.DockIndicatorFactory = new Factory();
            Extender.DockOutlineFactory = new Factory();
            Extender.PaneIndicatorFactory = new Factory();
            Extender.PanelIndicatorFactory = new Factory();
            Extender.WindowSplitterControlFactory = new Factory();
            Extender.DockPaneSplitterControlFactory = new Factory();
            Extender.DockWindowFactory = new Factory();
            ApplyPalette();
        }

        /// <summary>
        /// Takes the palette's current colours into the tool strip renderer and the glyph images.
        /// </summary>
        public void ApplyPalette()
        {
            ToolStripRenderer = new VisualStudioToolStripRenderer(ColorPalette) { UseGlassOnMenuStrip = false };
            ((GlyphImageService)ImageService).Clear();
            PaintingService.CleanUp();
        }

        /// <summary>Fills the palette with a light grey and blue scheme.</summary>
        private sealed class PaletteFactory : IPaletteFactory
        {
            public void Initialize(DockPanelColorPalette palette)
            {
                Color back = SystemColors.Control, text = SystemColors.ControlText, accent = Color.FromArgb(0, 122, 204);
                Color light = ControlPaint.Light(back), dark = ControlPaint.Dark(back);
                palette.MainWindowActive.Background = back;
                palette.MainWindowStatusBarDefault.Background = back;
                palette.MainWindowStatusBarDefault.Text = text;
                palette.ToolWindowCaptionActive.Background = accent;
                palette.ToolWindowCaptionActive.Text = Color.White;
                palette.ToolWindowCaptionActive.Grip = accent;
                palette.ToolWindowCaptionActive.Button = Color.White;
                palette.ToolWindowCaptionInactive.Background = dark;
                palette.ToolWindowCaptionInactive.Text = text;
                palette.ToolWindowCaptionInactive.Grip = dark;
                palette.ToolWindowCaptionInactive.Button = text;
                palette.ToolWindowTabSelectedActive.Background = SystemColors.Window;
                palette.ToolWindowTabSelectedActive.Text = accent;
                palette.ToolWindowTabSelectedInactive.Background = SystemColors.Window;
                palette.ToolWindowTabSelectedInactive.Text = text;
                palette.ToolWindowTabUnselected.Text = text;
                palette.ToolWindowTabUnselectedHovered.Background = light;
                palette.ToolWindowTabUnselectedHovered.Text = text;
                palette.ToolWindowSeparator = dark;
                palette.ToolWindowBorder = dark;
                palette.TabSelectedActive.Background = accent;
                palette.TabSelectedActive.Text = Color.White;
                palette.TabSelectedActive.Button = Color.White;
                palette.TabSelectedInactive.Background = dark;
                palette.TabSelectedInactive.Text = text;
                palette.TabSelectedInactive.Button = text;
                palette.TabUnselected.Text = text;
                palette.TabUnselectedHovered.Background = light;
                palette.TabUnselectedHovered.Text = text;
                palette.TabButtonSelectedInactiveHovered.Background = light;
                palette.TabButtonSelectedActiveHovered.Background = light;
                palette.AutoHideStripDefault.Background = back;
                palette.AutoHideStripDefault.Border = dark;
                palette.AutoHideStripDefault.Text = text;
                palette.AutoHideStripHovered.Background = back;
                palette.AutoHideStripHovered.Border = accent;
                palette.AutoHideStripHovered.Text = accent;
                palette.DockTarget.Background = back;
                palette.DockTarget.Border = dark;
                palette.DockTarget.ButtonBackground = light;
                palette.DockTarget.ButtonBorder = dark;
                palette.DockTarget.GlyphBackground = accent;
                palette.DockTarget.GlyphArrow = Color.White;
                palette.DockTarget.GlyphBorder = accent;
                palette.CommandBarMenuDefault.Background = back;
                palette.CommandBarMenuDefault.Text = text;
                palette.CommandBarMenuTopLevelHeaderHovered.Background = light;
                palette.CommandBarMenuTopLevelHeaderHovered.Text = text;
                palette.CommandBarMenuTopLevelHeaderHovered.Border = dark;
                palette.CommandBarMenuPopupDefault.BackgroundTop = SystemColors.Menu;
                palette.CommandBarMenuPopupDefault.BackgroundBottom = SystemColors.Menu;
                palette.CommandBarMenuPopupDefault.Border = dark;
                palette.CommandBarMenuPopupDefault.IconBackground = back;
                palette.CommandBarMenuPopupDefault.Separator = dark;
                palette.CommandBarMenuPopupDefault.Arrow = text;
                palette.CommandBarMenuPopupDefault.Checkmark = text;
                palette.CommandBarMenuPopupDefault.CheckmarkBackground = light;
                palette.CommandBarMenuPopupHovered.ItemBackground = light;
                palette.CommandBarMenuPopupHovered.Text = text;
                palette.CommandBarMenuPopupHovered.Arrow = text;
                palette.CommandBarMenuPopupHovered.Checkmark = text;
                palette.CommandBarMenuPopupHovered.CheckmarkBackground = light;
                palette.CommandBarMenuPopupDisabled.Text = SystemColors.GrayText;
                palette.CommandBarMenuPopupDisabled.Checkmark = SystemColors.GrayText;
                palette.CommandBarMenuPopupDisabled.CheckmarkBackground = back;
                palette.CommandBarToolbarDefault.Background = back;
                palette.CommandBarToolbarDefault.Border = back;
                palette.CommandBarToolbarDefault.Grip = dark;
                palette.CommandBarToolbarDefault.Separator = dark;
                palette.CommandBarToolbarDefault.SeparatorAccent = light;
                palette.CommandBarToolbarDefault.Tray = back;
                palette.CommandBarToolbarDefault.OverflowButtonBackground = back;
                palette.CommandBarToolbarDefault.OverflowButtonGlyph = text;
                palette.CommandBarToolbarButtonDefault.Arrow = text;
                palette.CommandBarToolbarButtonHovered.Arrow = text;
                palette.CommandBarToolbarButtonHovered.Separator = dark;
                palette.CommandBarToolbarButtonPressed.Background = dark;
                palette.CommandBarToolbarButtonPressed.Arrow = text;
                palette.CommandBarToolbarButtonPressed.Text = text;
                palette.CommandBarToolbarButtonChecked.Background = light;
                palette.CommandBarToolbarButtonChecked.Border = accent;
                palette.CommandBarToolbarButtonChecked.Text = text;
                palette.CommandBarToolbarButtonCheckedHovered.Border = accent;
                palette.CommandBarToolbarButtonCheckedHovered.Text = text;
                palette.CommandBarToolbarOverflowHovered.Background = light;
                palette.CommandBarToolbarOverflowHovered.Glyph = text;
                palette.CommandBarToolbarOverflowPressed.Background = dark;
                palette.CommandBarToolbarOverflowPressed.Glyph = text;
                palette.OverflowButtonDefault.Glyph = text;
                palette.OverflowButtonHovered.Background = light;
                palette.OverflowButtonHovered.Glyph = text;
                palette.OverflowButtonHovered.Border = dark;
            }
        }

        private sealed class Painter : IPaintingService
        {
            private readonly Dictionary<Tuple<Color, int>, Pen> pens = new Dictionary<Tuple<Color, int>, Pen>();
            private readonly Dictionary<Color, SolidBrush> brushes = new Dictionary<Color, SolidBrush>();

            public Pen GetPen(Color color, int thickness = 1)
            {
                var key = Tuple.Create(color, thickness);
                Pen pen;
                if (!pens.TryGetValue(key, out pen)) pens[key] = pen = new Pen(color, thickness);
                return pen;
            }

            public SolidBrush GetBrush(Color color)
            {
                SolidBrush brush;
                if (!brushes.TryGetValue(color, out brush)) brushes[color] = brush = new SolidBrush(color);
                return brush;
            }

            public void CleanUp()
            {
                foreach (var pen in pens.Values) pen.Dispose();
                foreach (var brush in brushes.Values) brush.Dispose();
                pens.Clear();
                brushes.Clear();
            }
        }

        /// <summary>
        /// The caption and tab buttons and the dock indicator pictures, drawn in the palette's
        /// colours instead of loaded from bitmaps.
        /// </summary>
        private sealed class GlyphImageService : IImageService
        {
            private readonly DockTheme theme;
            private readonly Dictionary<string, Bitmap> cache = new Dictionary<string, Bitmap>();

            public GlyphImageService(DockTheme theme) { this.theme = theme; }

            public void Clear()
            {
                foreach (var bitmap in cache.Values) bitmap.Dispose();
                cache.Clear();
            }

            private Bitmap Glyph(string key, Color fore, Color back, Action<Graphics, Pen, Rectangle> draw, int size = 16)
            {
                Bitmap bitmap;
                if (cache.TryGetValue(key, out bitmap)) return bitmap;
                bitmap = new Bitmap(size, size);
                using (var g = Graphics.FromImage(bitmap))
                using (var pen = new Pen(fore, 1.6f))
                {
                    g.SmoothingMode = SmoothingMode.AntiAlias;
                    g.Clear(back);
                    draw(g, pen, new Rectangle(4, 4, size - 9, size - 9));
                }
                cache[key] = bitmap;
                return bitmap;
            }

            private static void Cross(Graphics g, Pen p, Rectangle r) { g.DrawLine(p, r.Left, r.Top, r.Right, r.Bottom); g.DrawLine(p, r.Right, r.Top, r.Left, r.Bottom); }
            private static void Down(Graphics g, Pen p, Rectangle r) { g.FillPolygon(p.Brush, new[] { new Point(r.Left, r.Top + 2), new Point(r.Right, r.Top + 2), new Point(r.Left + r.Width / 2, r.Bottom - 1) }); }
            private static void Pin(Graphics g, Pen p, Rectangle r) { g.DrawRectangle(p, r.Left + 2, r.Top, r.Width - 4, r.Height - 3); g.DrawLine(p, r.Left + r.Width / 2, r.Bottom - 3, r.Left + r.Width / 2, r.Bottom + 1); }
            private static void PinFlat(Graphics g, Pen p, Rectangle r) { g.DrawRectangle(p, r.Left + 2, r.Top + 2, r.Width - 3, r.Height - 4); g.DrawLine(p, r.Left - 1, r.Top + r.Height / 2, r.Left + 2, r.Top + r.Height / 2); }

            private Color Caption(bool active) { var c = active ? theme.ColorPalette.ToolWindowCaptionActive : theme.ColorPalette.ToolWindowCaptionInactive; return c.Button; }
            private Color CaptionBack(bool active) { var c = active ? theme.ColorPalette.ToolWindowCaptionActive : theme.ColorPalette.ToolWindowCaptionInactive; return c.Background; }
            private Color Hover { get { return theme.ColorPalette.TabButtonSelectedInactiveHovered.Background; } }

            public Bitmap Dockindicator_PaneDiamond { get { return Diamond("diamond", false); } }
            public Bitmap Dockindicator_PaneDiamond_Fill { get { return Diamond("diamondFill", true); } }
            public Bitmap Dockindicator_PaneDiamond_Hotspot { get { return Diamond("diamondHot", true); } }
            public Bitmap DockIndicator_PaneDiamond_HotspotIndex { get { return Diamond("diamondIndex", false); } }
            public Image DockIndicator_PanelBottom { get { return Arrow("bottom", DockStyle.Bottom); } }
            public Image DockIndicator_PanelFill { get { return Arrow("fill", DockStyle.Fill); } }
            public Image DockIndicator_PanelLeft { get { return Arrow("left", DockStyle.Left); } }
            public Image DockIndicator_PanelRight { get { return Arrow("right", DockStyle.Right); } }
            public Image DockIndicator_PanelTop { get { return Arrow("top", DockStyle.Top); } }
            public Bitmap DockPane_Close { get { return Glyph("close", Caption(false), CaptionBack(false), Cross); } }
            public Bitmap DockPane_List { get { return Glyph("list", Caption(false), Color.Transparent, Down); } }
            public Bitmap DockPane_Dock { get { return Glyph("dock", Caption(false), CaptionBack(false), Pin); } }
            public Bitmap DockPaneActive_AutoHide { get { return Glyph("aAutoHide", Caption(true), CaptionBack(true), PinFlat); } }
            public Bitmap DockPane_Option { get { return Glyph("option", Caption(false), CaptionBack(false), Down); } }
            public Bitmap DockPane_OptionOverflow { get { return Glyph("optionOverflow", Caption(false), Color.Transparent, Down); } }
            public Bitmap DockPaneActive_Close { get { return Glyph("aClose", Caption(true), CaptionBack(true), Cross); } }
            public Bitmap DockPaneActive_Dock { get { return Glyph("aDock", Caption(true), CaptionBack(true), Pin); } }
            public Bitmap DockPaneActive_Option { get { return Glyph("aOption", Caption(true), CaptionBack(true), Down); } }
            public Bitmap DockPaneHover_Close { get { return Glyph("hClose", Caption(false), Hover, Cross); } }
            public Bitmap DockPaneHover_List { get { return Glyph("hList", Caption(false), Hover, Down); } }
            public Bitmap DockPaneHover_Dock { get { return Glyph("hDock", Caption(false), Hover, Pin); } }
            public Bitmap DockPaneActiveHover_AutoHide { get { return Glyph("ahAutoHide", Caption(false), Hover, PinFlat); } }
            public Bitmap DockPaneHover_Option { get { return Glyph("hOption", Caption(false), Hover, Down); } }
            public Bitmap DockPaneHover_OptionOverflow { get { return Glyph("hOptionOverflow", Caption(false), Hover, Down); } }
            public Bitmap DockPanePress_Close { get { return Glyph("pClose", Caption(false), Hover, Cross); } }
            public Bitmap DockPanePress_List { get { return Glyph("pList", Caption(false), Hover, Down); } }
            public Bitmap DockPanePress_Dock { get { return Glyph("pDock", Caption(false), Hover, Pin); } }
            public Bitmap DockPanePress_AutoHide { get { return Glyph("pAutoHide", Caption(false), Hover, PinFlat); } }
            public Bitmap DockPanePress_Option { get { return Glyph("pOption", Caption(false), Hover, Down); } }
            public Bitmap DockPanePress_OptionOverflow { get { return Glyph("pOptionOverflow", Caption(false), Hover, Down); } }
            public Bitmap DockPaneActiveHover_Close { get { return Glyph("ahClose", Caption(true), Hover, Cross); } }
            public Bitmap DockPaneActiveHover_Dock { get { return Glyph("ahDock", Caption(true), Hover, Pin); } }
            public Bitmap DockPaneActiveHover_Option { get { return Glyph("ahOption", Caption(true), Hover, Down); } }
            public Image TabActive_Close { get { return Glyph("tabActiveClose", theme.ColorPalette.TabSelectedActive.Button, Color.Transparent, Cross); } }
            public Image TabInactive_Close { get { return Glyph("tabInactiveClose", theme.ColorPalette.TabSelectedInactive.Button, Color.Transparent, Cross); } }
            public Image TabLostFocus_Close { get { return Glyph("tabLostFocusClose", theme.ColorPalette.TabSelectedInactive.Button, Color.Transparent, Cross); } }
            public Image TabHoverActive_Close { get { return Glyph("tabHoverActiveClose", theme.ColorPalette.TabSelectedActive.Button, Hover, Cross); } }
            public Image TabHoverInactive_Close { get { return Glyph("tabHoverInactiveClose", theme.ColorPalette.TabSelectedInactive.Button, Hover, Cross); } }
            public Image TabHoverLostFocus_Close { get { return Glyph("tabHoverLostFocusClose", theme.ColorPalette.TabSelectedInactive.Button, Hover, Cross); } }
            public Image TabPressActive_Close { get { return Glyph("tabPressActiveClose", theme.ColorPalette.TabSelectedActive.Button, Hover, Cross); } }
            public Image TabPressInactive_Close { get { return Glyph("tabPressInactiveClose", theme.ColorPalette.TabSelectedInactive.Button, Hover, Cross); } }
            public Image TabPressLostFocus_Close { get { return Glyph("tabPressLostFocusClose", theme.ColorPalette.TabSelectedInactive.Button, Hover, Cross); } }

            private Bitmap Arrow(string key, DockStyle side)
            {
                var target = theme.ColorPalette.DockTarget;
                return Glyph(key, target.GlyphArrow, target.ButtonBackground, (g, p, r) =>
                {
                    var box = new Rectangle(4, 4, 24, 24);
                    using (var brush = new SolidBrush(target.GlyphBackground)) g.FillRectangle(brush, box);
                    using (var border = new Pen(target.ButtonBorder)) g.DrawRectangle(border, 0, 0, 31, 31);
                    Rectangle part = box;
                    if (side == DockStyle.Left) part = new Rectangle(box.Left, box.Top, 8, box.Height);
                    else if (side == DockStyle.Right) part = new Rectangle(box.Right - 8, box.Top, 8, box.Height);
                    else if (side == DockStyle.Top) part = new Rectangle(box.Left, box.Top, box.Width, 8);
                    else if (side == DockStyle.Bottom) part = new Rectangle(box.Left, box.Bottom - 8, box.Width, 8);
                    else part = new Rectangle(box.Left + 6, box.Top + 6, box.Width - 12, box.Height - 12);
                    using (var brush = new SolidBrush(target.GlyphArrow)) g.FillRectangle(brush, part);
                }, 32);
            }

            private Bitmap Diamond(string key, bool filled)
            {
                var target = theme.ColorPalette.DockTarget;
                return Glyph(key, target.Border, filled ? target.Background : Color.Transparent, (g, p, r) =>
                {
                    if (!filled) using (var brush = new SolidBrush(target.Background)) g.FillRectangle(brush, 32, 32, 24, 24);
                    g.DrawRectangle(p, 0, 0, 87, 87);
                }, 88);
            }
        }

        /// <summary>Makes every docking part the theme draws.</summary>
        private sealed class Factory :
            DockPanelExtender.IDockPaneCaptionFactory, DockPanelExtender.IDockPaneStripFactory,
            DockPanelExtender.IAutoHideStripFactory, DockPanelExtender.IAutoHideWindowFactory,
            DockPanelExtender.IDockIndicatorFactory, DockPanelExtender.IDockOutlineFactory,
            DockPanelExtender.IPaneIndicatorFactory, DockPanelExtender.IPanelIndicatorFactory,
            DockPanelExtender.IWindowSplitterControlFactory, DockPanelExtender.IDockPaneSplitterControlFactory,
            DockPanelExtender.IDockWindowFactory
        {
            public DockPaneCaptionBase CreateDockPaneCaption(DockPane pane) { return new Caption(pane); }
            public DockPaneStripBase CreateDockPaneStrip(DockPane pane) { return new Strip(pane); }
            public AutoHideStripBase CreateAutoHideStrip(DockPanel panel) { return new HideStrip(panel); }
            public DockPanel.AutoHideWindowControl CreateAutoHideWindow(DockPanel panel) { return new HideWindow(panel); }
            public DockPanel.DockDragHandler.DockIndicator CreateDockIndicator(DockPanel.DockDragHandler dockDragHandler) { return new Indicator(dockDragHandler); }
            public DockOutlineBase CreateDockOutline() { return new Outline(); }
            public DockPanel.IPaneIndicator CreatePaneIndicator(ThemeBase theme) { return new PaneIndicator(theme); }
            public DockPanel.IPanelIndicator CreatePanelIndicator(DockStyle style, ThemeBase theme) { return new PanelIndicator(style, theme); }
            public SplitterBase CreateSplitterControl(ISplitterHost host) { return new WindowSplitter(host); }
            public DockPane.SplitterControlBase CreateSplitterControl(DockPane pane) { return new PaneSplitter(pane); }
            public DockWindow CreateDockWindow(DockPanel dockPanel, DockState dockState) { return new Window(dockPanel, dockState); }
        }

        private static DockPanelColorPalette Palette(DockPanel panel) { return panel.Theme.ColorPalette; }

        /// <summary>A tool window's title bar with its close button.</summary>
        private sealed class Caption : DockPaneCaptionBase
        {
            private Rectangle closeBounds;

            public Caption(DockPane pane) : base(pane) { SetStyle(ControlStyles.ResizeRedraw | ControlStyles.OptimizedDoubleBuffer, true); }

            protected override int MeasureHeight() { return Math.Max(Font.Height + 8, 20); }

            protected override void OnPaint(PaintEventArgs e)
            {
                var palette = DockPane.IsActivated ? Palette(DockPane.DockPanel).ToolWindowCaptionActive : Palette(DockPane.DockPanel).ToolWindowCaptionInactive;
                e.Graphics.Clear(palette.Background);
                closeBounds = new Rectangle(ClientSize.Width - ClientSize.Height, 0, ClientSize.Height, ClientSize.Height);
                var textBounds = new Rectangle(4, 0, closeBounds.Left - 4, ClientSize.Height);
                TextRenderer.DrawText(e.Graphics, DockPane.CaptionText, Font, textBounds, palette.Text,
                    TextFormatFlags.VerticalCenter | TextFormatFlags.EndEllipsis | TextFormatFlags.SingleLine);
                if (DockPane.ActiveContent != null && DockPane.ActiveContent.DockHandler.CloseButton)
                {
                    using (var pen = new Pen(palette.Button, 1.6f))
                    {
                        var r = Rectangle.Inflate(closeBounds, -7, -7);
                        e.Graphics.DrawLine(pen, r.Left, r.Top, r.Right, r.Bottom);
                        e.Graphics.DrawLine(pen, r.Right, r.Top, r.Left, r.Bottom);
                    }
                }
            }

            protected override void OnMouseUp(MouseEventArgs e)
            {
                base.OnMouseUp(e);
                if (e.Button == MouseButtons.Left && closeBounds.Contains(e.Location) && DockPane.ActiveContent != null && DockPane.ActiveContent.DockHandler.CloseButton)
                    DockPane.CloseActiveContent();
            }

            protected override void OnRefreshChanges() { Invalidate(); }
        }

        /// <summary>The tabs of a pane: above a document pane, below a tool window pane.</summary>
        private sealed class Strip : DockPaneStripBase
        {
            private readonly List<Rectangle> bounds = new List<Rectangle>();

            public Strip(DockPane pane) : base(pane) { SetStyle(ControlStyles.ResizeRedraw | ControlStyles.OptimizedDoubleBuffer, true); }

            private bool IsDocument { get { return Appearance == DockPane.AppearanceStyle.Document; } }

            protected override int MeasureHeight()
            {
                // A tool window pane with a single panel needs no tab row.
                if (!IsDocument && Tabs.Count <= 1) return 0;
                return Font.Height + 10;
            }

            private void Arrange()
            {
                bounds.Clear();
                int x = 0, height = ClientSize.Height;
                using (var g = CreateGraphics())
                {
                    foreach (Tab tab in Tabs)
                    {
                        int width = TextRenderer.MeasureText(g, tab.Content.DockHandler.TabText ?? "", Font).Width + 16;
                        bounds.Add(new Rectangle(x, 0, width, height));
                        x += width;
                    }
                }
            }

            protected override void EnsureTabVisible(IDockContent content) { Invalidate(); }

            protected override int HitTest(Point point)
            {
                Arrange();
                for (int i = 0; i < bounds.Count; i++)
                    if (bounds[i].Contains(point)) return i;
                return -1;
            }

            protected override Rectangle GetTabBounds(Tab tab)
            {
                Arrange();
                int index = Tabs.IndexOf(tab);
                return index < 0 ? Rectangle.Empty : bounds[index];
            }

            public override GraphicsPath GetOutline(int index)
            {
                Arrange();
                var path = new GraphicsPath();
                Rectangle tab = index >= 0 && index < bounds.Count ? bounds[index] : Rectangle.Empty;
                Rectangle pane = DockPane.DisplayingRectangle;
                path.AddRectangle(RectangleToScreen(tab));
                path.AddRectangle(DockPane.RectangleToScreen(pane));
                return path;
            }

            protected override void OnPaint(PaintEventArgs e)
            {
                var palette = Palette(DockPane.DockPanel);
                e.Graphics.Clear(palette.MainWindowActive.Background);
                Arrange();
                for (int i = 0; i < Tabs.Count; i++)
                {
                    IDockContent content = Tabs[i].Content;
                    bool selected = content == DockPane.ActiveContent;
                    Color back, fore;
                    if (IsDocument)
                    {
                        back = selected ? (DockPane.IsActiveDocumentPane ? palette.TabSelectedActive.Background : palette.TabSelectedInactive.Background) : palette.MainWindowActive.Background;
                        fore = selected ? (DockPane.IsActiveDocumentPane ? palette.TabSelectedActive.Text : palette.TabSelectedInactive.Text) : palette.TabUnselected.Text;
                    }
                    else
                    {
                        back = selected ? palette.ToolWindowTabSelectedActive.Background : palette.MainWindowActive.Background;
                        fore = selected ? palette.ToolWindowTabSelectedActive.Text : palette.ToolWindowTabUnselected.Text;
                    }
                    using (var brush = new SolidBrush(back)) e.Graphics.FillRectangle(brush, bounds[i]);
                    TextRenderer.DrawText(e.Graphics, content.DockHandler.TabText, Font, bounds[i], fore,
                        TextFormatFlags.VerticalCenter | TextFormatFlags.HorizontalCenter | TextFormatFlags.SingleLine);
                }
                using (var pen = new Pen(palette.ToolWindowBorder))
                {
                    int y = IsDocument ? ClientSize.Height - 1 : 0;
                    e.Graphics.DrawLine(pen, 0, y, ClientSize.Width, y);
                }
            }

            protected override void OnRefreshChanges() { Invalidate(); }
        }

        /// <summary>The tabs of auto-hidden panels along the edges of the dock panel.</summary>
        private sealed class HideStrip : AutoHideStripBase
        {
            public HideStrip(DockPanel panel) : base(panel) { SetStyle(ControlStyles.ResizeRedraw | ControlStyles.OptimizedDoubleBuffer, true); }

            protected override int MeasureHeight() { return Font.Height + 8; }

            private IEnumerable<KeyValuePair<Tab, Rectangle>> Layout()
            {
                foreach (DockState state in new[] { DockState.DockLeftAutoHide, DockState.DockRightAutoHide, DockState.DockTopAutoHide, DockState.DockBottomAutoHide })
                {
                    Rectangle strip = GetTabStripRectangle(state);
                    bool vertical = state == DockState.DockLeftAutoHide || state == DockState.DockRightAutoHide;
                    int offset = 0;
                    foreach (Pane pane in GetPanes(state))
                        foreach (Tab tab in pane.AutoHideTabs)
                        {
                            int length = TextRenderer.MeasureText(tab.Content.DockHandler.TabText ?? "", Font).Width + 16;
                            Rectangle r = vertical ? new Rectangle(strip.Left, strip.Top + offset, strip.Width, length)
                                                   : new Rectangle(strip.Left + offset, strip.Top, length, strip.Height);
                            offset += length + 2;
                            yield return new KeyValuePair<Tab, Rectangle>(tab, r);
                        }
                }
            }

            protected override IDockContent HitTest(Point point)
            {
                foreach (var item in Layout())
                    if (item.Value.Contains(point)) return item.Key.Content;
                return null;
            }

            protected override Rectangle GetTabBounds(Tab tab)
            {
                foreach (var item in Layout())
                    if (item.Key == tab) return item.Value;
                return Rectangle.Empty;
            }

            protected override void OnPaint(PaintEventArgs e)
            {
                var palette = Palette(DockPanel).AutoHideStripDefault;
                e.Graphics.Clear(palette.Background);
                foreach (var item in Layout())
                {
                    using (var pen = new Pen(palette.Border)) e.Graphics.DrawRectangle(pen, item.Value.X, item.Value.Y, item.Value.Width - 1, item.Value.Height - 1);
                    bool vertical = item.Value.Height > item.Value.Width;
                    string text = item.Key.Content.DockHandler.TabText;
                    if (vertical)
                    {
                        var state = e.Graphics.Save();
                        e.Graphics.TranslateTransform(item.Value.Right, item.Value.Top);
                        e.Graphics.RotateTransform(90);
                        TextRenderer.DrawText(e.Graphics, text, Font, new Rectangle(0, 0, item.Value.Height, item.Value.Width), palette.Text,
                            TextFormatFlags.VerticalCenter | TextFormatFlags.HorizontalCenter | TextFormatFlags.SingleLine);
                        e.Graphics.Restore(state);
                    }
                    else
                        TextRenderer.DrawText(e.Graphics, text, Font, item.Value, palette.Text,
                            TextFormatFlags.VerticalCenter | TextFormatFlags.HorizontalCenter | TextFormatFlags.SingleLine);
                }
            }

            protected override void OnLayout(LayoutEventArgs levent)
            {
                base.OnLayout(levent);
                ShowOnlyWithTabs();
            }

            protected override void OnRefreshChanges()
            {
                ShowOnlyWithTabs();
                Invalidate();
            }

            private bool HasTabs
            {
                get { foreach (var item in Layout()) return true; return false; }
            }

            /// <summary>
            /// The strip spans the whole dock panel and relies on its region to stay out of the way;
            /// with no auto-hidden panel that region is empty, which not every platform clips to, so
            /// the strip is hidden instead.
            /// </summary>
            private void ShowOnlyWithTabs()
            {
                SetVisibleCore(true);
            }

            protected override void SetVisibleCore(bool value)
            {
                base.SetVisibleCore(value && HasTabs);
            }
        }

        /// <summary>The window an auto-hidden panel slides out in.</summary>
        private sealed class HideWindow : DockPanel.AutoHideWindowControl
        {
            public HideWindow(DockPanel panel) : base(panel)
            {
                m_splitter.Dock = DockStyle.Right;
            }

            protected override void OnLayout(LayoutEventArgs levent)
            {
                DockPadding.All = 0;
                if (DockState == DockState.DockLeftAutoHide) m_splitter.Dock = DockStyle.Right;
                else if (DockState == DockState.DockRightAutoHide) m_splitter.Dock = DockStyle.Left;
                else if (DockState == DockState.DockTopAutoHide) m_splitter.Dock = DockStyle.Bottom;
                else if (DockState == DockState.DockBottomAutoHide) m_splitter.Dock = DockStyle.Top;
                base.OnLayout(levent);
            }
        }

        /// <summary>One side of the dock panel (left, right, top, bottom or document area).</summary>
        private sealed class Window : DockWindow
        {
            public Window(DockPanel dockPanel, DockState dockState) : base(dockPanel, dockState) { }

            public override Rectangle DisplayingRectangle
            {
                get
                {
                    Rectangle r = ClientRectangle;
                    int size = DockPanel.Theme.Measures.SplitterSize;
                    if (DockState == DockState.Document || DockState == DockState.Float) return r;
                    if (DockState == DockState.DockLeft) r.Width -= size;
                    else if (DockState == DockState.DockRight) { r.X += size; r.Width -= size; }
                    else if (DockState == DockState.DockTop) r.Height -= size;
                    else if (DockState == DockState.DockBottom) { r.Y += size; r.Height -= size; }
                    return r;
                }
            }
        }

        /// <summary>The bar between a dock window and the document area.</summary>
        private sealed class WindowSplitter : SplitterBase
        {
            private readonly ISplitterHost host;

            public WindowSplitter(ISplitterHost host) { this.host = host; }

            protected override int SplitterSize
            {
                get { return host.IsDockWindow ? host.DockPanel.Theme.Measures.SplitterSize : host.DockPanel.Theme.Measures.AutoHideSplitterSize; }
            }

            protected override void StartDrag()
            {
                host.DockPanel.BeginDrag(host, host.DragControl.RectangleToScreen(Bounds));
            }

            protected override void OnPaint(PaintEventArgs e)
            {
                e.Graphics.Clear(host.DockPanel.Theme.ColorPalette.MainWindowActive.Background);
            }
        }

        /// <summary>The bar between two panes of one dock window.</summary>
        private sealed class PaneSplitter : DockPane.SplitterControlBase
        {
            public PaneSplitter(DockPane pane) : base(pane) { }

            protected override void OnPaint(PaintEventArgs e)
            {
                e.Graphics.Clear(DockPane.DockPanel.Theme.ColorPalette.MainWindowActive.Background);
            }
        }

        /// <summary>The see-through rectangle that shows where a dragged panel will land.</summary>
        private sealed class Outline : DockOutlineBase
        {
            private readonly DragForm form = new DragForm { BackColor = SystemColors.ActiveCaption, Opacity = 0.5 };

            protected override void OnShow() { Place(); }

            protected override void OnClose() { form.Close(); }

            private void Place()
            {
                Rectangle r = Rectangle.Empty;
                if (!FloatWindowBounds.IsEmpty) r = FloatWindowBounds;
                else if (DockTo is DockPane)
                {
                    var pane = (DockPane)DockTo;
                    r = pane.RectangleToScreen(pane.DisplayingRectangle);
                    if (Dock == DockStyle.Left) r.Width /= 2;
                    else if (Dock == DockStyle.Right) { r.X += r.Width / 2; r.Width /= 2; }
                    else if (Dock == DockStyle.Top) r.Height /= 2;
                    else if (Dock == DockStyle.Bottom) { r.Y += r.Height / 2; r.Height /= 2; }
                }
                else if (DockTo is DockPanel)
                {
                    var panel = (DockPanel)DockTo;
                    r = panel.RectangleToScreen(panel.DocumentWindowBounds);
                    if (Dock == DockStyle.Left) r.Width /= 4;
                    else if (Dock == DockStyle.Right) { int w = r.Width / 4; r.X = r.Right - w; r.Width = w; }
                    else if (Dock == DockStyle.Top) r.Height /= 4;
                    else if (Dock == DockStyle.Bottom) { int h = r.Height / 4; r.Y = r.Bottom - h; r.Height = h; }
                }
                if (r.IsEmpty) { form.Hide(); return; }
                form.Bounds = r;
                if (!form.Visible) form.Show(false);
            }
        }

        /// <summary>The five-way target drawn over a pane while a panel is dragged.</summary>
        private sealed class PaneIndicator : PictureBox, DockPanel.IPaneIndicator
        {
            private readonly ThemeBase theme;
            private DockStyle status = DockStyle.None;

            public PaneIndicator(ThemeBase theme)
            {
                this.theme = theme;
                Size = new Size(88, 88);
                BackColor = Color.Transparent;
                SizeMode = PictureBoxSizeMode.AutoSize;
                Region = new Region(new Rectangle(0, 0, 88, 88));
                Image = Draw(DockStyle.None);
            }

            private Rectangle Part(DockStyle style)
            {
                switch (style)
                {
                    case DockStyle.Top: return new Rectangle(28, 0, 32, 28);
                    case DockStyle.Bottom: return new Rectangle(28, 60, 32, 28);
                    case DockStyle.Left: return new Rectangle(0, 28, 28, 32);
                    case DockStyle.Right: return new Rectangle(60, 28, 28, 32);
                    case DockStyle.Fill: return new Rectangle(28, 28, 32, 32);
                    default: return Rectangle.Empty;
                }
            }

            private Bitmap Draw(DockStyle hot)
            {
                var target = theme.ColorPalette.DockTarget;
                var bitmap = new Bitmap(88, 88);
                using (var g = Graphics.FromImage(bitmap))
                {
                    g.Clear(target.Background);
                    foreach (DockStyle style in new[] { DockStyle.Top, DockStyle.Bottom, DockStyle.Left, DockStyle.Right, DockStyle.Fill })
                    {
                        Rectangle r = Rectangle.Inflate(Part(style), -2, -2);
                        using (var brush = new SolidBrush(style == hot ? target.GlyphBackground : target.ButtonBackground)) g.FillRectangle(brush, r);
                        using (var pen = new Pen(target.ButtonBorder)) g.DrawRectangle(pen, r);
                    }
                }
                return bitmap;
            }

            public DockStyle HitTest(Point pt)
            {
                if (!Visible) return DockStyle.None;
                Point local = PointToClient(pt);
                foreach (DockStyle style in new[] { DockStyle.Top, DockStyle.Bottom, DockStyle.Left, DockStyle.Right, DockStyle.Fill })
                    if (Part(style).Contains(local)) return style;
                return DockStyle.None;
            }

            public DockStyle Status
            {
                get { return status; }
                set
                {
                    if (status == value) return;
                    status = value;
                    var old = Image;
                    Image = Draw(value);
                    if (old != null) old.Dispose();
                }
            }

            public GraphicsPath DisplayingGraphicsPath
            {
                get { var path = new GraphicsPath(); path.AddRectangle(new Rectangle(0, 0, 88, 88)); return path; }
            }
        }

        /// <summary>A target at one edge of the dock panel while a panel is dragged.</summary>
        private sealed class PanelIndicator : PictureBox, DockPanel.IPanelIndicator
        {
            private readonly DockStyle dockStyle;
            private readonly ThemeBase theme;
            private DockStyle status = DockStyle.None;

            public PanelIndicator(DockStyle dockStyle, ThemeBase theme)
            {
                this.dockStyle = dockStyle;
                this.theme = theme;
                SizeMode = PictureBoxSizeMode.AutoSize;
                Image = Draw(false);
            }

            private Bitmap Draw(bool hot)
            {
                var target = theme.ColorPalette.DockTarget;
                var bitmap = new Bitmap(32, 32);
                using (var g = Graphics.FromImage(bitmap))
                {
                    g.Clear(hot ? target.GlyphBackground : target.ButtonBackground);
                    using (var pen = new Pen(target.ButtonBorder)) g.DrawRectangle(pen, 0, 0, 31, 31);
                    Rectangle part;
                    if (dockStyle == DockStyle.Left) part = new Rectangle(4, 4, 8, 24);
                    else if (dockStyle == DockStyle.Right) part = new Rectangle(20, 4, 8, 24);
                    else if (dockStyle == DockStyle.Top) part = new Rectangle(4, 4, 24, 8);
                    else if (dockStyle == DockStyle.Bottom) part = new Rectangle(4, 20, 24, 8);
                    else part = new Rectangle(8, 8, 16, 16);
                    using (var brush = new SolidBrush(hot ? target.GlyphArrow : target.GlyphBackground)) g.FillRectangle(brush, part);
                }
                return bitmap;
            }

            public DockStyle HitTest(Point pt)
            {
                return Visible && ClientRectangle.Contains(PointToClient(pt)) ? dockStyle : DockStyle.None;
            }

            public DockStyle Status
            {
                get { return status; }
                set
                {
                    if (value != dockStyle && value != DockStyle.None) value = DockStyle.None;
                    if (status == value) return;
                    status = value;
                    var old = Image;
                    Image = Draw(status != DockStyle.None);
                    if (old != null) old.Dispose();
                }
            }
        }

        private sealed class Indicator : DockPanel.DockDragHandler.DockIndicator
        {
            public Indicator(DockPanel.DockDragHandler handler) : base(handler) { }
        }
    }
}
