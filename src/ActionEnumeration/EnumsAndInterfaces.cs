/*
 * Declares the namespace's shared enumerations and two interfaces: int-backed enums with explicit
 * member values, a docking contract for diagram items, and an internal sink for entity change
 * notifications. None of these types holds state or logic, and because every value is written out,
 * reordering members does not change their numbers.
 */
namespace ActionEnumeration {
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
	/// <summary>
	/// The values are not contiguous: after High = 2 they jump to 8, 9 and 20, so range checks or
	/// arrays indexed by value must allow for the gaps.
	/// </summary>
	public enum SeverityLevel : int {
		Low = 0,
		Medium = 1,
		High = 2,
		Critical = 8,
		Severe = 9,
		Extreme = 20,
	}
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
	/// <summary>
	/// Invalid is -1, so a default-initialized ValidationState field reads as Valid (0), not
	/// Invalid.
	/// </summary>
	public enum ValidationState : int {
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
	/// Extends IDiagramItemBase with WinFormsUI docking operations; one DockTo overload docks into
	/// a pane at a content index, the other into a dock window with only a dock style.
	/// </summary>
	public interface IDockHost : IDiagramItemBase {
		System.Drawing.Rectangle GetDockRectangle(System.Drawing.Point point);
		void Reset();
		bool IsDockStateValid(WeifenLuo.WinFormsUI.Docking.DockState dockState);
		bool CanDockToPane(WeifenLuo.WinFormsUI.Docking.DockPane pane);
		void SetFloatingBounds(System.Drawing.Rectangle bounds);
		void DockTo(WeifenLuo.WinFormsUI.Docking.DockPane pane, System.Windows.Forms.DockStyle dockStyle, int contentIndex);
		void DockTo(WeifenLuo.WinFormsUI.Docking.DockWindow window, System.Windows.Forms.DockStyle dockStyle);
	}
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
	/// None is zero, so a default-initialized ErrorCode2 means no error.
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
