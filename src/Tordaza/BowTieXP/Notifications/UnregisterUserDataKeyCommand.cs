/*
 * Mirror of RegisterUserDataKeyCommand. Redo removes the stored key definition from the case file,
 * and Undo registers that same definition again under the remembered type ordinal.
 */
using System;
using Northwoods.Go;
using Tordaza.BowTieXP.Data;

namespace Tordaza.BowTieXP.Notifications
{
    #region UnregisterUserDataKeyCommand : Command
    //<summary> Removes a UserDataKey from the internal list</summary>
    class UnregisterUserDataKeyCommand : Command
    {
        BowTieCaseFile      myFile = null;
        BowTieCaseFile.UserDataDefinition       myKey = null;
        /// <summary>
        /// The ordinal is only used on Undo, because unregistering takes the key alone. It has to
        /// be the type index the key was registered under.
        /// </summary>
        int                 myTypeOrdinal = -1;
        public UnregisterUserDataKeyCommand(BowTieCaseFile file, BowTieCaseFile.UserDataDefinition key, int typeIndex)
            : base()
        {
            this.myFile = file;
            this.myKey  = key;
            this.myTypeOrdinal = typeIndex;
        }
        public override bool Undo()
        {
            this.myFile.RegisterUserDataKey(this.myKey, this.myTypeOrdinal);
            return true;
        }
        public override bool Redo()
        {
            this.myFile.UnregisterUserDataKey(this.myKey);
            return true;
        }

        public override String Description
        {
            get
            {
                return String.Format(LocalizedStrings.Commands_CaseFileUnregisterUserDataKey0, this.myKey.KeyName);
            }
        }
    }
    #endregion
}
