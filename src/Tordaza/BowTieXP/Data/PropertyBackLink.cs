namespace Tordaza.BowTieXP.Data
{
    /// <summary>
    /// Records that an entity is the value of property PropertyName of PropertyOwner.
    /// </summary>
    public class PropertyBackLink
    {
        private readonly Entity propertyOwner;
        private readonly string propertyName;

        public PropertyBackLink(Entity propertyOwner, string propertyName)
        {
            this.propertyOwner = propertyOwner;
            this.propertyName = propertyName;
        }

        public Entity PropertyOwner
        {
            get { return propertyOwner; }
        }

        public string PropertyName
        {
            get { return propertyName; }
        }

        /// <summary>
        /// True when the owner of the property is not part of a case file tree.
        /// </summary>
        public bool IsOnClipboard
        {
            get { return propertyOwner == null || !propertyOwner.IsPartOfCaseFileTree; }
        }
    }
}
