/*
 * Downloads a file from an http, https or file URI into a chosen directory, and reuses the copy
 * already on disk when its last-write time and length match the source. Download picks a target
 * path. PerformDownload then runs a retry loop, either directly or on a BackgroundWorker behind a
 * modal notice form, that starts an asynchronous request and blocks on doneEvent until OnResponse,
 * OnRead or OnTimeout signals it. Those callbacks share the request, response, stream and state
 * fields with the loop, and the state they leave decides whether the loop asks for credentials,
 * tries again or stops. Credential prompts, progress and errors go out through events; when nobody
 * listens, the class falls back to its own dialogs, a console progress bar or a message box.
 */
using System;
using System.Windows.Forms;
using System.IO;
using System.Web;
using System.Net;
using System.Threading;

namespace BowTieReports
{
	/// <summary>
	/// Per-download state lives in instance fields that each Download call overwrites, so the
	/// shared state belongs to whichever download is running. Download returns the local path on
	/// success or null.
	/// </summary>
	public sealed class CachedDownloader : System.IDisposable
	{
        private string targetFile = null; // path of file that's downloaded

        /// <summary>
        /// Last-write time and length of the source, read in OnResponse. They are compared with the
        /// local file for the cache check, and the time is stamped onto the file after a full
        /// download.
        /// </summary>
        private System.DateTime remoteLastModified = System.DateTime.MinValue;
        private long remoteLength = 0;
        /// <summary>
        /// Modal notice shown while a background worker downloads. noticeFormClosed, read and
        /// written under lock(this), records that the worker's completion has already closed it.
        /// </summary>
        private System.Windows.Forms.Form noticeForm = null;
        private bool noticeFormClosed = false;

        /// <summary>
        /// Copied in by the three-argument PerformDownload so the parameterless loop, which may run
        /// on a worker thread, can read them.
        /// </summary>
        private System.Uri sourceUri = null;
        private string targetDirectory = null;
        /// <summary>
        /// downloadSucceeded is the result handed back to PerformDownload's caller. fileDownloaded
        /// is set by the callbacks for the current attempt and copied into downloadSucceeded when
        /// the loop ends.
        /// </summary>
        private bool downloadSucceeded = false;
        private bool fileDownloaded = false;
        /// <summary>
        /// WWW-Authenticate value of the last 401 response, used only in the diagnostic log line.
        /// </summary>
        private string challengeHeader = null;

        private ConsoleProgressBar progressBar = null;

        /// <summary>
        /// The callbacks set Idle after a completed or cached file. Unauthorized makes the loop
        /// prompt and try again, and Retry loops with the same credentials. Authorized is set on
        /// timeout, on a declined retry and on a canceled prompt, and it ends the loop.
        /// </summary>
        private enum DownloadState { Idle, Unauthorized, Authorized, Retry };
        private CachedDownloader.DownloadState state = CachedDownloader.DownloadState.Idle;
        
        /// <summary>
        /// Manual-reset event the download loop waits on. Each callback path that ends an attempt
        /// sets it, and the loop resets it before the next attempt.
        /// </summary>
        private System.Threading.ManualResetEvent doneEvent = new System.Threading.ManualResetEvent(false);

        /// <summary>
        /// Shared between the loop and the asynchronous callbacks. OnResponse clears request once a
        /// response is handled, and the other fields are closed and nulled on completion or error.
        /// </summary>
        private System.Net.WebRequest request = null;
        private System.Net.WebResponse response = null;
        private System.IO.Stream responseStream = null;
        private System.IO.FileStream fileStream = null;

        /// <summary>
        /// 16384-byte receive buffer, allocated in OnResponse and reused by every chained read.
        /// </summary>
        private byte[] buffer = null;

        /// <summary>
        /// Running byte count and the response's ContentLength cast to int. Both feed the progress
        /// events, and ContentLength is -1 when the server gives no length.
        /// </summary>
        private int bytesReceived = 0;
        private int contentLength = 0;

        /// <summary>
        /// When set, GetActiveOwnerForm returns this form instead of searching the open forms.
        /// </summary>
        public static System.Windows.Forms.Form DefaultOwnerForm;
    
		public string Download( System.Windows.Forms.IWin32Window owner, string url ) 
		{
            // A null directory makes Path.Combine throw in the overload below, so its catch picks
            // a random file name in the temp folder.
            return Download(owner, url, null); // temp directory
		}

