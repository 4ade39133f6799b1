/*
 * Declares the panel's font-change delegate, with event args holding a default font and an
 * extra-info font, plus a tag record that list items may carry and two sort comparers. Types sort
 * by a fixed list first, then by description from the case file. List items sort by category,
 * highest first, then by text with the Default entry ahead.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using Tordaza.BowTieXP.Data;
using Tordaza.Windows.Forms;


namespace ActionEnumeration
{
	public sealed partial class DiagramOptionsPanel : UserControl
	{
        #region Delegates and events

        public delegate void DefaultFontsChangedHandler(object sender, DefaultFontsEventArgs evtArgs);

        public sealed class DefaultFontsEventArgs : EventArgs
        {
            public DiagramDisplayOptions.FontAndColor DefaultFont { get; set; }
            public DiagramDisplayOptions.FontAndColor DefaultExtraInfoFont { get; set; }
        }

        #endregion

        #region private methods

        private sealed class PropertyItemTag
        {
            public Type Type { get; set; }
            public StylingPropertyInfo PropertyInfo { get; set; }
            public bool IsChecked { get; set; }
            public int Cat { get; set; }
        }

        private sealed class TypeNameComparer : Comparer<Type>
        {
            private BowTieCaseFile caseFile;
            /// <summary>
            /// Listed types sort ahead of any unlisted type, in the order given here; for example,
            /// Threat (index 0) against Hazard (index 4) gives -1.
            /// </summary>
            private Type[] orderedTypes = { typeof(Threat), typeof(Consequence), typeof(BowTieControl), typeof(EscalationFactor), typeof(Hazard) };
            public TypeNameComparer(BowTieCaseFile pFile)
            {
                caseFile = pFile;
            }
            public override int Compare(Type x, Type y)
            {
                int lSeq1 = Array.IndexOf(orderedTypes, x);
                int lSeq2 = Array.IndexOf(orderedTypes, y);
                if (lSeq1 >= 0 && lSeq2 < 0) return -1;
                if (lSeq1 < 0 && lSeq2 >= 0) return 1;
                if (lSeq1 >= 0 && lSeq2 >= 0) return lSeq1.CompareTo(lSeq2);
                // Reached only when neither type is in the list, so the comparer needs the case
                // file given to its constructor to look up the descriptions.
                TypeDescription ld1 = caseFile.GetTypeDescriptionObject(x);
                TypeDescription ld2 = caseFile.GetTypeDescriptionObject(y);
                return ld1.ActiveDescription.CompareTo(ld2.ActiveDescription);
            }
        }

        private sealed class ClvItemComparer : IComparer<ClvItem>
        {
            public int Compare(ClvItem itemX, ClvItem itemY)
            {
                // Null items sort before any item, and two nulls count as equal.
                if (itemX == null && itemY == null) return 0;
                if (itemX == null && itemY != null) return -1;
                if (itemX != null && itemY == null) return 1;

                PropertyItemTag thX = itemX.Tag as PropertyItemTag;
                PropertyItemTag thY = itemY.Tag as PropertyItemTag;

                if (thX != null && thY != null)
                {
                    // The arguments are swapped so higher Cat values sort first; category decides
                    // only when both items carry this tag.
                    int li3 = thY.Cat.CompareTo(thX.Cat);
                    if (li3 != 0) return li3;
                }

                int li1 = itemX.Text.CompareTo(itemY.Text);
                // When the texts differ, the item whose text is the Default string is forced
                // first, overriding the alphabetical result.
                if (li1 != 0)
                {
                    if (itemX.Text == DiagramStrings.FormDiagramDisplaySwitchboard_Default)
                        li1 = -1;
                    else if (itemY.Text == DiagramStrings.FormDiagramDisplaySwitchboard_Default)
                        li1 = 1;
                }

                return li1;
            }
        }
        #endregion
    }
}
