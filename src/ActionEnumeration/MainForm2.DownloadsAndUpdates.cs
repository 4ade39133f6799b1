/*
 * Opens files named by an open request, reacts to main-window closing and resizing, and shows
 * auto-update and download results in the status strip. OpenFile parses the request into a URL, a
 * checkout spec or a server id, and hands it to the matching opener. After that it runs an
 * optional select, show or search action named in the request's parameters. A URL goes through
 * LoadFile, which downloads a local copy, loads it, finishes with FinishLoad and deletes the copy.
 * The update handlers put their event args in the status label's Tag, and HandleStatusLabelClick
 * reads that Tag back to pick a message or reopen the update dialog.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Reflection;
using System.Text;
using System.Windows.Forms;
using System.Drawing;
using Tordaza.BowTieXP;
using Tordaza.BowTieXP.Data;
using Tordaza.Windows.Forms;
using BowTieServer.Shared.Cfe;

namespace ActionEnumeration
{
    public sealed partial class MainForm2 : Form
    {
        /// <summary>
        /// Parses p_FileName as an open request and dispatches on the kind of target it yields.
        /// Afterwards it applies an optional follow-up action from the request's parameters. A
        /// request that cannot be parsed only produces a message box naming p_FileName.
        /// </summary>
        private void OpenFile(string p_FileName)
        {
            object target;
            Dictionary<string, string> parameters;

            if (SessionState.TryParseOpenRequest(this, p_FileName, out target, out parameters))
            {
                // A string target is treated as a URL. LoadFile downloads and loads it
                // synchronously, so the file is in place before the follow-up action below runs.
                if (target is string)
                {
                    string url = target.ToString();
                    ShowStatusMessage(ReportListViewIds.FormMain_DownloadingFile);
                    LoadFile(url, parameters);
                }
                else if (target is CheckoutSpec)
                {
                    CheckoutSpec checkoutSpec = (CheckoutSpec)target;
                    Console.WriteLine(StringTable.GetResourceString(34880));
                    // The server name is read with the dictionary indexer, so a request without
                    // that parameter throws KeyNotFoundException here instead of opening anything.
                    string server = parameters[StringTable.GetResourceString(34949)];
                    Console.WriteLine(StringTable.GetResourceString(34974), checkoutSpec.Items.Length, server);
                    OpenCheckout(server, checkoutSpec, false);
                }
                else if (target is Guid)
                {
                    Guid id = (Guid)target;
                    Console.WriteLine(StringTable.GetResourceString(35061));
                    string server = parameters[StringTable.GetResourceString(34949)];
                    Console.WriteLine(StringTable.GetResourceString(35146), id, server);
                    // The false argument is passed the same way as in the checkout branch above.
                    OpenFromServer(server, id, false);
                }

                // The follow-up action runs for every target kind, once the open call above has
                // returned.
                if (parameters != null && parameters.Count > 0)
                {
                    // No action parameter, or one that matches none of the three known values,
                    // means nothing further happens.
                    string action = parameters.ContainsKey(StringTable.GetResourceString(35227)) ? parameters[StringTable.GetResourceString(35227)] : null;
                    if (action != null)
                    {
                        if (action == StringTable.GetResourceString(35248))
                        {
                            // Each action is wrapped in an empty catch. A missing node key, an
                            // unknown node or a failing search is then silently ignored and does
                            // not undo the open that already happened.
                            try
                            {
                                CaseFileTreePanel.Instance.SelectNode(parameters[StringTable.GetResourceString(35275)]);
                            }
                            catch { }
                        }
                        else if (action == StringTable.GetResourceString(35257))
                        {
                            try
                            {
                                CaseFileTreePanel.Instance.ShowNode(parameters[StringTable.GetResourceString(35275)]);
                            }
                            catch { }
                        }
                        else if (action == StringTable.GetResourceString(35266))
                        {
                            try
                            {
                                // The optional type name is resolved case-insensitively in the
                                // assembly that defines Entity. The false argument makes an
                                // unknown name give null instead of throwing. With no type
                                // parameter at all, entityType also stays null.
                                Type entityType = null;
                                if (parameters.ContainsKey(StringTable.GetResourceString(35288)))
                                {
                                    Assembly assembly = Assembly.GetAssembly(typeof(Entity));
                                    entityType = assembly.GetType(parameters[StringTable.GetResourceString(35288)], false, true);
                                }
                                string fieldName = parameters.ContainsKey(StringTable.GetResourceString(35309)) ? parameters[StringTable.GetResourceString(35309)] : null;
                                // The search covers the top-level collections of the current file,
                                // recursing and including properties and user data. It uses the
                                // same parameter value as its pattern that the select and show
                                // actions use as a node key.
                                SearchQuery query = new SearchQuery()
                                {
                                    Entities = Config.Inst.CurrentFile.GetTopLevelCollections(),
                                    EntityType = entityType,
                                    FieldName = fieldName,
                                    IncludeProperties = true,
                                    IncludeUserData = true,
                                    Pattern = parameters[StringTable.GetResourceString(35275)],
                                    Recurse = true
                                };
                                SearchResult searchResult = EntitySearch.Search(query);
                                // Only the first match is selected. An empty result leaves the
                                // tree panel as it was.
                                if (searchResult.Matches.Length != 0)
                                {
                                    TreePanel.Instance.ShowSearchResult(searchResult);
                                    TreePanel.Instance.SelectMatch(0);
                                }
                            }
                            catch { }
                        }
                    }
                }
            }
            else
            {
                MessageBox.Show(String.Format(ReportListViewIds.FormMain_TheFile0CouldNotBeLoadedBecause, p_FileName));
            }
        }

        /// <summary>
        /// Downloads p_Url to a local file and loads it. It then decodes an optional load token for
        /// FinishLoad and sets the read-only flag from the parameters. Download errors reach the
        /// user through ShowErrorWithRetry while Download is running.
        /// </summary>
        private void LoadFile(string p_Url, Dictionary<string, string> p_Parameters)
        {
            CachedDownloader downloader = new CachedDownloader();
            // The handler must be attached before Download is called, so that errors raised during
            // the download can offer a retry.
            downloader.ErrorOccurred += new CachedDownloader.ErrorEventHandler(ShowErrorWithRetry);
            string localFile = downloader.Download(this, p_Url);
            downloader.Dispose();

            // A null result means the download produced no file. Loading is then skipped, but the
            // read-only flag below is still reset.
            if (localFile != null)
            {
                ShowStatusMessage(ReportListViewIds.FormMain_LoadingFile);
                Cursor previousCursor = Cursor.Current;
                Cursor.Current = Cursors.WaitCursor;
                // Started here so that FinishLoad can report the load time. For example, it shows
                // the elapsed text from this point until the views have been refreshed.
                ElapsedTimer.Start();

                string loadToken = null;
                if (p_Parameters != null && p_Parameters.Count > 0)
                {
                    loadToken = p_Parameters.ContainsKey(StringTable.GetResourceString(35332)) ? p_Parameters[StringTable.GetResourceString(35332)] : null;
                    if (loadToken != null && loadToken.Length > 0)
                    {
                        // The token parameter is Base64 of ASCII text. Convert.FromBase64String
                        // throws FormatException on malformed input, and this method does not
                        // catch it.
                        loadToken = Encoding.ASCII.GetString(Convert.FromBase64String(loadToken));
                        Console.WriteLine(StringTable.GetResourceString(35351), SessionState.LoadToken);
                    }
                }

                // FinishLoad and its success message only follow a successful LoadFromPath. A
                // failed load shows the failure status instead.
                if (LoadFromPath(localFile))
                    FinishLoad(loadToken);
                else
                    ShowStatusMessage(ReportListViewIds.FormMain_LoadFailed);

                // The cursor is restored and the downloaded copy deleted whether the load
                // succeeded or not. A failed delete is ignored.
                Cursor.Current = previousCursor;
                try
                {
                    File.Delete(localFile);
                }
                catch { }
            }

            // The flag is cleared first so that a request without the read-only parameter never
            // inherits an earlier value. bool.TryParse also writes false when the value is null or
            // not "true"/"false".
            SessionState.ReadOnlyOpen = false;
            if (p_Parameters != null && p_Parameters.Count > 0)
            {
                string readOnly = p_Parameters.ContainsKey(StringTable.GetResourceString(35386)) ? p_Parameters[StringTable.GetResourceString(35386)] : null;
                bool.TryParse(readOnly, out SessionState.ReadOnlyOpen);
            }
        }

        /// <summary>
        /// Completes a successful LoadFile. The current file name is cleared because the local copy
        /// it was loaded from is deleted right afterwards. The file version is set to latest, and
        /// the status and title are updated.
        /// </summary>
        private void FinishLoad(string p_LoadToken)
        {
            Config.Inst.CurrentFileName = null;
            SessionState.LoadToken = p_LoadToken;
            RefreshViews();
            Config.Inst.CurrentFile.SetFileVersionToLatest();
            ShowStatusMessage(String.Format(ReportListViewIds.FormMain_SuccessLoadTimeWas0Seconds, ElapsedTimer.ElapsedText()));
            UpdateTitle();
        }

        /// <summary>
        /// Shows a downloader error with either OK or Retry/Cancel, as the event args ask. Only a
        /// Retry answer clears Cancel. Any other answer leaves whatever value the downloader put in
        /// the args.
        /// </summary>
        private void ShowErrorWithRetry(object p_Sender, CachedDownloader.ErrorNotificationEventArgs p_EventArgs)
        {
            MessageBoxButtons buttons = MessageBoxButtons.OK;
            if (p_EventArgs.ShowRetry)
                buttons = MessageBoxButtons.RetryCancel;
            DialogResult result = MessageBox.Show(this, p_EventArgs.Text, p_EventArgs.Caption, buttons, MessageBoxIcon.Hand, MessageBoxDefaultButton.Button1);
            if (result == DialogResult.Retry)
                p_EventArgs.Cancel = false;
        }

        /// <summary>
        /// Closing is cancelled if FileAsk declines for the exit reason. Otherwise the user gets a
        /// Yes/No confirmation whose default is No.
        /// </summary>
        private void HandleFormClosing(object p_Sender, CancelEventArgs p_CancelEventArgs)
        {
            Focus();
            if (!FileAsk(PromptReason.ExitApplication, false))
            {
                p_CancelEventArgs.Cancel = true;
            }
            else
            {
                MessageBoxChk confirm = new MessageBoxChk();
                confirm.Caption = ReportListViewIds.FormMain_ConfirmExit;
                confirm.Text = ReportListViewIds.FormMain_AreYouSureYouWantToExit;
                confirm.Buttons = MessageBoxButtons.YesNo;
                confirm.DefaultButton = MessageBoxDefaultButton.Button2;
                confirm.Icon = MessageBoxIcon.Question;
                confirm.MessageKey = StringTable.GetResourceString(18062);
                DialogResult result = confirm.Show(this);
                // Only an explicit No keeps the window open. Any other result saves application
                // state before the form closes.
                if (result == DialogResult.No)
                    p_CancelEventArgs.Cancel = true;
                else
                    SaveApplicationState();
            }
        }

        /// <summary>
        /// Before the form has finished loading, resize events are ignored. They are also ignored
        /// while saving is suppressed or the startup state is Pinned.
        /// </summary>
        private void HandleResize(object p_Sender, EventArgs p_EventArgs)
        {
            if (isLoaded)
            {
                if (!suppressWindowStateSave && startupState != PanelState.Pinned)
                {
                    Config.Inst.WindowState = WindowState;
                    // The position is stored only in the normal state. The saved bounds are then
                    // the restored window's, and not a minimized or maximized one.
                    if ((WindowState != FormWindowState.Minimized) && (WindowState != FormWindowState.Maximized))
                    {
                        WindowPlacementStore.Instance.SaveWindowPosition(this, StringTable.GetResourceString(35405));
                    }
                    SaveLayout();
                }
            }
        }

        /// <summary>
        /// Handles an update-available event, which can be raised from another thread. The Invoke
        /// call re-enters this same method on the UI thread and then returns.
        /// </summary>
        void HandleUpdateAvailable(object p_Sender, UpdateEvents.UpdateAvailableEventArgs p_UpdateEventArgs)
        {
            if (InvokeRequired)
            {
                Invoke(new UpdateEvents.UpdateAvailableEventHandler(HandleUpdateAvailable), new object[] { p_Sender, p_UpdateEventArgs });
                return;
            }

            // A non-null patch version marks a minor upgrade. Otherwise the text reports a major
            // upgrade, the same split that ShowUpdateDialog makes.
            string text = (p_UpdateEventArgs.PatchVersion != null) ? ReportListViewIds.FormMain_MinorUpgradeAvailable : ReportListViewIds.FormMain_MajorUpgradeAvailable;
            progressBar.Visible = false;
            updateStatusLabel.Visible = true;
            updateStatusLabel.Text = text;
            // The args are kept in Tag so that a later click on the label can show the update
            // dialog again.
            updateStatusLabel.Tag = p_UpdateEventArgs;

            // The label blinks at 500 ms per tick. HandleBlinkTick stops it after a fixed number
            // of ticks.
            blinkTimer = new Timer();
            blinkTimer.Interval = 500;
            blinkTimer.Tick += HandleBlinkTick;
            blinkCount = 0;
            blinkTimer.Start();

            ShowUpdateDialog(p_UpdateEventArgs, true);
        }

        /// <summary>
        /// Toggles the label between orange and the control colour on each tick. The count is
        /// raised after each toggle and the stop happens once it exceeds 120. With the count
        /// starting at 0, the stop comes on the 121st tick, about 60.5 seconds at 500 ms.
        /// </summary>
        private void HandleBlinkTick(object p_Sender, EventArgs p_EventArgs)
        {
            if (updateStatusLabel.BackColor != Color.Orange)
                updateStatusLabel.BackColor = System.Drawing.Color.Orange;
            else
                updateStatusLabel.BackColor = SystemColors.Control;
            updateStatusLabel.Invalidate();
            ++blinkCount;
            if (blinkCount > 120)
            {
                // The colour is reset explicitly so the blinking never ends while the label is
                // orange.
                updateStatusLabel.BackColor = SystemColors.Control;
                updateStatusLabel.Invalidate();
                try
                {
                    blinkTimer.Stop();
                    blinkTimer.Tick -= HandleBlinkTick;
                    blinkTimer = null;
                }
                catch { }
            }
        }

        /// <summary>
        /// Marshals to the UI thread like the other update handlers. It clears Tag, so a click on
        /// the up-to-date label does nothing.
        /// </summary>
        void HandleUpToDate(object p_Sender, EventArgs p_EventArgs)
        {
            if (InvokeRequired)
            {
                Invoke(new EventHandler(HandleUpToDate), new object[] { p_Sender, p_EventArgs });
                return;
            }

            progressBar.Visible = false;
            updateStatusLabel.Visible = true;
            updateStatusLabel.Text = String.Format(ReportListViewIds.FormMain_0IsUpToDate, LicenseManager2.Instance.GetLicenseName());
            updateStatusLabel.Tag = null;
        }

        /// <summary>
        /// The error args stored in Tag let HandleStatusLabelClick show the exception text later.
        /// </summary>
        void HandleUpdateCheckFailed(object p_Sender, UpdateEvents.UpdateErrorEventArgs p_ErrorEventArgs)
        {
            if (InvokeRequired)
            {
                Invoke(new UpdateEvents.UpdateErrorEventHandler(HandleUpdateCheckFailed), new object[] { p_Sender, p_ErrorEventArgs });
                return;
            }

            progressBar.Visible = false;
            updateStatusLabel.Visible = true;
            updateStatusLabel.Text = ReportListViewIds.UpdateCheckFailed;
            updateStatusLabel.Tag = p_ErrorEventArgs;
        }

        void HandleUpgradeFailed(object p_Sender, UpdateEvents.UpdateErrorEventArgs p_ErrorEventArgs)
        {
            if (InvokeRequired)
            {
                Invoke(new UpdateEvents.UpdateErrorEventHandler(HandleUpgradeFailed), new object[] { p_Sender, p_ErrorEventArgs });
                return;
            }

            progressBar.Visible = false;
            updateStatusLabel.Visible = true;
            updateStatusLabel.Text = ReportListViewIds.UpgradeFailed;
            updateStatusLabel.Tag = p_ErrorEventArgs;
        }

        /// <summary>
        /// Dispatches on the type of the label's Tag, which the update and download handlers set. A
        /// null Tag, or any other type, gives no reaction.
        /// </summary>
        void HandleStatusLabelClick(object p_Sender, EventArgs p_EventArgs)
        {
            object o = ((ToolStripStatusLabel)p_Sender).Tag;

            if (o is UpdateEvents.UpdateErrorEventArgs)
            {
                UpdateEvents.UpdateErrorEventArgs updateCheckErrorEventArgs = (UpdateEvents.UpdateErrorEventArgs)o;
                // Builds the heading and a blank line. It then adds the error message and the
                // inner exception's message, each only when present.
                StringBuilder message = new StringBuilder(ReportListViewIds.AutoUpdateFailed + "\r\n");
                if (updateCheckErrorEventArgs.Error != null)
                    message.AppendFormat("\r\n{0}", updateCheckErrorEventArgs.Error.Message);
                if (updateCheckErrorEventArgs.Error != null && updateCheckErrorEventArgs.Error.InnerException != null)
                     message.AppendFormat("\r\n{0}", updateCheckErrorEventArgs.Error.InnerException.Message);
                MessageBox.Show(message.ToString(), ReportListViewIds.AutoUpdateFailed, MessageBoxButtons.OK);
            }
            else if (o is CachedDownloader.ErrorNotificationEventArgs)
            {
                CachedDownloader.ErrorNotificationEventArgs downloadErrorEventArgs = (CachedDownloader.ErrorNotificationEventArgs)o;
                MessageBox.Show(downloadErrorEventArgs.Text, downloadErrorEventArgs.Caption, MessageBoxButtons.OK);
            }
            else if (o is UpdateEvents.UpdateAvailableEventArgs)
            {
                UpdateEvents.UpdateAvailableEventArgs updateEventArgs = (UpdateEvents.UpdateAvailableEventArgs)o;
                ShowUpdateDialog(updateEventArgs, false);
            }
        }

        /// <summary>
        /// For a patch version, the message depends on how the install can be updated. A shared
        /// all-users install only points to the administrators. Admin rights or write access offer
        /// to install, and otherwise the user is told to re-run as administrator. p_DoPopups is
        /// true for the automatic event and uses MessageBoxChk with a message key. It is false for
        /// a user click and uses a plain MessageBox.
        /// </summary>
        void ShowUpdateDialog(UpdateEvents.UpdateAvailableEventArgs p_UpdateEventArgs, bool p_DoPopups)
        {
            string patchVersion = p_UpdateEventArgs.PatchVersion;
            string majorVersion = p_UpdateEventArgs.MajorVersion;
            bool allUsersInstall = p_UpdateEventArgs.AllUsersInstall;
            bool hasAdministration = p_UpdateEventArgs.HasAdministration;
            bool hasWriteAccess = p_UpdateEventArgs.HasWriteAccess;

            if (patchVersion != null)
            {
                string message = String.Format(ReportListViewIds.FormMain_Version1IsAvailableForDownloadThisUpgradeContainsVarious +  "\n", LicenseManager2.Instance.GetLicenseName(), patchVersion);

                string caption = ReportListViewIds.FormMain_MinorUpgradeAvailable; 
                if (allUsersInstall)
                {
                    string extendedMessage = ReportListViewIds.FormMain_PleaseContactYourSystemAdministratorsToGetTheUpgrade;
                    if (p_DoPopups)
                        MessageBoxChk.Show("{0}-set-patchupdateavail", this, message + extendedMessage, caption, MessageBoxButtons.OK);
                    else
                        MessageBox.Show(this, message + extendedMessage, caption, MessageBoxButtons.OK);
                }
                else if (hasAdministration || hasWriteAccess)
                {
                    string extendedMessage = ReportListViewIds.FormMain_WouldYouLikeToDownloadAndInstallItTheDownloadHappens;

                    DialogResult result;
                    if (p_DoPopups)
                        result = new MessageBoxChk()
                        {
                            MessageKey = "{0}-set-paychkupdateavail",
                            Text = message + extendedMessage,
                            Caption = caption,
                            Buttons = MessageBoxButtons.OKCancel,
                            ButtonsForPersistance = MessageBoxChk.ButtonEnum.Button2
                        }.Show(this);
                    else
                        result = MessageBox.Show(
                            this,
                            message + extendedMessage,
                            caption,
                            MessageBoxButtons.OKCancel
                        );
                    // Only OK starts the update. Cancel leaves the status label and its Tag as
                    // they were.
                    if (result == DialogResult.OK)
                        ResetUpdateStatus();
                }
                else
                {
                    string extendedMessage = ReportListViewIds.FormMain_PleaseReRunAsAdministratorOrContactYourSystemAdministrators;

                    if (p_DoPopups)
                        MessageBoxChk.Show(
                            "{0}-set-paychkupdateadmin",
                            this,
                            message + extendedMessage,
                            caption,
                            MessageBoxButtons.OK
                        );
                    else
                        MessageBox.Show(
                            this,
                            message + extendedMessage,
                            caption,
                            MessageBoxButtons.OK
                        );
                }
            }

            // Inform user about new major version
            if (patchVersion == null && majorVersion != null)
            {
                string message = String.Format(ReportListViewIds.FormMain_Version1IsAvailableThisMajorUpgradeOffersNewFeatures, LicenseManager2.Instance.GetLicenseName(), majorVersion);
                
                string caption = ReportListViewIds.FormMain_MajorUpgradeAvailable;
                
                MessageBox.Show(this, message, caption, MessageBoxButtons.OK);
            }
        }

        /// <summary>
        /// Swaps the update label for the progress bar and clears its Tag before the update starts.
        /// During the update, a click on the label then finds no stale args to act on.
        /// </summary>
        void ResetUpdateStatus()
        {
            progressBar.Visible = true;
            updateStatusLabel.Visible = false;
            updateStatusLabel.Text = "";
            updateStatusLabel.Tag = null;

            UpdateEvents.Instance.StartUpdate();
        }

        /// <summary>
        /// Marshals a failed update download to the UI thread and records its args for a later
        /// click. The two visibility changes are each wrapped so that an exception is logged and
        /// the remaining steps still run.
        /// </summary>
        void HandleDownloadFailed(object p_Sender, CachedDownloader.ErrorNotificationEventArgs p_EventArgs)
        {
            if (InvokeRequired)
            {
                Invoke(new CachedDownloader.ErrorEventHandler(HandleDownloadFailed), new object[] { p_Sender, p_EventArgs });
                return;
            }

            try
            {
                progressBar.Visible = false;
            }
            catch (Exception ex) { ErrorReporter2.Instance.WriteLog(ex); }

            try
            {
                updateStatusLabel.Visible = true;
            }
            catch (Exception ex) { ErrorReporter2.Instance.WriteLog(ex); }

            updateStatusLabel.Text = ReportListViewIds.FormMain_UpdateDownloadFailed;
            updateStatusLabel.Tag = p_EventArgs;
        }
    }
}
