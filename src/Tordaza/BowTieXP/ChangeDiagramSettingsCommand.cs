/*
 * Undoable commands that each hold a case file plus the before and after values of some of its
 * settings, and write one side or the other back. Undo writes the old values and Redo the new
 * ones, and each returns true. The constructors only store values, so the caller changes the case
 * file itself and then records the command. ChangeRegisterKeyModeCommand differs in that it reads
 * the new values from the case file while it is being constructed.
 * ChangeLookUpNullValueDescription stores no values and only raises the case file's
 * description-changed notification in both directions.
 */
using System;
using System.Drawing;
using Northwoods.Go;
using Tordaza.BowTieXP.Data;
using Tordaza.BowTieXP.Notifications;

namespace Tordaza.BowTieXP
{
    ///<summary>This command is used to manage changes to the Header and Footer Options</summary>
    public class ChangeHeaderAndFooterCommand : Command
    {
        /// <summary>
        /// Case file whose header and footer color and font are swapped by Undo and Redo.
        /// </summary>
        private BowTieCaseFile myFile = null;
        public Color OldFontColor = Color.Empty;
        public Color NewFontColor = Color.Empty;
        public BowTieFont OldFont = null;
        public BowTieFont NewFont = null;

        public ChangeHeaderAndFooterCommand(BowTieCaseFile file, Color oldFontColor, Color newFontColor, BowTieFont oldFont,
            BowTieFont newFont)
            : base()
        {
            this.myFile = file;
            this.OldFontColor = oldFontColor;
            this.NewFontColor = newFontColor;
            this.OldFont = oldFont;
            this.NewFont = newFont;
        }

        /// <summary>
        /// Color and font are written together, so the header and footer go back to the pair that
        /// was in effect before the change.
        /// </summary>
        public override bool Undo()
        {
            this.myFile.HeaderAndFooterColor = this.OldFontColor;
            this.myFile.HeaderAndFooterFont = this.OldFont;
            return true;
        }

        public override bool Redo()
        {
            this.myFile.HeaderAndFooterColor = this.NewFontColor;
            this.myFile.HeaderAndFooterFont = this.NewFont;
            return true;
        }

        public override String Description
        {
            get
            { return LocalizedStrings.Commands_HeaderAndFooterSettingsChanged; }
        }
    }

    public class ChangeCaseFileMetaDataCommand : Command
    {
        /// <summary>
        /// Target case file. The Old and New field pairs hold the five metadata values that Undo
        /// and Redo write back to it in one step, including the flag for showing metadata when the
        /// file is opened.
        /// </summary>
        public BowTieCaseFile BowTieCaseFile;
        public string AuthorNew = "";
        public string AuthorOld = "";
        public string AuthorEmailNew = "";
        public string AuthorEmailOld = "";
        public string CompanyNew = "";
        public string CompanyOld = "";
        public string CaseFileSummaryNew = "";
        public string CaseFileSummaryOld = "";
        public bool ShowCaseFileMetaDataOnOpeningNew = false;
        public bool ShowCaseFileMetaDataOnOpeningOld = false;

        public ChangeCaseFileMetaDataCommand(
            BowTieCaseFile casefile,
            string authorOld, string authorNew,
            string authorEmailOld, string authorEmailNew,
            string companyOld, string companyNew,
            string caseFileSummaryOld, string caseFileSummaryNew,
            bool showCaseFileMetaDataOnOpeningOld, bool showCaseFileMetaDataOnOpeningNew)
            : base()
        {
            this.BowTieCaseFile = casefile;
            this.AuthorOld = authorOld;
            this.AuthorNew = authorNew;
            this.AuthorEmailOld = authorEmailOld;
            this.AuthorEmailNew = authorEmailNew;
            this.CompanyOld = companyOld;
            this.CompanyNew = companyNew;
            this.CaseFileSummaryOld = caseFileSummaryOld;
            this.CaseFileSummaryNew = caseFileSummaryNew;
            this.ShowCaseFileMetaDataOnOpeningOld = showCaseFileMetaDataOnOpeningOld;
            this.ShowCaseFileMetaDataOnOpeningNew = showCaseFileMetaDataOnOpeningNew;
        }

