using System;
using System.Collections.Generic;
using System.Drawing;
using Tordaza.BowTieXP.Notifications;

namespace Tordaza.BowTieXP.Data
{
	/// <summary>
	/// One risk matrix of the case file: its categories (the colours and descriptions of the
	/// risk levels), the labels of its X and Y axes and, per cell, the category it falls in.
	/// A risk assessment is the coordinate string of a cell: the X label code (A, B, ...)
	/// followed by the Y label code (1, 2, ...), e.g. "C2" for the third column, second row.
	/// A matrix without a name is not in use.
	/// </summary>
	public partial class RiskMatrixData
	{
		/// <summary>
		/// One cell: the index of its category in Categories, and an optional code shown instead
		/// of the coordinates.
		/// </summary>
		public class Cell
		{
			public int CategoryIndex;
			public string DisplayCode = "";

			public Cell(int categoryIndex)
			{
				CategoryIndex = categoryIndex;
			}
		}

		/// <summary>
		/// A label of one axis: a short code and a description.
		/// </summary>
		public class CoordinateLabel
		{
			public string Code = "";
			public string Description = "";

			public CoordinateLabel(string description)
			{
				Description = description;
			}
		}

		private string matrixName = "";
		private Cell[,] matrix = new Cell[0, 0];
		private List<RiskMatrixCategory> categories = new List<RiskMatrixCategory>();
		private List<CoordinateLabel> xLabels = new List<CoordinateLabel>();
		private List<CoordinateLabel> yLabels = new List<CoordinateLabel>();

		public event EventHandler MatrixChanged;

		public RiskMatrixData()
		{
		}

		public string MatrixName
		{
			get { return matrixName; }
			set { matrixName = value ?? ""; }
		}

		/// <summary>
		/// The cells, indexed [y, x].
		/// </summary>
		public Cell[,] Matrix
		{
			get { return matrix; }
			set { matrix = value; }
		}

		public List<RiskMatrixCategory> Categories
		{
			get { return categories; }
		}

		public List<CoordinateLabel> XLabels
		{
			get { return xLabels; }
		}

		public List<CoordinateLabel> YLabels
		{
			get { return yLabels; }
		}

		public int NumberOfXLabels
		{
			get { return xLabels.Count; }
		}

		public int NumberOfYLabels
		{
			get { return yLabels.Count; }
		}

		public int NumberOfCategories
		{
			get { return categories.Count; }
		}

		/// <summary>
		/// When set, a cell without its own display code shows Y before X ("2C" instead of "C2").
		/// </summary>
		public bool SwapXYAssessmentDisplayCode { get; set; }

		public void OnMatrixChanged()
		{
			if (MatrixChanged != null)
				MatrixChanged(this, EventArgs.Empty);
		}

		#region Coordinates

		/// <summary>
		/// The code of the X label at index x: its own code, else A, B, C, ...
		/// </summary>
		public string GetXLabelCode(int x)
		{
			if (x >= 0 && x < xLabels.Count && !string.IsNullOrEmpty(xLabels[x].Code))
				return xLabels[x].Code;
			return XCode(x);
		}

		/// <summary>
		/// The code of the Y label at index y: its own code, else 1, 2, 3, ...
		/// </summary>
		public string GetYLabelCode(int y)
		{
			if (y >= 0 && y < yLabels.Count && !string.IsNullOrEmpty(yLabels[y].Code))
				return yLabels[y].Code;
			return YCode(y);
		}

		private static string XCode(int x)
		{
			string s = "";
			for (int n = x; n >= 0; n = n / 26 - 1)
				s = (char)('A' + n % 26) + s;
			return s;
		}

		private static string YCode(int y)
		{
			return (y + 1).ToString();
		}

		/// <summary>
		/// The assessment string of cell (x, y); "" when either coordinate is negative (no
		/// assessment).
		/// </summary>
		public static string GetStringFromCoords(int x, int y)
		{
			if (x < 0 || y < 0)
				return "";
			return XCode(x) + YCode(y);
		}

		/// <summary>
		/// Splits an assessment string into its cell coordinates; false when it is empty, badly
		/// formed or outside the matrix.
		/// </summary>
		private bool TryGetCoords(string coords, out int x, out int y)
		{
			x = -1;
			y = -1;
			if (string.IsNullOrEmpty(coords))
				return false;
			int i = 0;
			int col = 0;
			while (i < coords.Length && coords[i] >= 'A' && coords[i] <= 'Z')
			{
				col = col * 26 + (coords[i] - 'A' + 1);
				i++;
			}
			int row;
			if (i == 0 || i == coords.Length || !int.TryParse(coords.Substring(i), out row) || row < 1)
				return false;
			x = col - 1;
			y = row - 1;
			return y < matrix.GetLength(0) && x < matrix.GetLength(1);
		}