        public string Download(System.Windows.Forms.IWin32Window owner, string url, string directory)
        {
            System.Uri uri;

            try
            {
                // The Uri constructor throws on a malformed or relative string. That case is
                // reported through the error event and yields null rather than an exception.
                uri = new Uri(url);
            }
            catch
            {
                ReportError(String.Format("Sorry, because \"{0}\" is invalid, we cannot download the digest.", url), "Error"); //No need for localisation as this shouldn't happen
                return null;
            }

            // Unlike the parse failure above, an empty scheme is thrown to the caller, not
            // reported.
            if ((uri.Scheme == null) || (uri.Scheme == ""))
            {
                throw new System.ApplicationException("Cannot download the digest because the scheme of the uri is null or the empty string.");
            }
            else
            {
                string ddd = uri.Scheme;
                string fff = uri.PathAndQuery;
                try
                {
                    // The last path segment is taken, URL-decoded, and taken again so that encoded
                    // separators cannot add folders. For example, '/..%2F..%2Fx' gives
                    // '..%2F..%2Fx', which decodes to '../../x' and ends as 'x'.
                    string filename = System.IO.Path.GetFileName(System.Web.HttpUtility.UrlDecode(System.IO.Path.GetFileName(fff)));
                    string candidate = System.IO.Path.GetFullPath(System.IO.Path.Combine(directory, filename));
                    // An empty directory means the current directory, the same place Path.Combine
                    // with an empty first part resolves the name against.
                    string baseDirectory = System.IO.Path.GetFullPath(directory.Length == 0 ? "." : directory);
                    string candidateDirectory = System.IO.Path.GetDirectoryName(candidate);
                    char[] separators = new char[] { System.IO.Path.DirectorySeparatorChar, System.IO.Path.AltDirectorySeparatorChar };
                    // The candidate must sit directly in the base directory. The comparison
                    // ignores case and trailing separators. Any failure here or above, such as a
                    // null directory or invalid characters, lands in the catch.
                    if (candidateDirectory == null || !String.Equals(candidateDirectory.TrimEnd(separators), baseDirectory.TrimEnd(separators), StringComparison.OrdinalIgnoreCase))
                        throw new System.ArgumentException("The file name does not lie within the target directory.");
                    targetFile = candidate;
                }
                catch
                {
                    // Fallback target: a random file name in the temp folder, so the download
                    // still goes ahead with the temp folder as its destination.
                    targetFile = System.IO.Path.Combine(System.IO.Path.GetTempPath(), System.IO.Path.GetRandomFileName());
                }

                bool ok = false;
                // The three supported schemes share one path, and WebRequest.Create picks the HTTP
                // or file request type from the URI. Any other scheme is reported and yields null.
                switch (ddd)
                {
                    case "http":
                        ok = PerformDownload(owner, uri, directory);
                        break;

                    case "https":
                        ok = PerformDownload(owner, uri, directory);
                        break;

                    case "file":
                        ok = PerformDownload(owner, uri, directory);
                        break;

                    default:
                        ReportError(String.Format("Sorry, the URI scheme of \"{0}\" is not supported.", ddd), "Error"); //No need for localisation as this shouldn't happen
                        break;
                }

                // ok mirrors downloadSucceeded, which is true for a fresh download or a cache hit.
                // On failure or cancellation the caller gets null.
                if (ok)
                    return targetFile;
                return null;
            }
        }

        public void Dispose()
        {
        }
        
