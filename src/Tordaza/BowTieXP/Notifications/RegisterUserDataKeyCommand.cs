/*
 * Records the registration of a user data key so that it can be reversed. Undo unregisters the
 * stored key definition, and Redo registers the same definition again under the stored type
 * ordinal.
 */
using System;
using Tordaza.BowTieXP.Data;

namespace Tordaza.BowTieXP.Notifications
{
    #region AddUserDataKeyCommands : Command
    //<summary> Adds a new UserDataKey onto the internal list</summary>
    class RegisterUserDataKeyCommand : Command
    {
        BowTieCaseFile      myFile = null;
        BowTieCaseFile.UserDataDefinition       myKey = null;
        /// <summary>
        /// Type ordinal passed back to RegisterUserDataKey on Redo. It is -1 only until the
        /// constructor assigns typeIndex.
        /// </summary>
        int                 myTypeOrdinal = -1;
        public RegisterUserDataKeyCommand(BowTieCaseFile file, BowTieCaseFile.UserDataDefinition key, int typeIndex)
            : base()
        {
            this.myFile = file;
            this.myKey  = key;
            this.myTypeOrdinal = typeIndex;
        }
        public override bool Undo()
        {          
            this.myFile.UnregisterUserDataKey(this.myKey);
            return true;
        }
        public override bool Redo()
        {
            this.myFile.RegisterUserDataKey(this.myKey, this.myTypeOrdinal);
            return true;
        }

        public override String Description
        {
            get
            {
                // Formats the key's KeyName into the localized text.
                return String.Format(LocalizedStrings.Commands_CaseFileRegisterUserDataKey0, this.myKey.KeyName);
            }
        }
    }
    #endregion
}
