using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using System.Windows.Forms;

namespace Tordaza.Windows.Forms
{
    /// <summary>
    /// Conversions between 96-DPI design sizes and device pixels, and icons rendered from the
    /// program's SVG resources at the pixel size needed. A control with a string Tag names the SVG
    /// of its image. The program plugs in where the SVG resources come from and how they are
    /// rendered (ResourceLoader).
    /// </summary>
    public static class DpiTools
    {
        public enum DpiScalingLevel
        {
            None,
            System,
            PerMonitor
        }

        /// <summary>
        /// Lists the SVG resources as (assembly, manifest name, short name).
        /// </summary>
        public static Func<IEnumerable<Tuple<Assembly, string, string>>> GetSvgResources { get; set; }

        /// <summary>
        /// Renders an SVG stream to an image of the given width and height.
        /// </summary>
        public static Func<Stream, int, int, Image> RenderSvg { get; set; }

        public static Func<string> GetIconCacheFilename { get; set; }

        static float desktopDpi;

        static bool IsWindows => Environment.OSVersion.Platform == PlatformID.Win32NT;

        public static float GetDesktopDpi()
        {
            if (desktopDpi <= 0)
            {
                try
                {
                    using (Graphics g = Graphics.FromHwnd(IntPtr.Zero))
                        desktopDpi = g.DpiX;
                }
                catch (Exception)
                {
                    desktopDpi = 96f;
                }
            }
            return desktopDpi;
        }

        /// <summary>
        /// The desktop DPI as a factor of 96 DPI.
        /// </summary>
        public static float GetDesktopScaling() => GetDesktopDpi() / 96f;

        /// <summary>
        /// The DPI the control is shown at: its monitor's on Windows, else the desktop's.
        /// </summary>
        static int DpiOf(Control control) => IsWindows ? DeviceDpiOf(control) : (int)Math.Round(GetDesktopDpi());

        // Kept apart: Control.DeviceDpi exists only in the .NET Framework's Windows Forms.
        [MethodImpl(MethodImplOptions.NoInlining)]
        static int DeviceDpiOf(Control control) => control.DeviceDpi;

        public static float FromToDpi(int fromDpi, int toDpi, float value) => value * toDpi / fromDpi;

        public static int From96Dpi(int dpi, int value) => (int)Math.Round(value * dpi / 96f);
        public static float From96Dpi(int dpi, float value) => value * dpi / 96f;
        public static Point From96Dpi(int dpi, Point value) => new Point(From96Dpi(dpi, value.X), From96Dpi(dpi, value.Y));
        public static Size From96Dpi(int dpi, Size value) => new Size(From96Dpi(dpi, value.Width), From96Dpi(dpi, value.Height));
        public static int From96Dpi(Control control, int value) => From96Dpi(DpiOf(control), value);
        public static float From96Dpi(Control control, float value) => From96Dpi(DpiOf(control), value);
        public static Size From96Dpi(Control control, Size value) => From96Dpi(DpiOf(control), value);
        public static Point From96Dpi(Control control, Point value) => From96Dpi(DpiOf(control), value);

        public static int To96Dpi(Control control, int value) => (int)Math.Round(value * 96f / DpiOf(control));
        public static float To96Dpi(Control control, float value) => value * 96f / DpiOf(control);
        public static Size To96Dpi(Control control, Size value) => new Size(To96Dpi(control, value.Width), To96Dpi(control, value.Height));

        /// <summary>
        /// Called before InitializeComponent. On Windows, a form or control whose handle is made on
        /// a monitor with another DPI than the desktop's is scaled once to that monitor's DPI, as
        /// Windows Forms scales only from the desktop DPI when it builds it.
        /// </summary>
        public static void PatchDpi(Control control)
        {
            if (!IsWindows)
                return;
            EventHandler handler = null;
            handler = (sender, e) =>
            {
                control.HandleCreated -= handler;
                float factor = DeviceDpiOf(control) / GetDesktopDpi();
                if (Math.Abs(factor - 1f) > 0.01f)
                    control.Scale(new SizeF(factor, factor));
            };
            control.HandleCreated += handler;
        }

        /// <summary>
        /// On Windows, creates the result with the thread set per-monitor DPI aware, so a form made
        /// in it scales to its monitor; elsewhere simply creates it.
        /// </summary>
        public static T RunAsDpiAware<T>(Func<T> create)
        {
            if (!IsWindows)
                return create();
            IntPtr old = IntPtr.Zero;
            try
            {
                old = SetThreadDpiAwarenessContext(new IntPtr(-4));
            }
            catch (EntryPointNotFoundException)
            {
            }
            try
            {
                return create();
            }
            finally
            {
                if (old != IntPtr.Zero)
                    SetThreadDpiAwarenessContext(old);
            }
        }

