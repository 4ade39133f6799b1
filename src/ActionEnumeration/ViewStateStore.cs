/*
 * Remembers column widths and sort orders for ClvListView controls, keyed by a view name and a
 * list name, and persists them in the application's config as two XML fragments. The single lazily
 * created instance loads both fragments when first accessed. It then hooks the config's
 * BeforeSerialize event so that its current in-memory lists are written back each time the config
 * is saved. Callers record a list's current state and later reapply it; between those calls the
 * state exists only in the two entry lists.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Xml;
using Tordaza.Windows.Forms;
namespace ActionEnumeration {
    public sealed class ViewStateStore {
        /// <summary>
        /// Created on first use of Instance; the constructor is private, so this is the only
        /// instance.
        /// </summary>
        private static ViewStateStore instance;
        /// <summary>
        /// Several entries may share a view and list name when they differ in column count, because
        /// lookups also match on the number of widths.
        /// </summary>
        private List<ColumnWidthEntry> columnWidthEntries = new List<ColumnWidthEntry>();
        /// <summary>
        /// At most one entry per view/list pair is added, since GetOrCreateSortEntry returns an
        /// existing match before adding.
        /// </summary>
        private List<SortEntry> sortEntries = new List<SortEntry>();
        /// <summary>
        /// Loading comes before the subscription, so any save after the first access writes out
        /// what was read plus later changes.
        /// </summary>
        private ViewStateStore() {
            LoadFromConfig();
            Tordaza.BowTieXP.Config.BeforeSerialize += OnConfigBeforeSerialize;
        }
        public static ViewStateStore Instance {
            get {
                if (instance == null) instance = new ViewStateStore();
                return instance;
            }
        }
        /// <summary>
        /// Rebuilds both fragments from the in-memory lists just before the config is written. It
        /// stores them under the same resource-string keys that LoadFromConfig reads, so the data
        /// survives a save-and-reload.
        /// </summary>
        private void OnConfigBeforeSerialize(object sender, EventArgs e) {
            Tordaza.BowTieXP.Config.FragmentWriter fragmentWriter = Tordaza.BowTieXP.Config.CreateFragmentWriter();
            WriteColumnWidths(fragmentWriter.XmlWriter);
            Tordaza.BowTieXP.Config.Inst.XmlFragmentDictionary[StringTable.GetResourceString(229398)] = fragmentWriter.ToString();
            Tordaza.BowTieXP.Config.FragmentWriter fragmentWriter2 = Tordaza.BowTieXP.Config.CreateFragmentWriter();
            WriteSortOrders(fragmentWriter2.XmlWriter);
            Tordaza.BowTieXP.Config.Inst.XmlFragmentDictionary[StringTable.GetResourceString(229443)] = fragmentWriter2.ToString();
        }
        /// <summary>
        /// An empty stored value means nothing was saved yet. The matching read method is skipped,
        /// and its list stays empty.
        /// </summary>
        private void LoadFromConfig() {
            string value = Tordaza.BowTieXP.Config.Inst.GetValue(StringTable.GetResourceString(229398));
            if (value != "") {
                XmlReader reader = Tordaza.BowTieXP.Config.CreateFragmentReader(value);
                ReadColumnWidths(reader);
            }
            value = Tordaza.BowTieXP.Config.Inst.GetValue(StringTable.GetResourceString(229443));
            if (value != "") {
                XmlReader reader2 = Tordaza.BowTieXP.Config.CreateFragmentReader(value);
                ReadSortOrders(reader2);
            }
        }
        /// <summary>
        /// Returns the first entry for this view and list whose width count equals the given column
        /// count. An entry saved when the list had a different number of columns is ignored, and
        /// null is returned if none fits.
        /// </summary>
        private ColumnWidthEntry FindColumnWidthEntry(string viewName, string listName, int columnCount) {
            foreach (ColumnWidthEntry entry in columnWidthEntries) {
                if (entry.ViewName != viewName || entry.ListName != listName) continue;
                if (entry.Widths.Length == columnCount) return entry;
            }
            return null;
        }
        /// <summary>
        /// Applies stored widths, which are kept in 96-DPI units and scaled to the control's DPI.
        /// With no stored entry for this column count, it auto-sizes the columns instead, and the
        /// return value says which happened.
        /// </summary>
        public bool TryRestoreColumnWidths(ClvListView listView, string viewName, string listName) {
            ColumnWidthEntry entry = FindColumnWidthEntry(viewName, listName, listView.Columns.Count);
            if (entry != null) {
                for (int i = 0; i < listView.Columns.Count; i++) {
                    listView.Columns[i].Width = DpiTools.From96Dpi(listView, entry.Widths[i]);
                }
                return true;
            }
            listView.AutoSizeColumnWidths(true);
            return false;
        }
        /// <summary>
        /// Records widths only where they differ from the auto-size result. For example, with
        /// current widths 120,80: if auto-size also gives 120,80, any stored entry is removed, so a
        /// later restore auto-sizes again. If auto-size gives 120,95, the 120,80 values are stored.
        /// </summary>
        public void SaveColumnWidths(ClvListView listView, string viewName, string listName) {
            int[] array = new int[listView.Columns.Count];
            for (int i = 0; i < listView.Columns.Count; i++) {
                array[i] = listView.Columns[i].Width;
            }
            // Auto-sizing changes the visible columns; the loop below puts the user's widths back
            // once they have been compared.
            listView.AutoSizeColumnWidths(true);
            int[] array2 = new int[listView.Columns.Count];
            for (int j = 0; j < listView.Columns.Count; j++) {
                array2[j] = listView.Columns[j].Width;
            }
            bool flag = true;
            for (int k = 0; k < array.Length; k++) {
                if (array[k] == array2[k]) continue;
                flag = false;
                break;
            }
            for (int l = 0; l < listView.Columns.Count; l++) {
                listView.Columns[l].Width = array[l];
            }
            // Looked up with the current column count, so an entry for a different count is never
            // touched here.
            ColumnWidthEntry entry = FindColumnWidthEntry(viewName, listName, listView.Columns.Count);
            if (flag) {
                if (entry != null) {
                    columnWidthEntries.Remove(entry);
                }
            } else if (entry != null) {
                for (int m = 0; m < listView.Columns.Count; m++) {
                    // The existing array is updated in place. Its length is known to equal the
                    // column count because FindColumnWidthEntry matched on it.
                    entry.Widths[m] = DpiTools.To96Dpi(listView, array[m]);
                }
            } else {
                int[] array3 = new int[array.Length];
                for (int n = 0; n < array.Length; n++) {
                    array3[n] = DpiTools.To96Dpi(listView, array[n]);
                }
                ColumnWidthEntry item = new ColumnWidthEntry {
                    ViewName = viewName,
                    ListName = listName,
                    Widths = array3
                };
                columnWidthEntries.Add(item);
            }
        }
        /// <summary>
        /// Writes a root element with a count attribute. Each entry is written as name, list name,
        /// width count, then one element per width, in the exact order ReadColumnWidths expects.
        /// </summary>
        internal void WriteColumnWidths(XmlWriter writer) {
            writer.WriteStartElement(StringTable.GetResourceString(229482));
            writer.WriteAttributeString(StringTable.GetResourceString(148295), XmlConvert.ToString(columnWidthEntries.Count));
            foreach (ColumnWidthEntry entry in columnWidthEntries) {
                writer.WriteStartElement(StringTable.GetResourceString(229521));
                writer.WriteElementString(StringTable.GetResourceString(229554), entry.ViewName);
                writer.WriteElementString(StringTable.GetResourceString(229597), entry.ListName);
                writer.WriteElementString(StringTable.GetResourceString(229640), XmlConvert.ToString(entry.Widths.Length));
                for (int i = 0; i < entry.Widths.Length; i++) {
                    writer.WriteElementString(StringTable.GetResourceString(198690), XmlConvert.ToString(entry.Widths[i]));
                }
                writer.WriteEndElement();
            }
            writer.WriteEndElement();
        }
        /// <summary>
        /// Replaces the whole list. If the first element is not the expected root, it returns with
        /// the list empty. Entries are read strictly in the written order, and the count attribute
        /// decides how many are read.
        /// </summary>
        internal void ReadColumnWidths(XmlReader reader) {
            columnWidthEntries.Clear();
            SkipToElement(reader);
            if (reader.Name != StringTable.GetResourceString(229482)) return;
            int num = XmlConvert.ToInt32(reader.GetAttribute(StringTable.GetResourceString(148295)));
            // Moves the reader back from the attribute to its element so that ReadStartElement can
            // consume the root.
            reader.MoveToElement();
            reader.ReadStartElement();
            for (int i = 0; i < num; i++) {
                ColumnWidthEntry entry = new ColumnWidthEntry();
                reader.ReadStartElement(StringTable.GetResourceString(229521));
                entry.ViewName = reader.ReadElementString(StringTable.GetResourceString(229554));
                entry.ListName = reader.ReadElementString(StringTable.GetResourceString(229597));
                entry.Widths = new int[XmlConvert.ToInt32(reader.ReadElementString(StringTable.GetResourceString(229640)))];
                for (int j = 0; j < entry.Widths.Length; j++) {
                    entry.Widths[j] = XmlConvert.ToInt32(reader.ReadElementString(StringTable.GetResourceString(198690)));
                }
                reader.ReadEndElement();
                columnWidthEntries.Add(entry);
            }
            // With a count of zero the writer emits the root as an empty element, which
            // ReadStartElement consumes entirely. There is then no end tag to read.
            if (num > 0) reader.ReadEndElement();
        }
        /// <summary>
        /// The two arrays must be parallel, or an exception is thrown. An existing entry for the
        /// view and list is returned unchanged whatever the arrays hold. Only a new entry takes
        /// them as its initial values.
        /// </summary>
        private SortEntry GetOrCreateSortEntry(string viewName, string listName, int[] sortColumnIndexes, bool[] sortAscending) {
            if (sortColumnIndexes.Length != sortAscending.Length) throw new ApplicationException(StringTable.GetResourceString(229663));
            foreach (SortEntry entry in sortEntries) {
                if (entry.ViewName != viewName || entry.ListName != listName) continue;
                return entry;
            }
            SortEntry item = new SortEntry {
                ViewName = viewName,
                ListName = listName,
                SortColumnIndexes = sortColumnIndexes,
                SortAscending = sortAscending
            };
            sortEntries.Add(item);
            return item;
        }
        /// <summary>
        /// The list's current sort is passed only as the default for a pair seen for the first
        /// time, so a new entry reproduces the current sort. A stored empty sort clears the list's
        /// sort.
        /// </summary>
        public void RestoreSort(ClvListView listView, string viewName, string listName) {
            int[] array = new int[listView.SortColumns.Length];
            bool[] array2 = new bool[listView.SortColumns.Length];
            for (int i = 0; i < listView.SortColumns.Length; i++) {
                // IndexOf yields -1 for a sort column not in Columns. The restore loop skips such
                // indexes and any at or beyond the column count.
                array[i] = listView.Columns.IndexOf(listView.SortColumns[i]);
                array2[i] = listView.SortColumns[i].SortOrder == System.Windows.Forms.SortOrder.Ascending;
            }
            SortEntry entry = GetOrCreateSortEntry(viewName, listName, array, array2);
            if (entry.SortColumnIndexes.Length == 0) {
                listView.ClearSort();
                return;
            }
            for (int j = 0; j < entry.SortColumnIndexes.Length; j++) {
                int num = entry.SortColumnIndexes[j];
                if (listView.Columns.Count <= num || num < 0) continue;
                // Only the first stored column is passed true as the last argument; later columns
                // are passed false.
                listView.Sort(entry.SortColumnIndexes[j], entry.SortAscending[j] ? System.Windows.Forms.SortOrder.Ascending : System.Windows.Forms.SortOrder.Descending, j == 0);
            }
        }
        /// <summary>
        /// Overwrites the entry's arrays with the list's current sort, creating the entry first if
        /// the pair is new.
        /// </summary>
        public void CaptureSort(ClvListView listView, string viewName, string listName) {
            int[] array = new int[listView.SortColumns.Length];
            bool[] array2 = new bool[listView.SortColumns.Length];
            for (int i = 0; i < listView.SortColumns.Length; i++) {
                array[i] = listView.Columns.IndexOf(listView.SortColumns[i]);
                array2[i] = listView.SortColumns[i].SortOrder == System.Windows.Forms.SortOrder.Ascending;
            }
            SortEntry entry = GetOrCreateSortEntry(viewName, listName, array, array2);
            entry.SortColumnIndexes = array;
            entry.SortAscending = array2;
        }
        /// <summary>
        /// Same layout as the width fragment, except that each entry holds an index element and an
        /// ascending flag element for every sort column.
        /// </summary>
        internal void WriteSortOrders(XmlWriter writer) {
            writer.WriteStartElement(StringTable.GetResourceString(229732));
            writer.WriteAttributeString(StringTable.GetResourceString(148295), XmlConvert.ToString(sortEntries.Count));
            foreach (SortEntry entry in sortEntries) {
                writer.WriteStartElement(StringTable.GetResourceString(229767));
                writer.WriteElementString(StringTable.GetResourceString(229554), entry.ViewName);
                writer.WriteElementString(StringTable.GetResourceString(229597), entry.ListName);
                writer.WriteElementString(StringTable.GetResourceString(229640), XmlConvert.ToString(entry.SortColumnIndexes.Length));
                for (int i = 0; i < entry.SortColumnIndexes.Length; i++) {
                    writer.WriteElementString(StringTable.GetResourceString(229796), XmlConvert.ToString(entry.SortColumnIndexes[i]));
                    writer.WriteElementString(StringTable.GetResourceString(229807), XmlConvert.ToString(entry.SortAscending[i]));
                }
                writer.WriteEndElement();
            }
            writer.WriteEndElement();
        }
        /// <summary>
        /// Rebuilds sortEntries from the fragment. It reads a matching index and ascending flag for
        /// each count, so both arrays always have equal length.
        /// </summary>
        internal void ReadSortOrders(XmlReader reader) {
            sortEntries.Clear();
            SkipToElement(reader);
            if (reader.Name != StringTable.GetResourceString(229732)) return;
            int num = XmlConvert.ToInt32(reader.GetAttribute(StringTable.GetResourceString(148295)));
            reader.MoveToElement();
            reader.ReadStartElement();
            for (int i = 0; i < num; i++) {
                SortEntry entry = new SortEntry();
                reader.ReadStartElement(StringTable.GetResourceString(229767));
                entry.ViewName = reader.ReadElementString(StringTable.GetResourceString(229554));
                entry.ListName = reader.ReadElementString(StringTable.GetResourceString(229597));
                entry.SortColumnIndexes = new int[XmlConvert.ToInt32(reader.ReadElementString(StringTable.GetResourceString(229640)))];
                entry.SortAscending = new bool[entry.SortColumnIndexes.Length];
                for (int j = 0; j < entry.SortColumnIndexes.Length; j++) {
                    entry.SortColumnIndexes[j] = XmlConvert.ToInt32(reader.ReadElementString(StringTable.GetResourceString(229796)));
                    entry.SortAscending[j] = XmlConvert.ToBoolean(reader.ReadElementString(StringTable.GetResourceString(229807)));
                }
                reader.ReadEndElement();
                sortEntries.Add(entry);
            }
            if (num > 0) reader.ReadEndElement();
        }
        /// <summary>
        /// Advances past declarations, whitespace and other non-element nodes. It stops at an
        /// element, at an end tag, or when nothing is left, which lets the caller test the root
        /// name.
        /// </summary>
        private void SkipToElement(XmlReader reader) {
            while (reader.NodeType != XmlNodeType.Element && reader.NodeType != XmlNodeType.None && reader.NodeType != XmlNodeType.EndElement) {
                reader.Read();
            }
        }
        /// <summary>
        /// Widths are stored in 96-DPI units, one per column in column order.
        /// </summary>
        private sealed class ColumnWidthEntry {
            public string ViewName { get; set; }

            public string ListName { get; set; }

            public int[] Widths { get; set; }
        }
        private sealed class SortEntry {
            public string ViewName { get; set; }

            public string ListName { get; set; }

            /// <summary>
            /// Empty rather than null by default, so an entry created by the reader or initializer
            /// always has usable arrays.
            /// </summary>
            public int[] SortColumnIndexes { get; set; } = new int[0];

            public bool[] SortAscending { get; set; } = new bool[0];

        }
    }
}
