using System;
using System.Collections.Generic;
using Tordaza.BowTieXP.Data;
using Tordaza.BowTieXP.Notifications;

namespace Tordaza.BowTieXP {
    /// <summary>
    /// Undo-redo command for changes to Tree View tool tip items.
    /// </summary>
    public class EditTreeViewToolTipItemsCommand : Command {
        private BowTieCaseFile caseFile = null;
        /// <summary>
        /// Full snapshots of the tooltip item list; undo and redo replace the whole list.
        /// </summary>
        private TreeViewToolTipItem[] originalItems = null;
        private TreeViewToolTipItem[] replacementItems = null;

        /// <summary>
        /// Initializes a new instance of this command.
        /// </summary>
        /// <param name="targetFile">The active case file.</param>
        /// <param name="oldItems">Array of old/original TreeViewToolTipItems.</param>
        /// <param name="newItems">Array of new/replacement TreeViewToolTipItems.</param>
        public EditTreeViewToolTipItemsCommand(BowTieCaseFile targetFile, TreeViewToolTipItem[] oldItems, TreeViewToolTipItem[] newItems) {
            caseFile = targetFile;
            originalItems = oldItems;
            replacementItems = newItems;
        }

        /// <summary>
        /// Undoes the command by restoring the original items.
        /// </summary>
        /// <returns>TRUE</returns>
        public override bool Undo() {
            // Clearing first keeps the list equal to the snapshot without duplicates.
            caseFile.TreeViewToolTipItems.Clear();
            caseFile.TreeViewToolTipItems.AddRange(originalItems);
            // Unlike the filter-profile command, no change event is raised, so displays showing
            // these items are not told of the swap.
            return true;
        }
        /// <summary>
        /// Redoes the command by restoring the replacement items.
        /// </summary>
        /// <returns>TRUE</returns>
        public override bool Redo() {
            caseFile.TreeViewToolTipItems.Clear();
            caseFile.TreeViewToolTipItems.AddRange(replacementItems);
            return true;
        }

        /// <summary>
        /// Returns a localized string describing the purpose of this command.
        /// </summary>
        public override string Description {
            get { return LocalizedStrings.Commands_EditTreeViewToolTipItems; }
        }
    }
}