        #region download dialog
		/// <summary>
		/// Stores the source and directory, then runs the loop either on the calling thread or on a
		/// BackgroundWorker while a modal notice blocks the owner window. On both paths it returns
		/// only after the loop has finished.
		/// </summary>
		private bool PerformDownload(System.Windows.Forms.IWin32Window owner, System.Uri uri, string directory) 
		{
            sourceUri = uri;
            targetDirectory = directory;

            if (owner == null) 
            {
                // Without an owner no notice window is shown
                PerformDownload();
            } 
            else 
            {
                // Progress reporting and cancellation are off. The worker only runs the loop, and
                // the completion handler closes the notice.
                System.ComponentModel.BackgroundWorker backgroundWorker = new System.ComponentModel.BackgroundWorker();
                backgroundWorker.DoWork += new System.ComponentModel.DoWorkEventHandler(OnWorkerDoWork);
                backgroundWorker.RunWorkerCompleted += new System.ComponentModel.RunWorkerCompletedEventHandler(OnWorkerCompleted);
                backgroundWorker.WorkerReportsProgress = false;
                backgroundWorker.WorkerSupportsCancellation = false;

                // The notice is a fixed 100 by 100 form centred over its owner.
                noticeForm = new BorderlessNoticeForm();
                noticeForm.Size = new System.Drawing.Size(100,100);
                noticeForm.StartPosition = FormStartPosition.CenterParent;
                noticeFormClosed = false;

                // The worker starts before the dialog is shown, so its completion can race with
                // ShowDialog. The flag checked under the lock covers that.
                backgroundWorker.RunWorkerAsync();

                // Monitor locks are re-entrant, so when RunWorkerCompleted is delivered on this UI
                // thread during the modal loop, OnWorkerCompleted can take the lock again and
                // close the form. If the completion already ran, ShowDialog is skipped.
                lock(this)
                {
                    if (!noticeFormClosed)
                    {
                        DialogResult dr = noticeForm.ShowDialog(owner);
                    }
                }
            }

            // The loop sets this before it exits, and on both paths it has exited by this point.
            return downloadSucceeded;
		}

        /// <summary>
        /// Closes the notice at most once. Setting the flag before Close makes a later check in
        /// PerformDownload skip the dialog.
        /// </summary>
        private void OnWorkerCompleted(object sender, System.ComponentModel.RunWorkerCompletedEventArgs e)
        {
            lock(this)
            {
                if (!noticeFormClosed)
                {
                    noticeFormClosed = true;
                    noticeForm.Close();
                }
            }
        }
        
        /// <summary>
        /// Runs the shared loop on the worker thread. Its result travels back through
        /// downloadSucceeded, not e.Result.
        /// </summary>
        private void OnWorkerDoWork(object sender, System.ComponentModel.DoWorkEventArgs e)
        {
            PerformDownload();
        }

