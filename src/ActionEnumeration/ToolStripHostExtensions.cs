/*
 * Extension methods set Enabled or Text on a ToolStripControlHost, skipping the change when the
 * host is null or its hosted control is missing or disposed. Each setter stores its value in a
 * small object whose Apply method is passed to ApplyIfAlive, which runs it only after those
 * checks.
 */
using System;
using System.Windows.Forms;

namespace ActionEnumeration
{
public static class ToolStripHostExtensions
{
	public static void SetEnabled(this ToolStripControlHost host, bool enabled)
	{
		EnabledSetter enabledSetter = new EnabledSetter();
		enabledSetter.enabled = enabled;
		ApplyIfAlive(host, enabledSetter.Apply);
	}

	public static void SetText(this ToolStripControlHost host, string text)
	{
		TextSetter textSetter = new TextSetter();
		textSetter.text = text;
		ApplyIfAlive(host, textSetter.Apply);
	}

	private static void ApplyIfAlive(ToolStripControlHost host, Action<ToolStripControlHost> action)
	{
		if (host == null)
		{
			return;
		}
		Control control = host.Control;
		// When either check fails the method just returns, so callers get no sign that the value
		// was not applied.
		if (control == null || control.IsDisposed)
		{
			return;
		}
		action(host);
	}

	private sealed class EnabledSetter
	{
		public bool enabled;

		internal void Apply(ToolStripControlHost host)
		{
			host.Enabled = enabled;
		}
	}

	private sealed class TextSetter
	{
		public string text;

		internal void Apply(ToolStripControlHost host)
		{
			host.Text = text;
		}
	}
}
}
