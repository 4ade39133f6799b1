/*
 * Records an edit to the description and units of one user data key, identified by its target type
 * and key name. Undo and Redo each call SetUserDataKeySettings with the complete pair, old or new.
 * Description and units therefore always move together, even if only one of them was edited.
 */
using System;
using Northwoods.Go;
using Tordaza.BowTieXP.Data;

namespace Tordaza.BowTieXP.Notifications
{
    #region SetUserDataKeySettingsCommand : Command
    /// <summary>Modify the Data Key Settings</summary>
    class SetUserDataKeySettingsCommand : Command
    {
        BowTieCaseFile      myFile;
        Type                myTargetType;
        /// <summary>
        /// The key name stays fixed across Undo and Redo; renaming is recorded separately by
        /// RenameUserDataKeyCommand.
        /// </summary>
        string              myUDKName;
        string              myNewDescription;
        string              myNewUnits;
        string              myOldDescription;
        string              myOldUnits;

        public SetUserDataKeySettingsCommand(BowTieCaseFile file, Type targetType, string udkname,
            string oldDescrip, string newDescrip,
            string oldUnits, string newUnits)
            : base()
        {
            this.myFile         = file;
            this.myTargetType   = targetType;
            this.myUDKName      = udkname;
            this.myOldDescription = oldDescrip;
            this.myOldUnits     = oldUnits;
            this.myNewDescription   = newDescrip;
            this.myNewUnits         = newUnits;
        }
        public override bool Undo()
        {
            // Example: if the units changed from kg to t and the description was left alone, Undo
            // writes back the unchanged description together with kg.
            this.myFile.SetUserDataKeySettings(myTargetType, myUDKName, myOldDescription, myOldUnits);
            return true;
        }
        public override bool Redo()
        {
            this.myFile.SetUserDataKeySettings(myTargetType, myUDKName, myNewDescription, myNewUnits);
            return true;
        }

        public override String Description
        {
            get
            {
                return String.Format(LocalizedStrings.Commands_SetUserDataKeySettings);
            }
        }
    }
    #endregion
}
