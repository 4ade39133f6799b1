using System;
using System.Collections.Generic;
using System.Linq;
using Tordaza.BowTieXP.Notifications;

namespace Tordaza.BowTieXP.Data
{
    /// <summary>
    /// A SIMOPS matrix: operations as columns (OperationsX) against rows of operations, bow tie
    /// elements or operational risk factors (by MatrixMode), with a SOOB value (category) per
    /// filled cell.
    /// </summary>
    [TypeDescription("SIMOPS Matrix", "SIMOPS Matrices", "Mtx.")]
    public partial class SoobMatrix : Entity, IHasCode
    {
        /// <summary>
        /// The kinds of rows a matrix has; they combine.
        /// </summary>
        [Flags]
        public enum MatrixModeEnum
        {
            OpsVsOperations = 1,
            OpsVsBowTie = 2,
            OpsVsORF = 4,
        }

        /// <summary>
        /// The kinds of rows whose values a column copy or category replacement touches.
        /// </summary>
        [Flags]
        public enum SoobValuesCopyModeEnum
        {
            None = 0,
            BowTieElements = 1,
            OperationRiskFactors = 2,
            Operations = 4,
        }

        private string code = "";
        private string name = "";
        private string description = "";
        private MatrixModeEnum matrixMode = MatrixModeEnum.OpsVsOperations;
        private readonly EntityList<Operation> operationsX;
        private readonly EntityList<Operation> operationsY;
        private readonly EntityList<SoobValue> soobValues;

        public SoobMatrix(BowTieCaseFile owner)
            : base(owner)
        {
            operationsX = new EntityList<Operation>(this, true);
            operationsY = new EntityList<Operation>(this, true);
            soobValues = new EntityList<SoobValue>(this, true);
        }

        [PropertyDescription("Code", PropertyCategory.None)]
        [Searchable(UseAutoComplete = true, UseInSpellCheck = false, UseInTextSearch = true)]
        public string Code
        {
            get { return code; }
            set { EnsureWritable(); code = value; }
        }

        [PropertyDescription("Name", PropertyCategory.None)]
        [Searchable(UseAutoComplete = true, UseInSpellCheck = true, UseInTextSearch = true)]
        public string Name
        {
            get { return name; }
            set { EnsureWritable(); name = value; }
        }

        [PropertyDescription("Description", PropertyCategory.None)]
        [Searchable(UseAutoComplete = false, UseInSpellCheck = true, UseInTextSearch = true)]
        public string Description
        {
            get { return description; }
            set { EnsureWritable(); description = value; }
        }

        [PropertyDescription("Matrix mode", PropertyCategory.None)]
        public MatrixModeEnum MatrixMode
        {
            get { return matrixMode; }
            set { EnsureWritable(); matrixMode = value; }
        }

        /// <summary>
        /// The operations shown as columns.
        /// </summary>
        [PropertyDescription("Columns", PropertyCategory.None)]
        [CollectionType(true, typeof(Operation))]
        public EntityList<Operation> OperationsX { get { return operationsX; } }

        /// <summary>
        /// The operations shown as rows (operations against operations).
        /// </summary>
        [PropertyDescription("Rows", PropertyCategory.None)]
        [CollectionType(true, typeof(Operation))]
        public EntityList<Operation> OperationsY { get { return operationsY; } }

        [PropertyDescription("#ItemType@m#", PropertyCategory.None)]
        [CollectionType(typeof(SoobValue))]
        public EntityList<SoobValue> SoobValues { get { return soobValues; } }

        #region Values

        /// <summary>
        /// The values per column entity (X).
        /// </summary>
        public Dictionary<Entity, List<SoobValue>> GetAllSoobValuesAsDictionary()
        {
            Dictionary<Entity, List<SoobValue>> dictionary = new Dictionary<Entity, List<SoobValue>>();
            foreach (SoobValue value in soobValues)
            {
                List<SoobValue> list;
                if (!dictionary.TryGetValue(value.X, out list))
                    dictionary[value.X] = list = new List<SoobValue>();
                list.Add(value);
            }
            return dictionary;
        }

        /// <summary>
        /// The value of cell (x, y), looked up in a dictionary made by
        /// GetAllSoobValuesAsDictionary; null when the cell is empty.
        /// </summary>
        public SoobValue FindSoobValueByXY(Entity x, Entity y, Dictionary<Entity, List<SoobValue>> valuesByX)
        {
            List<SoobValue> list;
            if (x == null || !valuesByX.TryGetValue(x, out list))
                return null;
            return list.FirstOrDefault(v => v.Y == y);
        }

        private static bool IsInCopyMode(Entity row, SoobValuesCopyModeEnum mode)
        {
            if (row is Operation)
                return (mode & SoobValuesCopyModeEnum.Operations) != 0;
            if (row is OperationalRiskFactor)
                return (mode & SoobValuesCopyModeEnum.OperationRiskFactors) != 0;
            return (mode & SoobValuesCopyModeEnum.BowTieElements) != 0;
        }

        /// <summary>
        /// Copies the values of column source to column destination for the rows of the kinds in
        /// mode. A cell of the destination that already has a value keeps it unless overwrite.
        /// </summary>
        public void CopyColumnValues(Operation source, Operation destination, SoobValuesCopyModeEnum mode, bool overwrite)
        {
            foreach (SoobValue value in soobValues.Where(v => v.X == source && IsInCopyMode(v.Y, mode)).ToList())
            {
                SoobValue target = soobValues.FirstOrDefault(v => v.X == destination && v.Y == value.Y);
                if (target == null)
                {
                    target = new SoobValue(OwningBowTieCaseFile);
                    target.X = destination;
                    target.Y = value.Y;
                    target.Category = value.Category;
                    target.Description = value.Description;
                    soobValues.Add(target);
                }
                else if (overwrite)
                {
                    target.Category = value.Category;
                    target.Description = value.Description;
                }
            }
        }

