namespace Tordaza.BowTieXP.Notifications {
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
	public enum BowTieAlignment : int {
		None = 0,
		Center = 1,
		TopEvent = 2,
		Left = 3,
		Right = 4,
	}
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
	public interface IReadsAndWritesXml {
		void ReadXml(System.Xml.XmlReader reader);
		void WriteXml(System.Xml.XmlWriter writer);
	}
	public enum OnlineCriteriaCombiningRuleEnum : int {
		And = 0,
		Or = 1,
	}
	public enum OnlineStatus : int {
		Offline = 0,
		Online = 1,
		Unknown = 2,
	}
	public enum PropertyCategory : int {
		None = 0,
		Lopa = 1,
	}
	public enum TextAlignment : int {
		Left = 0,
		Right = 1,
		Center = 2,
	}
}
namespace ActionEnumeration {
	public interface ITreeNode {
		System.Guid Id { get; }
		ITreeNode Parent { get; }
		System.Collections.Generic.IEnumerable<ITreeNode> Children { get; }
		object Tag { get; }
		string Text { get; }
		bool InitiallyExpanded { get; set; }
	}
	public interface IHasExtraInfo {
		System.Collections.Generic.List<ExtraInfoBox> ExtraInfoItems { get; }
	}
}
