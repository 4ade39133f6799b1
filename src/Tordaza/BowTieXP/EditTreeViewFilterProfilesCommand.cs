using System;
using System.Collections.Generic;
using Tordaza.BowTieXP.Data;
using Tordaza.BowTieXP.Notifications;

namespace Tordaza.BowTieXP {
    /// <summary>
    /// Undo-redo command for changes to Tree View Filter Profiles.
    /// </summary>
    public class EditTreeViewFilterProfilesCommand : Command {
        private BowTieCaseFile caseFile = null;
        /// <summary>
        /// The arrays are full snapshots of the profile list, not differences, so undo and redo
        /// replace the whole list.
        /// </summary>
        private TreeViewFilterProfile[] originalProfiles = null;
        private TreeViewFilterProfile[] replacementProfiles = null;

        /// <summary>
        /// Initializes a new instance of this command.
        /// </summary>
        /// <param name="targetFile">The active case file.</param>
        /// <param name="oldProfiles">Array of old/original Tree View Filter Profiles.</param>
        /// <param name="newProfiles">Array of new/replacement Tree View Filter Profiles.</param>
        public EditTreeViewFilterProfilesCommand(BowTieCaseFile targetFile, TreeViewFilterProfile[] oldProfiles, TreeViewFilterProfile[] newProfiles) {
            caseFile = targetFile;
            originalProfiles = oldProfiles;
            replacementProfiles = newProfiles;
        }

        /// <summary>
        /// Undoes the command by restoring the original filter profiles.
        /// </summary>
        /// <returns>TRUE</returns>
        public override bool Undo() {
            // Clearing before AddRange makes the list exactly match the snapshot, with no leftover
            // or duplicate profiles.
            caseFile.TreeViewFilterProfiles.Clear();
            caseFile.TreeViewFilterProfiles.AddRange(originalProfiles);
            // Notify only after the list has been rebuilt, so listeners never see it empty halfway
            // through.
            caseFile.OnFilterProfilesChanged();
            return true;
        }
        /// <summary>
        /// Redoes the command by restoring the replacement filter profiles.
        /// </summary>
        /// <returns>TRUE</returns>
        public override bool Redo() {
            caseFile.TreeViewFilterProfiles.Clear();
            // Same clear-then-fill order as Undo, using the replacement snapshot.
            caseFile.TreeViewFilterProfiles.AddRange(replacementProfiles);
            caseFile.OnFilterProfilesChanged();
            return true;
        }

        /// <summary>
        /// Returns a localized string describing the purpose of this command.
        /// </summary>
        public override string Description {
            get { return LocalizedStrings.Commands_EditTreeViewFilterProfiles; }
        }
    }
}
