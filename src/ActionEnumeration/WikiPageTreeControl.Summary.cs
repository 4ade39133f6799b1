using Tordaza.BowTieXP.Data;

namespace ActionEnumeration
{
	internal sealed partial class WikiPageTreeControl
	{
		/// <summary>Shows the case file's numbers of wiki groups and pages after the first column's caption.</summary>
		private void ShowGroupAndPageCounts()
		{
			int pages = 0;
			foreach (WikiGroup group in CaseFile.WikiGroupContainer.WikiGroups)
				pages += group.WikiPages.Count;
			ListView.Columns[0].Text += " (" + CaseFile.WikiGroupContainer.WikiGroups.Count + " / " + pages + ")";
		}
	}
}
