/*
 * Produces a Word-style document describing the operations of a bow-tie case file: either every
 * operation in the file, or one chosen operation with its sub-operations. GenerateReport passes
 * the case file and the optional TargetOperation to CreateReport. CreateReport numbers the
 * operations into a dictionary keyed by outline number, writes an index table (only for the whole
 * file), then writes a detailed section for each entry. Each section comes from DisplayInfo, which
 * prints the operation's properties, its hazards, the threats and consequences in all bow-tie
 * groups that reference it, and its operational risk factors. The finished document is saved under
 * a generated file name and passed to FinishReport.
 */
using System;
using System.Collections.Generic;

using Ralnono.OpenXml.Docx;
using Ralnono.Reporting;

using Tordaza.BowTieXP.Data;

namespace ActionEnumeration
{
  /// <summary>
  /// Report giving an overview of the operations in a case file.
  /// </summary>
  public sealed class OperationsOverviewReport : BowTieReportSectionBase, IHasTreeViewFilterTopLevelCriteria
  {
    /// <summary>
    /// Backing field for TargetOperation, read by GenerateReport; neither constructor sets it, so
    /// it starts as null.
    /// </summary>
    private Operation 
      operation;
		
		#region Constructors
    /// <summary>
    /// Parameterless path that builds the report over an empty case file supplied by the base
    /// class.
    /// </summary>
    private OperationsOverviewReport() : this(BowTieReportSectionBase.CreateEmptyCaseFile())
		{
		}

		public OperationsOverviewReport(BowTieCaseFile caseFile) : base(caseFile)
		{
		}
		#endregion

		#region Public methods.
    /// <summary>Title of the report.
    /// </summary>
    public override string Title
    {
      get { return ReportStrings.RptOperationsOverview_Title; }
    }

    /// <summary>Description of the report.
    /// </summary>
    public override string Category
    {
      get { return ReportStrings.RptOperationsOverview_WebPageTitle; }
    }

    /// <summary>Additional information shown with the report.
    /// </summary>
    public override string Description
    {
      get { return ReportStrings.EmptyString; }
    }

    /// <summary>Returns array of <see cref="BowTieCaseFile.LicenseEnum"/> types that this report is supported for.
    /// </summary>
    public override BowTieCaseFile.LicenseEnum[] RequiredLicenses
    {
      get
      {
        // Returns a single element whose value is the two licence values combined by bitwise OR,
        // not two separate entries.
        return new BowTieCaseFile.LicenseEnum[] {BowTieCaseFile.LicenseEnum.BowTieXP |
         BowTieCaseFile.LicenseEnum.Advanced};
      }
    }

    /// <summary>Report name to display under Tree View,
    /// to distinquish this report from other report types.
    /// </summary>
    public override string ReportName
    {
      get { return ReportStrings.RptOperationsOverview_MenuReportTypeDescription; }
    }

    /// <summary>Operation selected for this report. When not set,
    /// all operations of the case file are reported.
    /// </summary>
    public Operation TargetOperation
    {
      get { return operation; }
      set { operation = value; }
    }

		/// <summary> Creates and displays report.
		/// </summary>
		public override void GenerateReport()
		{
      // CaseContext supplies the case file; when it is null, CreateReport returns without
      // producing any document.
      CreateReport(CaseContext, CaseFileTitle, operation);
		}

    /// <summary>Top level criteria for the tree view filter.
    /// </summary>
    public TreeViewFilterTopLevelCrit TvwFilterTopLevelCrit
    {
      get
      {
        // A new criteria object is built on every read, so changes made to a returned instance are
        // not kept.
        TreeViewFilterTopLevelCrit crit = new TreeViewFilterTopLevelCrit();
        crit.Required = new Type[] { typeof(OperationsAndRisksContainer), typeof(OperationContainer) };
        return crit;
      }
    }

