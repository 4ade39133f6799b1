namespace ActionEnumeration
{
    using System;
    using System.Collections;
    using System.Collections.Generic;
    using System.Windows.Forms;
    using global::Tordaza.BowTieXP.Data;
    using global::Tordaza.BowTieXP.Data.UI;
    using global::Tordaza.Windows.Forms;

    /// <summary>
    /// The soob matrix values editor.
    /// </summary>
    public sealed partial class BowTieTreeControl : UserControl, IBowTieDockableControl, IEntitySelector
    {
        /// <summary>
        /// A filter to be used to remove matrix columns depending on a selected operation.
        /// </summary>
        private sealed partial class CellState : IClvFilter
        {
            /// <summary>
            /// False if a null--value operation atrtefact/method is in this
            /// subItem path; otherwise true.
            /// </summary>
            /// <param name="item">The item.</param>
            /// <returns>A bool.</returns>
            public bool Belongs(ClvItem item)
            {
                // A null item is kept, and there are no cells to clear on it.
                if (item == null) return true;
                bool ret = true;

                // remove this item if it does not belong to this operation...
                // special case: remove this item if it is a null operation
                // artefact
                if (item.SubItems.Count == 0) return false;

                // With no operation chosen, every row that has sub items stays visible.
                if (Operation != null)
                {
                    // Only tags whose direct base type is GraphableEntity take this branch; deeper
                    // subclasses skip it and stay visible.
                    if (item.Tag != null && item.Tag.GetType().BaseType.Equals(typeof(GraphableEntity)))
                    {
                        // The row starts hidden, and each branch below must show that it belongs
                        // to the operation.
                        ret = false;
                        GraphableEntity ge = (GraphableEntity)item.Tag;
                        Hazard hazard = FindOwningHazard(ge);

                        // An entity with no hazard ancestor yields null, which matches only a null
                        // element of the array.
                        if (Array.IndexOf(hazardArray, hazard) >= 0)
                        {
                            ret = true;
                        }
                        else if (ge.GetType() == typeof(BowTieGroup))
                        {
                            // Under any operation, rows of exactly type BowTieGroup are kept.
                            ret = true;
                        }
                        else if (ge.GetType() == typeof(Hazard))
                        {
                            // A hazard outside the hazard array is still kept when a linked threat
                            // or consequence sits directly under it.
                            foreach (Threat th in threatList)
                            {
                                if (th.Parent == ge)
                                {
                                    ret = true;
                                    break;
                                }
                            }
                            if (!ret)
                                foreach (Consequence cq in consequenceList)
                                {
                                    if (cq.Parent == ge)
                                    {
                                        ret = true;
                                        break;
                                    }
                                }
                        }
                        else
                        {
                            // it's a threat/consequence...
                            Entity parEnt = FindThreatOrConsequence(ge);
                            // Rows with no threat or consequence ancestor stay hidden. Other rows
                            // show only when that ancestor is in the linked lists.
                            if (parEnt == null) ret = false;
                            else if ((parEnt.GetType() == typeof(Threat) && threatList.Contains((Threat)parEnt)) ||
                                parEnt.GetType() == typeof(Consequence) && consequenceList.Contains((Consequence)parEnt)) ret = true;
                        }
                    }
                    else if (item.Tag != null && item.Tag.GetType() == typeof(OperationalRiskFactor))
                    {
                        // This part will hide the ORs that are not in the path for the operation
                        OperationalRiskFactor orf = (OperationalRiskFactor)item.Tag;
                        // A risk factor shows only if it lies on a path collected for the
                        // operation.
                        if (Array.IndexOf(riskFactorArray, orf) < 0)
                        {
                            ret = false;
                        }
                    }
                }

                // Hidden rows lose every cell control, so no editor remains attached to a row that
                // is not shown.
                if (!ret)
                {
                    // not showing this item... remove any cell
                    foreach (ClvSubItem si in item.SubItems)
                        si.ItemControl = null;
                }


                return ret;
            }

            /// <summary>
            /// Gets/sets the operation this filter will work for.
            /// </summary>
            public Operation Operation
            {
                get { return operation; }
                // Every collection is reset before the new operation is stored, so a null
                // operation leaves them empty rather than holding a previous operation's entities.
                set
                {
                    // initialize related hazards...
                    hazardArray = new Hazard[0];
                    hazardList = new EntityList<Hazard>();
                    consequenceList = new EntityList<Consequence>();
                    threatList = new EntityList<Threat>();

                    riskFactorArray = new OperationalRiskFactor[0];

                    operation = value;
                    if (operation != null)
                    {
                        EntityList<Threat> ctxtThreats = new EntityList<Threat>();
                        EntityList<Consequence> ctxtConsequences = new EntityList<Consequence>();
                        EntityList<Hazard> ctxtHazards = new EntityList<Hazard>();
                        // The three lists are filled in place by this call.
                        Operation.GetLooselyLinkedThreatsAndConsequencesFromOperation(operation,
                            ctxtThreats, ctxtConsequences, ctxtHazards);

                        // also includes the null-value hazard of the non-folder item...
                        hazardArray = Operation.GetHazardsFromOperation(operation);
                        hazardList = ctxtHazards;

                        consequenceList = ctxtConsequences;
                        threatList = ctxtThreats;

                        // include only those ors that are part of the operation path...
                        riskFactorArray =
                            CollectRiskFactors(operation);
                    }
                }
            }

            /// <summary>
            /// Gets only the ors that are really important for this soob...
            /// </summary>
            /// <param name="operation">The operation.</param>
            /// <returns>The allowed ors.</returns>
            private OperationalRiskFactor[] CollectRiskFactors(Operation operation)
            {
                // ArrayList.Contains keeps each factor once, in first-seen order. For example,
                // paths {R, M, A} and {R, B} give {R, M, A, B}.
                ArrayList ret = new ArrayList();
                OperationalRiskFactor[] leaves = SoobMatrix.GetOperationalRiskFactorLeafsFromOperation(operation);
                foreach (OperationalRiskFactor orfLeaf in leaves)
                {
                    // Each leaf's whole path is added, so ancestors of a leaf are kept visible
                    // along with the leaf itself.
                    OperationalRiskFactor[] path = SoobMatrix.GetOperationalRiskFactorPathToORFContainer(orfLeaf);
                    foreach (OperationalRiskFactor orFromPath in path)
                        if (!ret.Contains(orFromPath))
                            ret.Add(orFromPath);
                }
                return (OperationalRiskFactor[])ret.ToArray(typeof(OperationalRiskFactor));
            }

            /// <summary>
            /// Gets/sets a string; if so, only values matching this string are
            /// included in the matrix.
            /// </summary>
            public string FilterText
            {
                get { return filterText; }
                set { filterText = value; }
            }

            /// <summary>
            /// Gets the hazard correspoding to this bow tie group...
            /// </summary>
            /// <param name="entity">The entity.</param>
            /// <returns>The hazard, or null.</returns>
            private Hazard FindOwningHazard(GraphableEntity entity)
            {
                if (entity == null) return null;
                // Exact type match; a subclass of Hazard is not returned here.
                if (entity.GetType().Equals(typeof(Hazard))) return (Hazard)entity;
                // a bow tie group matches this soob matrix property if it is part
                // of the selected operation...select its hazard...
                GraphableEntity par = (GraphableEntity)entity.Parent;
                // Every ancestor below the hazard must be a GraphableEntity, otherwise the cast
                // throws.
                while (par != null && par.GetType() != typeof(Hazard))
                    par = (GraphableEntity)par.Parent;
                if (par != null && par.GetType().Equals(typeof(Hazard))) return (Hazard)par;
                return null;
            }

            /// <summary>
            /// Gets the entity corresponding to t/c/non-folder item...
            /// </summary>
            /// <param name="entity">The entity.</param>
            /// <returns>The threat or consequence, or null.</returns>
            private Entity FindThreatOrConsequence(GraphableEntity entity)
            {
                if (entity == null) return null;
                // The entity itself counts when it is exactly a Threat or a Consequence.
                if (entity.GetType().Equals(typeof(Threat)) ||
                    entity.GetType().Equals(typeof(Consequence))) return entity;
                GraphableEntity par = (GraphableEntity)entity.Parent;
                while (par != null && (par.GetType() != typeof(Threat) && par.GetType() != typeof(Consequence)))
                    par = (GraphableEntity)par.Parent;
                if (par != null && (par.GetType() == typeof(Threat) || par.GetType() == typeof(Consequence))) return (Entity)par;
                return null;
            }

            /// <summary>
            /// Gets the soob.
            /// </summary>
            public SoobMatrix Matrix
            {
                get { return matrix; }
            }
        }

        /// <summary>
        /// The MatrixChangedEventArgs type...
        /// </summary>
        public sealed class MatrixChangedEventArgs : EventArgs
        {
            public SoobMatrix Matrix = null;
            public MatrixChangedEventArgs() { }
        }

        /// <summary>
        /// A MatrixChangedHandler delegate definition.
        /// </summary>
        public delegate void MatrixChangedHandler(object sender,
            BowTieTreeControl.MatrixChangedEventArgs e);

        /// <summary>
        /// A bow tie list item comparer.
        /// </summary>
        /// <seealso cref="IComparer{ClvItem}"/>
        private sealed class ItemComparer : IComparer<ClvItem>
        {
            private IBowTieList bowTieList = null;

            // refers to the list where the items belong to...
            // remember that the owner set can be all of them
            public ItemComparer(IBowTieList list)
            { bowTieList = list; }

            public int Compare(ClvItem iX, ClvItem iY)
            {
                // A null item compares equal to anything.
                if (iX == null || iY == null) return 0;
                Entity entX = (iX.Tag is Entity ? (Entity)iX.Tag : null);
                Entity entY = (iY.Tag is Entity ? (Entity)iY.Tag : null);
                // Rows without an entity tag sort by text among themselves and after all entity
                // rows.
                if (entX == null && entY == null)
                    return (iX.Text != null && iY.Text != null) ? iX.Text.CompareTo(iY.Text) : 0;
                if (entX == null && entY != null) return 1;
                if (entY == null) return -1;


                // Entity rows follow their position in the owning list.
                int ret = bowTieList.IndexOf(entX);
                return ret.CompareTo(bowTieList.IndexOf(entY));
            }

        }

        /// <summary>
        /// A comparer for entities...
        /// </summary>
        private sealed class ColumnItemComparer : IComparer<ClvItem>
        {
            public bool nullsFirst = false;
            // tags must be entities

            public ColumnItemComparer() { }

            public int Compare(ClvItem iX, ClvItem iY)
            {
                // A null item compares equal to anything.
                if (iX == null || iY == null) return 0;
                Entity entX = (iX.Tag is Entity ? (Entity)iX.Tag : null);
                Entity entY = (iY.Tag is Entity ? (Entity)iY.Tag : null);
                if (entX == null && entY == null)
                    return (iX.Text != null && iY.Text != null) ? iX.Text.CompareTo(iY.Text) : 0;
                // nullsFirst moves rows without an entity tag ahead of entity rows instead of
                // after them.
                if (entX == null && entY != null)
                    return nullsFirst ? -1 : 1;
                if (entY == null)
                    return nullsFirst ? 1 : -1;

                // do not try to compare entities of a different type so
                // shorted it here...
                if (entX.GetType() == entY.GetType())
                {
                    // Within one type, the null-value entity sorts before every other entity.
                    if (ReferenceEquals(entX, entY)) return 0;
                    // if it's the null value for this type shorten it also...
                    if (entX.IsNullValue) return -1;
                    if (entY.IsNullValue) return 1;
                }

                // Entities without a parent collection compare equal to everything.
                if (entX.ParentCollection == null || entY.ParentCollection == null)
                    return 0;

                // Entities from different collections cannot be ordered by index. Threats go
                // first, then entities are ordered by type description and then by text.
                if (!ReferenceEquals(entX.ParentCollection, entY.ParentCollection))
                {
                    // yes/maybe so...threats are defined to appear before consequences..
                    if (entX.GetType() == typeof(Threat) && entY.GetType() == typeof(Consequence)) return -1;
                    if (entX.GetType() == typeof(Consequence) && entY.GetType() == typeof(Threat)) return 1;

                    // sort by description like operation list is sorted...
                    int ret = entX.GetTypeDescription().CompareTo(entY.GetTypeDescription());
                    if (ret != 0) return ret;
                    return entX.Text.CompareTo(entY.Text);
                }

                // tags are the same type & same parent..

                int ret1 = entX.ParentCollection.IndexOf(entX);
                // Same collection: index order, so the rows match the model's order.
                return ret1.CompareTo(entX.ParentCollection.IndexOf(entY));
            }
        }

        /// <summary>
        /// The MatrixSelectionEventArgs type...
        /// type is represented to distinguish between t/c...
        /// </summary>
        public sealed class MatrixSelectionEventArgs : EventArgs
        {
            public Type ItemType = null;
            public SoobMatrix Matrix = null;
            public MatrixSelectionEventArgs() { }
        }

        /// <summary>
        /// An EntityPickerRelay delegate definition.
        /// </summary>
        public delegate void EntityPickerRelay(object sender, BowTieTreeControl.MatrixSelectionEventArgs e);
    }
}