		/// <summary>
		/// The category index and coordinates of an assessment; false when the assessment does
		/// not name a cell with a category.
		/// </summary>
		public bool TryGetAssessmentCharacteristics(string coords, out int categoryIndex, out int x, out int y)
		{
			categoryIndex = -1;
			if (!TryGetCoords(coords, out x, out y))
				return false;
			Cell cell = matrix[y, x];
			if (cell == null || cell.CategoryIndex < 0 || cell.CategoryIndex >= categories.Count)
				return false;
			categoryIndex = cell.CategoryIndex;
			return true;
		}

		/// <summary>
		/// The category of the assessed cell, or null.
		/// </summary>
		public RiskMatrixCategory GetRiskMatrixCategory(string coords)
		{
			int categoryIndex, x, y;
			if (!TryGetAssessmentCharacteristics(coords, out categoryIndex, out x, out y))
				return null;
			return categories[categoryIndex];
		}

		/// <summary>
		/// The code shown for an assessment: the cell's own display code, else its coordinates
		/// (Y first when SwapXYAssessmentDisplayCode is set). "" for no or an unknown assessment.
		/// </summary>
		public string GetAssessmentDisplayCode(string coords)
		{
			int x, y;
			if (!TryGetCoords(coords, out x, out y))
				return "";
			Cell cell = matrix[y, x];
			if (cell != null && !string.IsNullOrEmpty(cell.DisplayCode))
				return cell.DisplayCode;
			return SwapXYAssessmentDisplayCode ? GetYLabelCode(y) + GetXLabelCode(x) : GetXLabelCode(x) + GetYLabelCode(y);
		}

		/// <summary>
		/// The description of the assessed cell's category; "" without one.
		/// </summary>
		public string GetRiskAssessmentDescription(string coords)
		{
			RiskMatrixCategory category = GetRiskMatrixCategory(coords);
			return category == null ? "" : category.Description;
		}

		/// <summary>
		/// The colours of the assessed cell's category; Color.Empty and black without one.
		/// </summary>
		public void GetRiskAssessmentColors(string coords, out Color backColor, out Color textColor)
		{
			RiskMatrixCategory category = GetRiskMatrixCategory(coords);
			backColor = category == null ? Color.Empty : category.Color;
			textColor = category == null ? Color.Black : category.TextColor;
		}

		#endregion

		#region Copying

		public RiskMatrixData Clone()
		{
			RiskMatrixData clone = new RiskMatrixData();
			clone.RestoreData(this);
			return clone;
		}

		/// <summary>
		/// Makes this matrix a copy of data (name, categories, labels and cells); listeners are
		/// not told (the caller raises OnMatrixChanged).
		/// </summary>
		public void RestoreData(RiskMatrixData data)
		{
			matrixName = data.matrixName;
			CopyDefinitionFrom(data);
		}

		/// <summary>
		/// Copies everything but the name.
		/// </summary>
		public void CopyDefinitionFrom(RiskMatrixData data)
		{
			SwapXYAssessmentDisplayCode = data.SwapXYAssessmentDisplayCode;
			categories = new List<RiskMatrixCategory>();
			foreach (RiskMatrixCategory c in data.categories)
				categories.Add((RiskMatrixCategory)c.Clone());
			xLabels = CopyLabels(data.xLabels);
			yLabels = CopyLabels(data.yLabels);
			matrix = new Cell[data.matrix.GetLength(0), data.matrix.GetLength(1)];
			for (int y = 0; y < matrix.GetLength(0); y++)
				for (int x = 0; x < matrix.GetLength(1); x++)
				{
					Cell src = data.matrix[y, x];
					if (src != null)
						matrix[y, x] = new Cell(src.CategoryIndex) { DisplayCode = src.DisplayCode };
				}
		}

		private static List<CoordinateLabel> CopyLabels(List<CoordinateLabel> labels)
		{
			List<CoordinateLabel> copy = new List<CoordinateLabel>();
			foreach (CoordinateLabel l in labels)
				copy.Add(new CoordinateLabel(l.Description) { Code = l.Code });
			return copy;
		}

		/// <summary>
		/// True when other differs from this matrix in anything that is saved.
		/// </summary>
		public bool IsDifferent(RiskMatrixData other)
		{
			if (other == null)
				return true;
			if (matrixName != other.matrixName || SwapXYAssessmentDisplayCode != other.SwapXYAssessmentDisplayCode)
				return true;
			if (categories.Count != other.categories.Count || xLabels.Count != other.xLabels.Count || yLabels.Count != other.yLabels.Count)
				return true;
			for (int i = 0; i < categories.Count; i++)
			{
				RiskMatrixCategory a = categories[i], b = other.categories[i];
				if (a.Description != b.Description || a.Color != b.Color || a.TextColor != b.TextColor || a.SeverityIndex != b.SeverityIndex)
					return true;
			}
			for (int i = 0; i < xLabels.Count; i++)
				if (xLabels[i].Code != other.xLabels[i].Code || xLabels[i].Description != other.xLabels[i].Description)
					return true;
			for (int i = 0; i < yLabels.Count; i++)
				if (yLabels[i].Code != other.yLabels[i].Code || yLabels[i].Description != other.yLabels[i].Description)
					return true;
			if (matrix.GetLength(0) != other.matrix.GetLength(0) || matrix.GetLength(1) != other.matrix.GetLength(1))
				return true;
			for (int y = 0; y < matrix.GetLength(0); y++)
				for (int x = 0; x < matrix.GetLength(1); x++)
				{
					Cell a = matrix[y, x], b = other.matrix[y, x];
					int ai = a == null ? -1 : a.CategoryIndex, bi = b == null ? -1 : b.CategoryIndex;
					string ac = a == null ? "" : a.DisplayCode, bc = b == null ? "" : b.DisplayCode;
					if (ai != bi || ac != bc)
						return true;
				}
			return false;
		}