		private void CreateReport(BowTieCaseFile caseFile, string caseFileTitle, Operation operation)
		{
			// With no case file, nothing is initialized, written or saved.
			if (caseFile == null) return;

			TypeDescription
				openTd				= caseFile.GetTypeDescriptionObject(typeof(Operation));
			DocxHelper
				wordApp				= DocxHelperFactory.CreateDocxHelper();
			string
				suggestedFileName	= BowTieReportSectionBase.GenerateOutputFileName() + wordApp.FileExtension;

			wordApp.CaseFileName	= caseFileTitle;
			wordApp.SubTitle		= caseFile.ToTerm(ReportStrings.RptOperationsOverview_SubTitle);
			wordApp.SetFontBaseProperties(9.0f);

			DocxHelperFactory.InitializeDocument(wordApp, false);

			string
				headerText1			= caseFile.ToTerm(ReportStrings.RptOperationsOverview_ListOfAllOperations),
				headerText2			= caseFile.ToTerm(ReportStrings.RptOperationsOverview_Title);
			Dictionary<string, Operation>
				dictAllRecords		= new Dictionary<string, Operation>();

      // Keys are outline numbers built by the recursive overload. Top-level operations A (with
      // children B and C) and D give "1", "1.1", "1.2" and "2". A chosen operation is keyed "0.0",
      // and its children continue from that prefix as "0.0.1", "0.0.2", and so on.
      if (operation == null)
      {
        AddRecordsToDictionary(caseFile, dictAllRecords);
      }
      else
      {
        dictAllRecords.Add("0.0", operation);
        AddRecordsToDictionary(dictAllRecords, "0.0", operation.Operations);
      }
			string[]
				arrHeaderText		= new string[]
			{
				headerText1,
				headerText2
			};

		  // The index table of number and name, in 5/95 percent columns, is written only for the
		  // whole-file report; a single-operation report goes straight to the detailed sections.
		  if (operation == null)
			{
				wordApp.SetFont(wordApp.FontHeader1);
				wordApp.Write(arrHeaderText[0]);

				Cell[]
					cells			= wordApp.GetNewCells(new int[] {5, 95});
				cells[0].Font		= wordApp.FontNormal;
				cells[1].Font		= wordApp.FontNormal;

				int
					cnt				= 1;
				foreach (string key in dictAllRecords.Keys)
				{
          string id = key;
					cells[0].Value	= id;
					cells[1].Value	= dictAllRecords[id].Text;
					wordApp.WriteTableRow(cells);
					cnt++;
				}
				wordApp.NewLine();
			}

			wordApp.SetFont(wordApp.FontHeader1);
			wordApp.NewLine();
			wordApp.Write(arrHeaderText[1]);
			wordApp.NewLine();

			// Each dictionary entry gets its own detailed section, headed by its outline number.
			foreach (string key in dictAllRecords.Keys)
			{
        string id = key;
				DisplayInfo(caseFile, wordApp, dictAllRecords[id], id);
				wordApp.NewLine();
			}

			// The document is saved before FinishReport receives the same file name.
			wordApp.SaveDocument(suggestedFileName);
			BowTieReportSectionBase.FinishReport(suggestedFileName);
		}

    private void AddRecordsToDictionary(BowTieCaseFile caseFile, Dictionary<string, Operation> dictAllRecords)
    {
      AddRecordsToDictionary(dictAllRecords, "", caseFile.OperationContainer.Operations);
    }

    /// <summary>
    /// Depth-first walk: each operation is added under its number and its children are recursed
    /// into before the counter moves on, so numbering restarts at 1 on every level. Siblings get
    /// distinct counters and children extend their parent's prefix with a dot, so keys stay unique
    /// and Dictionary.Add meets no duplicate.
    /// </summary>
    private void AddRecordsToDictionary(Dictionary<string, Operation> dictAllRecords, string startPrefix, EntityList<Operation> eListEvent)
    {
      int
        cnt = 1;
      foreach (Operation sp in eListEvent)
      {
        string
          prefix = "";
        // An empty prefix marks the top level, so no leading dot is added.
        if (startPrefix == "")
          prefix = cnt.ToString();
        else
          prefix = startPrefix + "." + cnt.ToString();
        dictAllRecords.Add(prefix, sp);
        AddRecordsToDictionary(dictAllRecords, prefix, sp.Operations);
        cnt++;
      }
    }

