/*
 * A multiline text box without scroll bars that forwards Enter, Escape and loss of focus to its
 * owner. The owner is an InlineEditLabel or an InlineEditHost passed to the constructor. Enter and
 * losing focus commit the edit, and Escape cancels it.
 */
using System;
using System.Windows.Forms;

namespace ActionEnumeration
{
    /* Text box used for inline editing
	 */
    sealed class EditorTextBox : TextBox
    {
        /// <summary>
        /// At most one owner is set, chosen by the constructor used; the parameterless constructor
        /// sets neither, so keys keep only the base behaviour.
        /// </summary>
        InlineEditLabel nc = null;
        InlineEditHost ct = null;

        public EditorTextBox()
        {
            this.Multiline = true;
            this.ScrollBars = ScrollBars.None;
        }
        public EditorTextBox(InlineEditLabel ncp)
        {
            nc = ncp;
            this.Multiline = true;
            this.ScrollBars = ScrollBars.None;
        }

        public EditorTextBox(InlineEditHost ncp)
        {
            ct = ncp;
            this.Multiline = true;
            this.ScrollBars = ScrollBars.None;
        }

        protected override void OnKeyPress(KeyPressEventArgs e)
        {
            base.OnKeyPress(e);
            // Marking Enter handled stops the multiline box from inserting a line break.
            if (e.KeyChar == '\r')
            {
				if (nc != null) nc.CommitEdit();
                if (ct != null) ct.CommitEdit();
                e.Handled = true;
            }
            // 0x1b is the Escape character.
            if (e.KeyChar == 0x1b)
            {
				if (nc != null) nc.CancelEdit();
                if (ct != null) ct.CancelEdit();
                e.Handled = true;
            }
        }
        protected override void OnClick(EventArgs e)
        {
            base.OnClick(e);
		}
		protected override void OnLeave(EventArgs e)
		{
			base.OnLeave(e);
		}
		protected override void OnLostFocus(EventArgs e)
        {
			// Losing focus commits, so clicking elsewhere keeps the typed text.
			if (nc != null) nc.CommitEdit();
            if( ct != null) ct.CommitEdit();
        }
    }
}
