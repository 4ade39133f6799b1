using Tordaza.BowTieXP;
using Tordaza.Windows.Forms;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Net;
using System.Runtime.InteropServices;
using System.Threading.Tasks;
using System.Windows.Forms;

namespace ActionEnumeration
{
	public sealed partial class WebViewForm : Form, ICookieSource
	{
		private WebViewControl webView;

		private NavigationRedirector redirector;

		private readonly string userDataFolder;

		private bool isClosing;

		private const int E_ABORT = -2147467260;

		private Exception initializationError;

		private static readonly object LoaderLock;

		private static readonly List<WebViewLoader> ActiveLoaders;

		private const int E_NOINTERFACE = -2147467262;

		private const int RPC_E_DISCONNECTED = -2147417848;

		private const int DefaultDeleteAttempts = 3;

		private static readonly int[] RetryDelays;

		private CookieCollection cookies;

		private global::System.Windows.Forms.StatusStrip statusStrip;

		private ToolStripStatusLabel ignoreCertificatesLabel;

		static WebViewForm()
		{
			LoaderLock = new object();
			ActiveLoaders = new List<WebViewLoader>();
			RetryDelays = new int[5] { 200, 500, 1000, 2000, 5000 };
			string loaderPath = Config.Inst.InstalledWebViewLoaderPath;
			// The loader path is set once, before any form creates a web view.
			WebViewLoader.SetLoaderPath(loaderPath);
		}

		public WebViewForm(Uri serverUri, Uri redirectUri)
		{
			DpiTools.PatchDpi(this);
			redirector = new NavigationRedirector(serverUri, redirectUri, Navigate);
			userDataFolder = CreateUserDataFolder();
			// Components must exist before the web view setup shows the status strip and before
			// the DPI update sets the label image.
			InitializeComponent();
			Text = serverUri.Authority + serverUri.AbsolutePath;
			InitializeWebViewControl();
			UpdateDpiImages(this.GetDeviceDpi(), this.GetDeviceDpi());
		}

		private static Action<WebViewForm> OnEnsureCoreWebView2StartedForTests { get; set; }

#if !MONO
		protected override void OnDpiChanged(DpiChangedEventArgs e)
		{
			base.OnDpiChanged(e);
			UpdateDpiImages(e.DeviceDpiOld, e.DeviceDpiNew);
		}
#endif

		private void UpdateDpiImages(int oldDpi, int newDpi)
		{
			DpiTools.FixFormIcon(this, 32);
			ignoreCertificatesLabel.Image = global::Tordaza.Windows.Forms.DpiTools.ImageFromSvg(StringTable.GetResourceString(163851), DpiControlExtensions.From96Dpi(this, 16));
		}

		private void RaiseStartedForTests()
		{
			Action<WebViewForm> action = OnEnsureCoreWebView2StartedForTests;
			if (action != null)
			{
				// The hook is cleared before it runs, so it fires at most once.
				OnEnsureCoreWebView2StartedForTests = null;
				action(this);
			}
		}

		private Exception GetInitializationError()
		{
			return initializationError;
		}

		private static Subscription SubscribeCleanup(WebViewLoader loader, string folder)
		{
			if (loader == null)
			{
				return null;
			}
			Subscription subscription = new Subscription
			{
				Loader = loader
			};
			subscription.Handler = (sender, e) =>
			{
				if (Unsubscribe(subscription))
				{
					DeleteUserDataFolder(folder, DefaultDeleteAttempts);
				}
			};
			lock (LoaderLock)
			{
				// The static list holds a reference to each loader until Unsubscribe removes it
				// after Completed has fired.
				ActiveLoaders.Add(loader);
			}
			loader.Completed += subscription.Handler;
			return subscription;
		}

