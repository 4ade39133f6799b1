using Tordaza.BowTieXP.Data;
using System.Collections.Generic;
using Tordaza.BowTieXP.Notifications;

namespace Tordaza.BowTieXP {
    /// <summary>
    /// Undo-redo command to change editable metaproperties of an Entity
    /// </summary>
    public class EditEntityCommand : Command {
        private EntityPropertyInfo[] originalPropertyInfos = null;
        private EntityPropertyInfo[] editedPropertyInfos = null;
        private Dictionary<string, string> originalUserData = null;
        private Dictionary<string, string> editedUserData = null;
        internal Entity TargetEntity = null;
        
        /// <summary>
        /// Initializes a new instance of this command.
        /// </summary>
        /// <param name="e">The entity to be edited.</param>
        public EditEntityCommand(Entity e) {
            TargetEntity = e;
            // The original state comes from GetEditState, while the edited state is read from the
            // entity as it is now. Construct this only after the edit has been applied to e.
            e.GetEditState(out originalPropertyInfos, out originalUserData);
            editedPropertyInfos = e.GetEditableEntityPropertyInfos();
            editedUserData = e.UserData.GetValues();
        }
        /// <summary>
        /// Undoes the command by restoring the original settings.
        /// </summary>
        /// <returns>Returns TRUE.</returns>
        public override bool Undo() {
            TargetEntity.ApplyEditState(originalPropertyInfos, originalUserData);
            TargetEntity.ApplyPropertyInfos(editedPropertyInfos);
            TargetEntity.OnEntityEdited();
            return true;
        }
        /// <summary>
        /// Redoes the command by restoring the changed settings.
        /// </summary>
        /// <returns>Returns TRUE.</returns>
        public override bool Redo() {
            TargetEntity.ApplyEditState(editedPropertyInfos, editedUserData);
            TargetEntity.ApplyPropertyInfos(originalPropertyInfos);
            TargetEntity.OnEntityEdited();
            return true;
        }
        /// <summary>
        /// Gets a string describing the command.
        /// </summary>
        public override string Description {
            // Localized verb and type description, joined by a single space.
            get { return LocalizedStrings.Commands_Edit + " " + TargetEntity.GetTypeDescription(); }
        }
    }
}
