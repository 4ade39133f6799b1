using System;

namespace ActionEnumeration
{
	public sealed partial class WebViewForm
	{
		/// <summary>
		/// Starts the browser core. No web view runtime runs here, so the core is never created: the error is
		/// kept and the form stays an empty frame until it is closed.
		/// </summary>
		private void InitializeWebView()
		{
			initializationError = new PlatformNotSupportedException();
			RaiseStartedForTests();
		}

		private bool CanUseWebView()
		{
			return IsWebViewAlive() && webView.CoreWebView != null;
		}

		/// <summary>Drops the browser's profile folder that the constructor created.</summary>
		private void ReleaseWebView()
		{
			DeleteUserDataFolder(userDataFolder);
		}
	}
}