        [DllImport("user32.dll")]
        static extern IntPtr SetThreadDpiAwarenessContext(IntPtr context);

        /// <summary>
        /// Renders the SVG resource with the given name (its short or manifest name) as a square
        /// image. A name no resource has gives a blank image of that size.
        /// </summary>
        public static Image ImageFromSvg(string name, int size)
        {
            size = Math.Max(1, size);
            if (!string.IsNullOrEmpty(name) && GetSvgResources != null && RenderSvg != null)
            {
                foreach (Tuple<Assembly, string, string> resource in GetSvgResources())
                {
                    if (!string.Equals(resource.Item3, name, StringComparison.OrdinalIgnoreCase)
                        && !string.Equals(resource.Item2, name, StringComparison.OrdinalIgnoreCase)
                        && !resource.Item2.EndsWith("." + name, StringComparison.OrdinalIgnoreCase))
                        continue;
                    using (Stream stream = resource.Item1.GetManifestResourceStream(resource.Item2))
                        if (stream != null)
                            return RenderSvg(stream, size, size);
                }
            }
            return new Bitmap(size, size);
        }

        /// <summary>
        /// Gives a button, label or picture box the image its Tag names, at size 96-DPI pixels
        /// for the given DPI (the control's own when null). A control without a name is left as it is.
        /// </summary>
        public static void UpdateOptionalImageFromSvg(Control control, int size = 16, int? dpi = null)
        {
            string name = control.Tag as string;
            if (string.IsNullOrEmpty(name))
                return;
            Image image = ImageFromSvg(name, From96Dpi(dpi ?? DpiOf(control), size));
            if (control is ButtonBase)
                ((ButtonBase)control).Image = image;
            else if (control is Label)
                ((Label)control).Image = image;
            else if (control is PictureBox)
                ((PictureBox)control).Image = image;
        }

        /// <summary>
        /// Renders the 16-pixel icons of a tool strip's items, or of the buttons on a panel, from
        /// the SVG names in their Tags.
        /// </summary>
        public static void RenderToolStripIcons(Control container)
        {
            int dpi = DpiOf(container);
            if (container is ToolStrip)
            {
                RenderItemIcons(((ToolStrip)container).Items, dpi);
                return;
            }
            foreach (Control child in container.Controls)
                UpdateOptionalImageFromSvg(child, 16, dpi);
        }

        public static void RenderContextMenuStripIcons(ContextMenuStrip menu, Control owner, int oldDpi, int newDpi)
        {
            RenderItemIcons(menu.Items, newDpi);
        }

        static void RenderItemIcons(ToolStripItemCollection items, int dpi)
        {
            foreach (ToolStripItem item in items)
            {
                string name = item.Tag as string;
                if (!string.IsNullOrEmpty(name))
                    item.Image = ImageFromSvg(name, From96Dpi(dpi, 16));
                if (item is ToolStripDropDownItem)
                    RenderItemIcons(((ToolStripDropDownItem)item).DropDownItems, dpi);
            }
        }

        /// <summary>
        /// Replaces the form's icon by the version of it closest to the given 96-DPI size.
        /// </summary>
        public static void FixFormIcon(Form form, int size)
        {
            if (form.Icon == null)
                return;
            int px = From96Dpi(form, size);
            form.Icon = new Icon(form.Icon, px, px);
        }
    }

    public static class DpiControlExtensions
    {
        public static int From96Dpi(this Control control, int value) => DpiTools.From96Dpi(control, value);
        public static float From96Dpi(this Control control, float value) => DpiTools.From96Dpi(control, value);
        public static Size From96Dpi(this Control control, Size value) => DpiTools.From96Dpi(control, value);
        public static Point From96Dpi(this Control control, Point value) => DpiTools.From96Dpi(control, value);
        public static int To96Dpi(this Control control, int value) => DpiTools.To96Dpi(control, value);
        public static float To96Dpi(this Control control, float value) => DpiTools.To96Dpi(control, value);
        public static void FixFormIcon(this Form form, int size) => DpiTools.FixFormIcon(form, size);

        public static void UpdateOptionalImageFromSvg(this Control control, int size, int? dpi = null) => DpiTools.UpdateOptionalImageFromSvg(control, size, dpi);

        public static void PatchDpi(this Control control) => DpiTools.PatchDpi(control);

        /// <summary>
        /// Lets a container made at run time scale from its 96-DPI design like a designed one.
        /// </summary>
        public static void SetAutoScaleProps(this Control control)
        {
            ContainerControl container = control as ContainerControl;
            if (container == null)
                return;
            container.AutoScaleDimensions = new SizeF(96F, 96F);
            container.AutoScaleMode = AutoScaleMode.Dpi;
        }
    }
}