    /// <summary>
    /// Writes one operation's section: a level-2 heading "number. text", then italic label/value
    /// rows in 13/87 percent columns for category, type and responsible. A null-valued property
    /// prints an empty value cell.
    /// </summary>
    private void DisplayInfo(BowTieCaseFile caseFile, DocxHelper wordApp, Operation operation, String cntText)
		{
			Cell[]
				cells		= wordApp.GetNewCells(new int[] {5, 95});

			wordApp.SetFont(wordApp.FontHeader2);
			wordApp.NewLine();
			wordApp.Write(cntText + ". " + operation.Text);

			cells		= wordApp.GetNewCells(new int[] {13, 87});
			cells[0].Value = "";
			cells[0].Value = operation.GetPropertyDescription("Category");
			cells[0].Font = wordApp.FontNormalItalic;
			cells[1].Value = operation.Category.IsNullValue ? "" : operation.Category.Description;
			wordApp.WriteTableRow(cells);

			cells[0].Value = "";
			cells[0].Value = operation.GetPropertyDescription("Type");
			cells[0].Font = wordApp.FontNormalItalic;
      cells[1].Value = operation.Type.IsNullValue ? "" : operation.Type.Description;
			wordApp.WriteTableRow(cells);

			cells[0].Value = "";
			cells[0].Value = operation.GetPropertyDescription("Responsible");
			cells[0].Font = wordApp.FontNormalItalic;
			cells[1].Value = operation.Responsible.IsNullValue ? "" : operation.Responsible.Text;
			wordApp.WriteTableRow(cells);

			Hazard[]
				hazards				= Operation.GetHazardsFromOperation(operation);
			TypeDescription
				hazardTd			= caseFile.GetTypeDescriptionObject(typeof(Hazard)),
				threatTd			= caseFile.GetTypeDescriptionObject(typeof(Threat)),
				consTd				= caseFile.GetTypeDescriptionObject(typeof(Consequence)),
				operationTd			= caseFile.GetTypeDescriptionObject(typeof(Operation));

			// List of associated Hazards
			List<Hazard>
				sortedHazards		= new List<Hazard>();
			// The hazards heading appears only when the operation has hazards. They are copied to
			// a list and sorted by their default comparison before each is written by the Hazard
			// overload.
			if (hazards.Length != 0)
			{
				wordApp.SetFont(wordApp.FontHeader3);
				wordApp.NewLine();
				wordApp.Write(caseFile.ToTerm(ReportStrings.RptOperationsOverview_Hazards));

				foreach (Hazard h in hazards)
				{
					sortedHazards.Add(h);
				}
				sortedHazards.Sort();

				foreach (Hazard h in sortedHazards)
				{
					DisplayInfo(caseFile, wordApp, operation, h);
				}
			}

			// Get Threats and Consequences using this Operation:
			List<Threat>
				threats				= new List<Threat>();
			List<Consequence>
				consequences				= new List<Consequence>();
      // Threats and consequences are found by scanning every hazard in every bow-tie group and
      // keeping those whose Operations list contains this operation.
      foreach(BowTieGroup bowTieGroup in caseFile.BowTieGroupContainer.BowTieGroups)
      {
        foreach (Hazard h in bowTieGroup.Hazards)
        {
          foreach (Threat t in h.Threats)
          {
            if (t.Operations.Contains(operation)) threats.Add(t);
          }
          foreach (Consequence c in h.Consequences)
          {
            if (c.Operations.Contains(operation)) consequences.Add(c);
          }
        }
      }
      threats.Sort();
      // The heading is written only on the first threat, so no empty heading appears when no
      // threat references the operation.
      bool threatHeadingWritten = false;
      foreach (Threat t in threats)
      {
        if (!threatHeadingWritten)
        {
          wordApp.SetFont(wordApp.FontHeader3);
          wordApp.NewLine();
          wordApp.Write(caseFile.ToTerm(ReportStrings.RptOperationsOverview_ThreatsUsingOperation));
          threatHeadingWritten = true;
        }
        Cell[] cellsT = wordApp.GetNewCells(new int[] { 100 });
        // Each threat's parent is cast to Hazard so the row reads "threat (hazard abbreviation,
        // hazard code, hazard name)".
        Hazard h = (Hazard)t.Parent;
        cellsT[0].Value = t.Name + " (" + hazardTd.ActiveAbbreviatedDescription + ", " +
          h.Code + ", " + h.Name + ")";
        wordApp.WriteTableRow(cellsT);
      }
      consequences.Sort();
      // Consequences use the same first-item heading and row format as the threats.
      bool consequenceHeadingWritten = false;
      foreach (Consequence c in consequences)
      {
        if (!consequenceHeadingWritten)
        {
          consequenceHeadingWritten = true;
          wordApp.SetFont(wordApp.FontHeader3);
          wordApp.NewLine();
          wordApp.Write(caseFile.ToTerm(ReportStrings.RptOperationsOverview_ConsequencesUsingOperation));
        }
        Cell[] cellsC = wordApp.GetNewCells(new int[] { 100 });
        Hazard h = (Hazard)c.Parent;
        cellsC[0].Value = c.Name + " (" + hazardTd.ActiveAbbreviatedDescription + ", " +
           h.Code + ", " + h.Name + ")";
        wordApp.WriteTableRow(cellsC);
      }

      // List of operational risk factors
      addOperationalRiskFactors(caseFile, wordApp, operation);
			
		}

