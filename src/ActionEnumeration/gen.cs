namespace ActionEnumeration {
	/// <summary>
	/// Unspecified is 0, so a new or unset value reads as Unspecified.
	/// </summary>
	public enum ItemKind : int {
		Unspecified = 0,
		Primary = 1,
		Secondary = 2,
		Tertiary = 3,
		Cause = 4,
		Effect = 5,
		Barrier = 6,
		Control = 7,
		Threat = 8,
		Consequence = 9,
		Hazard = 10,
		Mitigation = 11,
		Recovery = 12,
		Escalation = 13,
	}
	public enum ToggleState3 : int {
		Disabled = 0,
		Enabled = 1,
	}
	public interface ITreeNode {
		System.Guid Id { get; }
		ITreeNode Parent { get; }
		System.Collections.Generic.IEnumerable<ITreeNode> Children { get; }
		object Tag { get; }
		string Text { get; }
		bool InitiallyExpanded { get; set; }
	}
	public enum ChoiceMode : int {
		No = 0,
		Yes = 1,
	}
	public enum ActionKind : int {
		Draft = 0,
		Submitted = 1,
		Approved = 2,
		Rejected = 3,
	}
	public enum OnOffState : int {
		Inactive = 0,
		Active = 1,
	}
	public enum SeverityLevel : int {
		Low = 0,
		Medium = 1,
		High = 2,
		Critical = 8,
		Severe = 9,
		/// <summary>
		/// The values are not contiguous: Critical is 8, Severe 9 and Extreme 20. Code that steps
		/// through levels by adding 1, or checks a cast int against the range 0 to 3, will miss
		/// them. Numeric comparison still orders Low below Extreme.
		/// </summary>
		Extreme = 20,
	}
	/// <summary>
	/// Created is 0 and is the default for a new value. Finished, Failed and Aborted are the
	/// closing stages.
	/// </summary>
	public enum ReportStage : int {
		Created = 0,
		Queued = 1,
		Running = 2,
		Paused = 3,
		Finished = 4,
		Failed = 5,
		Aborted = 6,
	}
	public enum DisplayMode : int {
		Hidden = 0,
		Visible = 1,
		Collapsed = 2,
	}
	public enum RiskRating : int {
		Minimal = 0,
		Standard = 1,
		Detailed = 2,
	}
	public interface IHasExtraInfo {
		System.Collections.Generic.List<ExtraInfoItem> ExtraInfoItems { get; }
	}
	public enum ValidationState : int {
		/// <summary>
		/// Invalid is -1, so default(ValidationState) and a zeroed field read as Valid, not
		/// Invalid. Numeric order rises with seriousness from Valid (0) to Fatal (4), and Invalid
		/// sorts below all of them.
		/// </summary>
		Invalid = -1,
		Valid = 0,
		Warning = 1,
		Error = 2,
		Critical = 3,
		Fatal = 4,
	}
	public enum SortOrder : int {
		Default = 0,
		Ascending = 1,
		Descending = 2,
	}
	public enum ViewMode2 : int {
		Tree = 0,
		List = 1,
		Grid = 2,
	}
	/// <summary>
	/// There are two DockTo overloads. The pane overload also takes contentIndex, a position within
	/// the pane, while the window overload has no index.
	/// </summary>
	public interface IDockHost : IDiagramItemBase {
		System.Drawing.Rectangle GetDockRectangle(System.Drawing.Point point);
		void Reset();
		bool IsDockStateValid(WeifenLuo.WinFormsUI.Docking.DockState dockState);
		bool CanDockToPane(DockPaneBase pane);
		void SetFloatingBounds(System.Drawing.Rectangle bounds);
		void DockTo(DockPaneBase pane, System.Windows.Forms.DockStyle dockStyle, int contentIndex);
		void DockTo(DockWindowBase window, System.Windows.Forms.DockStyle dockStyle);
	}
	/// <summary>
	/// Idle is 0 and is the default. Loaded and Failed are the outcomes.
	/// </summary>
	public enum ImportStatus : int {
		Idle = 0,
		Loading = 1,
		Loaded = 2,
		Failed = 3,
	}
	internal interface IEntityEventSink {
		void OnEntityAdded(EntityEventData entityEvent);
		void OnEntityDeleted(EntityEventData entityEvent);
		void OnEntityInserted(EntityEventData entityEvent);
		void OnRegisterRebuilt(EntityEventData entityEvent);
	}
	/// <summary>
	/// None is 0, so the default value means no error.
	/// </summary>
	internal enum ErrorCode2 : int {
		None = 0,
		InvalidArgument = 1,
		InvalidState = 2,
		NotFound = 3,
		AccessDenied = 4,
		Conflict = 5,
		Timeout = 6,
		Unsupported = 7,
		Corrupt = 8,
		Duplicate = 9,
		Missing = 10,
		Locked = 11,
		Overflow = 12,
		Exhausted = 13,
		Unknown = 14,
	}
	public enum ExportFormat : int {
		Csv = 0,
		Xml = 1,
		Pdf = 2,
	}
}
namespace Tordaza.BowTieXP.Notifications {
	/// <summary>
	/// Carries property-change details for an entity through EntityPropertyChangedEventArgs.
	/// </summary>
	internal delegate void EntityChangedEventHandler(object sender, EntityPropertyChangedEventArgs e);
	internal interface IBowTieListView : Tordaza.BowTieXP.Data.IBowTieList, System.Collections.IList, System.Collections.ICollection, System.Collections.IEnumerable, System.ICloneable {
		bool IsExpanded { get; set; }
		ListSortMode SortMode { get; set; }
	}
	internal delegate void CollectionChangedEventHandler(object sender, CollectionChangedEventArgs e);
	internal interface IRegisterKeyProvider {
		string GetRegisterKey();
	}
	/// <summary>
	/// Default is 0, so an unset sort mode is Default rather than Alphabetical.
	/// </summary>
	internal enum ListSortMode : int {
		Default = 0,
		Alphabetical = 1,
		Custom = 2,
	}
}
namespace BowTieServer.Web.Shared {
	public interface IReportTemplateInfo {
		System.Guid Id { get; }
		string Description { get; }
		string Filename { get; }
		string Keywords { get; }
		System.DateTime Created { get; }
	}
}
namespace BowTieServer.Web.Shared.Wiki {
	/// <summary>
	/// Follows the Try pattern: a false return means the link did not resolve, and the out uri
	/// should not be used.
	/// </summary>
	public interface IWikiLinkResolver {
		bool TryResolve(string link, out System.Uri uri);
	}
	/// <summary>
	/// Begin and End calls come in matching pairs. Headers and number lists carry their arguments
	/// on the Begin call, and headers also repeat the level on End.
	/// </summary>
	public interface IWikiWriter {
		void BeginParagraph();
		void EndParagraph();
		void BeginHeader(int level);
		void EndHeader(int level);
		void BeginBulletList();
		void EndBulletList();
		void BeginBulletListItem();
		void EndBulletListItem();
		/// <summary>
		/// start gives the number of the first item in the list.
		/// </summary>
		void BeginNumberList(int start);
		void EndNumberList();
		void BeginNumberListItem();
		void EndNumberListItem();
		void BeginTable();
		void EndTable();
		void BeginTableRow();
		void EndTableRow();
		void BeginTableHeadCell();
		void EndTableHeadCell();
		void BeginTableCell();
		void EndTableCell();
		void BeginBold();
		void EndBold();
		void BeginItalic();
		void EndItalic();
		void BeginUnderline();
		void EndUnderline();
		void BeginBlockQuote();
		void EndBlockQuote();
		void HorizontalRule();
		void Newline();
		void WriteText(string text);
		void WriteLink(string link, string text);
	}
}
namespace Tordaza.BowTieXP {
	public enum PaperSizeValue : int {
		A4 = 0,
		A3 = 1,
		A2 = 2,
		Letter = 3,
		Legal = 4,
	}
	/// <summary>
	/// ReadWrite is 0, so an unset status means writable. The two nonzero values record why the
	/// file is read-only.
	/// </summary>
	public enum ReadOnlyStatus : int {
		ReadWrite = 0,
		ReadOnlyDueToLockFile = 1,
		ReadOnlyDueToFileSecurity = 2,
	}
}
namespace Tordaza.BowTieXP.Data {
	public delegate void BackLinksChangedEventHandler(object sender, BackLinksChangedEventArgs e);
	public delegate void BackLinksReplacedEventHandler(object sender, BackLinksReplacedEventArgs e);
	public enum BowTieAlignment : int {
		None = 0,
		Center = 1,
		TopEvent = 2,
		Left = 3,
		Right = 4,
	}
	public delegate void ChildAddedEventHandler(object sender, ChildAddedEventArgs e);
	public delegate void ChildDeletedEventHandler(object sender, ChildDeletedEventArgs e);
	public delegate void CollectionReorderedEventHandler(object sender, CollectionReorderedEventArgs e);
	/// <summary>
	/// Values 3 and 5 combine the behaviours of their neighbours: hide unrelated paths plus grey
	/// non-selected, and hide non-selected plus grey indirectly selected.
	/// </summary>
	public enum DiagramFilterMode : int {
		ShowAll = 0,
		GrayNonSelected = 1,
		HideUnrelatedPaths = 2,
		HideUnrelatedPathsGrayNonSelected = 3,
		HideNonSelected = 4,
		HideNonSelectedGrayIndirectSelected = 5,
	}
	public delegate void EntityAddedEventHandler(object sender, EntityAddedEventArgs e);
	public delegate void EntityDeletedEventHandler(object sender, EntityDeletedEventArgs e);
	public delegate void EntityInsertedEventHandler(object sender, EntityInsertedEventArgs e);
	public delegate void EntityRegisterRebuiltHandler(object sender, EntityRegisterRebuiltEventArgs e);
	public enum FileVersionStatus : int {
		Current = 0,
		Okay = 1,
		NotReleasedForProduction = 2,
		NotReleased = 3,
		UnknownUnsupported = 4,
	}
	public enum GroupByDateOptions : int {
		None = 0,
		Year = 1,
		Quarter = 2,
		Month = 3,
	}
	public interface IBowTieList : System.Collections.IList, System.Collections.ICollection, System.Collections.IEnumerable, System.ICloneable {
		System.Type ItemType { get; }
		Entity Owner { get; }
		object TreeViewTag { get; set; }
	}
	/// <summary>
	/// Takes a nullable bool, so null is a third value besides true and false.
	/// </summary>
	public interface ICanSetReadOnly {
		void SetReadOnly(System.Nullable<bool> value);
	}
	/// <summary>
	/// Sorter returns a negative, zero or positive int to order two group keys. SortDescending is
	/// settable, so the order can change after the object is built.
	/// </summary>
	public interface IGroupByParms {
		System.Type ObjectType { get; }
		System.Type PropertyType { get; }
		string PropertyName { get; }
		string DisplayName { get; }
		int Sorter(object keyA, object keyB);
		bool IsEquivalent(object b);
		bool IsGroupingDates { get; }
		bool IsGroupingListMultiple { get; }
		System.Type ListMultipleCollectionItemType { get; }
		GroupByDateOptions DateOptions { get; }
		bool SortDescending { get; set; }
		object Clone();
	}
	/// <summary>
	/// Each item yields two outputs: a display string for the group heading and a key object used
	/// for grouping and sorting.
	/// </summary>
	public interface IGroupByParms<T> : IGroupByParms {
		void GetData(T e, out string displayKey, out object key);
	}
	public interface IHasAttachments {
		[Tordaza.BowTieXP.Notifications.CollectionType(typeof(Attachment))]
		EntityList<Attachment> Attachments { get; }
	}
	public interface IHasCode {
		string Code { get; set; }
	}
	public interface IHasColors {
		System.Drawing.Color Color { get; set; }
		System.Drawing.Color TextColor { get; set; }
		System.Drawing.Color PatternColor { get; set; }
		System.Drawing.Drawing2D.HatchStyle Pattern { get; set; }
	}
	public interface IHasDescription {
		string Description { get; set; }
	}
	/// <summary>
	/// Latitude and longitude are held as strings, not numbers, so any numeric use needs parsing.
	/// </summary>
	public interface IHasGeoLocation {
		string Latitude { get; set; }
		string Longitude { get; set; }
	}
	public interface IHasLongDescription {
		string LongDescription { get; set; }
	}
	/// <summary>
	/// Plot-plan position and scale are floats, tied to one PlotPlan.
	/// </summary>
	public interface IHasPlotPlanLocation {
		float PPL_X { get; set; }
		float PPL_Y { get; set; }
		float PPL_S { get; set; }
		PlotPlan PlotPlan { get; set; }
	}
	/// <summary>
	/// Holds eight initial and eight residual assessment slots, each stored as a string. The two
	/// description properties are read-only.
	/// </summary>
	public interface IHasRiskAssessments {
		string RiskAssessment1 { get; set; }
		string RiskAssessment2 { get; set; }
		string RiskAssessment3 { get; set; }
		string RiskAssessment4 { get; set; }
		string RiskAssessment5 { get; set; }
		string RiskAssessment6 { get; set; }
		string RiskAssessment7 { get; set; }
		string RiskAssessment8 { get; set; }
		string ResidualRiskAssessment1 { get; set; }
		string ResidualRiskAssessment2 { get; set; }
		string ResidualRiskAssessment3 { get; set; }
		string ResidualRiskAssessment4 { get; set; }
		string ResidualRiskAssessment5 { get; set; }
		string ResidualRiskAssessment6 { get; set; }
		string ResidualRiskAssessment7 { get; set; }
		string ResidualRiskAssessment8 { get; set; }
		string InitialRiskAssessmentDescription { get; }
		string ResidualRiskAssessmentDescription { get; }
	}
	public interface IHasSirAnswers {
		EntityList<Tordaza.BowTieXP.Data.Incidents.SirQuestionAnswer> SirQuestionAnswers { get; }
	}
	public interface IHasTreeViewFilterTopLevelCriteria {
		TreeViewFilterTopLevelCrit TvwFilterTopLevelCrit { get; }
	}
	/// <summary>
	/// License ties each check to a case-file license level. IsValidationQualityCheck separates
	/// validation checks from other checks.
	/// </summary>
	public interface IQualityCheck {
		string GetCheckDescription(BowTieCaseFile file);
		System.Type EntityType { get; }
		EntityList<Entity> GetEntities(BowTieCaseFile file);
		BowTieCaseFile.LicenseEnum License { get; }
		bool IsValidationQualityCheck { get; }
	}
	/// <summary>
	/// Adds custom column headers and custom rows per entity to the basic quality check.
	/// </summary>
	public interface IQualityCheckWithCustomColumnsAndRows : IQualityCheck {
		AbstractListViewColumn[] CreateColumnHeaders(Entity et);
		AbstractListViewItem CreateListViewItem(Entity et);
	}
	/// <summary>
	/// N is exposed alongside the answers and remarks. IsInRange takes a lower and an upper bound
	/// as floats.
	/// </summary>
	public interface IQuestionAnswerProfileData {
		Question Question { get; }
		System.Collections.Generic.Dictionary<string, System.Collections.Generic.List<QuestionAnswer>> Remarks { get; }
		System.Collections.Generic.List<QuestionAnswer> QuestionAnswers { get; }
		bool HasRemarks();
		int N { get; }
		float PnBarGraphPositiveValue { get; }
		float PnBarGraphNegativeValue { get; }
		bool IsInRange(float lMin, float rMax);
	}
	public interface IReadsAndWritesXml {
		void ReadXml(System.Xml.XmlReader reader);
		void WriteXml(System.Xml.XmlReader writer);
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
	public delegate void LinkedChildPropertiesChangedEventHandler(object sender, LinkedChildPropertiesChangedEventArgs e);
	public enum OnlineCriteriaCombiningRuleEnum : int {
		And = 0,
		Or = 1,
	}
	public enum OnlineStatus : int {
		Offline = 0,
		Online = 1,
		Unknown = 2,
	}
	public delegate void PropertyBacklinksChangedEventHandler(object sender, PropertyBacklinksChangedEventArgs e);
	public enum PropertyCategory : int {
		None = 0,
		Lopa = 1,
	}
	public delegate void PropertyTraversalCallBackDelegate(Entity sender, EntityPropertyInfo property, string contents);
	public delegate void RequestAddNewEntityEventHandler(object sender, RequestAddNewEntityEventArgs e);
	public delegate void RequestEditEntitiesEventHandler(object sender, RequestEditEntitiesEventArgs e);
	public delegate void RequestGoToDefinitionEventHandler(object sender, RequestGoToDefinitionEventArgs e);
	public delegate void RequestOverviewReportEventHandler(object sender, RequestOverviewReportEventArgs e);
	public delegate void RequestPasteSpecialEventHandler(object sender, RequestPasteSpecialEvtArgs e);
	public delegate void RiskMatrixDataChangedHandler(object sender, RiskMatrixDataChangedEventArgs e);
	public enum TextAlignment : int {
		Left = 0,
		Right = 1,
		Center = 2,
	}
	public delegate void UserDataKeyRenameEventHandler(object sender, UserDataKeyRenameEventArgs e);
	public delegate void UserDataKeysDefaultSettingsModifiedEventHandler(object sender, UserDataKeysDefaultSettingsModifiedEventArgs e);
}