		// Downloads the file, asking for credentials and retrying when needed.
		private void PerformDownload()
		{
            // credentialArgs stays null until a 401 prompts for credentials. Once set, the args
            // are passed to OnCredentialsSaved when the loop ends.
            CachedDownloader.CredentialRequestEventArgs credentialArgs = null;
            // The first attempt uses the current Windows user's default network credentials.
            System.Net.NetworkCredential networkCredential = System.Net.CredentialCache.DefaultNetworkCredentials;

            while (true)
            {
                System.Console.WriteLine("Downloading {0} to {1} ...", sourceUri.ToString(), targetDirectory);

                fileDownloaded = false; // set to signal if we downloaded file

                // Each attempt gets a fresh request, which the callbacks read through the shared
                // field.
                request = System.Net.WebRequest.Create(sourceUri); // seems we have to create a webrequest for every file we want
                request.Credentials = networkCredential;
                // HTTP connections are closed after each response rather than kept for reuse.
                if (request is System.Net.HttpWebRequest)
                    ((System.Net.HttpWebRequest)(request)).KeepAlive = false;
                
                try
                {
                    // OnResponse runs when headers arrive or the request fails. It or OnRead
                    // signals doneEvent when the attempt is over.
                    System.IAsyncResult asyncResult = request.BeginGetResponse(new AsyncCallback(OnResponse), this);
                                                    
                    // this line implements the timeout, if there is a timeout, the callback fires and the request becomes aborted
                    ThreadPool.RegisterWaitForSingleObject(asyncResult.AsyncWaitHandle, new WaitOrTimerCallback(OnTimeout), this, 20000, true); // timeout is in milliseconds; last arg is true because we only want this once
                                
                    // The response callback wakes us up when it's done
                    doneEvent.WaitOne();
                    // The event is manual-reset, so without Reset the next attempt's WaitOne would
                    // return at once.
                    doneEvent.Reset();

                    // Close the response.  This will close the streams also.
                    response.Close();                
                }
                catch
                {
                    // This can happen if the request was aborted and the response callbacks threw exceptions
                }
                finally
                {
                    // Closing again here covers paths that skipped the Close above. Both fields
                    // end null so the next attempt starts with nothing open.
                    try
                    {
                        if (response != null)
                        {
                            response.Close();
                            response = null;
                        }
                    }
                    catch
                    {
                    }
                
                    try
                    {
                        if (responseStream != null)
                            responseStream.Close();
                        responseStream = null;
                    }
                    catch
                    {
                    }
                }
                                                
                // The state the callbacks left picks the next step: Unauthorized prompts and
                // loops, Retry loops with the same credentials, and Idle or Authorized stop.
                if (state == CachedDownloader.DownloadState.Unauthorized) // we're retrying because of authorization failure
                {
                    System.Console.WriteLine("Invalid username/password.");
                    // Prompts through the event or the built-in dialog. request still holds the
                    // failed request, because OnResponse clears it only after a successful
                    // response.
                    credentialArgs = RequestCredentials();
                    if (!credentialArgs.Cancel)
                    {
                        System.Console.WriteLine("Trying again with username {0}, password {1}, domain {2}. Original challenge header is {3}.", new object[] {credentialArgs.UserName, "********", credentialArgs.Domain, challengeHeader}); //No need for localisation as this is only for diagnostics
                        // Replaces the default credentials for all later attempts.
                        networkCredential = new System.Net.NetworkCredential(credentialArgs.UserName, credentialArgs.Password, credentialArgs.Domain);
                    }
                    else
                    {
                        System.Console.WriteLine("User canceled authorization.");
                        // A canceled prompt still goes through OnCredentialsSaved, which stores
                        // nothing unless SaveCredentials is true.
                        OnCredentialsSaved(this, credentialArgs);
                        // The loop ends with fileDownloaded, which is false after a 401.
                        state = CachedDownloader.DownloadState.Authorized;
                        downloadSucceeded = fileDownloaded;
                        break;
                    }
                }
                else if (state != CachedDownloader.DownloadState.Retry) // no authorization failure else ...
                {
                    // Credentials are offered for saving only once the loop ends on a result other
                    // than a 401, whether or not the file arrived.
                    if (credentialArgs != null)
                    {
                        OnCredentialsSaved(this, credentialArgs);
                    }
                    state = CachedDownloader.DownloadState.Idle;
                    downloadSucceeded = fileDownloaded;
                    break;
                }
            }
		}
		
		/// <summary>
		/// Runs on a thread-pool thread when the 20-second wait elapses before the response
		/// arrives. timedOut is false when the response came first, and then nothing happens.
		/// </summary>
		private void OnTimeout( object stateObject, bool timedOut ) 
		{
			if (timedOut) // timed out
			{
				if (request != null) 
				{
					// Aborting makes the pending EndGetResponse fail with RequestCanceled.
					// OnResponse ignores that failure because this method has already reported it
					// and signalled.
					request.Abort();
					// Authorized here ends the loop without a retry.
					state = CachedDownloader.DownloadState.Authorized;
					ReportError(
						String.Format("Timeout"),
						"Error"); //No need for localisation as this shouldn't happen
            
					// if we don't unblock the workerthread, it hangs
                    doneEvent.Set();
				}
			}
		}
		
