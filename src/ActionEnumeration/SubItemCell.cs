namespace ActionEnumeration
{
    using global::Tordaza.BowTieXP.Data;
    using global::Tordaza.Windows.Forms;

    /// <summary>
    /// The soob matrix editor clv i sub item.
    /// </summary>
    internal sealed class SubItemCell
    {
        /// <summary>
        /// The subItem...
        /// </summary>
        private ClvSubItem subItem;

        /// <summary>
        /// the soob...
        /// </summary>
        private SoobValue selectedValue = null;

        /// <summary>
        /// should the item be included in the matrix, set during call filter, assuming that the layout
        /// does not change between filterings...
        /// </summary>
        private bool allowed = true;

        /// <summary>
        /// Initializes a new instance of the <see cref="SubItemCell"/>
        /// class
        /// </summary>
        /// <param name="item">The sub item.</param>
        public SubItemCell(ClvSubItem item)
        { subItem = item; }

        /// <summary>
        /// Gets or sets the soob.
        /// </summary>
        public SoobValue SelectedValue
        {
            get { return selectedValue; }
            set { selectedValue = value; }
        }

        /// <summary>
        /// Gets the sub item.
        /// </summary>
        /// <value>The sub item.</value>
        public ClvSubItem SubItem
        {
            get { return subItem; }
        }

        /// <summary>
        /// Gets the operation this item relates to...
        /// </summary>
        /// <value>The operation.</value>
        public Operation ColumnOperation
        {
            get
            {
                // The column is found by this sub item's index in its row. The cast throws if that
                // column's Tag is not an Operation.
                return (Operation)SubItem.Item.ListView.Columns[SubItem.Item.SubItems.IndexOf(SubItem)].Tag;
            }
        }

        /// <summary>
        /// Gets the entity this item relates to...
        /// </summary>
        /// <value>The entity.</value>
        public Entity RowEntity
        {
            get { return (Entity)SubItem.Item.Tag; }
        }

        /// <summary>
        /// Gets/sets a bool indicating whether this item belongs to the matrix...
        /// </summary>
        public bool ValueAllowed
        {
            get
            {
                Operation op = ColumnOperation;
                Entity ent = RowEntity;
                // A cell without both a column operation and a row entity never takes a value.
                if (op == null || ent == null) return false;
                if (ReferenceEquals(op, ent)) return false; // skip the operation because of performance...
                // The stored flag only matters once both checks above pass.
                return allowed;
            }
            set
            {
                allowed = value;
                // Disallowing a cell drops its value. Allowing it again does not bring the value
                // back.
                if (!allowed) SelectedValue = null;
            }
        }
    }
}
