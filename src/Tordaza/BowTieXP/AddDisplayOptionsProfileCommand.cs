/*
 * An undoable command that adds a display options profile either to a case file or to a bow-tie
 * group. Redo puts the profile at the stored position or appends it, and Undo removes it again. In
 * both cases the case file is told that its profiles changed; for a group, this goes through the
 * group's owning case file. Each constructor sets only one of the two owners.
 */
using System.Collections.Generic;
using Tordaza.BowTieXP.Data;
using Tordaza.BowTieXP.Notifications;

namespace Tordaza.BowTieXP {
    /// <summary>
    /// For adding a new DiagramDisplayOptionsProfile
    /// </summary>
    public class AddDisplayOptionsProfileCommand : Command {

        BowTieCaseFile file = null;
        BowTieGroup bg = null;
        DiagramDisplayOptionsProfile prof = null;
        /// <summary>
        /// A value of -1 means append to the end. Any other value goes to Insert, so it must lie
        /// between 0 and the list's count when Redo runs.
        /// </summary>
        int index;

        public AddDisplayOptionsProfileCommand(BowTieCaseFile file, DiagramDisplayOptionsProfile profile, int index) {
            this.file = file;
            this.prof = profile;
            this.index = index;
        }
        public AddDisplayOptionsProfileCommand(BowTieGroup group, DiagramDisplayOptionsProfile profile, int index) {
            this.bg = group;
            this.prof = profile;
            this.index = index;
        }

        #region Public Methods

        /// <summary>
        /// Removal is by reference, so the stored index is not needed here. If neither owner is
        /// set, nothing changes and true is still returned.
        /// </summary>
        public override bool Undo() {
            if(file != null) {
                file.DisplayOptionsProfiles.Remove(prof);
                file.OnDisplayOptionsProfilesChanged();
            } else if(bg != null) {
                bg.DisplayOptionsProfiles.Remove(prof);
                bg.OwningBowTieCaseFile.OnDisplayOptionsProfilesChanged();
            }
            return true;
        }

        public override bool Redo() {
            if(file != null) {
                if(index == -1) {
                    file.DisplayOptionsProfiles.Add(prof);
                } else {
                    file.DisplayOptionsProfiles.Insert(index, prof);
                }
                file.OnDisplayOptionsProfilesChanged();
            } else if(bg != null) {
                if(index == -1) {
                    bg.DisplayOptionsProfiles.Add(prof);
                } else {
                    bg.DisplayOptionsProfiles.Insert(index, prof);
                }
                bg.OwningBowTieCaseFile.OnDisplayOptionsProfilesChanged();
            }

            return true;
        }
        #endregion
        #region Public Properties

        public override string Description {
            get { return LocalizedStrings.Command_EditDisplayOptionsProfiles; }
        }

        #endregion
    }
}
