/*
 * Keeps SpreadsheetGear worksheets in step with an entity model: types listed in SheetRowsByType
 * have a title row on a sheet, and entities tracked in RowsByEntity have a row beneath it. Insert
 * and delete events move cell contents with a sort over a temporary key column, run as a command
 * through the workbook view. They then shift the tracked row indexes and refresh dependent links.
 * Reorder and user-data-key events refill or rewrite whole sheets, each with SuppressRowRefresh
 * set during the edits. EntityProperty supplies each type's column list, either from the model's
 * editable properties or from a static cache that can also hold delegate-backed columns.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Globalization;
using System.Windows.Forms;
using System.Windows.Forms.Design;
using Tordaza.BowTieXP.Data;
using SpreadsheetGear;
using SpreadsheetGear.Commands;

namespace ActionEnumeration
{
    /// <summary>
    /// Translates entity-model events into row insertions, deletions and refills, and keeps the
    /// inherited row-index maps consistent with the cells after every change.
    /// </summary>
    internal sealed class EntityRowSynchronizer : BowTieSheetWriter
    {
        public EntityRowSynchronizer()
        {
        }
        /// <summary>
        /// The row edit is not called directly: a non-public instance method taking (IWorksheet,
        /// int) is looked up by its string-table name and wrapped in a MethodCommand, so it runs
        /// through the view's active command manager.
        /// </summary>
        void InsertEntireRow(IWorksheet worksheet, int row)
        {
            //Get MethodInfo for the sub Method
            System.Reflection.MethodInfo m = this.GetType().GetMethod(StringTable.GetResourceString(458680), System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.FlattenHierarchy, null, new Type[] { typeof(IWorksheet), typeof(int) }, null);
            //Create Command
            MethodCommand insertEntireRowsCommand = new MethodCommand(WorkbookView, m, this, new object[] { worksheet, row });
            //Execute Command
            WorkbookView.ActiveCommandManager.Execute(insertEntireRowsCommand);
        }
        /// <summary>
        /// Opens an empty row at y by sorting instead of shifting cells.
        /// </summary>
        void InsertEntireRowInternal(IWorksheet sheet, int y)
        {
            sheet.ProtectContents = false;
            // A scratch column is inserted at column 0 to hold sort keys, pushing the real data
            // one column right until it is deleted again below.
            sheet.Cells[0, 0].EntireColumn.Insert();
            int lastRow = sheet.UsedRange.RowCount;
            int lastColumn = sheet.UsedRange.ColumnCount;

            // Rows above y keep their own index as key, and rows from y on get their index plus
            // one. The key y is then written two rows past the old end, so that row sorts into
            // position y. Example: y=2, lastRow=5 gives keys 3,4,5 in rows 2-4, none in row 5 and
            // 2 in row 6. Sorting rows 2-6 gives 2,3,4,5 and then the unkeyed row, so row 2 is the
            // empty row and old rows 2-4 move to 3-5.
            for (int i = 0; i < y; i++)
                sheet.Cells[i, 0].Value = i;
            for (int i = y; i < lastRow; i++)
                sheet.Cells[i, 0].Value = i + 1;
            sheet.Cells[lastRow + 1, 0].Value = y;
            sheet.Range[y, 0, (lastRow + 1), lastColumn].Sort(SpreadsheetGear.SortOrientation.Rows, false, new SpreadsheetGear.SortKey[] { new SpreadsheetGear.SortKey(0, SpreadsheetGear.SortOrder.Ascending, SpreadsheetGear.SortDataOption.Normal) });
            sheet.Cells[0, 0].EntireColumn.Delete();
            // Protection is restored only when SheetProtectionEnabled; otherwise the sheet is left
            // unprotected after the edit.
            if (SheetProtectionEnabled)
                sheet.ProtectContents = true;
        }
        /// <summary>
        /// Same command routing as InsertEntireRow, resolving a different method name from the
        /// string table.
        /// </summary>
        void DeleteEntireRow(IWorksheet worksheet, int row)
        {
            //Get MethodInfo for the sub Method
            System.Reflection.MethodInfo m = this.GetType().GetMethod(StringTable.GetResourceString(458727), System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.FlattenHierarchy, null, new Type[] { typeof(IWorksheet), typeof(int) }, null);
            //Create Command
            MethodCommand deleteEntireRowsCommand = new MethodCommand(WorkbookView, m, this, new object[] { worksheet, row });
            //Execute Command
            WorkbookView.ActiveCommandManager.Execute(deleteEntireRowsCommand);
        }
        /// <summary>
        /// Removes row y by sorting it past the other rows and clearing it, the reverse of the
        /// insert technique.
        /// </summary>
        void DeleteEntireRowInternal(IWorksheet sheet, int y)
        {
            sheet.ProtectContents = false;
            sheet.Cells[0, 0].EntireColumn.Insert();
            int lastRow = sheet.UsedRange.RowCount;
            int lastColumn = sheet.UsedRange.ColumnCount;

            for (int i = 0; i < y; i++)
                sheet.Cells[i, 0].Value = i;
            // Row y gets the largest key, lastRow, and the rows after it get their index minus
            // one. Example: y=2, lastRow=5 gives keys 5,2,3 in rows 2-4. Sorting rows 2-5 yields
            // 2,3,5, so old rows 3-4 move up to 2-3 and the removed row lands in row 4.
            sheet.Cells[y, 0].Value = lastRow;
            for (int i = y + 1; i < lastRow; i++)
                sheet.Cells[i, 0].Value = i - 1;
            sheet.Range[y, 0, lastRow, lastColumn].Sort(SpreadsheetGear.SortOrientation.Rows, false, new SpreadsheetGear.SortKey[] { new SpreadsheetGear.SortKey(0, SpreadsheetGear.SortOrder.Ascending, SpreadsheetGear.SortDataOption.Normal) });
            sheet.Cells[0, 0].EntireColumn.Delete();
            // After the scratch column is gone, row lastRow-1 holds the removed row's contents, so
            // it is cleared.
            sheet.Cells[lastRow - 1, 0].EntireRow.Clear();
            if (SheetProtectionEnabled)
                sheet.ProtectContents = true;
        }
        /// <summary>
        /// Picks the offset under the type's title row at which the new entity's row is inserted.
        /// </summary>
        protected override void OnInsertedEntity(EntityInsertedEventArgs a)
        {
            Entity d = a.InsertedEntity;
            Type b = a.InsertedEntity.GetType();
            if (EntityCollector.IsCaseTreeType(b))
            {
                // Case-tree entities get a row only when AllowsEscalation is true; otherwise no
                // row is inserted.
                if (EntityCollector.AllowsEscalation(a.InsertedEntity))
                {
                    //Find the closest preceding entity that already has a row
                    Entity c = EntityCollector.FindPreviousEntity(d);
                    while (c != null && !RowsByEntity.ContainsKey(c))
                    {
                        c = EntityCollector.FindPreviousEntity(c);
                    }
                    // Offset 0 places the entity directly under the title row. This is used when
                    // no earlier entity has a row or the type has no title row.
                    int i = 0;
                    if (c != null)
                    {
                        var x = RowsByEntity[c];
                        SheetRowLink title;
                        if (SheetRowsByType.TryGetValue(d.GetType(), out title))
                            i = x.RowIndex - title.RowIndex;
                    }
                    InsertEntityRow(d, i);
                }
            }
            else
            {
                // For other types, the event's collection index is used directly as the offset
                // below the title row.
                int k = a.Index;
                InsertEntityRow(d, k);
            }
        }

        /// <summary>
        /// Does nothing when the entity's type has no title row. The new row is title index + 1 +
        /// offset.
        /// </summary>
        private void InsertEntityRow(Entity e, int i)
        {
            SheetRowLink m = null;
            if (SheetRowsByType.TryGetValue(e.GetType(), out m))
            {
                SuppressRowRefresh = true;
                int row = m.RowIndex + 1 + i;
                InsertEntireRow(m.Worksheet, row);

                // Every tracked row at or below the insertion point on the same sheet moves down
                // by one. Its back-links and child collections are refreshed because their cell
                // positions changed.
                foreach (var x in RowsByEntity.Values)
                {
                    if (x.Worksheet == m.Worksheet && x.RowIndex >= row)
                    {
                        x.RowIndex = x.RowIndex + 1;
                        RefreshPropertyBackLinks(x.LinkedEntity);
                        RefreshChildCollections(x.LinkedEntity);
                    }
                }
                // The new entity is queued only after the shift, so its own row index is not
                // incremented by the loop above.
                QueueAddEntity(e, m.Worksheet, row);
                SuppressRowRefresh = false;
            }
        }

        /// <summary>
        /// Ignores entities without a tracked row.
        /// </summary>
        public override void OnDeletedEntity(EntityDeletedEventArgs a)
        {
            SheetRowLink wRow = null;
            if (RowsByEntity.TryGetValue(a.DeletedEntity, out wRow))
            {
                SuppressRowRefresh = true;
                DeleteEntireRow(wRow.Worksheet, wRow.RowIndex);

                // The deleted entity is removed from the map before shifting, so its link is not
                // moved. Only rows strictly below it on the same sheet move up by one.
                RowsByEntity.Remove(a.DeletedEntity);
                foreach (var x in RowsByEntity.Values)
                {
                    if (x.Worksheet == wRow.Worksheet && x.RowIndex > wRow.RowIndex)
                    {
                        x.RowIndex = x.RowIndex - 1;
                        RefreshPropertyBackLinks(x.LinkedEntity);
                        RefreshChildCollections(x.LinkedEntity);
                    }
                }
                SuppressRowRefresh = false;
            }
        }

        /// <summary>
        /// After the base handling, every type found in the reordered entities' non-empty child
        /// collections, at any depth, has its sheet refilled.
        /// </summary>
        protected override void ProcessCollectionReordered(CollectionReorderedEventArgs a)
        {
            base.ProcessCollectionReordered(a);
            //Refill the sheets of all child types
            List<Type> childTypes = new List<Type>();
            foreach (Entity e in a.Collection)
                CollectChildTypes(e, childTypes);
            foreach(Type t in childTypes)
                RefillSheetForType(t);
        }

        /// <summary>
        /// Depth-first walk that adds each child item type once, in first-seen order. Empty
        /// collections are skipped along with their subtree.
        /// </summary>
        private void CollectChildTypes(Entity i, List<Type> childTypes)
        {
            
            foreach (IBowTieList child in i.GetNonLinkedChildCollections())
            {
                if (child.Count > 0) //no point in reordering 
                {
                    if (!childTypes.Contains(child.ItemType))
                        childTypes.Add(child.ItemType);
                    foreach (Entity e in child)
                        CollectChildTypes(e, childTypes);
                }
            }
        }

        /// <summary>
        /// Refills the sheet of the reordered collection's item type. For case-tree types a null
        /// collection is passed to FillSheet instead of the event's collection.
        /// </summary>
        protected override void OnCollectionReordered(CollectionReorderedEventArgs a)
        {
            SheetRowLink wRow = null;
            if (SheetRowsByType.TryGetValue(a.Collection.ItemType, out wRow))
            {
                SuppressRowRefresh = true;
                IBowTieList coll = a.Collection;
                if (EntityCollector.IsCaseTreeType(a.Collection.ItemType))
                    coll = null;

                FillSheet(a.Collection.ItemType, coll, wRow.Worksheet);

                // Only the entities of the reordered collection get their back-links and child
                // collections refreshed.
                foreach (Entity e2 in a.Collection)
                {
                    RefreshPropertyBackLinks(e2);
                    RefreshChildCollections(e2);
                }
                SuppressRowRefresh = false;
            }
        }

        /// <summary>
        /// Refills one type's sheet and then refreshes every tracked entity whose row is on that
        /// worksheet, whatever its type.
        /// </summary>
        void RefillSheetForType(Type t)
        {
            SheetRowLink wRow = null;
            if (SheetRowsByType.TryGetValue(t, out wRow))
            {
                SuppressRowRefresh = true;
                
                FillSheet(t, null, wRow.Worksheet);

                foreach(var w in RowsByEntity.Values)
                {
                    if (w.Worksheet == wRow.Worksheet )
                    {
                        RefreshPropertyBackLinks(w.LinkedEntity);
                        RefreshChildCollections(w.LinkedEntity);
                    }
                }
                SuppressRowRefresh = false;
            }
        }

        /// <summary>
        /// All three user-data-key handlers do the same thing: rewrite the type's title row and its
        /// entities' rows with row refresh suppressed.
        /// </summary>
        public override void OnUserDataKeysModified(UserDataKeysModifiedEventArgs a)
        {
            SuppressRowRefresh = true;
            RefreshType(a.Type);
            SuppressRowRefresh = false;
        }

        public override void OnUserDataKeysChanged(UserDataKeysModifiedEventArgs a)
        {
            SuppressRowRefresh = true;
            RefreshType(a.Type);
            SuppressRowRefresh = false;
        }

        public override void OnUserDataKeysReordered(UserDataKeysReorderedEventArgs a)
        {
            SuppressRowRefresh = true;
            RefreshType(a.Type);
            SuppressRowRefresh = false;
        }

        /// <summary>
        /// Types without a title row are ignored.
        /// </summary>
        private void RefreshType(Type t)
        {
            SheetRowLink wRow;
            if (!SheetRowsByType.TryGetValue(t, out wRow))
                return;
                //col names might need to be updated.
            ExecuteAddTitleRow(t, wRow.Worksheet, wRow.RowIndex);
            foreach (var x in RowsByEntity)
            {
                // Exact type match: entities of subclasses of t are not re-queued. Each entity is
                // re-queued at its current row index, so no rows move.
                if (x.Key.GetType() == t)
                    QueueAddEntity(x.Value.LinkedEntity, x.Value.Worksheet, x.Value.RowIndex);
            }
        }
    }

    /// <summary>
    /// Passes a column name and value delegate straight to the base name-and-delegate constructor.
    /// </summary>
    internal sealed class DelegateEntityProperty : EntityProperty
    {
        public DelegateEntityProperty(string n, EntityHandler getValue) : base(n, getValue)
        {
        }
    }

    /// <summary>
    /// A sheet column: either a model property read by name, or a named value computed by a
    /// delegate. The static cache holds the ordered column list per entity type.
    /// </summary>
    internal class EntityProperty
    {
        /// <summary>
        /// Set only by the private constructor. When non-null it takes precedence over name and
        /// getValue.
        /// </summary>
        Tordaza.BowTieXP.Data.EntityPropertyInfo epi = null;
        string name = null;
        EntityHandler getValue = null;
        /// <summary>
        /// Null until InitializeCache runs. Every static lookup below reads it, so InitializeCache
        /// must be called first. Calling it again discards every cached list and inserted column.
        /// </summary>
        static Dictionary<Type, List<EntityProperty>> typeProperties;
        EntityProperty(Tordaza.BowTieXP.Data.EntityPropertyInfo epi)
        {
            this.epi = epi;
            name = null; getValue = null;
        }
        public EntityProperty(string name, EntityHandler getValue)
        {
            this.epi = null;
            this.name = name; this.getValue = getValue;
        }
        public string Name
        {
            get
            {
                if (epi != null)
                    return epi.PropertyName;
                else return name;
            }
        }
        public object GetValue(Tordaza.BowTieXP.Data.Entity e)
        {
            if (epi != null)
                return e.GetProperty(epi.PropertyName);
            else
                return getValue(e);
        }
        public static void InitializeCache()
        {
            typeProperties = new Dictionary<Type, List<EntityProperty>>();
        }
        /// <summary>
        /// Builds the default column list: the type's editable properties minus those
        /// IsBowTieListProperty excludes.
        /// </summary>
        static List<EntityProperty> CreateNewTPs(Type t)
        {
            Tordaza.BowTieXP.Data.EntityPropertyInfo[] e = Tordaza.BowTieXP.Data.Entity.GetEditableEntityPropertyInfosForType(t);
            List<EntityProperty> n = new List<EntityProperty>();
            foreach (Tordaza.BowTieXP.Data.EntityPropertyInfo epi in e)
                if (!IsBowTieListProperty(t, epi.PropertyName))
                    n.Add(new EntityProperty(epi));
            return n;
        }
        /// <summary>
        /// Creates and caches the type's default list on first use, then inserts z right after the
        /// first column named s. Example: A,B,C with s=B gives A,B,z,C. If no name matches, z is
        /// not added, but the default list stays cached.
        /// </summary>
        public static void InsertPropertyAfter(Type t, string s, EntityProperty z)
        {
            List<EntityProperty> tps = null;
            if (!typeProperties.TryGetValue(t, out tps))
            {
                tps = CreateNewTPs(t);
                typeProperties.Add(t, tps);
            }
            for (int i = 0; i < tps.Count; i++)
                if (tps[i].Name == s)
                {
                    tps.Insert(i + 1, z);
                    return;
                }
        }
        /// <summary>
        /// A cached list wins, including any inserted columns. Otherwise names come from the type's
        /// filtered editable properties, and that result is not cached.
        /// </summary>
        public static string[] GetPropertyNames(Type t)
        {
            List<string> result = new List<string>();
            List<EntityProperty> res = null;
            if (!typeProperties.TryGetValue(t, out res))
            {
                Tordaza.BowTieXP.Data.EntityPropertyInfo[] e = Tordaza.BowTieXP.Data.Entity.GetEditableEntityPropertyInfosForType(t);
                foreach (Tordaza.BowTieXP.Data.EntityPropertyInfo epi in e)
                    if (!IsBowTieListProperty(t, epi.PropertyName))
                        result.Add(epi.PropertyName);
            }
            else
            {
                foreach (EntityProperty tp in res)
                    result.Add(tp.Name);
            }
            return result.ToArray();
        }
        /// <summary>
        /// The cached path calls GetValue on each column, so delegate-backed columns produce values
        /// too. The uncached path reads PropertyValue from the instance's own filtered property
        /// infos.
        /// </summary>
        public static object[] GetPropertyValues(Tordaza.BowTieXP.Data.Entity e)
        {
            List<object> result = new List<object>();
            List<EntityProperty> r = null;
            if (!typeProperties.TryGetValue(e.GetType(), out r))
            {
                Tordaza.BowTieXP.Data.EntityPropertyInfo[] epis = e.GetEditableEntityPropertyInfos();
                foreach (Tordaza.BowTieXP.Data.EntityPropertyInfo epi in epis)
                    if (!IsBowTieListProperty(e.GetType(), epi.PropertyName))
                        result.Add(epi.PropertyValue);
            }
            else
            {
                foreach (EntityProperty tp in r)
                    result.Add(tp.GetValue(e));
            }
            return result.ToArray();
        }
        /// <summary>
        /// Returns null, not an empty array, when the type has no cached list.
        /// </summary>
        public static EntityProperty[] GetCachedProperties(Tordaza.BowTieXP.Data.Entity e)
        {
            List<EntityProperty> result = null;
            typeProperties.TryGetValue(e.GetType(), out result);
            return result != null ? result.ToArray() : null;
        }
        /// <summary>
        /// On the cached path, columns built from a name and delegate have no property info, so
        /// they add null entries at their positions.
        /// </summary>
        public static Tordaza.BowTieXP.Data.EntityPropertyInfo[] GetEditableProperties(Type t)
        {
            List<EntityProperty> result = null;
            List<Tordaza.BowTieXP.Data.EntityPropertyInfo> EPIs = new List<Tordaza.BowTieXP.Data.EntityPropertyInfo>();
            if (!typeProperties.TryGetValue(t, out result))
            {
                Tordaza.BowTieXP.Data.EntityPropertyInfo[] epis = Tordaza.BowTieXP.Data.Entity.GetEditableEntityPropertyInfosForType(t);
                foreach (Tordaza.BowTieXP.Data.EntityPropertyInfo epi in epis)
                    if (!IsBowTieListProperty(t, epi.PropertyName))
                        EPIs.Add(epi);
            }
            else
            {
                foreach (EntityProperty tp in result)
                    EPIs.Add(tp.epi);
            }
            return EPIs.ToArray();
        }
        /// <summary>
        /// True only when t is a strict subclass of GraphableEntity (IsSubclassOf excludes the
        /// class itself) and s matches one of four string-table property names. Such properties are
        /// left out of every column list above.
        /// </summary>
        static bool IsBowTieListProperty(Type t, string s)
        {
            if (t.IsSubclassOf(typeof(GraphableEntity)) && s == StringTable.GetResourceString(458774))
                return true;
            else if (t.IsSubclassOf(typeof(GraphableEntity)) && s == StringTable.GetResourceString(458783))
                return true;
            else if (t.IsSubclassOf(typeof(GraphableEntity)) && s == StringTable.GetResourceString(246053))
                return true;
            else if (t.IsSubclassOf(typeof(GraphableEntity)) && s == StringTable.GetResourceString(458810))
                return true;
            else
                return false;
        }
    }
}
