/*
 * Undoable commands for diagram display options and their named profiles. The first two keep
 * clones of the old and new settings and copy one of them into the live target object; the profile
 * version also tells the owning case file that the profiles changed. The other two edit the
 * profile list of either a case file or a group. One replaces the whole list, and the other
 * removes a single profile and can reinsert it at its former index. The owner set in the
 * constructor decides which branch Undo and Redo take, and the case file is notified after each
 * list change.
 */
using System.Collections.Generic;
using Northwoods.Go;
using Tordaza.BowTieXP.Data;
using Tordaza.BowTieXP.Notifications;

namespace Tordaza.BowTieXP
{
    public class DisplayOptionsChangedCommand : Command
    {
        /// <summary>
        /// The live options object that Undo and Redo overwrite. It is the newSettings instance
        /// passed in, not a clone of it.
        /// </summary>
        DiagramDisplayOptions   target = null;
        DiagramDisplayOptions   OldSettings = null;
        DiagramDisplayOptions   NewSettings = null;

        /// <summary>
        /// newSettings must be the live object that already holds the new values, because it
        /// becomes the target while its clone serves as the Redo snapshot. oldSettings supplies the
        /// state to return to.
        /// </summary>
        public DisplayOptionsChangedCommand(DiagramDisplayOptions oldSettings, DiagramDisplayOptions newSettings)
            : base()
        {
            this.OldSettings = (DiagramDisplayOptions)oldSettings.Clone();
            this.target      = newSettings;
            this.NewSettings = (DiagramDisplayOptions)newSettings.Clone();
        }
        public override bool Undo()
        {
            // CopyValuesFrom writes into the existing target object, so anything holding a
            // reference to target sees the restored settings.
            this.target.CopyValuesFrom(this.OldSettings);
            return true;
        }
        public override bool Redo()
        {
            this.target.CopyValuesFrom(this.NewSettings);
            return true;
        }
        public override string Description
        {
            get
            {
                return LocalizedStrings.Command_ChangeDisplayOptions;
            }
        }

    }

    public class DisplayOptionsProfileChangedCommand : Command
    {
        DiagramDisplayOptionsProfile target = null;
        DiagramDisplayOptionsProfile OldSettings = null;
        DiagramDisplayOptionsProfile NewSettings = null;

        public DisplayOptionsProfileChangedCommand(DiagramDisplayOptionsProfile oldSettings, DiagramDisplayOptionsProfile newSettings)
            : base()
        {
            this.OldSettings = (DiagramDisplayOptionsProfile)oldSettings.Clone();
            this.target      = newSettings;
            this.NewSettings = (DiagramDisplayOptionsProfile)newSettings.Clone();
        }
        /// <summary>
        /// Same pattern as DisplayOptionsChangedCommand, followed by a notification to the case
        /// file that owns the profile's display options.
        /// </summary>
        public override bool Undo()
        {
            this.target.CopyValuesFrom(this.OldSettings);
            this.target.DisplayOptions.OwningCaseFile.OnDisplayOptionsProfilesChanged();
            return true;
        }
        public override bool Redo()
        {
            this.target.CopyValuesFrom(this.NewSettings);
            this.target.DisplayOptions.OwningCaseFile.OnDisplayOptionsProfilesChanged();
            return true;
        }
        public override string Description
        {
            get
            {
                return LocalizedStrings.Command_ChangeDisplayOptions;
            }
        }

    }

