namespace ActionEnumeration
{
    /// <summary>
    /// Describes an entity placed on a diagram together with its drawing state.
    /// </summary>
    internal sealed class DiagramItem2
    {
        /// <summary>
        /// Gets or sets the scale factor applied to the item.
        /// </summary>
        public float Scale = 1.0f;

        /// <summary>
        /// Gets or sets the entity represented by the item.
        /// </summary>
        public Tordaza.BowTieXP.Data.Entity Entity = null;

        /// <summary>
        /// Gets or sets the item whose appearance is used for this item.
        /// </summary>
        public DiagramItem Style = null;

        /// <summary>
        /// Gets or sets a value indicating whether the item is selected.
        /// </summary>
        public bool IsSelected = false;

        /// <summary>
        /// Gets or sets the location of the item.
        /// </summary>
        public System.Drawing.PointF Location = new System.Drawing.PointF(0.0f, 0.0f);

        /// <summary>
        /// Initializes a new instance of the class.
        /// </summary>
        /// <param name="entity">The entity represented by the item.</param>
        public DiagramItem2(Tordaza.BowTieXP.Data.Entity entity)
        {
            Entity = entity;
        }

        /// <summary>
        /// Initializes a new instance of the class.
        /// </summary>
        /// <param name="entity">The entity represented by the item.</param>
        /// <param name="scale">The scale factor applied to the item.</param>
        public DiagramItem2(Tordaza.BowTieXP.Data.Entity entity, float scale)
        {
            Entity = entity;
            Scale = scale;
        }
    }
}
