using System;
using Tordaza.BowTieXP.Data;
using System.Collections.Generic;
using Tordaza.BowTieXP.Notifications;

namespace Tordaza.BowTieXP {
    /// <summary>
    /// Undo-redo command to insert an Entity to an IBowTieList
    /// </summary>
    public class InsertEntityCommand : Command {
        internal IBowTieList Collection;
        internal int Index;
        internal Entity InsertedEntity;
        /// <summary>
        /// Snapshot taken at construction, so a redo after undo restores these values even if the
        /// entity was changed while out of the list.
        /// </summary>
        private EntityPropertyInfo[] savedPropertyInfos = null;
        private Dictionary<string, string> savedUserData = null;

        /// <summary>
        /// Initializes a new instance of this command.
        /// </summary>
        /// <param name="collection">The IBowTieList to receive the item.</param>
        /// <param name="index">The position in the IBowTieList to insert the item.</param>
        /// <param name="e">The Entity to be inserted.</param>
        public InsertEntityCommand(IBowTieList collection, int index, Entity e) {
            // The constructor does not insert; Collection and Index are used only by Redo.
            Collection = collection;
            Index = index;
            InsertedEntity = e;
            savedPropertyInfos = InsertedEntity.GetEditableEntityPropertyInfos();
            savedUserData = InsertedEntity.UserData.CopyValues();
        }
        /// <summary>
        /// Undoes the command by removing the item.
        /// </summary>
        /// <returns>Returns TRUE.</returns>
        public override bool Undo() {
            // Removes by reference, so it is unaffected by index shifts since the insert.
            Collection.Remove(InsertedEntity);
            return true;
        }
        /// <summary>
        /// Redoes the command by inserting the item.
        /// </summary>
        /// <returns>Returns TRUE.</returns>
        public override bool Redo() {
            // Restore property values and user data before inserting, so the list receives the
            // entity already in its saved state.
            InsertedEntity.ApplyPropertyInfos(savedPropertyInfos);
            InsertedEntity.ApplyEditState(savedPropertyInfos, savedUserData);
            Collection.Insert(Index, InsertedEntity);
            return true;
        }
        /// <summary>
        /// Gets a string describing the command.
        /// </summary>
        public override string Description {
            get {
                return LocalizedStrings.Commands_Add + " " + InsertedEntity.GetTypeDescription();
            }
        }
    }
}
