using System;
using System.Windows.Forms;
using Tordaza.Windows.Forms;

namespace ActionEnumeration
{
    public sealed partial class CheckoutForm
    {
        /// <summary>The help button asks for the form's help, as F1 does.</summary>
        private void OnHelpClick(object sender, EventArgs e)
        {
            OnHelpRequested(new HelpEventArgs(MousePosition));
        }

        /// <summary>
        /// The column headers come from the resources with the term placeholders left in; once the tree is filled
        /// they are given the open file's terms, as the root rows are.
        /// </summary>
        private void SetTreeViewLabels()
        {
            foreach (ClvColumnHeader column in itemListView.Columns)
                column.Text = CaseFile.ToTerm(column.Text);
        }
    }
}
