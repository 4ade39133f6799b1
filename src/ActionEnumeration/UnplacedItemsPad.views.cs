using System.Collections.Generic;

namespace ActionEnumeration
{
    public sealed partial class UnplacedItemsPad
    {
        /// <summary>The references that could not be resolved when items last left the scrap book.</summary>
        private List<string> LastResolveErrors { get; set; }

        /// <summary>Lists the last resolve errors in the clipboard errors dialog; nothing when there are none.</summary>
        private void ShowResolveErrors()
        {
            if (LastResolveErrors == null || LastResolveErrors.Count == 0)
                return;
            using (IpcClipboardErrorsForm form = new IpcClipboardErrorsForm())
            {
                form.ClipboardErrors = LastResolveErrors.ToArray();
                form.ShowDialog(this);
            }
        }
    }

    /// <summary>Text pieces the scrap book puts in its tooltips.</summary>
    internal static class EditInstructions
    {
        /// <summary>A line break inside a tooltip.</summary>
        internal const string cReturn = "\n";
    }
}