		/// <summary>
		/// Writes one full-width row for a hazard, as its code and name.
		/// </summary>
		private void DisplayInfo(BowTieCaseFile caseFile, DocxHelper wordApp, Operation operation, Hazard hazard)
		{
			TypeDescription
				operationTd			= caseFile.GetTypeDescriptionObject(typeof(Operation));
			TypeDescription
				threatTd			= caseFile.GetTypeDescriptionObject(typeof(Threat));
			TypeDescription
				consTd				= caseFile.GetTypeDescriptionObject(typeof(Consequence));
			Cell[]
				cells				= wordApp.GetNewCells(new int[] {100});

			string
				hazardText			= hazard.Code;
			hazardText += ", " + hazard.Name;
			// The group name is appended only when the parent's exact type is BowTieGroup, giving
			// for example "H1, Fire (Plant A)".
			if ((hazard.Parent != null) && (hazard.Parent.GetType() == typeof(BowTieGroup)))
			{
				hazardText += " (" + ((BowTieGroup)hazard.Parent).Name + ")";
			}
			cells[0].Value		= hazardText;
			wordApp.WriteTableRow(cells);
		}

    private void addOperationalRiskFactors(BowTieCaseFile caseFile, DocxHelper wordApp, Operation operation)
    {
			// Operations without risk factors get no heading or table.
			if (operation.OperationalRiskFactors.Count == 0) return;

			TypeDescription
				orfTd				= caseFile.GetTypeDescriptionObject(typeof(OperationalRiskFactor));

			wordApp.SetFont(wordApp.FontHeader3);
			wordApp.NewLine();
			// The heading uses the case file's plural name for the risk factor type.
			wordApp.Write(orfTd.ActivePluralDescription);

			Cell[]
				cells				= wordApp.GetNewCells(new int[] {100});
			foreach (OperationalRiskFactor orf in operation.OperationalRiskFactors)
			{
        string s = orf.Text;
        // The criticality code is appended in parentheses only when set, e.g. "Fatigue (H)";
        // otherwise the row holds just the text.
        if (!orf.Criticality.IsNullValue)
        {
          s += " (" + orf.Criticality.Code + ")";
        }
        cells[0].Value = s;
        wordApp.WriteTableRow(cells);
			}
    }
    #endregion
  }
}
