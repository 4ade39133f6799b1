namespace Ralnono.Reporting {
	/// <summary>
	/// The numbering differs from ParagraphAlignment and TextAlignment. Here 1 is Center and 2 is
	/// Right, while there 1 is Right and 2 is Center. Converting between them by casting the int
	/// turns Center into Right.
	/// </summary>
	public enum HorizontalAlignment : int {
		Left = 0,
		Center = 1,
		Right = 2,
	}
	public enum ListMode : int {
		None = 0,
		Bullet = 1,
		Numbered = 2,
	}
	/// <summary>
	/// Left, Right, Center keep the same numbers as TextAlignment, so casting between those two
	/// holds. Justify (3) has no counterpart in TextAlignment.
	/// </summary>
	public enum ParagraphAlignment : int {
		Left = 0,
		Right = 1,
		Center = 2,
		Justify = 3,
		Unset = -1,
	}
	public enum VerticalAlignment : int {
		Top = 0,
		Middle = 1,
		Bottom = 2,
	}
}
