using Tordaza.BowTieXP.Data;

namespace ActionEnumeration
{
	public sealed partial class DisplayOptionsDialog
	{
		/// <summary>
		/// Opens the dialog on a profile of the file: the options panel edits the profile's options in place,
		/// as it edits the file's own options otherwise.
		/// </summary>
		public DisplayOptionsDialog(BowTieCaseFile caseFile, DiagramDisplayOptionsProfile profile)
			: this()
		{
			CurrentCaseFile = caseFile;
			this.diagramDisplayOptionsControl1.DisplayOptions = profile.DisplayOptions;
		}
	}
}
