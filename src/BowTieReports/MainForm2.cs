/*
 * Opens the entities selected in an editor in a popup editor, and tells the user when a case file
 * cannot be opened for writing or when a case file or template cannot be saved. Each of the three
 * message methods takes a lock file and picks one of three texts. A null lock file gives a general
 * message. A lock file whose DateTime equals DateTime.MinValue is treated as held by an unknown
 * user. Any other lock file has its UserName and MachineName put into the text.
 */
using System;
using System.Windows.Forms;
using Tordaza;
using Tordaza.BowTieXP.Data;
using Tordaza.Windows.Forms;
using Microsoft.Win32;
using System.Linq;

namespace ActionEnumeration
{
    public sealed partial class MainForm2 : Form
    {
        /// <summary>
        /// Handles a selection raised by an entity editor. A null selection and an empty one both
        /// return early, so EditInPopupEditor is only called with at least one selected entity.
        /// </summary>
        private void ProcessSelection(object sender,
            EntityEditor2.EntitySelectionEventArgs e)
        {
            if (e.Selection == null) return;
            if (e.Selection.Count == 0) return;
            EditInPopupEditor(e.Selection);
        }

        /// <summary>
        /// Reports that the case file is being opened without write access. The lock file decides
        /// whether the message names nobody, an unknown user, or a specific user and machine.
        /// </summary>
        private void ShowOpenLockWarning(LockFile lockFile)
        {
            // Get users and machine from lockfile.
            if (lockFile == null)
            {
                string caption = ReportListViewIds.FormMain_ReadOnlyFile;
                string text = string.Format(ReportListViewIds.FormMain_TheCaseFileCannotBeOpenedForWriteAccessYouMightNotBeAbleToSaveYourChanges);

                // The null case is the only one that uses MessageBoxChk, given a MessageKey from
                // the string table. The other two cases use the standard MessageBox.
                MessageBoxChk msgBox = new MessageBoxChk();
                msgBox.Caption = caption;
                msgBox.Text = text;
                msgBox.Buttons = MessageBoxButtons.OK;
                msgBox.Icon = MessageBoxIcon.Information;
                msgBox.MessageKey = StringTable.GetResourceString(36792);
                msgBox.Show(this);
            }
            else if (lockFile.DateTime == DateTime.MinValue)
            {
                // A DateTime of DateTime.MinValue means the lock carries no usable owner, so this
                // text names no user.
                string caption = ReportListViewIds.FormMain_CaseFileIsInUse;
                string text = string.Format(ReportListViewIds.FormMain_TheCaseFileCannotBeOpenedForWriteAccessYouMightNotBeAbleToSaveYourChangesItIsCurrentlyBeingEditedByAnUnknownUser);

                MessageBox.Show(text, caption, MessageBoxButtons.OK, MessageBoxIcon.Information, MessageBoxDefaultButton.Button1);
            }
            else
            {
                string caption = ReportListViewIds.FormMain_CaseFileIsInUse;
                // UserName fills the {0} slot of the format text and MachineName fills {1}, in
                // that order.
                string text = string.Format(ReportListViewIds.FormMain_TheCaseFileCannotBeOpenedForWriteAccessYouMightNotBeAbleToSaveYourChangesItIsCurrentlyBeingEditedByUser0OnMachine1, lockFile.UserName, lockFile.MachineName);

                MessageBox.Show(text, caption, MessageBoxButtons.OK, MessageBoxIcon.Information, MessageBoxDefaultButton.Button1);
            }
            return;
        }

        /// <summary>
        /// Makes the same three-way choice as ShowOpenLockWarning, but for saving a case file to a
        /// chosen location. All three cases share the caption set before the branch.
        /// </summary>
        private void ShowSaveCaseFileError(LockFile lockFile)
        {
            string caption = ReportListViewIds.FormMain_CannotSaveToThatLocation;

            if (lockFile == null)
            {
                string text = string.Format(ReportListViewIds.FormMain_TheCaseFileCannotBeSavedToTheChosenLocationPleaseChooseADifferentFilenameAndOrLocation);
                MessageBox.Show(text, caption, MessageBoxButtons.OK, MessageBoxIcon.Information, MessageBoxDefaultButton.Button1);
            }
            else if (lockFile.DateTime == DateTime.MinValue)
            {
                string text = string.Format(ReportListViewIds.FormMain_TheCaseFileCanNotBeSavedBecauseItIsAlreadyInUseByAnUnknownUserPleaseChooseADifferentFilenameAndOrLocation);

                MessageBox.Show(text, caption, MessageBoxButtons.OK, MessageBoxIcon.Information, MessageBoxDefaultButton.Button1);
            }
            else
            {
                string text = string.Format(ReportListViewIds.FormMain_TheCaseFileCanNotBeSavedBecauseTheTargetFileIsAlreadyInUseByUser0OnMachine1PleaseChooseADifferentFilenameAndOrLocation, lockFile.UserName, lockFile.MachineName);

                // Only this case passes the form as owner and uses a warning icon. The null and
                // unknown-user cases show an information icon with no owner window.
                MessageBox.Show(this, text, caption, MessageBoxButtons.OK, MessageBoxIcon.Warning, MessageBoxDefaultButton.Button1);
            }
        }

        /// <summary>
        /// Mirrors ShowSaveCaseFileError for case templates, using texts that ask only for a
        /// different filename.
        /// </summary>
        private void ShowSaveTemplateError(LockFile lockFile)
        {
            string caption = ReportListViewIds.FormMain_CannotSaveToThatLocation;

            if (lockFile == null)
            {
                string text = string.Format(ReportListViewIds.FormMain_TheCaseTemplateCannotBeSavedToTheChosenLocationPleaseChooseADifferentFilename);
                MessageBox.Show(text, caption, MessageBoxButtons.OK, MessageBoxIcon.Information, MessageBoxDefaultButton.Button1);
            }
            else if (lockFile.DateTime == DateTime.MinValue)
            {
                string text = string.Format(ReportListViewIds.FormMain_TheCaseTemplateCanNotBeSavedBecauseItIsAlreadyInUseByAnUnknownUserPleaseChooseADifferentFilename);

                MessageBox.Show(text, caption, MessageBoxButtons.OK, MessageBoxIcon.Information, MessageBoxDefaultButton.Button1);
            }
            else
            {
                string text = string.Format(ReportListViewIds.FormMain_TheCaseTemplateCanNotBeSavedBecauseTheTargetFileIsAlreadyInUseByUser0OnMachine1PleaseChooseADifferentFilename, lockFile.UserName, lockFile.MachineName);

                // As when saving a case file, the owner window and warning icon apply only when
                // the lock names both a user and a machine.
                MessageBox.Show(this, text, caption, MessageBoxButtons.OK, MessageBoxIcon.Warning, MessageBoxDefaultButton.Button1);
            }
        }
    }
}