		#endregion

		#region XML

		/// <summary>
		/// Element order here must match ReadFromXml.
		/// </summary>
		internal void WriteToXml(BowTieXmlWriter writer)
		{
			writer.BeginElement("RiskMatrix");
			writer.WriteValue("MatrixName", matrixName);
			writer.WriteValue("SwapXYAssessmentDisplayCode", SwapXYAssessmentDisplayCode);
			writer.WriteValue("CategoryCount", categories.Count);
			foreach (RiskMatrixCategory c in categories)
			{
				writer.BeginElement("Category");
				writer.WriteValue("Description", c.Description);
				writer.WriteValue("Color", c.Color);
				writer.WriteValue("TextColor", c.TextColor);
				writer.WriteValue("SeverityIndex", c.SeverityIndex);
				writer.EndElement();
			}
			WriteLabels(writer, "XLabels", xLabels);
			WriteLabels(writer, "YLabels", yLabels);
			writer.WriteValue("Rows", matrix.GetLength(0));
			writer.WriteValue("Columns", matrix.GetLength(1));
			for (int y = 0; y < matrix.GetLength(0); y++)
				for (int x = 0; x < matrix.GetLength(1); x++)
				{
					Cell cell = matrix[y, x];
					writer.BeginElement("Cell");
					writer.WriteValue("CategoryIndex", cell == null ? -1 : cell.CategoryIndex);
					writer.WriteValue("DisplayCode", cell == null ? "" : cell.DisplayCode);
					writer.EndElement();
				}
			writer.EndElement();
		}

		private static void WriteLabels(BowTieXmlWriter writer, string element, List<CoordinateLabel> labels)
		{
			writer.BeginElement(element);
			writer.WriteValue("Count", labels.Count);
			foreach (CoordinateLabel l in labels)
			{
				writer.BeginElement("Label");
				writer.WriteValue("Code", l.Code);
				writer.WriteValue("Description", l.Description);
				writer.EndElement();
			}
			writer.EndElement();
		}

		internal void ReadFromXml(XmlCaseReader reader)
		{
			reader.BeginElement("RiskMatrix");
			matrixName = reader.ReadStringElement("MatrixName");
			SwapXYAssessmentDisplayCode = reader.ReadBoolElement("SwapXYAssessmentDisplayCode");
			int count = reader.ReadIntElement("CategoryCount");
			categories = new List<RiskMatrixCategory>();
			for (int i = 0; i < count; i++)
			{
				reader.BeginElement("Category");
				RiskMatrixCategory c = new RiskMatrixCategory();
				c.Description = reader.ReadStringElement("Description");
				c.Color = reader.ReadColorElement("Color");
				c.TextColor = reader.ReadColorElement("TextColor");
				c.SeverityIndex = reader.ReadIntElement("SeverityIndex");
				reader.EndElement();
				categories.Add(c);
			}
			xLabels = ReadLabels(reader, "XLabels");
			yLabels = ReadLabels(reader, "YLabels");
			int rows = reader.ReadIntElement("Rows");
			int columns = reader.ReadIntElement("Columns");
			matrix = new Cell[rows, columns];
			for (int y = 0; y < matrix.GetLength(0); y++)
				for (int x = 0; x < matrix.GetLength(1); x++)
				{
					reader.BeginElement("Cell");
					int categoryIndex = reader.ReadIntElement("CategoryIndex");
					string displayCode = reader.ReadStringElement("DisplayCode");
					reader.EndElement();
					if (categoryIndex >= 0 || displayCode != "")
						matrix[y, x] = new Cell(categoryIndex) { DisplayCode = displayCode };
				}
			reader.EndElement();
		}

		private static List<CoordinateLabel> ReadLabels(XmlCaseReader reader, string element)
		{
			List<CoordinateLabel> labels = new List<CoordinateLabel>();
			reader.BeginElement(element);
			int count = reader.ReadIntElement("Count");
			for (int i = 0; i < count; i++)
			{
				reader.BeginElement("Label");
				CoordinateLabel l = new CoordinateLabel("");
				l.Code = reader.ReadStringElement("Code");
				l.Description = reader.ReadStringElement("Description");
				reader.EndElement();
				labels.Add(l);
			}
			reader.EndElement();
			return labels;
		}

		#endregion
	}
}