        /// <summary>
        /// In column operation, gives the cells of the row kinds in mode that have category
        /// oldCategory the category newCategory.
        /// </summary>
        public void ReplaceColumnCategories(Operation operation, SoobCategory oldCategory, SoobCategory newCategory, SoobValuesCopyModeEnum mode)
        {
            foreach (SoobValue value in soobValues)
                if (value.X == operation && value.Category == oldCategory && IsInCopyMode(value.Y, mode))
                    value.Category = newCategory;
        }

        #endregion

        #region Operational risk factors

        /// <summary>
        /// The risk factors linked to the operation, each replaced by the factors at the ends of
        /// its branch (a factor without sub-factors is its own leaf).
        /// </summary>
        public static OperationalRiskFactor[] GetOperationalRiskFactorLeafsFromOperation(Operation operation)
        {
            List<OperationalRiskFactor> leaves = new List<OperationalRiskFactor>();
            foreach (OperationalRiskFactor factor in operation.OperationalRiskFactors)
                AddLeaves(leaves, factor);
            return leaves.ToArray();
        }

        /// <summary>
        /// The same for the operation and all operations below it.
        /// </summary>
        public static OperationalRiskFactor[] GetOperationalRiskFactorLeafsFromOperationHierachical(Operation operation)
        {
            List<OperationalRiskFactor> leaves = new List<OperationalRiskFactor>(GetOperationalRiskFactorLeafsFromOperation(operation));
            foreach (Operation sub in operation.Operations)
                foreach (OperationalRiskFactor leaf in GetOperationalRiskFactorLeafsFromOperationHierachical(sub))
                    if (!leaves.Contains(leaf))
                        leaves.Add(leaf);
            return leaves.ToArray();
        }

        private static void AddLeaves(List<OperationalRiskFactor> leaves, OperationalRiskFactor factor)
        {
            if (factor.OperationalRiskFactors.Count == 0)
            {
                if (!leaves.Contains(factor))
                    leaves.Add(factor);
                return;
            }
            foreach (OperationalRiskFactor sub in factor.OperationalRiskFactors)
                AddLeaves(leaves, sub);
        }

        /// <summary>
        /// The factors from the top of the container's tree down to the given factor.
        /// </summary>
        public static OperationalRiskFactor[] GetOperationalRiskFactorPathToORFContainer(OperationalRiskFactor factor)
        {
            List<OperationalRiskFactor> path = new List<OperationalRiskFactor>();
            for (Entity e = factor; e is OperationalRiskFactor; e = e.Parent)
                path.Insert(0, (OperationalRiskFactor)e);
            return path.ToArray();
        }

        #endregion

        #region Entity

        public override string Text
        {
            get { return Code.Trim().Length > 0 ? Code + " " + Name : Name; }
        }

        public override ImageIndex TreeViewImageIndex
        {
            get { return ImageIndex.SquareBlue; }
        }

        public override ValidationError[] Validate()
        {
            List<ValidationError> list = new List<ValidationError>();
            if (name == null || name.Length == 0)
                list.Add(new ValidationError(this, "Name", LocalizedStrings.Validation_CannotBeEmpty));
            return list.ToArray();
        }

        public override AbstractListViewColumn[] CreateColumnHeaders()
        {
            return new AbstractListViewColumn[]{
                new AbstractListViewColumn() { Text = GetPropertyDescription("Code") },
                new AbstractListViewColumn() { Text = GetPropertyDescription("Name") }};
        }

        public override AbstractListViewItem CreateListViewItem()
        {
            AbstractListViewItem listViewItem = new AbstractListViewItem(Code);
            listViewItem.SubItems.Add(new AbstractListViewSubItem(Name));
            listViewItem.Tag = this;
            return listViewItem;
        }

        /// <summary>
        /// Element order here must match Deserialize.
        /// </summary>
        internal override void Serialize(BowTieXmlWriter writer)
        {
            writer.BeginElement("SoobMatrix");
            base.Serialize(writer);
            writer.WriteValue("Code", Code);
            writer.WriteValue("Name", Name);
            writer.WriteValue("Description", Description);
            writer.WriteValue("MatrixMode", (int)MatrixMode);
            writer.WriteNonEmptyList(OperationsX, "OperationsX");
            writer.WriteNonEmptyList(OperationsY, "OperationsY");
            writer.WriteEntityList(SoobValues, "SoobValues");
            writer.EndElement();
        }

        internal override void Deserialize(XmlCaseReader reader)
        {
            reader.BeginElement("SoobMatrix");
            base.Deserialize(reader);
            Code = reader.ReadStringElement("Code");
            Name = reader.ReadStringElement("Name");
            Description = reader.ReadStringElement("Description");
            MatrixMode = (MatrixModeEnum)reader.ReadIntElement("MatrixMode");
            reader.ReadEntityReferences(OperationsX, "OperationsX");
            reader.ReadEntityReferences(OperationsY, "OperationsY");
            reader.ReadEntityList(SoobValues, "SoobValues");
            reader.EndElement();
        }

        #endregion
    }
}
