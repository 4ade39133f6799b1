/*
 * Draws a stacked chart with one row per question profile. Each row shows the question code on the
 * left, an answer summary or single answer text on the right, an optional remarks icon, and a
 * profile bar underneath. Callers fill the row list with PopulateRows or TryLoadRows and may
 * narrow the visible rows with SetRange. They then call DrawRows on their own Graphics, or
 * RenderImage for a bitmap. Every DrawRows call runs LayoutRows first, which measures the in-range
 * rows, sums their heights into Size and records the widest texts. Drawing then records each row's
 * vertical span so that FindProfileAt can hit-test it.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Drawing;
using System.Drawing.Imaging;
using System.Windows.Forms;
using Tordaza.BowTieXP.Data;
using Tordaza.Windows.Forms;

namespace ActionEnumeration;

public sealed class BowTieChart
{
    private readonly Color secondaryColor;

    private readonly Color primaryColor;

    /// <summary>
    /// Widest measured question code among in-range rows, capped at 60% of the chart width; passed
    /// to every row as its code box width.
    /// </summary>
    private int maxQuestionCodeWidth;

    /// <summary>
    /// Widest measured answer text among in-range rows, capped at 50% of the chart width.
    /// </summary>
    private int maxNrAnswerWidth;

    /// <summary>
    /// Bar width shared by all rows: chart width minus one, never negative.
    /// </summary>
    private int barWidth;

    /// <summary>
    /// Copied into each row only when PopulateRows creates it, so changing BarBoxHeight2 affects
    /// rows built afterwards.
    /// </summary>
    private int barBoxHeight = 9;

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private Size size;

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private bool showPnGuidLines;

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private bool showQuestionCode;

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private bool showAnswStats;

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private bool showRemarksCallOut;

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private bool washOutColors;

	private readonly List<QuestionRow> rows = new List<QuestionRow>();

	/// <summary>
	/// Visible range inside [-1, 1]; after SetRange, rangeMin is never greater than rangeMax.
	/// </summary>
	private float rangeMin = -1f;

	private float rangeMax = 1f;

	/// <summary>
	/// ShowPnGuidLines and WashOutColors start false; the other three flags start true.
	/// </summary>
	public BowTieChart(Color primaryColor, Color secondaryColor)
	{
		ResetRange();
		ShowAnswStats = true;
		ShowQuestionCode = true;
		ShowRemarksCallOut = true;
		this.primaryColor = primaryColor;
		this.secondaryColor = secondaryColor;
	}

	/// <summary>
	/// Zero or negative values are ignored and the previous height is kept. Rows that already exist
	/// keep their old bar height until PopulateRows runs again.
	/// </summary>
	public int BarBoxHeight2
	{
		get
		{
			return barBoxHeight;
		}
		set
		{
			if (value > 0 && value != barBoxHeight)
			{
				barBoxHeight = value;
			}
		}
	}

	/// <summary>
	/// Valid only after LayoutRows: full chart width and the summed row heights plus one pixel.
	/// </summary>
	public Size Size
	{
		get
		{
			return size;
		}
		private set
		{
			size = value;
		}
	}

	public bool ShowPnGuidLines
	{
		get
		{
			return showPnGuidLines;
		}
		set
		{
			showPnGuidLines = value;
		}
	}

	public bool ShowQuestionCode
	{
		get
		{
			return showQuestionCode;
		}
		set
		{
			showQuestionCode = value;
		}
	}

	public bool ShowAnswStats
	{
		get
		{
			return showAnswStats;
		}
		set
		{
			showAnswStats = value;
		}
	}

	public bool ShowRemarksCallOut
	{
		get
		{
			return showRemarksCallOut;
		}
		set
		{
			showRemarksCallOut = value;
		}
	}

	/// <summary>
	/// barWidth is not cleared here because LayoutRows always recomputes it.
	/// </summary>
	private void ResetLayout()
	{
		Size = default(Size);
		maxQuestionCodeWidth = 0;
		maxNrAnswerWidth = 0;
	}

	/// <summary>
	/// When true, DrawRows paints OverlayBrush over the whole chart after all rows are drawn, which
	/// fades them.
	/// </summary>
	public bool WashOutColors
	{
		get
		{
			return washOutColors;
		}
		set
		{
			washOutColors = value;
		}
	}

	/// <summary>
	/// Returns an empty string when there are no answers or the profile type is not recognised. For
	/// plain profile data, Question.MostNegativeAnswerOnly decides between a count-only text and
	/// one that adds the most negative answer and its count. Aggregated data gets a 'Ʃ'-prefixed
	/// count.
	/// </summary>
	private static string GetAnswerSummary(QuestionRow row)
	{
		if (row.AnswerCount == 0)
		{
			return "";
		}
		if (row.ProfileData is QuestionAnswerProfileData)
		{
			if (!row.Question.MostNegativeAnswerOnly)
			{
				return string.Format(StringTable.GetResourceString(380952), row.AnswerCount);
			}
			return string.Format(StringTable.GetResourceString(380963), row.MostNegativeAnswerText, row.MostNegativeAnswerCount, row.AnswerCount);
		}
		if (row.ProfileData is AggregatedQuestionAnswerProfileData)
		{
			return string.Format(StringTable.GetResourceString(380986), 'Ʃ', row.AnswerCount);
		}
		return "";
	}

	/// <summary>
	/// Used to scale the static font sizes through DpiTools.To96Dpi.
	/// </summary>
	private static Control dpiControl = new Control();

	/// <summary>
	/// Math.Round uses banker's rounding, so 2.5 becomes 2 and 3.5 becomes 4.
	/// </summary>
	private static Point ToPoint(PointF point)
	{
		return new Point((int)Math.Round(point.X), (int)Math.Round(point.Y));
	}

	private static PointF ToPointF(Point point)
	{
		return new PointF(point.X, point.Y);
	}

	private static SizeF ToSizeF(Size point)
	{
		return new SizeF(point.Width, point.Height);
	}

	private static RectangleF ToRectangleF(Rectangle rectangle)
	{
		PointF location = ToPointF(rectangle.Location);
		return new RectangleF(location, ToSizeF(rectangle.Size));
	}

	private static readonly FontFamily ReportFontFamily = new FontFamily(StringTable.GetResourceString(288877));

	/// <summary>
	/// Has the same family, size and style as CodeFont; LayoutRow measures with this font while
	/// DrawRow draws with CodeFont.
	/// </summary>
	private static readonly Font CodeMeasureFont = new Font(ReportFontFamily, DpiTools.To96Dpi(dpiControl, 7f), FontStyle.Bold);

	private static readonly Font AnswerFont = new Font(ReportFontFamily, DpiTools.To96Dpi(dpiControl, 6.5f), FontStyle.Regular);

	private static readonly Font CodeFont = new Font(ReportFontFamily, DpiTools.To96Dpi(dpiControl, 7f), FontStyle.Bold);

	private static readonly Color TextColor = Color.Black;

	private static readonly Brush TextBrush = new SolidBrush(TextColor);

	private static readonly Color BackgroundColor = Color.White;

	private static readonly Brush BackgroundBrush = new SolidBrush(BackgroundColor);

	private static readonly TagIcon RemarksIcon = new TagIcon();

	/// <summary>
	/// White with alpha 200 of 255; it lightens the chart but does not fully hide it.
	/// </summary>
	private static readonly Brush OverlayBrush = new SolidBrush(Color.FromArgb(200, 255, 255, 255));

	/// <summary>
	/// Each bound is clamped to [-1, 1] and the pair is swapped if reversed. For example,
	/// SetRange(0.5f, -3f) gives rangeMin -1 and rangeMax 0.5. The new range takes effect at the
	/// next LayoutRows.
	/// </summary>
	public void SetRange(float minimum, float maximum)
	{
		rangeMin = ClampToRange(minimum);
		rangeMax = ClampToRange(maximum);
		if (rangeMax < rangeMin)
		{
			float float_ = rangeMin;
			rangeMin = rangeMax;
			rangeMax = float_;
		}
	}

	public void ResetRange()
	{
		rangeMin = -1f;
		rangeMax = 1f;
	}

	private float ClampToRange(float value)
	{
		if (value < -1f)
		{
			value = -1f;
		}
		if (value > 1f)
		{
			value = 1f;
		}
		return value;
	}

	/// <summary>
	/// Rows with no profile data are excluded; otherwise the profile data decides membership.
	/// </summary>
	private bool IsRowInRange(QuestionRow row)
	{
		if (row == null)
		{
			return false;
		}
		if (row.ProfileData == null)
		{
			return false;
		}
		return row.ProfileData.IsInRange(rangeMin, rangeMax);
	}

	/// <summary>
	/// True only when at least one row exists. Range filtering is not applied, so a true result can
	/// still draw nothing.
	/// </summary>
	public bool TryLoadRows(OrderedDictionary<IQuestionAnswerProfileData, List<Entity>> profiles)
	{
		PopulateRows(profiles);
		return rows.Count > 0;
	}

	/// <summary>
	/// Replaces all rows, one per dictionary key in key order; the entity lists are not read.
	/// </summary>
	public void PopulateRows(OrderedDictionary<IQuestionAnswerProfileData, List<Entity>> profiles)
	{
		rows.Clear();
		foreach (IQuestionAnswerProfileData item in profiles.Keys)
		{
			// The initializer runs after the QuestionRow constructor, so it overrides the
			// constructor's default bar height of 9.
			QuestionRow item2 = new QuestionRow(primaryColor, secondaryColor, item)
			{
				BarBoxHeight = barBoxHeight
			};
			rows.Add(item2);
		}
	}

	/// <summary>
	/// Lays out in-range rows one after another from top 0; rows outside the range get an empty
	/// rectangle. For example, two rows of heights 23 and 30 give Size.Height 54 after the extra
	/// pixel. num and num2 grow identically.
	/// </summary>
	public void LayoutRows(Graphics graphics, int width)
	{
		ResetLayout();
		int num = 0;
		int num2 = 0;
		for (int i = 0; i < rows.Count; i++)
		{
			QuestionRow row = rows[i];
			if (!IsRowInRange(row))
			{
				row.RowRectangle = default(Rectangle);
				continue;
			}
			row.LayoutRow(graphics, num2, width);
			num2 += row.RowRectangle.Height;
			num += row.RowRectangle.Height;
			if (maxQuestionCodeWidth < row.QuestionCodeWidth)
			{
				maxQuestionCodeWidth = row.QuestionCodeWidth;
			}
			if (maxNrAnswerWidth < row.NrAnswerWidth)
			{
				maxNrAnswerWidth = row.NrAnswerWidth;
			}
		}
		// For width 200 the code cap is 120 and the answer cap is 100.
		if (maxQuestionCodeWidth > 0.6 * (double)width)
		{
			maxQuestionCodeWidth = (int)Math.Floor(0.6 * (double)width);
		}
		if (maxNrAnswerWidth > 0.5 * (double)width)
		{
			maxNrAnswerWidth = (int)Math.Floor(0.5 * (double)width);
		}
		barWidth = width - 1;
		if (barWidth < 0)
		{
			barWidth = 0;
		}
		num++;
		Size = new Size(width, num);
	}

	/// <summary>
	/// Row spans are stored relative to the chart top, not to origin, so FindProfileAt needs points
	/// in chart-local coordinates.
	/// </summary>
	public void DrawRows(Graphics graphics, Point origin, int width)
	{
		LayoutRows(graphics, width);
		float num = 0f;
		graphics.FillRectangle(BackgroundBrush, new Rectangle(origin, Size));
		foreach (QuestionRow item in rows)
		{
			if (!IsRowInRange(item))
			{
				continue;
			}
			item.rowTop = num;
			item.DrawRow(graphics, origin, num, width, maxQuestionCodeWidth, maxNrAnswerWidth, barWidth, ShowRemarksCallOut);
			num += (float)item.RowRectangle.Height;
			item.rowBottom = num;
		}
		if (WashOutColors)
		{
			graphics.FillRectangle(OverlayBrush, new Rectangle(origin, Size));
		}
	}

	/// <summary>
	/// The X coordinate is ignored, and a row matches when rowTop &lt;= Y &lt; rowBottom. Rows
	/// never drawn keep -1 for both bounds and cannot match. profileData stays null when no row
	/// contains the point.
	/// </summary>
	public void FindProfileAt(PointF point, out IQuestionAnswerProfileData profileData)
	{
		profileData = null;
		foreach (QuestionRow item in rows)
		{
			if (!IsRowInRange(item))
			{
				continue;
			}
			if (point.Y >= item.rowTop && point.Y < item.rowBottom)
			{
				profileData = item.ProfileData;
				break;
			}
		}
	}

	/// <summary>
	/// First lays out on a 1x1 bitmap to learn the height, then allocates a bitmap of that size.
	/// Its height is at least 1 because of the extra pixel, but a zero width makes the Bitmap
	/// constructor throw. The caller owns and must dispose the returned image.
	/// </summary>
	public Image RenderImage(int width)
	{
		using (Bitmap measureBitmap = new Bitmap(1, 1, PixelFormat.Format32bppArgb))
		using (Graphics measureGraphics = Graphics.FromImage(measureBitmap))
		{
			LayoutRows(measureGraphics, width);
		}
		Bitmap bitmap = new Bitmap(width, Size.Height, PixelFormat.Format32bppArgb);
		using (Graphics graphics = Graphics.FromImage(bitmap))
		{
			graphics.Clear(BackgroundColor);
			DrawRows(graphics, new Point(0, 0), width);
		}
		return bitmap;
	}

	/// <summary>
	/// Per-question texts and counts captured at construction, plus the layout results that
	/// LayoutRow stores.
	/// </summary>
	private sealed class QuestionRow
	{
		private readonly Color secondaryColor;

		private readonly Color primaryColor;

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private Question question;

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private int barBoxHeight;

		/// <summary>
		/// rowTop and rowBottom stay -1 until DrawRows draws the row, then hold its span in chart
		/// coordinates.
		/// </summary>
		public float rowTop = -1f;

		public float rowBottom = -1f;

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private int codeAndAnswBoxHeight;

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private int questionCodeWidth;

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private int nrAnswerWidth;

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private string firstAnswerText;

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private Rectangle rowRectangle;

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private IQuestionAnswerProfileData profileData;

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private int answerCount;

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private string mostNegativeAnswerText;

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private int mostNegativeAnswerCount;

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private bool hasRemarks;

		public Question Question
		{
			get
			{
				return question;
			}
			private set
			{
				question = value;
			}
		}

		public int BarBoxHeight
		{
			get
			{
				return barBoxHeight;
			}
			set
			{
				barBoxHeight = value;
			}
		}

		public int CodeAndAnswBoxHeight
		{
			get
			{
				return codeAndAnswBoxHeight;
			}
			set
			{
				codeAndAnswBoxHeight = value;
			}
		}

		public int QuestionCodeWidth
		{
			get
			{
				return questionCodeWidth;
			}
			set
			{
				questionCodeWidth = value;
			}
		}

		public int NrAnswerWidth
		{
			get
			{
				return nrAnswerWidth;
			}
			set
			{
				nrAnswerWidth = value;
			}
		}

		public string FirstAnswerText
		{
			get
			{
				return firstAnswerText;
			}
			set
			{
				firstAnswerText = value;
			}
		}

		public Rectangle RowRectangle
		{
			get
			{
				return rowRectangle;
			}
			set
			{
				rowRectangle = value;
			}
		}

		public IQuestionAnswerProfileData ProfileData
		{
			get
			{
				return profileData;
			}
			private set
			{
				profileData = value;
			}
		}

		public int AnswerCount
		{
			get
			{
				return answerCount;
			}
			private set
			{
				answerCount = value;
			}
		}

		public string MostNegativeAnswerText
		{
			get
			{
				return mostNegativeAnswerText;
			}
			private set
			{
				mostNegativeAnswerText = value;
			}
		}

		public int MostNegativeAnswerCount
		{
			get
			{
				return mostNegativeAnswerCount;
			}
			private set
			{
				mostNegativeAnswerCount = value;
			}
		}

		public bool HasRemarks
		{
			get
			{
				return hasRemarks;
			}
			private set
			{
				hasRemarks = value;
			}
		}

		/// <summary>
		/// AnswerCount and HasRemarks come from the profile. Most-negative text and count are
		/// filled only for QuestionAnswerProfileData with a non-negative index; otherwise the count
		/// stays -1. FirstAnswerText is the ordinal value at the first index with a positive count.
		/// </summary>
		public QuestionRow(Color primaryColor, Color secondaryColor, IQuestionAnswerProfileData data)
		{
			this.primaryColor = primaryColor;
			this.secondaryColor = secondaryColor;
			Question = data.Question;
			ProfileData = data;
			MostNegativeAnswerText = "";
			MostNegativeAnswerCount = -1;
			AnswerCount = ProfileData.N;
			HasRemarks = ProfileData.HasRemarks();
			if (ProfileData is QuestionAnswerProfileData questionAnswerProfileData)
			{
				int pnBarGraphIndexOfMostNegativeAnswer = questionAnswerProfileData.PnBarGraphIndexOfMostNegativeAnswer;
				if (pnBarGraphIndexOfMostNegativeAnswer >= 0)
				{
					MostNegativeAnswerText = questionAnswerProfileData.Question.OrdinalAnswerValuesArray[pnBarGraphIndexOfMostNegativeAnswer];
					MostNegativeAnswerCount = questionAnswerProfileData.AnswerCounts[pnBarGraphIndexOfMostNegativeAnswer];
				}
				if (AnswerCount > 0)
				{
					for (int i = 0; i < questionAnswerProfileData.AnswerCounts.Count; i++)
					{
						if (questionAnswerProfileData.AnswerCounts[i] > 0)
						{
							FirstAnswerText = Question.OrdinalAnswerValuesArray[i];
							break;
						}
					}
				}
			}
			QuestionCodeWidth = 0;
			CodeAndAnswBoxHeight = 0;
			CodeAndAnswBoxHeight = 0;
			BarBoxHeight = 9;
			NrAnswerWidth = 0;
		}

		/// <summary>
		/// With exactly one answer, FirstAnswerText is shown instead of the summary.
		/// </summary>
		public bool HasSingleAnswer
		{
			get
			{
				return AnswerCount == 1;
			}
		}

		/// <summary>
		/// Row height is 1 pixel, plus the taller of the code and answer text heights rounded up,
		/// plus 1 pixel, plus the bar height. For example, text heights 11.2 and 10.4 with a bar
		/// height of 9 give 1 + 12 + 1 + 9 = 23. Both text widths are capped at round((width - 2) /
		/// 2), which is 149 for width 300.
		/// </summary>
		public void LayoutRow(Graphics graphics, int top, int width)
		{
			int num = (int)Math.Round(((double)width - 2.0) / 2.0);
			int num2 = 0;
			RowRectangle = default(Rectangle);
			Rectangle rowRectangle = new Rectangle
			{
				Location = new Point(0, top)
			};
			num2++;
			CodeAndAnswBoxHeight = 0;
			SizeF sizeF = GraphicsHelpers.MeasureTextSize(graphics, Question.Code, CodeMeasureFont, width);
			SizeF sizeF2;
			if (!HasSingleAnswer)
			{
				sizeF2 = GraphicsHelpers.MeasureTextSize(graphics, GetAnswerSummary(this), AnswerFont, width);
			}
			else
			{
				sizeF2 = GraphicsHelpers.MeasureTextSize(graphics, FirstAnswerText, AnswerFont, width);
			}
			CodeAndAnswBoxHeight = (int)Math.Ceiling(sizeF.Height);
			if (sizeF2.Height > sizeF.Height)
			{
				CodeAndAnswBoxHeight = (int)Math.Ceiling(sizeF2.Height);
			}
			QuestionCodeWidth = (int)Math.Round(sizeF.Width);
			if (QuestionCodeWidth > num)
			{
				QuestionCodeWidth = num;
			}
			NrAnswerWidth = (int)Math.Round(sizeF2.Width);
			if (NrAnswerWidth > num)
			{
				NrAnswerWidth = num;
			}
			num2 += CodeAndAnswBoxHeight;
			num2++;
			num2 += BarBoxHeight;
			rowRectangle.Size = new Size(width, num2);
			RowRectangle = rowRectangle;
		}

		/// <summary>
		/// Draws the code left-aligned and the answer right-aligned, two pixels below the row top.
		/// It may then add the remarks icon and finally draws the profile bar below the text box.
		/// </summary>
		public void DrawRow(Graphics graphics, Point origin, float offset, int width, int codeWidth, int answerWidth, int barWidth, bool showRemarks)
		{
			int x = origin.X;
			int num = (int)Math.Round((double)(origin.Y + offset));
			float y = 0f;
			int x2 = x;
			int y2 = (int)Math.Round((double)num + (double)y);
			Point value = new Point(x2, y2);
			graphics.FillRectangle(BackgroundBrush, new Rectangle(value, RowRectangle.Size));
			y += 1f;
			// Ellipsis trimming cuts text that is wider than its capped box.
			StringFormat format = new StringFormat
			{
				Alignment = StringAlignment.Near,
				Trimming = StringTrimming.EllipsisCharacter
			};
			StringFormat format2 = new StringFormat
			{
				Alignment = StringAlignment.Far,
				Trimming = StringTrimming.EllipsisCharacter
			};
			float num2 = 1f;
			float width2 = 1f;
			PointF location = new PointF(num2 + (float)x, y + (float)num + width2);
			Size size = new Size(codeWidth, CodeAndAnswBoxHeight);
			Rectangle rect = new Rectangle(ToPoint(location), size);
			graphics.DrawString(Question.Code, CodeFont, TextBrush, ToRectangleF(rect), format);
			num2 = (float)width - 1f - (float)answerWidth;
			location = new PointF(num2 + (float)x, y + (float)num + width2);
			size = new Size(answerWidth, CodeAndAnswBoxHeight);
			rect = new Rectangle(ToPoint(location), size);
			string text = FirstAnswerText;
			if (!HasSingleAnswer)
			{
				text = GetAnswerSummary(this);
			}
			graphics.DrawString(text, AnswerFont, TextBrush, rect, format2);
			// The icon is drawn only if this row's measured code and answer widths, the icon and a
			// 4-pixel gap all fit within the width. It sits 2 pixels left of the answer box and is
			// vertically centred in the text box, never above its top.
			if (showRemarks && HasRemarks && NrAnswerWidth + 4 + QuestionCodeWidth + RemarksIcon.IconSize.Width < width)
			{
				float num3 = ((float)CodeAndAnswBoxHeight - (float)RemarksIcon.IconSize.Height) / 2f;
				if (num3 < 0f)
				{
					num3 = 0f;
				}
				num2 = width - 2 - NrAnswerWidth - RemarksIcon.IconSize.Width;
				location = new PointF((float)Math.Floor(Convert.ToDouble(num2 + (float)x)), (float)Math.Floor((double)(y + num3 + (float)num)));
				RemarksIcon.Draw(graphics, location);
			}
			// Moves below the text box, so the bar starts at row top + 1 + CodeAndAnswBoxHeight,
			// inset by 1 pixel from the left edge.
			y += (float)CodeAndAnswBoxHeight;
			float x3 = x + 1;
			RectangleF barBoxBounds = new RectangleF(new PointF(x3, y + (float)num), new SizeF(barWidth, BarBoxHeight));
			AnswerProfileBar obj = new AnswerProfileBar(primaryColor, secondaryColor);
			obj.SetProfileData(ProfileData);
			obj.Draw(graphics, barBoxBounds);
		}
	}
}
