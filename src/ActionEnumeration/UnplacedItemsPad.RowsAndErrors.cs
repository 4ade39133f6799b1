using System.Collections.Generic;
using Tordaza.BowTieXP.Data;
using Tordaza.Windows.Forms;

namespace ActionEnumeration
{
    public sealed partial class UnplacedItemsPad
    {
        /// <summary>Asks the host for a file name (open one or more files); the host fills in the arguments.</summary>
        public event PadItemState ItemStateRequested;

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

        /// <summary>Sorts the rows (a group keeps its place) and validates them again, images included.</summary>
        private void ReLayoutItems()
        {
            ReLayoutItems(null);
        }

        /// <summary>As ReLayoutItems, for the child rows of parent (the top rows when it is null).</summary>
        private void ReLayoutItems(ClvItem parent)
        {
            ClvItemCollection items = parent == null ? itemList.Items : parent.Items;
            items.Sort(new ClipItemComparer(CaseFile, groupItems), true);
            foreach (ClvItem item in items)
                ValidateAndMarkItem(item);
        }

        /// <summary>
        /// The clip entity a row stands for, with the row's code, name and description and, from its child rows,
        /// its children and links; with clone a copy, so the row keeps its own clip entity.
        /// </summary>
        private ClipEntity GetSelectedClipEntity(ClvItem item, bool clone)
        {
            ItemTag tag = (ItemTag)item.Tag;
            ClipEntity clip = clone ? tag.ClipEntity.ShallowClone() : tag.ClipEntity;
            string code, name, description;
            GetItemTexts(item, out code, out name, out description);
            clip.IsUsingScrapBookProps = true;
            clip.ScrapBookCode = code;
            clip.ScrapBookName = name;
            clip.ScrapBookDescription = description;
            clip.Children.Clear();
            clip.Links.Clear();
            foreach (ClvItem child in item.Items)
            {
                ItemTag childTag = child.Tag as ItemTag;
                if (childTag == null)
                    continue;
                if (childTag.IsInLinkCollection)
                    clip.Links.Add(GetSelectedClipEntity(child, clone));
                else
                    clip.Children.Add(GetSelectedClipEntity(child, clone));
            }
            return clip;
        }
    }

    /// <summary>Text pieces the scrap book puts in its tooltips.</summary>
    internal static class EditInstructions
    {
        /// <summary>A line break inside a tooltip.</summary>
        internal const string cReturn = "\n";
    }
}
