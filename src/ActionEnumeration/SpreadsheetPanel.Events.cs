/*
 * Exposes two notifications, Recalculated and ValuesChanged, whose handlers live in the
 * disposedHandler and dpiChangedHandler fields and fire only while ChartExplorerVisible is true.
 * OnCalculate forwards a spreadsheet calculation to Recalculated. FormatCellValue turns a cell
 * value into display text and may take a color from that text. The panel also registers its tool
 * strips with a shared registry and disposes designer components.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using SpreadsheetGear;
using SpreadsheetGear.Windows.Forms;
using Tordaza.BowTieXP.Data;
using Tordaza.BowTieXP.Data.UI;
namespace ActionEnumeration
{
	public sealed partial class SpreadsheetPanel: UserControl, Tordaza.BowTieXP.Data.UI.IBowTieDockableControl {
		public event EventHandler Recalculated {
			// Lock-free subscribe: CompareExchange stores the combined delegate only if the field
			// still holds the one read; otherwise it retries with the newer value, so concurrent
			// subscribers are not lost.
			add { var current = disposedHandler; EventHandler original; do { original = current; var combined = (EventHandler)Delegate.Combine(original, value); current = System.Threading.Interlocked.CompareExchange(ref disposedHandler, combined, original); } while ((object)current != (object)original); }
			remove { var current = disposedHandler; EventHandler original; do { original = current; var combined = (EventHandler)Delegate.Remove(original, value); current = System.Threading.Interlocked.CompareExchange(ref disposedHandler, combined, original); } while ((object)current != (object)original); }
		}
		private void RaiseRecalculated() {
			// While ChartExplorerVisible is false the event is suppressed; the null check covers
			// no subscribers.
			if(!ChartExplorerVisible)return;if(disposedHandler != null)disposedHandler(this, EventArgs.Empty);
		}
		public event EventHandler ValuesChanged {
			// Same compare-and-retry pattern as Recalculated, on dpiChangedHandler.
			add { var current = dpiChangedHandler; EventHandler original; do { original = current; var combined = (EventHandler)Delegate.Combine(original, value); current = System.Threading.Interlocked.CompareExchange(ref dpiChangedHandler, combined, original); } while ((object)current != (object)original); }
			remove { var current = dpiChangedHandler; EventHandler original; do { original = current; var combined = (EventHandler)Delegate.Remove(original, value); current = System.Threading.Interlocked.CompareExchange(ref dpiChangedHandler, combined, original); } while ((object)current != (object)original); }
		}
		private void RaiseValuesChanged() {
			if(!ChartExplorerVisible)return;if(dpiChangedHandler != null)dpiChangedHandler(this, EventArgs.Empty);
		}
		private void FormatCellValue(object value
				, ref string text, ref Color color) {
			// Null leaves text and color untouched. A ValueError is wrapped between two resource
			// strings. Other values are formatted with the invariant culture, and if that text
			// parses as an HTML color other than Color.Empty, it replaces color.
			if(value == null){}else if(value is SpreadsheetGear.ValueError){text=StringTable.GetResourceString(202343)+ value.ToString()+StringTable.GetResourceString(94708);}else{text=string.Format(System.Globalization.CultureInfo.InvariantCulture, StringTable.GetResourceString(94414), value);if(HtmlColorHelper.LooksLikeHtmlColor(text)){var parsedColor=HtmlColorHelper.HtmlStringToColor(text);if(parsedColor != Color.Empty)color=parsedColor;}}}
		private void OnCalculate(object sender
				, CalculateEventArgs e) {
			RaiseRecalculated();
		}
		/// <summary>
		/// Skipped in the designer; all four strips are registered under this control's Name.
		/// </summary>
		private void RegisterToolStrips(){if(this.DesignMode)return;ToolStripRegistry.Instance.RegisterToolStrip(this.Name, secondaryToolStrip);ToolStripRegistry.Instance.RegisterToolStrip(this.Name, fileToolStrip);ToolStripRegistry.Instance.RegisterToolStrip(this.Name, mainToolStrip);ToolStripRegistry.Instance.RegisterToolStrip(this.Name, editToolStrip);}
		protected override void Dispose(bool disposing) {
			// Components are released only on an explicit dispose, not from a finalizer.
			if (disposing){if(components != null){components.Dispose();}}
			base.Dispose(disposing);
		}
	}
}