        // after we get the response, remember its date and length and set up file receive
        private void OnResponse(System.IAsyncResult result) 
        {
            try 
            {
                buffer = new byte[16384]; // 16K chunks
                
                // Throws for a failed request, including a 401 or a canceled request, which sends
                // control to the catch below.
                response = request.EndGetResponse(result);

                if (response is System.Net.HttpWebResponse) 
                {
                    // HTTP supplies the Last-Modified and Content-Length headers. For file URIs
                    // the values come from the source file itself.
                    remoteLastModified = ((System.Net.HttpWebResponse)(response)).LastModified;
                    remoteLength = ((System.Net.HttpWebResponse)(response)).ContentLength;
                } 
                else if (response is System.Net.FileWebResponse) 
                {
                    System.IO.FileInfo fileInfo = new System.IO.FileInfo(response.ResponseUri.LocalPath);
                    remoteLastModified = fileInfo.LastWriteTime;
                    remoteLength = fileInfo.Length;
                } 

                bytesReceived = 0;
                contentLength = (int)(response.ContentLength);
                // Announces the start. Without a StatusMessage listener this also creates the
                // console progress bar that OnDownloadProgress draws on.
                OnStatusMessage("Downloading", "progress", bytesReceived, contentLength, System.IO.Path.GetFileName(targetFile));

                // Cache check: the local file is reused only when it exists and both its
                // last-write time and length equal the source's. For example, a 5000-byte file
                // stamped with the source time is kept, while a 4999-byte one is downloaded again.
                if (!System.IO.File.Exists(targetFile) || System.IO.File.GetLastWriteTime(targetFile) != remoteLastModified || (new System.IO.FileInfo(targetFile).Length != remoteLength))
                {
                    // File.Create truncates any existing file before the chained reads refill it.
                    fileStream = System.IO.File.Create(targetFile);
                    responseStream = response.GetResponseStream();

                    // Starts the read chain. Each OnRead writes a chunk and begins the next read
                    // until the stream ends.
                    System.IAsyncResult asyncResult = responseStream.BeginRead(buffer, 0, 16384, new AsyncCallback(OnRead), this); 
                }
                else
                {
                    System.Console.WriteLine("Using cached version because the last modified date of the file being downloaded is the same as the cached version: {0}", System.IO.Path.GetFileName(targetFile));
                    // A cache hit counts as a successful download and ends the attempt at once.
                    fileDownloaded = true;
                	state = CachedDownloader.DownloadState.Idle;
                    doneEvent.Set();
                }

                // Clearing request marks the response as handled. OnTimeout and the error text
                // check it for null.
                request = null;
            }
            catch (Exception ex)
            {
                // Defaults used when the server sends none of the headers. They become the error
                // text and caption.
                string server = "Error";
                string poweredBy = "";
                string information = "Error";
            
                if (ex is System.Net.WebException)
                {
                    WebResponse errorResponse = ((System.Net.WebException)(ex)).Response;
                    if (errorResponse != null)
                    {
                        string aspNetVersion = errorResponse.Headers["X-AspNet-Version"];
                        string poweredByHeader = errorResponse.Headers["X-Powered-By"];
                        string sharePointHeader = errorResponse.Headers["Microsoft-SharePointTeamServices"];
                        if (!string.IsNullOrWhiteSpace(aspNetVersion))
                            server = aspNetVersion;
                        if (!string.IsNullOrWhiteSpace(poweredByHeader))
                            poweredBy = poweredByHeader;
                        if (!string.IsNullOrWhiteSpace(sharePointHeader))
                            information = sharePointHeader;
                    }
                    // An aborted request was already reported by OnTimeout, which also woke the loop.
                    if (((System.Net.WebException)(ex)).Status == System.Net.WebExceptionStatus.RequestCanceled)
                        return;
                }

                // Closes whatever was opened before the failure and tolerates errors from each
                // close, so the next attempt starts with no open streams.
                try
                {
                    if (response != null)
                        response.Close();
                    response = null;
                }
                catch
                {
                }
            
                try
                {	
                    if (responseStream != null)
                        responseStream.Close();
                    responseStream = null;
                }
                catch
                {
                }
            
                try
                {
                    if (fileStream != null)
                        fileStream.Close();
                    fileStream = null;
                }
                catch
                {
                }

                // A 401 is not reported as an error. Its challenge header is logged and the loop
                // prompts for credentials.
                if (CachedDownloader.IsUnauthorized(ex)) // unauthorized
                {
                    challengeHeader = ((System.Net.HttpWebResponse)(((System.Net.WebException)(ex)).Response)).Headers["WWW-Authenticate"];
                    System.Console.WriteLine("Attempting to authorize ntlm for the domain, challenge header is {0}", challengeHeader);
                    state = CachedDownloader.DownloadState.Unauthorized;
                }
                else
                {
                    // Without an X-Powered-By header, the message names the request URI and the
                    // exception text.
                    if (poweredBy == "")
                    {
                        poweredBy = String.Format("Request: {0} Exception message : {1}", request != null ? request.RequestUri : sourceUri, ex.Message);
                    }
                
                    // poweredBy becomes the dialog text and server the caption. retry is true only
                    // if an error listener cleared Cancel.
                    bool retry = ReportError(ex, poweredBy, server, information);
                    state = retry ? CachedDownloader.DownloadState.Retry : CachedDownloader.DownloadState.Authorized;
                }

                // Every error path except the canceled one releases the waiting loop.
                doneEvent.Set();

            }
        }