		private static bool Unsubscribe(Subscription subscription)
		{
			// Interlocked.Exchange lets only the first caller through, so the handler is detached,
			// the loader removed and the folder deleted at most once, even when Completed and a
			// direct call race.
			if (subscription == null || System.Threading.Interlocked.Exchange(ref subscription.Released, 1) != 0)
			{
				return false;
			}
			subscription.Loader.Completed -= subscription.Handler;
			lock (LoaderLock)
			{
				ActiveLoaders.Remove(subscription.Loader);
			}
			return true;
		}

		private bool IsClosing
		{
			get
			{
				if (!isClosing && !IsDisposed)
				{
					return Disposing;
				}
				return true;
			}
		}

		private bool IsWebViewAlive()
		{
			if (!IsClosing && webView != null)
			{
				return !webView.IsDisposed;
			}
			return false;
		}

		private bool IsShutdownException(Exception exception)
		{
			bool shuttingDown = (IsClosing || webView == null || webView.IsDisposed) ? true : false;
			return IsShutdownException(exception, shuttingDown);
		}

		private static bool IsShutdownException(Exception exception, bool shuttingDown)
		{
			// Outside shutdown nothing counts as a shutdown exception, so the catch filters let
			// the error propagate.
			if (!shuttingDown)
			{
				return false;
			}
			if (exception is ObjectDisposedException)
			{
				return true;
			}
			if (exception is COMException ex)
			{
				int errorCode = ex.ErrorCode;
				// Only these three COM codes are treated as teardown noise; any other COM error
				// propagates.
				if (errorCode != E_ABORT && errorCode != E_NOINTERFACE)
				{
					return errorCode == RPC_E_DISCONNECTED;
				}
				return true;
			}
			return exception is InvalidOperationException;
		}

		private void InitializeWebViewControl()
		{
			SuspendLayout();
			webView = new WebViewControl();
			webView.Location = new global::System.Drawing.Point(0, 0);
			webView.Dock = global::System.Windows.Forms.DockStyle.Fill;
			webView.Name = StringTable.GetResourceString(163882);
			Controls.Add(webView);
			ResumeLayout(false);
			base.Load += OnFormLoad;
			base.FormClosing += OnFormClosing;
			statusStrip.Visible = false;
			if (Config.Inst.BowTieServer_IgnoreCertificateErrors)
			{
				statusStrip.Visible = true;
			}
			InitializeWebView();
		}

		private void Navigate(string url)
		{
			if (!CanUseWebView())
			{
				return;
			}
			try
			{
				webView.CoreWebView.Navigate(url);
			}
			catch (Exception ex) when (IsShutdownException(ex))
			{
				Console.WriteLine(StringTable.GetResourceString(163903) + ex.Message);
			}
		}

		private void OnNavigationRequested(object sender, NavigationRequestEventArgs e)
		{
			if (!CanUseWebView() || redirector == null)
			{
				return;
			}
			try
			{
				string message = global::System.String.Format(StringTable.GetResourceString(164041), e.Uri);
				Console.WriteLine(message);
				// The redirect decision uses the requested URI, not the view's current Source.
				string url = e.Uri.ToString();
				redirector.HandleNavigation(new Uri(url));
			}
			catch (Exception ex) when (IsShutdownException(ex))
			{
				Console.WriteLine(StringTable.GetResourceString(164132) + ex.Message);
			}
		}

		private void OnServerCertificateError(object sender, CertificateErrorEventArgs e)
		{
			if (!IsClosing && Config.Inst.BowTieServer_IgnoreCertificateErrors)
			{
				// Certificate errors are accepted only while the form is open and the setting is
				// on; otherwise the default action stands.
				e.Action = CertificateErrorAction.AlwaysAllow;
			}
		}

		private void OnWebResourceResponse(object sender, WebResourceResponseEventArgs e)
		{
			if (IsClosing)
			{
				e.Handled = true;
				return;
			}
			IReadOnlyList<CookieHeader> headers = e.AvailableHeaders;
			if (headers != null && System.Linq.Enumerable.Any(headers))
			{
				// When several headers are offered the last one is used; the event is always
				// marked handled, even while closing.
				e.SelectedHeader = System.Linq.Enumerable.Last(headers);
			}
			e.Handled = true;
		}

