/*
 * Records a change in the order of user data keys for a single target type and replays it through
 * SetUserDataKeyOrderForType. Undo passes the old ordering and Redo the new one. Both are lists of
 * key names held by reference, so changing those lists after the command is built changes what
 * Undo and Redo apply.
 */
using System;
using System.Collections.Generic;
using Northwoods.Go;
using Tordaza.BowTieXP.Data;

namespace Tordaza.BowTieXP.Notifications
{
    #region ReorderUserDataKeysCommand : Command
    //<summary>Change the order of UserDataKeys for a single type of object</summary>
    class ReorderUserDataKeysCommand : Command
    {
        List<String>    myFromList  = null;
        List<String>    myToList    = null;
        BowTieCaseFile  myFile      = null;
        Type            myTargetType = null;
        public ReorderUserDataKeysCommand(BowTieCaseFile file, Type targetType, List<String> oldOrder, List<String>newOrder)
            : base()
        {
            this.myFile      = file;
            this.myFromList  = oldOrder;
            this.myToList    = newOrder;
            this.myTargetType= targetType;
        }
        public override bool Undo()
        {
            myFile.SetUserDataKeyOrderForType(myTargetType, this.myFromList);
            return true;
        }
        public override bool Redo()
        {
            myFile.SetUserDataKeyOrderForType(myTargetType, this.myToList);
            return true;
        }
        public override String Description
        {
            get
            {
                // The type's plural description is looked up each time Description is read. It
                // therefore reflects the description active at that moment, not the one active
                // when the command was built.
                return String.Format(LocalizedStrings.Command_ReorderUserDataKeysOn0, myFile.GetTypeDescriptionObject(myTargetType).ActivePluralDescription);
            }
        }
    }
    #endregion
}
