namespace ActionEnumeration
{
    internal abstract partial class BowTieGraphBase
    {
        /// <summary>
        /// The bow tie is laid out from the model and MoveEntities moves nothing, so a drag has
        /// nothing to finish.
        /// </summary>
        public void FinishMove()
        {
        }
    }
}