    /// <summary>
    /// Can be built for either a case file or a group, and each constructor sets only one owner
    /// field. Undo and Redo check the file owner first; if neither owner is set, they change
    /// nothing and still return true.
    /// </summary>
    public class EditDisplayOptionsProfilesCommand : Command
    {
        BowTieCaseFile          myTargetFile = null;
        BowTieGroup             myTargetGroup = null;
        DiagramDisplayOptionsProfile[] myOldProfiles = null;
        DiagramDisplayOptionsProfile[] myNewProfiles = null;
        public EditDisplayOptionsProfilesCommand(BowTieCaseFile targetFile, DiagramDisplayOptionsProfile[] oldProfiles, DiagramDisplayOptionsProfile[] newProfiles)
            : base()
        {
            myTargetFile = targetFile;
            myOldProfiles = oldProfiles;
            myNewProfiles = newProfiles;
        }
        public EditDisplayOptionsProfilesCommand(BowTieGroup targetGroup, DiagramDisplayOptionsProfile[] oldProfiles, DiagramDisplayOptionsProfile[] newProfiles)
            : base()
        {
            myTargetGroup = targetGroup;
            myOldProfiles = oldProfiles;
            myNewProfiles = newProfiles;
        }
        /// <summary>
        /// The profile list is cleared and refilled from the stored array, so the result is exactly
        /// the captured profiles in their captured order. Edits on a group notify the group's
        /// owning case file.
        /// </summary>
        public override bool Undo()
        {
            if (myTargetFile != null)
            {
                myTargetFile.DisplayOptionsProfiles.Clear();
                myTargetFile.DisplayOptionsProfiles.AddRange(myOldProfiles);
                myTargetFile.OnDisplayOptionsProfilesChanged();
            }
            else if (myTargetGroup != null)
            {
                myTargetGroup.DisplayOptionsProfiles.Clear();
                myTargetGroup.DisplayOptionsProfiles.AddRange(myOldProfiles);
                myTargetGroup.OwningBowTieCaseFile.OnDisplayOptionsProfilesChanged();
            }
                return true;
        }
        public override bool Redo()
        {
            if (myTargetFile != null)
            {
                myTargetFile.DisplayOptionsProfiles.Clear();
                myTargetFile.DisplayOptionsProfiles.AddRange(myNewProfiles);
                myTargetFile.OnDisplayOptionsProfilesChanged();
            }
            else if (myTargetGroup != null)
            {
                myTargetGroup.DisplayOptionsProfiles.Clear();
                myTargetGroup.DisplayOptionsProfiles.AddRange(myNewProfiles);
                myTargetGroup.OwningBowTieCaseFile.OnDisplayOptionsProfilesChanged();
            }
            return true;
        }
        public override string Description
        {
            get
            {
                return LocalizedStrings.Command_EditDisplayOptionsProfiles;
            }
        }

    }


    /// <summary>
    /// Removes one profile from a case file or a group and remembers its index so that Undo can put
    /// it back.
    /// </summary>
    public class DeleteDisplayOptionsProfileCommand : Command
    {
        BowTieCaseFile myFile = null;
        BowTieGroup myGroup = null;
        DiagramDisplayOptionsProfile myProfile = null;
        int myIndex;
        public DeleteDisplayOptionsProfileCommand(BowTieCaseFile file, DiagramDisplayOptionsProfile profile, int index)
            : base()
        {
            myFile = file;
            myProfile = profile;
            myIndex = index;
        }
        public DeleteDisplayOptionsProfileCommand(BowTieGroup group, DiagramDisplayOptionsProfile profile, int index)
            : base()
        {
            myGroup = group;
            myProfile = profile;
            myIndex = index;
        }
        /// <summary>
        /// Reinserts the profile at its stored index so it returns to its old position. For
        /// example, deleting B at index 1 from [A, B, C] leaves [A, C], and Undo gives [A, B, C]
        /// again. This depends on the list being in the same state it was in right after the
        /// removal.
        /// </summary>
        public override bool Undo()
        {
            if (myFile != null)
            {
                myFile.DisplayOptionsProfiles.Insert(myIndex, myProfile);
                myFile.OnDisplayOptionsProfilesChanged();
            }
            else if (myGroup != null)
            {
                myGroup.DisplayOptionsProfiles.Insert(myIndex, myProfile);
                myGroup.OwningBowTieCaseFile.OnDisplayOptionsProfilesChanged();
            }
            return true;
        }
        /// <summary>
        /// Removal finds the stored profile instance rather than using the index. The case file is
        /// notified whether or not anything was removed.
        /// </summary>
        public override bool Redo()
        {
            if (myFile != null)
            {
                bool returnValue = myFile.DisplayOptionsProfiles.Remove(myProfile);
                myFile.OnDisplayOptionsProfilesChanged();
            }
            else if (myGroup != null)
            {
                bool returnValue = myGroup.DisplayOptionsProfiles.Remove(myProfile);
                myGroup.OwningBowTieCaseFile.OnDisplayOptionsProfilesChanged();
            }
            return true;
        }
        public override string Description
        {
            get
            {
                return LocalizedStrings.Command_EditDisplayOptionsProfiles;
            }
        }
    }
}
