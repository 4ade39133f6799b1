using System.Collections.Generic;
using System.Drawing;
using SpreadsheetGear;
using SpreadsheetGear.Commands;
using SpreadsheetGear.Windows.Forms;

namespace ActionEnumeration
{
	/// <summary>Adds an empty worksheet after the active one and makes it active.</summary>
	internal sealed class NewWorksheetCommand : Command
	{
		private readonly WorkbookView view;

		public NewWorksheetCommand(WorkbookView view)
		{
			this.view = view;
		}

		/// <summary>The sheet added (null before the command ran).</summary>
		public IWorksheet Worksheet { get; private set; }

		protected override bool Execute()
		{
			if (view.ActiveWorkbook == null)
				return false;
			Worksheet = view.ActiveWorkbook.Worksheets.Add();
			return true;
		}
	}

	/// <summary>Puts copies of worksheets (of any workbook) into the view's workbook, from the given 0-based position on.</summary>
	internal sealed class InsertWorksheetsCommand : Command
	{
		private readonly WorkbookView view;
		private readonly List<IWorksheet> worksheets;
		private readonly int index;

		public InsertWorksheetsCommand(WorkbookView view, List<IWorksheet> worksheets, int index)
		{
			this.view = view;
			this.worksheets = worksheets;
			this.index = index;
		}

		protected override bool Execute()
		{
			IWorkbook workbook = view.ActiveWorkbook;
			// The empty-list check also guarantees that the loop below runs at least once.
			if (workbook == null || worksheets.Count == 0)
				return false;
			// Snapshot taken before any copy is made, so the inserted copies do not shift the
			// positions that index refers to.
			List<IWorksheet> existing = new List<IWorksheet>();
			foreach (IWorksheet sheet in workbook.Worksheets)
				existing.Add(sheet);
			ISheet previous = null;
			foreach (IWorksheet sheet in worksheets)
			{
				// The first copy goes before the sheet at index, with a negative index counting as
				// 0. An index at or past the end puts it after the last sheet; with 3 sheets and
				// index 5, it follows sheet 3. Each later copy follows the one before, keeping the
				// list order.
				if (previous != null)
					previous = sheet.CopyAfter(previous);
				else if (index < existing.Count)
					previous = sheet.CopyBefore(existing[System.Math.Max(0, index)]);
				else
					previous = sheet.CopyAfter(existing[existing.Count - 1]);
			}
			// previous is set here because the list had at least one entry. The last copy ends up
			// selected.
			previous.Select();
			return true;
		}
	}

	/// <summary>Sets the zoom (percent) of a sheet's window.</summary>
	internal sealed class SetZoomCommand : Command
	{
		private readonly IWorksheetWindowInfo windowInfo;
		private readonly int zoom;

		public SetZoomCommand(IWorksheetWindowInfo windowInfo, int zoom)
		{
			this.windowInfo = windowInfo;
			this.zoom = zoom;
		}

		protected override bool Execute()
		{
			// Values outside 10 to 400 are refused and leave the zoom unchanged. Both bounds
			// themselves are allowed.
			if (zoom < 10 || zoom > 400)
				return false;
			windowInfo.Zoom = zoom;
			return true;
		}
	}

	/// <summary>Base of the commands that change every cell of a range.</summary>
	internal abstract class RangeCommand : Command
	{
		private readonly IRange range;

		protected RangeCommand(IRange range)
		{
			this.range = range;
		}

		protected override bool Execute()
		{
			// A null range does nothing, so Apply never sees null.
			if (range == null)
				return false;
			Apply(range);
			return true;
		}

		protected abstract void Apply(IRange range);
	}

	internal sealed class SetFontNameCommand : RangeCommand
	{
		private readonly string name;
		public SetFontNameCommand(IRange range, string name) : base(range) { this.name = name; }
		protected override void Apply(IRange range) { range.Font.Name = name; }
	}

	internal sealed class SetFontSizeCommand : RangeCommand
	{
		private readonly double size;
		public SetFontSizeCommand(IRange range, double size) : base(range) { this.size = size; }
		protected override void Apply(IRange range) { range.Font.Size = size; }
	}

	internal sealed class SetBoldCommand : RangeCommand
	{
		private readonly bool bold;
		public SetBoldCommand(IRange range, bool bold) : base(range) { this.bold = bold; }
		protected override void Apply(IRange range) { range.Font.Bold = bold; }
	}

	internal sealed class SetItalicCommand : RangeCommand
	{
		private readonly bool italic;
		public SetItalicCommand(IRange range, bool italic) : base(range) { this.italic = italic; }
		protected override void Apply(IRange range) { range.Font.Italic = italic; }
	}

	internal sealed class SetUnderlineCommand : RangeCommand
	{
		private readonly UnderlineStyle underline;
		public SetUnderlineCommand(IRange range, UnderlineStyle underline) : base(range) { this.underline = underline; }
		protected override void Apply(IRange range) { range.Font.Underline = underline; }
	}

	internal sealed class SetHorizontalAlignmentCommand : RangeCommand
	{
		private readonly HAlign alignment;
		public SetHorizontalAlignmentCommand(IRange range, HAlign alignment) : base(range) { this.alignment = alignment; }
		protected override void Apply(IRange range) { range.HorizontalAlignment = alignment; }
	}

	internal sealed class SetNumberFormatCommand : RangeCommand
	{
		private readonly string format;
		public SetNumberFormatCommand(IRange range, string format) : base(range) { this.format = format; }
		protected override void Apply(IRange range) { range.NumberFormat = format; }
	}

	/// <summary>Sets the font colour.</summary>
	internal sealed class SetCellFormatCommand : RangeCommand
	{
		/// <summary>
		/// Despite the class name, this sets the font colour, not a format.
		/// </summary>
		private readonly Color color;
		public SetCellFormatCommand(IRange range, Color color) : base(range) { this.color = color; }
		protected override void Apply(IRange range) { range.Font.Color = color; }
	}

	/// <summary>Sets the fill colour.</summary>
	internal sealed class SetCellStyleCommand : RangeCommand
	{
		/// <summary>
		/// Despite the class name, this sets the fill colour.
		/// </summary>
		private readonly Color color;
		public SetCellStyleCommand(IRange range, Color color) : base(range) { this.color = color; }
		protected override void Apply(IRange range) { range.Interior.Color = color; }
	}

	/// <summary>Draws a thin border of the colour round the range's cells.</summary>
	internal sealed class SetCellBorderCommand : RangeCommand
	{
		private readonly Color color;
		public SetCellBorderCommand(IRange range, Color color) : base(range) { this.color = color; }
		protected override void Apply(IRange range)
		{
			// Only the four outer edges are set. Borders between cells inside a multi-cell range
			// keep their present style.
			foreach (BordersIndex edge in new[] { BordersIndex.EdgeLeft, BordersIndex.EdgeTop, BordersIndex.EdgeRight, BordersIndex.EdgeBottom })
			{
				IBorder border = range.Borders[edge];
				border.LineStyle = LineStyle.Continuous;
				border.Weight = BorderWeight.Thin;
				border.Color = color;
			}
		}
	}
}
