namespace ActionEnumeration
{
    internal abstract partial class EntityEditorBase
    {
        /// <summary>
        /// Ends a drag of shapes. A presenter whose MoveEntities leaves shapes where the drag put
        /// them overrides this; the others have nothing to finish.
        /// </summary>
        public virtual void FinishMove()
        {
        }
    }
}
