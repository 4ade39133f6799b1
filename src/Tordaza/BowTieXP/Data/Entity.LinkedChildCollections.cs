namespace Tordaza.BowTieXP.Data
{
    public abstract partial class Entity
    {
        /// <summary>
        /// The linked child collections of entities of one type, side by side: [collection, entity], the
        /// collections in the order GetLinkedChildCollections gives them for each entity.
        /// </summary>
        public static IBowTieList[,] GetLinkedChildCollections(Entity[] entities)
        {
            int collectionCount = entities.Length == 0 ? 0 : entities[0].GetLinkedChildCollections().Length;
            IBowTieList[,] result = new IBowTieList[collectionCount, entities.Length];
            for (int column = 0; column < entities.Length; column++)
            {
                IBowTieList[] collections = entities[column].GetLinkedChildCollections();
                for (int row = 0; row < collectionCount; row++)
                    result[row, column] = collections[row];
            }
            return result;
        }
    }
}
