/*
 * Maps a run of report columns, starting at a given index, onto the case file's defined risk
 * matrices, with two adjacent columns per matrix: risk first, then residual risk. The constructor
 * checks eight fixed matrix slots in order and treats a slot as defined when its name is
 * non-empty. It records a flag for each slot and appends each defined matrix twice, so a column
 * offset indexes the list directly. GetAssessment turns a column into a matrix ordinal and walks
 * the same flags in the same order to choose the matching assessment property.
 */
namespace ActionEnumeration
{
  using System;
  using System.Collections.Generic;
  using System.Drawing.Imaging;
  using Tordaza.BowTieXP.Data;

  internal sealed class RiskMatrixPager
  {
    BowTieReportSectionBase section;
    List<RiskMatrixData> matrices;
    /// <summary>
    /// Number of defined matrices; the pager spans twice as many columns.
    /// </summary>
    int matrixCount = 0;
    int firstColumn = 1;
    /// <summary>
    /// Flags for the defined matrix slots, read again by GetAssessment so its ordinal counting
    /// matches the order the constructor appended the matrices.
    /// </summary>
    bool hasMatrix1 = false;
    bool hasMatrix2 = false;
    bool hasMatrix3 = false;
    bool hasMatrix4 = false;
    bool hasMatrix5 = false;
    bool hasMatrix6 = false;
    bool hasMatrix7 = false;
    bool hasMatrix8 = false;
    
    public RiskMatrixPager(BowTieReportSectionBase reportSection, int firstColumnIndex)
    {
      // Must be assigned before any use of cfc, which reads the case file through this section.
      section = reportSection;
      firstColumn = firstColumnIndex;
      matrices = new List<RiskMatrixData>();
      matrixCount = 0;
      // Each defined matrix is added twice, once for its risk column and once for its residual
      // column.
      hasMatrix1 = cfc.RiskMatrix1.MatrixName.Length > 0;
      if (hasMatrix1)
      {
        matrices.Add(cfc.RiskMatrix1);
        matrices.Add(cfc.RiskMatrix1);
        ++matrixCount;
      }

      hasMatrix2 = cfc.RiskMatrix2.MatrixName.Length > 0;
      if (hasMatrix2)
      {
        matrices.Add(cfc.RiskMatrix2);
        matrices.Add(cfc.RiskMatrix2);
        ++matrixCount;
      }

      hasMatrix3 = cfc.RiskMatrix3.MatrixName.Length > 0;
      if (hasMatrix3)
      {
        matrices.Add(cfc.RiskMatrix3);
        matrices.Add(cfc.RiskMatrix3);
        ++matrixCount;
      }

      hasMatrix4 = cfc.RiskMatrix4.MatrixName.Length > 0;
      if (hasMatrix4)
      {
        matrices.Add(cfc.RiskMatrix4);
        matrices.Add(cfc.RiskMatrix4);
        ++matrixCount;
      }

      hasMatrix5 = cfc.RiskMatrix5.MatrixName.Length > 0;
      if (hasMatrix5)
      {
        matrices.Add(cfc.RiskMatrix5);
        matrices.Add(cfc.RiskMatrix5);
        ++matrixCount;
      }

      hasMatrix6 = cfc.RiskMatrix6.MatrixName.Length > 0;
      if (hasMatrix6)
      {
        matrices.Add(cfc.RiskMatrix6);
        matrices.Add(cfc.RiskMatrix6);
        ++matrixCount;
      }

      hasMatrix7 = cfc.RiskMatrix7.MatrixName.Length > 0;
      if (hasMatrix7)
      {
        matrices.Add(cfc.RiskMatrix7);
        matrices.Add(cfc.RiskMatrix7);
        ++matrixCount;
      }

      hasMatrix8 = cfc.RiskMatrix8.MatrixName.Length > 0;
      if (hasMatrix8)
      {
        matrices.Add(cfc.RiskMatrix8);
        matrices.Add(cfc.RiskMatrix8);
        ++matrixCount;
      }
    }

    BowTieCaseFile cfc => section.CaseContext;

    public int MatrixCount => matrixCount;

    public int FirstPage => firstColumn;

    /// <summary>
    /// One past the last column: with a first column of 1 and three matrices this gives 7, covering
    /// columns 1 to 6.
    /// </summary>
    public int PageEnd => firstColumn + matrixCount * 2;

    public RiskMatrixData GetMatrix(int columnIndex)
    {
      // Both columns of a pair return the same matrix; an index outside the span makes the list
      // indexer throw.
      return matrices[columnIndex - firstColumn];
    }

    public string GetAssessment(IHasRiskAssessments situationControlOrCause, int columnIndex)
    {
      // An even offset is a risk column and an odd one a residual column. With a first column of
      // 2, column 5 gives offset 3, which is odd, so the ordinal is 1.
      int i = columnIndex - firstColumn;
      bool isRisk = (i % 2 == 0);
      int matrixIndex = 0;
      if (isRisk)
      {
        matrixIndex = i / 2;
      }
      else
      {
        matrixIndex = (i - 1) / 2;
      }

      // The count advances only for defined slots. If only matrices 1 and 3 are defined, ordinal 1
      // lands on matrix 3, so the example above returns ResidualRiskAssessment3.
      int count = 0;
      if (hasMatrix1)
      {
        if (count++ == matrixIndex)
        {
          return isRisk ? situationControlOrCause.RiskAssessment1 : situationControlOrCause.ResidualRiskAssessment1;
        }
      }

      if (hasMatrix2)
      {
        if (count++ == matrixIndex)
        {
          return isRisk ? situationControlOrCause.RiskAssessment2 : situationControlOrCause.ResidualRiskAssessment2;
        }
      }

      if (hasMatrix3)
      {
        if (count++ == matrixIndex)
        {
          return isRisk ? situationControlOrCause.RiskAssessment3 : situationControlOrCause.ResidualRiskAssessment3;
        }
      }

      if (hasMatrix4)
      {
        if (count++ == matrixIndex)
        {
          return isRisk ? situationControlOrCause.RiskAssessment4 : situationControlOrCause.ResidualRiskAssessment4;
        }
      }

      if (hasMatrix5)
      {
        if (count++ == matrixIndex)
        {
          return isRisk ? situationControlOrCause.RiskAssessment5 : situationControlOrCause.ResidualRiskAssessment5;
        }
      }

      if (hasMatrix6)
      {
        if (count++ == matrixIndex)
        {
          return isRisk ? situationControlOrCause.RiskAssessment6 : situationControlOrCause.ResidualRiskAssessment6;
        }
      }

      if (hasMatrix7)
      {
        if (count++ == matrixIndex)
        {
          return isRisk ? situationControlOrCause.RiskAssessment7 : situationControlOrCause.ResidualRiskAssessment7;
        }
      }

      if (hasMatrix8)
      {
        if (count++ == matrixIndex)
        {
          return isRisk ? situationControlOrCause.RiskAssessment8 : situationControlOrCause.ResidualRiskAssessment8;
        }
      }

      // Reached when the ordinal is beyond the last defined matrix.
      throw new ApplicationException();
    }
  }
}
