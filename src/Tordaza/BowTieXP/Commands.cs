/*
 * Two undoable commands that change case file settings. One swaps the server permissions string
 * between its old and new value. The other overwrites the case file's LOPA configuration from an
 * old or new snapshot. In each, Undo applies the old value and Redo the new one.
 */
using Tordaza.BowTieXP.Data;
using Northwoods.Go;
using Tordaza.BowTieXP.Notifications;
using Tordaza.BowTieXP.Data.Incidents;
using Tordaza.BowTieXP.Data.Lopa;

namespace Tordaza.BowTieXP {
    public class EditBowtieServerPermissionsCommand : Command {
        private BowTieCaseFile bowtie;
        private string oldPerms = "";
        private string newPerms = "";

        public EditBowtieServerPermissionsCommand(BowTieCaseFile btf, string oldPerms, string newPerms) {
            this.bowtie = btf;
            this.oldPerms = oldPerms;
            this.newPerms = newPerms;
        }

        public override bool Undo() {
            bowtie.CustomizedServerPermissions = this.oldPerms;
            return true;
        }

        public override bool Redo() {
            bowtie.CustomizedServerPermissions = this.newPerms;
            return true;
        }

        public override string Description {
            get { return LocalizedStrings.Commands_ChangeServerItemPermissions; }
        }
    }

    public class EditLopaConfigCommand : Command {
        private BowTieCaseFile bowtie;
        private LopaConfig oldValues;
        private LopaConfig newValues;

        public EditLopaConfigCommand(BowTieCaseFile btf, LopaConfig oldConfig, LopaConfig newConfig) {
            this.bowtie = btf;
            this.oldValues = oldConfig;
            this.newValues = newConfig;
        }

        public override bool Undo() {
            // The case file keeps its own LopaConfig instance; only its properties are overwritten
            // from the snapshot.
            bowtie.LopaConfig.CopyPropertiesFrom(oldValues);
            return true;
        }

        public override bool Redo() {
            bowtie.LopaConfig.CopyPropertiesFrom(newValues);
            return true;
        }

        public override string Description {
            get { return LocalizedStrings.Commands_EditLopaSettings; }
        }
    }
}