        /// <summary>
        /// True only for a WebException whose response is HTTP with status 401. IsNotFound does the
        /// same for status 404.
        /// </summary>
        public static bool IsUnauthorized(System.Exception ex)
        {
            return (ex != null) && (ex is WebException) && (((WebException)(ex)).Response is HttpWebResponse) && (((HttpWebResponse)(((WebException)(ex)).Response)).StatusCode == System.Net.HttpStatusCode.Unauthorized);
        }

        public static bool IsNotFound(System.Exception ex)
        {
            return (ex != null) && (ex is WebException) && (((WebException)(ex)).Response is HttpWebResponse) && (((HttpWebResponse)(((WebException)(ex)).Response)).StatusCode == System.Net.HttpStatusCode.NotFound);
        }

        private void OnRead(System.IAsyncResult result) 
        {
            try 
            {
                // EndRead returns 0 at the end of the stream. Any positive count is written and
                // followed by another read.
                int bytesRead = responseStream.EndRead(result);

                if (bytesRead > 0) 
                {
                    bytesReceived += bytesRead;
                    // Progress is reported before the chunk is written. When the server gave no
                    // length, the total passed is -1.
                    OnDownloadProgress("Downloading", "progress", bytesReceived, contentLength, System.IO.Path.GetFileName(targetFile));
                    fileStream.Write(buffer, 0, bytesRead);

                    System.IAsyncResult asyncResult = responseStream.BeginRead(buffer, 0, 16384, new AsyncCallback(OnRead), this); 
                } 
                else 
                {
                    // The final event reports current equal to total so the bar ends full.
                    OnDownloadProgress("Downloading", "progress", contentLength, contentLength, System.IO.Path.GetFileName(targetFile));
                    responseStream.Close();
                    responseStream = null;
                    
                    fileStream.Close();
                    fileStream = null;

                	// Stamping the source's time on the file is what lets the cache check in
                	// OnResponse match it on a later download.
                	System.IO.File.SetLastWriteTime(targetFile, remoteLastModified);                   
                    
                    fileDownloaded = true;
                    state = CachedDownloader.DownloadState.Idle;
                    doneEvent.Set();
                }
            }
            catch (Exception ex) 
            {
                string server = "Error";
                string poweredBy = "";
                string information = "Error";

                if (ex is System.Net.WebException)
                {
                    WebResponse errorResponse = ((System.Net.WebException)(ex)).Response;
                    if (errorResponse != null && errorResponse.Headers != null)
                    {
                        // Each value is overwritten by its header, which is null when that header
                        // is absent.
                        server = errorResponse.Headers["X-AspNet-Version"];
                        poweredBy = errorResponse.Headers["X-Powered-By"];
                        information = errorResponse.Headers["Microsoft-SharePointTeamServices"];
                    }
                }
            
                try
                {
                    if (response != null)
                        response.Close();
                    response = null;
                }
                catch
                {
                }
            
                try
                {	
                    if (responseStream != null)
                        responseStream.Close();
                    responseStream = null;
                }
                catch
                {
                }
            
                try
                {
                    if (fileStream != null)
                        fileStream.Close();
                    fileStream = null;
                }
                catch
                {
                }

                // When request has been cleared or has no URI, a fixed message replaces the
                // request description.
                if (poweredBy == "")
                {
                    if (request != null && request.RequestUri != null && ex.Message != null)
                        poweredBy = String.Format("Request: {0} Exception message : {1}", request.RequestUri, ex.Message);
                    else
                        poweredBy = "Internal error: This exception wasn't supposed to be thrown!";
                }

                // Read failures never prompt for credentials. They are reported and then either
                // retried or ended.
                bool retry = ReportError(ex, poweredBy, server, information);
                state = retry ? CachedDownloader.DownloadState.Retry : CachedDownloader.DownloadState.Authorized;
                doneEvent.Set();
            }
        }
        
        /// <summary>
        /// Builds the prompt args from the failed request's URI and host, and returns them after
        /// the handler or dialog has filled them in. Cancel is true when the user declined.
        /// </summary>
        private CachedDownloader.CredentialRequestEventArgs RequestCredentials()
        {
            CachedDownloader.CredentialRequestEventArgs args = new CachedDownloader.CredentialRequestEventArgs();
            args.Url = request.RequestUri.ToString();
            args.Host = request.RequestUri.Host;
            OnCredentialsRequested(this, args);
            return args;
        }
        #endregion download dialog