        public override bool Undo()
        {
            this.BowTieCaseFile.Author = this.AuthorOld;
            this.BowTieCaseFile.AuthorEmail = this.AuthorEmailOld;
            this.BowTieCaseFile.Company = this.CompanyOld;
            this.BowTieCaseFile.CaseFileSummary = this.CaseFileSummaryOld;
            this.BowTieCaseFile.ShowCaseFileMetaDataOnOpening = this.ShowCaseFileMetaDataOnOpeningOld;
            return true;
        }

        public override bool Redo()
        {
            this.BowTieCaseFile.Author = this.AuthorNew;
            this.BowTieCaseFile.AuthorEmail = this.AuthorEmailNew;
            this.BowTieCaseFile.Company = this.CompanyNew;
            this.BowTieCaseFile.CaseFileSummary = this.CaseFileSummaryNew;
            this.BowTieCaseFile.ShowCaseFileMetaDataOnOpening = this.ShowCaseFileMetaDataOnOpeningNew;
            return true;
        }

        public override String Description
        {
            get
            { return LocalizedStrings.Commands_CaseFilePropertiesChanged; }
        }
    }

    /// <summary>
    /// Carries no before or after values. Both Undo and Redo only call
    /// OnTypeOrPropertyDescriptionChanged, so undoing or redoing it changes no stored value itself
    /// and only raises the case file's notification.
    /// </summary>
    public class ChangeLookUpNullValueDescription : Command
    {
        private BowTieCaseFile caseFile;

        public ChangeLookUpNullValueDescription(BowTieCaseFile caseFile)
            : base()
        {
            this.caseFile = caseFile;
        }

        public override bool Undo()
        {
            this.caseFile.OnTypeOrPropertyDescriptionChanged();
            return true;
        }

        public override bool Redo()
        {
            this.caseFile.OnTypeOrPropertyDescriptionChanged();
            return true;
        }


        public override String Description
        {
            get
            { return ""; }
        }
    }

    public class ChangeRegisterKeyModeCommand : Command
    {
        private BowTieCaseFile caseFile;
        /// <summary>
        /// Register key modes are kept separately for actions and for bow-tie controls. All four
        /// fields start as Text until the constructor assigns them.
        /// </summary>
        private BowTieCaseFile.RegisterKeyModeEnum oldValueForActions = BowTieCaseFile.RegisterKeyModeEnum.Text;
        private BowTieCaseFile.RegisterKeyModeEnum newValueForActions = BowTieCaseFile.RegisterKeyModeEnum.Text;
        private BowTieCaseFile.RegisterKeyModeEnum oldValueForBowTieControls = BowTieCaseFile.RegisterKeyModeEnum.Text;
        private BowTieCaseFile.RegisterKeyModeEnum newValueForBowTieControls = BowTieCaseFile.RegisterKeyModeEnum.Text;

        /// <summary>
        /// Only the old modes are parameters, and the new ones are read from caseFile here. The
        /// command must therefore be built after ActionRegisterKeyMode and
        /// BowTieControlRegisterKeyMode already hold the new values; otherwise Redo would reapply
        /// the old modes.
        /// </summary>
        public ChangeRegisterKeyModeCommand(BowTieCaseFile caseFile,
                                            BowTieCaseFile.RegisterKeyModeEnum oldValueForActions,
                                            BowTieCaseFile.RegisterKeyModeEnum oldValueForBowTieControls)
            : base()
        {
            this.caseFile = caseFile;
            this.oldValueForActions = oldValueForActions;
            this.newValueForActions = caseFile.ActionRegisterKeyMode;
            this.oldValueForBowTieControls = oldValueForBowTieControls;
            this.newValueForBowTieControls = caseFile.BowTieControlRegisterKeyMode;
        }

        public override bool Undo()
        {
            this.caseFile.ActionRegisterKeyMode = this.oldValueForActions;
            this.caseFile.BowTieControlRegisterKeyMode = this.oldValueForBowTieControls;
            return true;
        }

        /// <summary>
        /// Both modes are written on every call, even if only one of them was changed.
        /// </summary>
        public override bool Redo()
        {
            this.caseFile.ActionRegisterKeyMode = this.newValueForActions;
            this.caseFile.BowTieControlRegisterKeyMode = this.newValueForBowTieControls;
            return true;
        }


        public override String Description
        {
            get
            { return LocalizedStrings.Commands_ChangeRegisterKeyMode; }
        }
    }
}
