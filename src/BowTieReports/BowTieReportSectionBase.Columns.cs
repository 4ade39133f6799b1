using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

using Tordaza.BowTieXP.Data;
using Ralnono.Reporting;
using Ralnono.XL;

namespace BowTieReports
{
    /// <summary>
    /// The helpers of the spreadsheet reports whose columns are an entity type's own fields.
    /// </summary>
    public abstract partial class BowTieReportSectionBase
    {
        /// <summary>
        /// One column per described property of the type, titled with the case file's name for it:
        /// the plain properties, then, when asked, the link collections, then, when asked, one
        /// column per user data key the case file's entities of the type use.
        /// </summary>
        public static List<CellColumn> GetEntityColumns(BowTieCaseFile caseFile, Type type, bool includeLinkCollections, bool includeUserData)
        {
            List<CellColumn> columns = new List<CellColumn>();
            TypeDescription description = caseFile.GetTypeDescriptionObject(type);
            foreach (PropertyDescription property in description.PropertyDescriptions)
            {
                PropertyInfo info = type.GetProperty(property.PropertyName);
                if (info == null) continue;
                bool isCollection = property.CollectionItemType != null;
                if (isCollection && !includeLinkCollections) continue;
                columns.Add(new CellColumn
                {
                    ColumnName = property.PropertyName,
                    Title = property.ActiveDescription,
                    ContentType = isCollection ? CellColumn.CellColumnContentType.LinkCollection : CellColumn.CellColumnContentType.Property,
                });
            }
            if (includeUserData)
            {
                List<string> keys = new List<string>();
                foreach (Entity entity in caseFile.GetAllEntitiesForLinking(type))
                    foreach (string key in entity.UserData.UsedKeys)
                        if (!keys.Contains(key)) keys.Add(key);
                foreach (string key in keys)
                    columns.Add(new CellColumn { ColumnName = key, Title = key, ContentType = CellColumn.CellColumnContentType.UserData });
            }
            return columns;
        }

        /// <summary>
        /// The header row of the columns: their titles, bordered, in the table header font.
        /// </summary>
        protected static Cell[] ColumnHeadersXLTableRowFromTableColumns(BowTieCaseFile caseFile, XLHelper helper, IEnumerable<CellColumn> columns)
        {
            Cell[] cells = helper.GetNewCells(columns);
            List<CellColumn> list = columns.ToList();
            for (int i = 0; i < cells.Length; i++)
                cells[i].Value = list[i].Title;
            Cell.SetFont(cells, helper.FontTableColumnHeader);
            Cell.SetBorders(cells, true);
            return cells;
        }

        /// <summary>
        /// A row of the columns for one entity: each property column holds the property's value,
        /// each link collection column the texts of its items one per line, each user data column
        /// the entity's value for that key. Columns the entity has no property for stay blank.
        /// </summary>
        protected static Cell[] XLTableRowFromTableColumnsAndDataObject(BowTieCaseFile caseFile, XLHelper helper, IEnumerable<CellColumn> columns, Entity entity)
        {
            Cell[] cells = helper.GetNewCells(columns);
            List<CellColumn> list = columns.ToList();
            for (int i = 0; i < cells.Length; i++)
            {
                CellColumn column = list[i];
                object value = null;
                if (column.ContentType == CellColumn.CellColumnContentType.UserData)
                {
                    value = entity.UserData[column.ColumnName];
                }
                else
                {
                    PropertyInfo info = entity.GetType().GetProperty(column.ColumnName);
                    if (info != null) value = info.GetValue(entity, null);
                    IEnumerable items = value as IEnumerable;
                    if (items != null && !(value is string))
                        value = string.Join(Environment.NewLine, items.Cast<object>().Select(item => item == null ? "" : item.ToString()));
                }
                cells[i].Value = value == null ? "" : value.ToString();
            }
            Cell.SetFont(cells, helper.FontTableColumnData);
            Cell.SetBorders(cells, true);
            return cells;
        }
    }
}
