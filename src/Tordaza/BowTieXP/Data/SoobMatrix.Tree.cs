using System;
using System.Collections.Generic;

namespace Tordaza.BowTieXP.Data
{
    public partial class SoobMatrix
    {
        #region What the matrix view shows

        /// <summary>
        /// The column operations (OperationsX with the operations below them, and the operations
        /// above them for their place in the tree) with their depth in the operation tree, in the
        /// tree's order; fillable: the columns without sub-operations. The row operations likewise
        /// from OperationsY; allowed: the rows without sub-operations.
        /// </summary>
        public void DetermineOperationCollections(List<Operation> fillable, Dictionary<Operation, int> indices, List<Operation> allowed, List<Operation> operations)
        {
            fillable.Clear();
            indices.Clear();
            allowed.Clear();
            operations.Clear();
            List<Operation> columns = new List<Operation>();
            List<Operation> rows = new List<Operation>();
            CollectOperations(OwningBowTieCaseFile.OperationContainer.Operations, operationsX, false, columns);
            CollectOperations(OwningBowTieCaseFile.OperationContainer.Operations, operationsY, false, rows);
            foreach (Operation operation in columns)
            {
                indices[operation] = GetOperationDepth(operation);
                if (operation.Operations.Count == 0)
                    fillable.Add(operation);
            }
            foreach (Operation operation in rows)
            {
                operations.Add(operation);
                if (operation.Operations.Count == 0)
                    allowed.Add(operation);
            }
        }

        /// <summary>
        /// The fillable column operations and the allowed row operations.
        /// </summary>
        public void DetermineOperationCollections(List<Operation> fillable, List<Operation> allowed)
        {
            DetermineOperationCollections(fillable, new Dictionary<Operation, int>(), allowed, new List<Operation>());
        }

        /// <summary>
        /// operationalRiskFactors: the leaf risk factors of the fillable columns (the rows of the
        /// operational risk factor part); riskFactors: those with every factor above them.
        /// </summary>
        public void DetermineORFCollections(List<OperationalRiskFactor> operationalRiskFactors, List<OperationalRiskFactor> riskFactors)
        {
            operationalRiskFactors.Clear();
            riskFactors.Clear();
            List<Operation> fillable = new List<Operation>();
            DetermineOperationCollections(fillable, new List<Operation>());
            foreach (Operation operation in fillable)
                foreach (OperationalRiskFactor leaf in GetOperationalRiskFactorLeafsFromOperationHierachical(operation))
                {
                    if (!operationalRiskFactors.Contains(leaf))
                        operationalRiskFactors.Add(leaf);
                    foreach (OperationalRiskFactor factor in GetOperationalRiskFactorPathToORFContainer(leaf))
                        if (!riskFactors.Contains(factor))
                            riskFactors.Add(factor);
                }
        }

        /// <summary>
        /// True when the cell of column x and row y takes a value: x is a fillable column and y is
        /// an allowed operation other than x, a leaf risk factor of x, or a bow tie element.
        /// </summary>
        public bool IsAllowedFillableField(Entity x, Entity y, List<Operation> fillable, List<Operation> allowed)
        {
            Operation column = x as Operation;
            if (column == null || !fillable.Contains(column))
                return false;
            if (y is Operation)
                return y != x && allowed.Contains((Operation)y);
            if (y is OperationalRiskFactor)
                return Array.IndexOf(GetOperationalRiskFactorLeafsFromOperationHierachical(column), y) >= 0;
            return y != null;
        }

        /// <summary>
        /// The bow tie elements the column operations involve: threats and consequences linked to
        /// them on their own, the hazards linked to them (whose whole bow tie is involved), and
        /// every involved hazard (those and the hazards of the threats and consequences).
        /// </summary>
        public void GetMatrixInvolvedBowTieElements(EntityList<Threat> threats, EntityList<Consequence> consequences, EntityList<Hazard> hazards, EntityList<Hazard> involvedHazards)
        {
            EntityList<Hazard> looselyInvolved = new EntityList<Hazard>();
            Operation.GetLooselyLinkedThreatsAndConsequencesFromOperationsHierachical(operationsX, threats, consequences, looselyInvolved);
            hazards.Clear();
            involvedHazards.Clear();
            foreach (Hazard hazard in Operation.GetHazardsFromOperationsHierachical(operationsX))
            {
                hazards.Add(hazard);
                involvedHazards.Add(hazard);
            }
            foreach (Hazard hazard in looselyInvolved)
                if (!involvedHazards.Contains(hazard))
                    involvedHazards.Add(hazard);
        }

        /// <summary>
        /// In tree order, the operations that are in selected, below one that is, or above one.
        /// </summary>
        private static bool CollectOperations(EntityList<Operation> level, EntityList<Operation> selected, bool selectedAbove, List<Operation> result)
        {
            bool any = false;
            foreach (Operation operation in level)
            {
                bool isSelected = selectedAbove || selected.Contains(operation);
                int at = result.Count;
                bool below = CollectOperations(operation.Operations, selected, isSelected, result);
                if (isSelected || below)
                {
                    result.Insert(at, operation);
                    any = true;
                }
            }
            return any;
        }

        private static int GetOperationDepth(Operation operation)
        {
            int depth = 0;
            for (Entity e = operation.Parent; e is Operation; e = e.Parent)
                depth++;
            return depth;
        }

        #endregion
    }
}
