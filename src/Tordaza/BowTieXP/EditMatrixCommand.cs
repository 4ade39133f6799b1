using Tordaza.BowTieXP.Data;
using Tordaza.BowTieXP.Notifications;

namespace Tordaza.BowTieXP {
    /// <summary>
    /// Undo-redo command to insert, delete, or change risk matrix data.
    /// </summary>
    public class EditMatrixCommand : Command {
        /// <summary>
        /// Only references are held, so origData and newData must not be changed after construction
        /// or undo and redo restore the altered state.
        /// </summary>
        private RiskMatrixData targetMatrix = null;
        private RiskMatrixData originalData = null;
        private RiskMatrixData replacementData = null;
        
        /// <summary>
        /// Initializes a new instance of this command.
        /// </summary>
        /// <param name="target">The RiskMatrixData instance that will be changed.</param>
        /// <param name="origData">The save data representing the old state.</param>
        /// <param name="newData">The save data representing the new state.</param>
        public EditMatrixCommand(RiskMatrixData target, RiskMatrixData origData, RiskMatrixData newData) {
            targetMatrix = target;
            originalData = origData;
            replacementData = newData;
        }

        /// <summary>
        /// Undoes the command.
        /// </summary>
        /// <returns>Returns TRUE.</returns>
        public override bool Undo() {
            // Restore the original data to replace the current data
            targetMatrix.RestoreData(originalData);
            // Listeners are told only after RestoreData has replaced the contents, so they read
            // the restored matrix.
            targetMatrix.OnMatrixChanged();
            return true;
        }

        /// <summary>
        /// Redoes the command.
        /// </summary>
        /// <returns>Returns TRUE.</returns>
        public override bool Redo() {
            // Restore the new data to the original, replacing it
            targetMatrix.RestoreData(replacementData);
            // Same order as Undo: replace the data first, then raise the change event.
            targetMatrix.OnMatrixChanged();
            return true;
        }

        /// <summary>
        /// Returns a localized string describing the purpose of this command.
        /// </summary>
        public override string Description {
            get { return LocalizedStrings.Commands_EditRiskMatrix; }
        }
    }
}
