namespace Tordaza.BowTieXP.Data {
	public interface IHasSirAnswers {
		EntityList<Tordaza.BowTieXP.Data.Incidents.SirQuestionAnswer> SirQuestionAnswers { get; }
	}
	public interface IHasTreeViewFilterTopLevelCriteria {
		TreeViewFilterTopLevelCrit TvwFilterTopLevelCrit { get; }
	}
	/// <summary>
	/// Adds custom column headers and custom rows per entity to the basic quality check.
	/// </summary>
	public interface IQualityCheckWithCustomColumnsAndRows : IQualityCheck {
		AbstractListViewColumn[] CreateColumnHeaders(Entity et);
		AbstractListViewItem CreateListViewItem(Entity et);
	}
	/// <summary>
	/// Run receives a window owner for dialogs, the case file and a title. IReportRequestSelection
	/// lets a report ask for a selection through an event.
	/// </summary>
	public interface IReport {
		string Category { get; }
		string Title { get; }
		string Description { get; }
		BowTieCaseFile CaseFile { get; }
		event IReportRequestSelectionEventHandler IReportRequestSelection;
		void Run(System.Windows.Forms.IWin32Window dialogOwner, BowTieCaseFile casefile, string caseTitle);
	}
	public delegate void IReportRequestSelectionEventHandler(object sender, IReportRequestSelectionEventArgs evtArgs);
	public delegate void RequestAddNewEntityEventHandler(object sender, RequestAddNewEntityEventArgs e);
	public delegate void RequestEditEntitiesEventHandler(object sender, RequestEditEntitiesEventArgs e);
	public delegate void RequestGoToDefinitionEventHandler(object sender, RequestGoToDefinitionEventArgs e);
	public delegate void RequestOverviewReportEventHandler(object sender, RequestOverviewReportEventArgs e);
	public delegate void RequestPasteSpecialEventHandler(object sender, RequestPasteSpecialEvtArgs e);
	public delegate void RiskMatrixDataChangedHandler(object sender, RiskMatrixDataChangedEventArgs e);
}
