/*
 * Answers proxy authentication requests from ProxyEvents with a credentials prompt and copies the
 * entered domain, user name and password into the request's proxy credentials. The private
 * constructor of the single static instance subscribes to both events. OnAuthClosed depends on
 * CreateDialog having stored the dialog it last built.
 */
using System.Net;
using System.Windows.Forms;

namespace ActionEnumeration
{
	internal sealed class ProxyAuthHandler
	{
		private bool firstRequest = true;
		private CredentialsDialog activeDialog = null;
		private ProxyAuthHandler()
		{
			ProxyEvents.Instance.AuthRequested += new ProxyEvents.AuthRequestHandler(this.OnAuthRequested);
			ProxyEvents.Instance.AuthClosed += new ProxyEvents.AuthClosedHandler(this.OnAuthClosed);
		}
		private static readonly ProxyAuthHandler instance = new ProxyAuthHandler();
		public static ProxyAuthHandler Instance
		{
			get
			{
				return ProxyAuthHandler.instance;
			}
		}
		private void OnAuthRequested(object sender, ProxyEvents.ProxyAuthRequestArgs e)
		{
			Form form = CachedDownloader.GetActiveOwnerForm();
			// A request raised off the UI thread is re-run on the owner form's thread. Invoke
			// blocks, so e is filled in before the raising thread continues.
			if (form != null && form.InvokeRequired)
			{
				form.Invoke(new ProxyEvents.AuthRequestHandler(this.OnAuthRequested), new object[]
				{
					sender,
					e
				});
				return;
			}
			CredentialsDialog dialog = this.CreateDialog(e);
			DialogResult dialogResult = dialog.ShowPrompt(form);
			// OK copies the credentials and clears Cancel. Any other dialog result sets Cancel to
			// true.
			if (dialogResult == DialogResult.OK)
			{
				e.Request.ProxyCredentials.Domain = dialog.Domain;
				e.Request.ProxyCredentials.UserName = dialog.UserName;
				e.Request.ProxyCredentials.Password = dialog.Password;
				e.Cancel = false;
				return;
			}
			e.Cancel = true;
		}
		private void OnAuthClosed(object sender, ProxyEvents.ProxyAuthClosedArgs e)
		{
			if (this.activeDialog.CloseOnAuthClosed)
			{
				this.activeDialog.CloseDialog(true);
			}
		}
		private CredentialsDialog CreateDialog(ProxyEvents.ProxyAuthRequestArgs e)
		{
			IWebProxy defaultWebProxy = WebRequest.DefaultWebProxy;
			string text = StringResources3.BTSIntegration_TheProxyIsRequestingAuthentication;
			// The event's message replaces the default text only when it is non-empty. A non-empty
			// proxy name is appended to both the caption and the message.
			if (e.Message != null && e.Message.Length > 0)
			{
				text = e.Message;
			}
			string text2 = StringTable.GetResourceString(157661);
			if (e.ProxyName != null && e.ProxyName.Length > 0)
			{
				text2 = text2 + StringTable.GetResourceString(33685) + e.ProxyName;
				text = text + StringTable.GetResourceString(33685) + e.ProxyName;
			}
			else
			{
				text += StringTable.GetResourceString(14492);
			}
			CredentialsDialog dialog = new CredentialsDialog(text2, StringResources3.BTSIntegration_ProxyAuthentication, text);
			if (this.firstRequest)
			{
				e.IsRetry = false;
			}
			else
			{
				dialog.AllowSave = !e.IsRetry;
			}
			dialog.AllowSave = true;
			dialog.ShowDomain = true;
			dialog.CloseOnAuthClosed = true;
			dialog.KeepOnTop = true;
			// The dialog is stored so OnAuthClosed can close it when AuthClosed is raised.
			this.activeDialog = dialog;
			return dialog;
		}
	}
}
