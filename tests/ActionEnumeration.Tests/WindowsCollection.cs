using System;
using System.Linq;
using System.Windows.Forms;
using Xunit;

namespace ActionEnumeration.Tests
{
    /// <summary>
    /// Tests that make the program's windows share one collection, at whose end the windows are disposed on the
    /// test thread: left to the finalizer, Mono's tool-strip hosts dispose their controls there and GDI+ fails.
    /// Drop-down menus are not disposed with their buttons under Mono, so the controls they host go first.
    /// </summary>
    [CollectionDefinition("Windows")]
    public class WindowsCollection : ICollectionFixture<WindowsCollection.Cleanup>
    {
        public sealed class Cleanup : IDisposable
        {
            public void Dispose()
            {
                foreach (Control root in new Control[] { StartTests.Window(), BowTieDiagramView.Instance })
                    DisposeHostedControls(root);
                StartTests.DisposeWindow();
                BowTieDiagramView.Instance.Dispose();
            }

            private static void DisposeHostedControls(Control control)
            {
                if (control is ToolStrip strip)
                    foreach (ToolStripItem item in strip.Items.Cast<ToolStripItem>().ToList()) DisposeHostedControls(item);
                foreach (Control child in control.Controls.Cast<Control>().ToList()) DisposeHostedControls(child);
            }

            private static void DisposeHostedControls(ToolStripItem item)
            {
                if (item is ToolStripControlHost host) host.Dispose();
                else if (item is ToolStripDropDownItem dropDown && dropDown.HasDropDownItems)
                    foreach (ToolStripItem child in dropDown.DropDownItems.Cast<ToolStripItem>().ToList()) DisposeHostedControls(child);
            }
        }
    }
}
