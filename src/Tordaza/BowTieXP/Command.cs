namespace Tordaza.BowTieXP
{
    #region Abstract Classes
    /// <summary>
    /// The base class of the command-manager structure
    /// </summary>
    public abstract class Command
    {
        /// <summary>
        /// Undoes the work performed by the command.
        /// </summary>
        /// <returns>true if the command was undone</returns>
        public abstract bool Undo();

        /// <summary>
        /// Redoes the work of the command.
        /// </summary>
        /// <returns>true if the command was redone</returns>
        public abstract bool Redo();

        /// <summary>
        /// Gets the Description of the command.
        /// </summary>
        public abstract string Description
        {
            // The manager shows this text in brackets through UndoDescription and RedoDescription.
            get;
        }

        /// <summary>
        /// If Undo or Redo returns false, the manager drops the command from both stacks.
        /// </summary>
        protected Command()
        {
        }
    }
    #endregion
}