		#region credentials events
		// Event arguments
		public sealed class CredentialRequestEventArgs : System.ComponentModel.CancelEventArgs
		{
			/// <summary>
			/// Url and Host are filled in before the event is raised. A handler sets the user name,
			/// domain and password, or sets Cancel.
			/// </summary>
			public string Url = String.Empty; // in
			public string Host = String.Empty; // in
			public string UserName = String.Empty; // out
			public string Domain = String.Empty; // out
			public string Password = String.Empty; // out
			/// <summary>
			/// SaveCredentials comes back from the prompt and decides in OnCredentialsSaved whether
			/// anything is stored.
			/// </summary>
			public bool SaveCredentials = false; // in/out
		}

		// Event delegate
		public delegate void CredentialsSaveEventHandler(object sender, CachedDownloader.CredentialRequestEventArgs e);

		// delegate type
		public delegate void CredentialsRequestEventHandler(object sender, CachedDownloader.CredentialRequestEventArgs e);

		// Events
		public event CachedDownloader.CredentialsRequestEventHandler CredentialsRequested;

		public event CachedDownloader.CredentialsSaveEventHandler CredentialsSaved;

		// method that raises the request event
		private void OnCredentialsRequested(object sender, CachedDownloader.CredentialRequestEventArgs e)
		{
			// With no handler, a credentials dialog is shown. Called from a non-UI thread, the
			// method is re-invoked on the owner form's thread, where InvokeRequired is false and
			// the dialog is shown.
			if (CredentialsRequested == null) // nobody is listening for the event
			{
				CredentialsDialog dialog = new CredentialsDialog(request.RequestUri.Host);
				dialog.ShowDomain = true;
				dialog.SaveCredentials = true;
				dialog.RememberCredentials = true;
				dialog.ShowRememberOption = true;
				Form owner = CredentialsDialog.OwnerForm;

				// Check InvokeRequired.
				if (owner != null && owner.InvokeRequired)
					owner.Invoke(new CachedDownloader.CredentialsRequestEventHandler(OnCredentialsRequested), new object[] { sender, e });
				else
				{
					// OK copies the entered values and the remember choice. Any other result
					// cancels and clears SaveCredentials, so nothing is stored.
					DialogResult dialogResult = dialog.ShowPrompt(owner);
					if (dialogResult == DialogResult.OK)
					{
						e.UserName = dialog.UserName;
						e.Password = dialog.Password;
						e.Domain = dialog.Domain;
						e.SaveCredentials = dialog.RememberCredentials;
					}
					else // Cancel
					{
						e.Cancel = true;
						e.SaveCredentials = false;
					}
				}
			}
			else
			{
				CredentialsRequested.Invoke(sender, e);
			}
		}

		// method that raises the save event
		public void OnCredentialsSaved(object sender, CachedDownloader.CredentialRequestEventArgs e)
		{
			// Nothing happens unless SaveCredentials is set. Then either the event handler or a
			// dialog for the host stores the credentials.
			if (e.SaveCredentials)
			{
				if (CredentialsSaved == null) // nobody is listening for the event
				{
					CredentialsDialog dialog = new CredentialsDialog(e.Host);
					// Passes true only when the prompt was not canceled.
					dialog.StoreCredentials(!e.Cancel && e.SaveCredentials);
				}
				else
				{
					CredentialsSaved.Invoke(sender, e);
				}
			}
		}
		#endregion credentials events

		#region status events
		// Event arguments
		public sealed class StatusEventArgs : System.EventArgs
		{
			public string Operation = string.Empty;
			public string Target = string.Empty;
			public int Current = 0;
			public int Total = 0;
			public string Message = string.Empty;

            public StatusEventArgs(string operation, string target, int current, int total, string message)
            {
                Operation = operation;
                Target = target;
                Current = current;
                Total = total;
                Message = message;
            }
        }

		// Event delegate
		public delegate void StatusEventHandler(object sender, CachedDownloader.StatusEventArgs e);

		// Events
		public event CachedDownloader.StatusEventHandler StatusMessage;