		protected override void Dispose(bool disposing)
		{
			// The flag is set and the redirector cleared first, so event handlers and cookie
			// fetches that run during disposal return early.
			isClosing = true;
			redirector = null;
			try
			{
				if (!disposing)
				{
					return;
				}
				try
				{
					ReleaseWebView();
				}
				finally
				{
					// The control is disposed even when ReleaseWebView throws, and base.Dispose
					// runs in the outer finally regardless.
					try
					{
						webView?.Dispose();
					}
					catch (Exception ex) when (IsShutdownException(ex))
					{
						Console.WriteLine(StringTable.GetResourceString(164292) + ex.Message);
					}
				}
			}
			finally
			{
				base.Dispose(disposing);
			}
		}

		private static string CreateUserDataFolder()
		{
			string path = Config.Inst.GetWebView2UserDataPath();
			string path2 = string.Format(StringTable.GetResourceString(164411), global::System.Diagnostics.Process.GetCurrentProcess().Id, global::System.Guid.NewGuid());
			string text = global::System.IO.Path.Combine(path, path2);
			global::System.IO.Directory.CreateDirectory(text);
			return text;
		}

		private static void DeleteUserDataFolder(string folder, int attempts = DefaultDeleteAttempts)
		{
			// A null, empty or already removed folder is a no-op; the first delete is tried
			// synchronously and only a failure schedules retries.
			if (string.IsNullOrEmpty(folder) || !global::System.IO.Directory.Exists(folder))
			{
				return;
			}
			try
			{
				global::System.IO.Directory.Delete(folder, recursive: true);
			}
			catch (global::System.Exception ex)
			{
				ScheduleDeleteRetry(folder, ex, attempts);
			}
		}

		private static void ScheduleDeleteRetry(string folder, global::System.Exception error, int attempts)
		{
			global::System.Console.WriteLine(StringTable.GetResourceString(164454) + folder + StringTable.GetResourceString(164531) + error.Message);
			// Retries run on the thread pool so a locked profile folder never blocks the closing
			// form.
			global::System.Threading.Tasks.Task.Run(async () =>
			{
				for (int attempt = 0; attempt < attempts; attempt++)
				{
					try
					{
						// The delay index is clamped to the last entry, so with 3 attempts the
						// waits are 200, 500 and 1000 ms, and any attempt past the fifth waits
						// 5000 ms.
						int delay = RetryDelays[Math.Min(attempt, RetryDelays.Length - 1)];
						await Task.Delay(delay);
						if (global::System.IO.Directory.Exists(folder))
						{
							global::System.IO.Directory.Delete(folder, recursive: true);
						}
						// A folder that is already gone counts as success and stops the retries.
						return;
					}
					catch (global::System.Exception)
					{
						global::System.Console.WriteLine(StringTable.GetResourceString(164786) + folder + StringTable.GetResourceString(164883));
					}
				}
				global::System.Console.WriteLine(StringTable.GetResourceString(164916) + folder);
			});
		}

		public CookieCollection Cookies
		{
			get
			{
				return cookies;
			}
		}

		private async Task<CookieCollection> FetchCookiesAsync()
		{
			if (!CanUseWebView() || redirector == null)
			{
				return null;
			}
			Uri serverUri = redirector.ServerUri;
			string serverUrl = serverUri.ToString();
			SaveAsDialogHost host = webView.CoreWebView;
			List<CookieDescriptor> cookieList = await host.CookieManager.GetCookiesAsync(serverUrl);
			// The form can close while the cookie query is awaited, so the web view is checked
			// again before it is used.
			if (!CanUseWebView())
			{
				return null;
			}
			if (cookieList == null || cookieList.Count == 0)
			{
				return null;
			}
			Console.WriteLine(string.Format(StringTable.GetResourceString(165033), cookieList?.Count, serverUrl));
			CookieContainer container = new CookieContainer();
			// The cookies are joined into one header and parsed by CookieContainer against the
			// server address, so the result holds only what SetCookies accepts for that URI.
			string header = string.Join(StringTable.GetResourceString(6152), cookieList.Select(item => FormatCookie(item.ToSystemNetCookie())));
			container.SetCookies(serverUri, header);
			return container.GetCookies(serverUri);
		}

