/*
 * Turns rows of a DataTable into a tree of ClipEntity objects and then prunes that tree against
 * what the case file allows. ReadDataTable maps each non-empty row to a FlatListClipItem, sorting
 * its cells into code, name, description and custom properties. The row's id and parent id come
 * from two of the standard columns. The private CreateClipEntities overload links items whose
 * parent id equals another item's id, then attaches each child as a child or a link, depending on
 * the parent type's collection infos. Sanitize is a separate later pass; it drops unlicensed or
 * misplaced entities, and every rejected row is reported as a string appended to the caller's
 * errorInfo list.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.IO;
using System.Data;
using Tordaza.BowTieXP.Notifications;


namespace Tordaza.BowTieXP.Data
{
    public class ClipEntityImportHelper
    {
        public ClipEntityImportHelper()
        {
        }

        /// <summary>
        /// Copies the incoming properties into a new dictionary, so the caller's dictionary is
        /// never changed. In normal mode, non-empty code, description and name overwrite any
        /// "Code", "Description" or "Name" keys already copied. In scrapbook mode those three
        /// values go to the ScrapBook fields and the dictionary is left as read.
        /// </summary>
        private static FlatListClipItem CreateFlatListClipItem(Type entityType, string code, string name, string description, Dictionary<string, string> properties, string idValue, string parentIdValue, bool useScrapbookProperties, int row)
        {
            Dictionary<string, string> propDict = new Dictionary<string, string>();
            if (properties != null)
            {
                foreach (string key in properties.Keys)
                    propDict.Add(key, properties[key]);
            }

            if (!useScrapbookProperties)
            {
                if (!String.IsNullOrEmpty(code)) propDict["Code"] = code;
                if (!String.IsNullOrEmpty(description)) propDict["Description"] = description;
                if (!String.IsNullOrEmpty(name)) propDict["Name"] = name;
            }

            ClipEntity clipEntity = new ClipEntity(entityType, propDict) { RowIndex = row };
            if (useScrapbookProperties)
            {
                clipEntity.IsUsingScrapBookProps = true;
                clipEntity.ScrapBookCode = code;
                clipEntity.ScrapBookName = name;
                clipEntity.ScrapBookDescription = description;
            }

            // An id that parses as a Guid is also kept as the entity's origin Guid; any other id
            // is used only for building the hierarchy.
            if (!String.IsNullOrEmpty(idValue))
            {
                Guid originGuid;
                if (Guid.TryParse(idValue, out originGuid)) clipEntity.SetOriginGuid(originGuid);
            }

            return new FlatListClipItem(idValue, parentIdValue, code, name, description, clipEntity, row);
        }

        /// <summary>
        /// Returns an empty list when btf is null. The row argument passed on is the zero-based
        /// position in dt.Rows, counted before the empty and "skip" rows are dropped, so error
        /// messages point at the source row.
        /// </summary>
        public static List<FlatListClipItem> ReadDataTable(BowTieCaseFile btf, DataTable dt, bool useScrapbookProperties)
        {
            List<FlatListClipItem> flatListData = new List<FlatListClipItem>();

            if (btf == null) return flatListData;

            DataColumn dcType;
            DataColumn dcCode;
            DataColumn dcName;
            // Any of the three standard columns may come back null; each use below is guarded by a
            // null check.
            DataImportHelper.GetScrapBookStandardColumns(dt, out dcType, out dcCode, out dcName);

            int row = -1;
            foreach (DataRow dr in dt.Rows)
            {
                row++;
                if (DataImportHelper.IsEmptyDataRow(dr)) continue;

                EntityPropertyInfo propInfoCode = null;
                EntityPropertyInfo propInfoName = null;
                EntityPropertyInfo propInfoDesc = null;
                string code = "";
                string name = "";
                string desc = "";
                Dictionary<string, string> propDict = new Dictionary<string, string>();

                Type entityType = null;
                // An empty or missing type cell, or an unknown type description, leaves entityType
                // null. Such rows are still read and kept, and are reported later as "unknown
                // entity type".
                if (dcType != null && !dr.IsNull(dcType))
                {
                    // find entity type first
                    string sTypeDescr = dr[dcType].ToString().Trim();

                    // A type cell reading "skip", in any letter case, drops the row without an
                    // error.
                    if (String.Compare(sTypeDescr, "skip", true) == 0)
                    {
                        continue;
                    }

                    entityType = ClipEntity.GetEntityTypeFromDescr(sTypeDescr, btf);
                    if (entityType != null)
                    {
                        Entity.GetCodeNameAndDescrProperties(entityType, out propInfoCode, out propInfoName, out propInfoDesc);
                    }
                }

                // The value from dcCode becomes the item's id and the value from dcName its parent
                // id. They are passed to CreateFlatListClipItem in that role, not as code and
                // name.
                string elementCode = "";
                if (dcCode != null && !dr.IsNull(dcCode))
                    elementCode = dr[dcCode].ToString().Trim();

                string elementDesc = "";
                if (dcName != null && !dr.IsNull(dcName))
                    elementDesc = dr[dcName].ToString().Trim();

                // When the id equals the parent id, the id is dropped. The row can still sit under
                // the item bearing that id, but it cannot take children of its own.
                if (elementCode != "" && elementDesc == elementCode)
                {
                    elementCode = "";
                }

                // loop thru. columns. Set ECM properties (if any) and custom properties
                bool hasLongDescription = false;
                // This scan depends only on the table's columns, so it gives the same answer for
                // every row. The flag decides how Description and LongDescription columns map to
                // properties.
                foreach (DataColumn dc in dt.Columns)
                {
                    if (String.Compare(dc.ColumnName,
                                        "LongDescription",
                                        true) == 0)
                    {
                        hasLongDescription = true;
                    }
                }

                {
                    foreach (DataColumn dc in dt.Columns)
                    {
                        if (dr.IsNull(dc)) continue;

                        if (dc == dcType) continue;
                        if (dc == dcCode) continue;
                        if (dc == dcName) continue;

                        string sVal = dr[dc].ToString();

                        // An empty Question cell may still carry an in-cell dropdown list. For the
                        // OrdinalAnswerValuesList column, that list becomes the value, so it is
                        // not dropped as empty on the next check.
                        if (sVal == "" && entityType == typeof(Question))
                        {
                            EntityPropertyInfo pinfoAnswerlist = GetPropertyInfoForEntityTypeColumnUsingDescr(btf, entityType, dc.ColumnName, hasLongDescription);
                            if (pinfoAnswerlist != null && pinfoAnswerlist.PropertyName == "OrdinalAnswerValuesList")
                            {
                                DataImportHelper.ExcelCellMetadataObject cellMdExcel = dr[dc] as DataImportHelper.ExcelCellMetadataObject;
                                if (cellMdExcel != null)
                                    sVal = GetValidationsForOrdinalAnswerValuesList(cellMdExcel);
                            }
                        }


                        if (sVal == "") continue;

                        if (entityType != null)
                        {
                            EntityPropertyInfo pinfo = GetPropertyInfoForEntityTypeColumnUsingDescr(btf, entityType, dc.ColumnName, hasLongDescription);

                            // The first match wins: code, then name, then description. A column
                            // counts when it maps to the type's code, name or description
                            // property, or when its header is a plain or localized Code, Name or
                            // Description heading. Every other column becomes a custom property
                            // keyed by its header.
                            if ((pinfo != null && propInfoCode != null && pinfo.PropertyName == propInfoCode.PropertyName) || IsColumnCodeColumn(dc.ColumnName))
                                code = sVal;
                            else if ((pinfo != null && propInfoName != null && pinfo.PropertyName == propInfoName.PropertyName) || IsColumnNameColumn(dc.ColumnName))
                                name = sVal;
                            else if ((pinfo != null && propInfoDesc != null && pinfo.PropertyName == propInfoDesc.PropertyName) || IsColumnDescrColumn(dc.ColumnName))
                                desc = sVal;
                            else
                            {
                                if (propDict.ContainsKey(dc.ColumnName)) propDict[dc.ColumnName] = sVal;
                                else propDict.Add(dc.ColumnName, sVal);
                            }
                        }
                        else
                        {
                            // Without a known type, only the header text can decide; every column
                            // that doesn't match becomes a custom property.
                            if (IsColumnCodeColumn(dc.ColumnName)) code = sVal;
                            else if (IsColumnNameColumn(dc.ColumnName)) name = sVal;
                            else if (IsColumnDescrColumn(dc.ColumnName)) desc = sVal;
                            else
                            {
                                if (propDict.ContainsKey(dc.ColumnName)) propDict[dc.ColumnName] = sVal;
                                else propDict.Add(dc.ColumnName, sVal);
                            }
                        }
                    }
                    flatListData.Add(CreateFlatListClipItem(entityType, code, name, desc, propDict, elementCode, elementDesc, useScrapbookProperties, row));
                }
            }
            return flatListData;
        }

        /// <summary>
        /// Returns "" unless the cell has an in-cell dropdown with a non-empty first formula. The
        /// formula is split on each character of the current culture's list separator, empty parts
        /// are dropped, and the rest are trimmed and joined with newlines. For example, "Low,
        /// Medium ,High" with separator "," gives "Low", "Medium" and "High" on three lines.
        /// </summary>
        static private string GetValidationsForOrdinalAnswerValuesList(DataImportHelper.ExcelCellMetadataObject cellMd)
        {
            if (!cellMd.ValidationInCellDropDown) return "";
            if (cellMd.ValidationFormula1 == "") return "";

            StringBuilder sb = new StringBuilder();
            string listSeparator = System.Globalization.CultureInfo.CurrentCulture.TextInfo.ListSeparator;
            // Split content
            string[] valueArray = cellMd.ValidationFormula1.Split(listSeparator.ToCharArray(), StringSplitOptions.RemoveEmptyEntries);
            foreach (string t in valueArray)
            {
                if (sb.Length > 0) sb.Append(Environment.NewLine);
                sb.Append(t.Trim());
            }
            return sb.ToString().Trim();
        }
        /**
         * Retrieve PropertyInfo for an entity column using its Description
        **/
        static private EntityPropertyInfo GetPropertyInfoForEntityTypeColumnUsingDescr(BowTieCaseFile btf, Type entityType, String colName, bool hasLongDescription)
        {
            // The checks below run in a fixed order and the first hit is returned, so an earlier
            // rule overrides a later one for the same column.
            if (entityType == null) return null;

            // For long-description types, the mapping depends on whether the table has a
            // LongDescription column. With one, Description and LongDescription columns map to the
            // properties of the same names. Without one, a Description column fills
            // LongDescription and a Name column fills Description.
            if (typeof(IHasLongDescription).IsAssignableFrom(entityType))
            {
                EntityPropertyInfo[] epis = Entity.GetEditableEntityPropertyInfosForType(entityType);
                foreach (EntityPropertyInfo pi in epis)
                {
                    // handle situation where input data has two description columns - one uses Description & other uses LongDescription
                    if (hasLongDescription)
                    {
                        if (pi.PropertyName == "LongDescription" && String.Compare(colName, "LongDescription", true) == 0)
                            return pi;

                        if (pi.PropertyName == "Description" && String.Compare(colName, "Description", true) == 0)
                            return pi;
                    }
                    else
                    {
                        if (pi.PropertyName == "LongDescription" && ((String.Compare(colName, "Description", true) == 0)
                                                        || String.Compare(colName, LocalizedStrings.ClipEntity_Description, true) == 0))
                            return pi;

                        if (pi.PropertyName == "Description" && ((String.Compare(colName, "Name", true) == 0)
                                                        || String.Compare(colName, LocalizedStrings.ClipEntity_Name, true) == 0))
                            return pi;
                    }
                }
            }
            else
            {
                EntityPropertyInfo[] epis = Entity.GetEditableEntityPropertyInfosForType(entityType);
                foreach (EntityPropertyInfo pi in epis)
                {
                    // For other types, a Name column maps to the property whose name equals the
                    // localized description string.
                    if (pi.PropertyName == LocalizedStrings.ClipEntity_Description && String.Compare(colName, LocalizedStrings.ClipEntity_Name, true) == 0)
                        return pi;
                }
            }

            // This fallback matches the column header against each property's display description
            // from the case file, ignoring case.
            EntityPropertyInfo[] acceptableEpis = Entity.GetEditableEntityPropertyInfosForType(entityType);
            foreach (EntityPropertyInfo pi in acceptableEpis)
            {
                string csvColumn = GetCsvFileColumnNameCorrespondingToPropInfo(btf, entityType, pi.PropertyName);
                if (String.Compare(colName, csvColumn, true) == 0) return pi;
            }

            // The last resort matches the header against the raw property name, ignoring case;
            // null means the column has no property for this type.
            foreach (EntityPropertyInfo pi in Entity.GetEditableEntityPropertyInfosForType(entityType))
            {
                if (String.Compare(pi.PropertyName, colName, true) == 0) return pi;
            }

            return null;
        }

        /// <summary>
        /// If the case file throws while looking up the description, the property name itself is
        /// used as the expected column header.
        /// </summary>
        static private string GetCsvFileColumnNameCorrespondingToPropInfo(BowTieCaseFile btf, Type entityType, string propInfoPropertyName)
        {
            try
            {
                return btf.GetPropertyDescription(entityType, propInfoPropertyName);
            }
            catch
            {
            }
            return propInfoPropertyName;
        }

        /// <summary>
        /// The header is trimmed and compared without regard to case, against both the localized
        /// and the English heading. The Name and Description checks below follow the same rule.
        /// </summary>
        static private bool IsColumnCodeColumn(string colName)
        {
            return ((String.Compare(colName.Trim(), LocalizedStrings.ClipEntity_Code, true) == 0) ||
                    String.Compare(colName.Trim(), "Code", true) == 0);
        }

        static private bool IsColumnNameColumn(string colName)
        {
            return ((String.Compare(colName.Trim(), LocalizedStrings.ClipEntity_Name, true) == 0) ||
                     String.Compare(colName.Trim(), "Name", true) == 0);
        }


        static private bool IsColumnDescrColumn(string colName)
        {
            return ((String.Compare(colName.Trim(), LocalizedStrings.ClipEntity_Description, true) == 0) ||
                    String.Compare(colName.Trim(), "Description", true) == 0);
        }

        /// <summary>
        /// Runs in two stages: read the rows into flat items, then build the hierarchy. Rows that
        /// can't be placed are added to errorInfo rather than thrown. Sanitize is not called here.
        /// </summary>
        public static List<ClipEntity> CreateClipEntities(BowTieCaseFile btf, DataTable dt, bool useScrapBookProperties, List<string> errorInfo)
        {
            // convert each row to a ClipItem data
            List<FlatListClipItem> flatDataList = ReadDataTable(btf, dt, useScrapBookProperties);

            // convert the ClipItem data into a hierarchy, and then convert hierarchy to ClipEntities
            List<ClipEntity> clipEntities = CreateClipEntities(btf, flatDataList, errorInfo);

            return clipEntities;
        }
        /// <summary>
        /// A tree node wrapping one flat item. ParentItem is set at most once while the hierarchy
        /// is built, and the node's place in the root list depends on it.
        /// </summary>
        private class ClipItemNode
        {
            public ClipItemNode()
            {
            }

            public ClipItemNode ParentItem { get; set; }
            public FlatListClipItem Data { get; set; }
            public List<ClipItemNode> Items { get { return _list; } }
            private readonly List<ClipItemNode> _list = new List<ClipItemNode>();
        }
        /// <summary>
        /// hiItems starts with every node and loses each node that gets a parent, so what remains
        /// are the roots. Only nodes with a non-empty id can act as parents. A node with an empty
        /// parent id therefore never becomes a child.
        /// </summary>
        private static List<ClipEntity> CreateClipEntities(BowTieCaseFile btf, List<FlatListClipItem> items, List<string> errorInfo)
        {
            List<ClipItemNode> hiItems = new List<ClipItemNode>();
            List<ClipItemNode> itemsWithId = new List<ClipItemNode>();
            List<ClipItemNode> allItems = new List<ClipItemNode>();
            foreach (FlatListClipItem item in items)
            {
                ClipItemNode hiItem = new ClipItemNode() { Data = item };
                hiItems.Add(hiItem);
                allItems.Add(hiItem);
                if (item.IdValue != "") itemsWithId.Add(hiItem);
            }

            // Parents are tried in input order. When several items share an id, the first one that
            // claims a child keeps it, because the child's ParentItem is then set and later scans
            // skip it.
            foreach (ClipItemNode item in itemsWithId)
            {
                string id = item.Data.IdValue;
                List<ClipItemNode> children = new List<ClipItemNode>();
                foreach (ClipItemNode child in allItems)
                {
                    if (child == item) continue;// child items are being searched for, so ignore item itself
                    if (child.ParentItem != null) continue;// an item can have only one parent

                    string parentId = child.Data.ParentIdValue;
                    // The link is made only when IsParentCircular(item, child) returns true,
                    // meaning the trees holding item and child share no node. Example: A (id 1,
                    // parent 2) and B (id 2, parent 1). A takes B first. When B then tries to take
                    // A, B's root is A, the two trees overlap, and the link is refused, so A stays
                    // a root with child B.
                    if (parentId == id)
                    {
                        // ensure the parent of candidate child does not have item as its child (nor any ancestor child, for that matter)
                        if (!IsParentCircular(item, child))
                        {
                            continue;
                        }

                        child.ParentItem = item;
                        item.Items.Add(child);
                        if (hiItems.Contains(child))
                        {
                            hiItems.Remove(child);
                        }
                    }
                }
            }

            List<ClipEntity> rootClips = new List<ClipEntity>();
            foreach (ClipItemNode item in hiItems)
            {
                // A root with no entity type is left out of the result, and it and its whole
                // subtree are reported.
                ClipEntity ce = item.Data.ClipEntity;
                if (ce.EntityType != null)
                {
                    rootClips.Add(ce);
                    CorrectClipEntityChildEntities(btf, ce, item.Items, errorInfo);
                }
                else
                {
                    ReportInvalidEntityTypeItem(item, errorInfo);
                }

            }
            return rootClips;
        }

        /// <summary>
        /// Each child is placed by its type. A type found among the parent's non-linked collections
        /// is added to Children and walked recursively. A type found among the linked collections
        /// is added to Links, and its own subtree is reported and not attached. Non-linked wins
        /// when a type appears in both, and a type in neither is reported with its subtree.
        /// </summary>
        private static void CorrectClipEntityChildEntities(BowTieCaseFile btf, ClipEntity parent, List<ClipItemNode> children, List<string> errorInfo)
        {
            Type parentEntityType = parent.EntityType;
            EntityChildCollectionInfo[] cInfosNonLinked = btf.GetNonLinkedChildCollectionInfosForType(parentEntityType);
            EntityChildCollectionInfo[] cInfosLinked = btf.GetLinkedChildCollectionInfosForType(parentEntityType);
            foreach (ClipItemNode item in children)
            {
                Type childEntityType = item.Data.ClipEntity.EntityType;
                if (childEntityType == null)
                {
                    ReportInvalidEntityTypeItem(item, errorInfo);
                    continue;
                }
                bool bRecognizedChildInfo = false;
                if (cInfosNonLinked.Any(cInfo => cInfo.CollectionItemType == childEntityType))
                {
                    // item is a non-linked child element of parent
                    bRecognizedChildInfo = true;
                    ClipEntity childClipEntity = item.Data.ClipEntity;
                    parent.Children.Add(childClipEntity);
                    CorrectClipEntityChildEntities(btf, childClipEntity, item.Items, errorInfo);
                }
                else if (cInfosLinked.Any(cInfo => cInfo.CollectionItemType == childEntityType))
                {
                    // item is a linked child element of parent
                    bRecognizedChildInfo = true;
                    ClipEntity childClipEntity = item.Data.ClipEntity;
                    parent.Links.Add(childClipEntity);
                    ReportInvalidChildElementOfLinkedAssociation(item.Items, errorInfo);
                }
                if (!bRecognizedChildInfo)
                {
                    ReportInvalidChildElementForHierarchy(item, errorInfo);
                }
            }
        }

        private static void ReportInvalidEntityTypeItem(ClipItemNode item, List<string> errorInfo)
        {
            ReportError(item, "unknown entity type", errorInfo);
            ReportErrorForHiearchyItems(item.Items, "parent with unknown entity type in hierarchy", errorInfo);
        }

        private static void ReportInvalidChildElementOfLinkedAssociation(List<ClipItemNode> children, List<string> errorInfo)
        {
            ReportErrorForHiearchyItems(children,
                                        "Parent in hierarchy is a link association, child items are ignored",
                                        errorInfo);
        }

        private static void ReportInvalidChildElementForHierarchy(ClipItemNode item, List<string> errorInfo)
        {
            ReportError(item, "Invalid entity type for hierarchy", errorInfo);
            ReportErrorForHiearchyItems(item.Items, "parent with invalid hierarchical entity type", errorInfo);
        }

        /// <summary>
        /// Builds "record index {row} : {error} ({text})" from the node's code, name and
        /// description joined by spaces. Only the ends are trimmed, so an empty name leaves a
        /// double space. For example, row 4, code "T1", empty name and description "Fire" give
        /// "record index 4 : unknown entity type (T1  Fire)".
        /// </summary>
        private static string GetItemsErrorString(ClipItemNode item, string error)
        {
            return GetItemsErrorString(item.Data.Code, item.Data.Name, item.Data.Description, item.Data.RowNumber, error);
        }
        private static string GetItemsErrorString(string code, string name, string description, int row, string error)
        {
            return String.Format("record index {0} : {1} ({2})", row, error, (code + " " + name + " " + description).Trim());
        }

        private static void ReportError(ClipItemNode item, string error, List<string> errorInfo)
        {
            string str = GetItemsErrorString(item, error);
            errorInfo.Add(str);
        }

        /// <summary>
        /// Reports every node in the list and, by default, all their descendants depth-first, each
        /// with the same message.
        /// </summary>
        private static void ReportErrorForHiearchyItems(List<ClipItemNode> items, string error, List<string> errorInfo, bool recurseChildren = true)
        {

            foreach (ClipItemNode item in items)
            {
                ReportError(item, error, errorInfo);
                if (recurseChildren)
                {
                    ReportErrorForHiearchyItems(item.Items, error, errorInfo, recurseChildren);
                }
            }
        }
        /// <summary>
        /// Return true if the candidate parent is not in the tree of the child by reviewing start items and children
        /// the child can not be lower in the tree, i.e. not the same as testing for a tree loop
        /// </summary>
        /// <param name="child"></param>
        /// <param name="candidateParent"></param>
        /// <returns></returns>
        private static bool IsParentCircular(ClipItemNode child, ClipItemNode candidateParent)
        {
            // The first parameter is the node that would become the parent and the second the node
            // that would become its child. Each is walked up to its root, and each whole tree is
            // flattened with the root first. The result is true only when the two trees are
            // disjoint. Null arguments or the same node give false.
            if (child == null) return false;
            if (candidateParent == null) return false;
            if (child == candidateParent) return false;

            // get root of start item
            ClipItemNode property = child;
            ClipItemNode parent = child;
            while (property != null)
            {
                parent = property;
                property = property.ParentItem;
            }

            // get a list of all items in start items
            List<ClipItemNode> items = CreateItemList(parent.Items);
            items.Insert(0, parent);

            // get root of candidate parent
            property = candidateParent;
            parent = candidateParent;
            while (property != null)
            {
                parent = property;
                property = property.ParentItem;
            }

            // get all candidate parents children
            List<ClipItemNode> candidateChildren = CreateItemList(parent.Items);
            candidateChildren.Insert(0, parent);

            if (IsInHierarchyItemCircular(items, candidateChildren))
                return false;

            return true;
        }

        /// <summary>
        /// Flattens the subtrees of the given nodes in pre-order. The owner of the list is not
        /// included, which is why callers insert the root themselves.
        /// </summary>
        private static List<ClipItemNode> CreateItemList(List<ClipItemNode> items)
        {
            List<ClipItemNode> list = new List<ClipItemNode>();
            foreach(ClipItemNode item in items)
            {
                list.Add(item);
                list.AddRange(CreateItemList(item.Items));
            }
            return list;
        }

        /// <summary>
        /// True as soon as any node in p1 also appears in p2. Comparison is by reference, and the
        /// cost grows with the product of the two sizes.
        /// </summary>
        private static bool IsInHierarchyItemCircular(List<ClipItemNode> p1, List<ClipItemNode> p2)
        {
            foreach (ClipItemNode item in p1)
            {
                if (p2.Contains(item)) return true;
            }
            return false;
        }

        /// <summary>
        /// Keeps only the roots that pass validation; a root is dropped whole when its own type is
        /// missing or unlicensed. The roots that are kept are pruned in place, so their Children
        /// and Links collections change.
        /// </summary>
        public static List<ClipEntity> Sanitize(BowTieCaseFile btf, List<ClipEntity> rootClips, List<string> errorInfo)
        {
            List<ClipEntity> validatedClips = new List<ClipEntity>();
            foreach (ClipEntity rootItem in rootClips)
            {
                if (SanitizeClipEntityChildren(btf, rootItem, errorInfo))
                {
                    validatedClips.Add(rootItem);
                }
            }
            return validatedClips;
        }

        /// <summary>
        /// Returns false only when start itself is invalid; invalid descendants are pruned and do
        /// not fail their parent. Removals are collected first and applied after each loop, so the
        /// collection isn't changed while it is being enumerated.
        /// </summary>
        private static bool SanitizeClipEntityChildren(BowTieCaseFile btf, ClipEntity start, List<string> errorInfo)
        {
            if (!IsClipEntityValid(btf, start, errorInfo)) return false;
            Type parentEntityType = start.EntityType;
            EntityChildCollectionInfo[] ecis = btf.GetNonLinkedChildCollectionInfosForType(parentEntityType);
            EntityChildCollectionInfo[] elis = btf.GetLinkedChildCollectionInfosForType(parentEntityType);

            List<ClipEntity> removeItems = new List<ClipEntity>();
            foreach (ClipEntity child in start.Children)
            {
                if (!IsClipEntityValid(btf, ecis, child, errorInfo)) removeItems.Add(child);
                else if (!SanitizeClipEntityChildren(btf, child, errorInfo)) removeItems.Add(child);
            }
            foreach (ClipEntity child in removeItems)
            {
                start.Children.Remove(child);
            }

            removeItems = new List<ClipEntity>();
            foreach (ClipEntity child in start.Links)
            {
                if (!IsClipEntityValid(btf, elis, child, errorInfo)) removeItems.Add(child);
                else
                {
                    // A link that passes validation keeps only itself: any children or links it
                    // carried are cleared.
                    child.Children.Clear();// links cant have children
                    child.Links.Clear();// links cant have children
                }
            }
            foreach (ClipEntity child in removeItems)
            {
                start.Links.Remove(child);
            }

            return true;
        }

        /// <summary>
        /// Requires the entity to pass the type and licence check and, when collection infos are
        /// given, its type must match one of them. A null array skips the membership check.
        /// </summary>
        private static bool IsClipEntityValid(BowTieCaseFile btf, EntityChildCollectionInfo[] ecis, ClipEntity start, List<string> errorInfo)
        {
            ClipEntity entity = start;
            if (!IsClipEntityValid(btf, entity, errorInfo)) return false;
            if (ecis != null)
            {
                if (!ecis.Any(eci => eci.CollectionItemType == entity.EntityType))
                {
                    // These messages carry no row index, unlike the ones from the hierarchy stage.
                    errorInfo.Add("Invalid hierarchy item detected");
                    return false;
                }
            }
            return true;
        }

        private static bool IsClipEntityValid(BowTieCaseFile btf, ClipEntity ce, List<string> errorInfo)
        {
            // A null type and a type the case file doesn't license are rejected alike, with the
            // same message.
            if (ce.EntityType == null || !btf.IsLicensedType(ce.EntityType))
            {
                errorInfo.Add("unknown entity type detected");
                return false;
            }
            return true;
        }


        #region Signature Detection

        /// <summary>
        /// Compares the first four bytes of the file with a fixed signature. The file is opened
        /// read-only and shared for reading. Any exception, such as a missing or locked file, gives
        /// false.
        /// </summary>
        public static bool FileHeaderIsBtsFileHeader(string filename)
        {
            try
            {
                byte[] header = new byte[4];
                using (FileStream fs = File.Open(filename, FileMode.Open, FileAccess.Read, FileShare.Read))
                {
                    fs.Read(header, 0, header.Length);
                    fs.Seek(0, SeekOrigin.Begin);
                }
                if ((header[0] == 0xAF) && (header[1] == 0xB4) && (header[2] == 0xFC) && (header[3] == 0xFB))
                    return true;
            }
            catch
            {
            }
            return false;
        }
        #endregion

    }
}
