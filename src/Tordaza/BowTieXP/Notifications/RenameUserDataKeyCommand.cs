/*
 * Records a rename of a user data key for one data object type. Redo renames from the old name to
 * the new one, and Undo calls the same case file method with the two names swapped.
 */
using System;
using Northwoods.Go;
using Tordaza.BowTieXP.Data;

namespace Tordaza.BowTieXP.Notifications
{
    #region RenameUserDataKeyCommand : Command
    //<summary>Renames a UserDataKey</summary>
    class RenameUserDataKeyCommand : Command
    {
        BowTieCaseFile       myFile = null;
        string              myNewName = null;
        string              myOldName = null;
        /// <summary>
        /// Passed to every RenameUserDataKey call, so the rename applies to the key under this
        /// type.
        /// </summary>
        Type                myDataObjectType = null;

        public RenameUserDataKeyCommand(BowTieCaseFile file, Type dataType, string oldName, string newName)
            : base()
        {
            this.myFile             = file;
            this.myDataObjectType   = dataType;
            this.myOldName          = oldName;
            this.myNewName          = newName;
        }
        public override bool Undo()
        {
            // Example: after renaming Cost to Price, Undo calls RenameUserDataKey with Price as
            // the current name and Cost as the target name for the same type.
            this.myFile.RenameUserDataKey(this.myNewName, this.myOldName, this.myDataObjectType);
            return true;
        }
        public override bool Redo()
        {
            this.myFile.RenameUserDataKey(this.myOldName, this.myNewName, this.myDataObjectType);
            return true;
        }
        public override String Description
        {
            get
            {
                return LocalizedStrings.Commands_RenameUserDataKey;
            }
        }
    }
    #endregion
}
