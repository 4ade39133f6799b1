namespace Tordaza.BowTieXP.Data
{
    public abstract partial class ContainerEntity
    {
        /// <summary>
        /// The case file's null value of the type the container holds, or null when that type
        /// has none.
        /// </summary>
        public Entity ContainedItemTypeLookupNullValue
        {
            get
            {
                IBowTieList list = ContainedCollection;
                return list == null || OwningBowTieCaseFile == null ? null : OwningBowTieCaseFile.GetNullValueForType(list.ItemType);
            }
        }
    }
}
