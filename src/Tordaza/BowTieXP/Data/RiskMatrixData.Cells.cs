namespace Tordaza.BowTieXP.Data
{
	public partial class RiskMatrixData
	{
		/// <summary>
		/// The code shown for the cell at (x, y): its own display code unless useCellCode is false,
		/// else the code from its labels (Y first when SwapXYAssessmentDisplayCode is set).
		/// </summary>
		public string GetAssessmentDisplayCode(int x, int y, bool useCellCode = true)
		{
			Cell cell = matrix[y, x];
			if (useCellCode && cell != null && !string.IsNullOrEmpty(cell.DisplayCode))
				return cell.DisplayCode;
			return SwapXYAssessmentDisplayCode ? GetYLabelCode(y) + GetXLabelCode(x) : GetXLabelCode(x) + GetYLabelCode(y);
		}
	}
}