		private static string FormatCookie(Cookie cookie)
		{
			string text = cookie.Name + StringTable.GetResourceString(159814) + cookie.Value;
			if (!string.IsNullOrEmpty(cookie.Path))
			{
				text = text + StringTable.GetResourceString(164538) + cookie.Path;
			}
			// DateTime.MinValue marks a session cookie, which gets no expiry attribute.
			if (cookie.Expires != global::System.DateTime.MinValue)
			{
				text  += string.Format(StringTable.GetResourceString(164553), cookie.Expires);
			}
			if (cookie.HttpOnly)
			{
				text  += StringTable.GetResourceString(164584);
			}
			if (cookie.Secure)
			{
				text  += StringTable.GetResourceString(164605);
			}
			return text;
		}

		private void OnFormLoad(object sender, EventArgs e)
		{
			LoadWindowSettings();
		}

		private void OnFormClosing(object sender, FormClosingEventArgs e)
		{
			isClosing = true;
			SaveWindowSettings();
		}

		private void LoadWindowSettings()
		{
			NavigationRedirector currentRedirector = redirector;
			Uri uri = currentRedirector?.Redirect;
			if (uri == null)
			{
				return;
			}
			// Window placement is stored per redirect address; without one nothing is loaded or
			// saved.
			string text = StringTable.GetResourceString(164622) + uri.ToString();
			Config.Inst.LoadSettings(this, text);
		}

		private void SaveWindowSettings()
		{
			Uri uri = redirector?.Redirect;
			if (uri == null)
			{
				return;
			}
			string text = StringTable.GetResourceString(164622) + uri.ToString();
			Config.Inst.SaveSettings(this, text);
		}

		private void InitializeComponent()
		{
			global::System.ComponentModel.ComponentResourceManager componentResourceManager = new global::System.ComponentModel.ComponentResourceManager(typeof(CookieLoginForm));
			statusStrip = new global::System.Windows.Forms.StatusStrip();
			ignoreCertificatesLabel = new global::System.Windows.Forms.ToolStripStatusLabel();
			statusStrip.SuspendLayout();
			SuspendLayout();
			statusStrip.Items.AddRange(new global::System.Windows.Forms.ToolStripItem[1] { ignoreCertificatesLabel });
			componentResourceManager.ApplyResources(statusStrip, StringTable.GetResourceString(157242));
			statusStrip.Name = StringTable.GetResourceString(157242);
			componentResourceManager.ApplyResources(ignoreCertificatesLabel, StringTable.GetResourceString(164655));
			ignoreCertificatesLabel.Name = StringTable.GetResourceString(164655);
			ignoreCertificatesLabel.Tag = StringTable.GetResourceString(164698);
			componentResourceManager.ApplyResources(this, StringTable.GetResourceString(1508));
			base.AutoScaleMode = global::System.Windows.Forms.AutoScaleMode.Dpi;
			Controls.Add(statusStrip);
			base.MaximizeBox = false;
			base.MinimizeBox = false;
			base.Name = StringTable.GetResourceString(164737);
			Tag = StringTable.GetResourceString(38602);
			statusStrip.ResumeLayout(false);
			statusStrip.PerformLayout();
			ResumeLayout(false);
			PerformLayout();
		}

		private sealed class Subscription
		{
			internal WebViewLoader Loader;

			internal EventHandler<CompletionEventArgs> Handler;

			internal int Released;
		}
	}
}