		public event CachedDownloader.StatusEventHandler DownloadProgress;

		// method that raises the status event
		private void OnStatusMessage(string operation, string target, int current, int total, string message)
		{
			// Without a StatusMessage listener, a new console progress bar replaces any earlier
			// one and draws the first state.
			if (StatusMessage != null)
            {
                StatusMessage.Invoke(this, new CachedDownloader.StatusEventArgs(operation, target, current, total, message));
			}
			else
			{
				this.progressBar = new ConsoleProgressBar();
                this.progressBar.DrawProgress(current, total, message);
			}
		}

		// method that raises the progress event
		private void OnDownloadProgress(string operation, string target, int current, int total, string message)
		{
			// Without a DownloadProgress listener, progress goes to the console bar, which exists
			// only if OnStatusMessage also had no listener.
			if (DownloadProgress != null)
            {
                DownloadProgress.Invoke(this, new CachedDownloader.StatusEventArgs(operation, target, current, total, message));
			}
			else
			{
				if (this.progressBar != null)
                    this.progressBar.DrawProgress(current, total, message);
			}
		}
		#endregion status events

        #region error event
        // Event arguments
		public sealed class ErrorNotificationEventArgs : System.ComponentModel.CancelEventArgs
		{
			public System.Exception Error = null;
            public string Text = string.Empty; // message to user
            public string Caption = string.Empty; // caption for dialog
			/// <summary>
			/// ShowRetry is only a hint for listeners; the built-in message box offers only OK.
			/// </summary>
			public bool ShowRetry = false;

            public ErrorNotificationEventArgs(System.Exception error, string text, string caption)
            {
                Error = error;
                Text = text;
                Caption = caption;
            }
        }

		// Event delegate
		public delegate void ErrorEventHandler(object sender, CachedDownloader.ErrorNotificationEventArgs e);

		// Event
		public event CachedDownloader.ErrorEventHandler ErrorOccurred;

		// method that raises the event
		private void OnErrorOccurred(object sender, CachedDownloader.ErrorNotificationEventArgs e)
		{
			// The fallback message box is shown on the owner form's thread. It never clears
			// Cancel, so errors with no listener are not retried.
			if (ErrorOccurred == null) // nobody is listening for the event
			{
				Form owner = GetActiveOwnerForm();
				
				// Check InvokeRequired
				if (owner != null && owner.InvokeRequired)
					owner.Invoke(new CachedDownloader.ErrorEventHandler(OnErrorOccurred), new object[] { sender, e });
				else
				{
					DialogResult dr = MessageBox.Show(owner, e.Text, e.Caption, MessageBoxButtons.OK, MessageBoxIcon.Stop, MessageBoxDefaultButton.Button1);
				}
			}
			else
			{
				ErrorOccurred.Invoke(sender, e);
			}
		}

		/// <summary>
		/// Reports a message with no exception, and the retry answer is ignored.
		/// </summary>
		private void ReportError(string text, string caption) 
		{
			bool retry = ReportError(null, text, caption, "Error");
		}

        private bool ReportError(System.Exception error, string text, string caption, string information)
        {
            CachedDownloader.ErrorNotificationEventArgs e = new CachedDownloader.ErrorNotificationEventArgs(error, text, caption);
            e.Cancel = true; // a listener sets this to false to have the download retried
            // ShowRetry is true only when information is exactly "Downloading digest". The calls
            // in this class pass a response header value or "Error".
            e.ShowRetry = (information == "Downloading digest" ? true : false);
            OnErrorOccurred(this, e);
            // Returns true only when a listener set Cancel to false.
            return !e.Cancel;
        }
        #endregion error event

        #region owner form
        /// <summary>
        /// Prefers DefaultOwnerForm. Otherwise it returns the last open form, in OpenForms order,
        /// that owns no forms, or null when none qualifies.
        /// </summary>
        public static System.Windows.Forms.Form GetActiveOwnerForm()
        {
            if (DefaultOwnerForm != null)
                return DefaultOwnerForm;
            
            Form result = null;
            foreach (Form form in System.Windows.Forms.Application.OpenForms)
            {
                if ((form.OwnedForms == null) || (form.OwnedForms.Length == 0))
                    result = form;
            }
            return result;
        }
        #endregion owner form
    } // end class
} // end namespace
