/*
 * Builds a spreadsheet fill-out form for audit questionnaires, with one worksheet per
 * questionnaire or per fill-out, and saves it as a report file. GenerateReport runs CreateFile,
 * which sets up the shared column layout in _columns, opens the workbook through XLHelper and
 * passes each questionnaire to WriteQuestionnaireSheet. That method writes a header row and then
 * walks the excerpt tree of the questions, so context items and question rows come out in tree
 * order. It then adds the sign-off and org-unit rows and protects the sheet. Question rows get a
 * dropdown of allowed answers, and for a fill-out they also get its stored answers and remarks;
 * input cells are unlocked before protection.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Drawing;
using System.Linq;
using System.Text;

using Ralnono.XL;

using Ralnono.Reporting;
using Tordaza.BowTieXP.Data;
using SpreadsheetGear;
using Color = System.Drawing.Color;

namespace ActionEnumeration
{
	public sealed class QuestionnaireWorkbookWriter : BowTieReportSectionBase,IHasTreeViewFilterTopLevelCriteria
	{
		/// <summary>
		/// Lets the type be built without arguments by chaining to a case file that the base class
		/// creates empty.
		/// </summary>
		private QuestionnaireWorkbookWriter() : this(BowTieReportSectionBase.CreateEmptyCaseFile()){}

		#region Fields ...................................................................

		/// <summary>
		/// Questionnaires to write, one sheet each; CellsUpdateOp requires that exactly one of this
		/// list and FillOuts is non-null.
		/// </summary>
		public List<Questionnaire> Questionnaires = null;
		/// <summary>
		/// Fill-outs to write, one sheet each; each fill-out's parent questionnaire supplies the
		/// questions and the fill-out supplies prefilled answers.
		/// </summary>
		public List<FillOut> FillOuts = null;

        private bool _showCriteriaField = false;
        /// <summary>
        /// Hazard filter for the bow-tie context text: only controls whose hazard is in this list
        /// are printed, and an empty or null list prints activity names only.
        /// </summary>
        private List<Hazard> _hazards = new List<Hazard>();

		private bool _showBowTieContext = false;

		/// <summary>
		/// Index into _columns of the first question column; InitializeColumns sets it to 11, the
		/// "#" column, and addQuestion shades that column and the two after it.
		/// </summary>
		private int _firstQuestionColumn = -1;
		private List<CellColumn> _columns;
		/// <summary>
		/// Running number shown in the "#" column; it is reset per sheet in WriteQuestionnaireSheet
		/// and incremented once per question row.
		/// </summary>
		private int _questionNumber;
		/// <summary>
		/// Answer-list strings per question, kept for the life of this writer and never cleared, so
		/// a question that appears on several sheets builds its list once.
		/// </summary>
		private readonly Dictionary<Question, string> _answerListCache = new Dictionary<Question, string>();
		#endregion Fields

		#region Constructors .............................................................
		public QuestionnaireWorkbookWriter(BowTieCaseFile owningBowTieCaseFile) : base(owningBowTieCaseFile)
		{
			Icon = ReportIcons.Sheet;
		}
		#endregion Constructors

		#region Methods ..................................................................

		private void CreateForAllAudits ()
		{
			// Gathers questionnaires only when none were given; a non-empty list set by the caller
			// is written as it is.
			if( Questionnaires == null || Questionnaires.Count == 0 )
			{
				Questionnaires = new List<Questionnaire>();
				// Collects the questionnaires of every audit in the case context, in audit order.
				foreach( Audit a in CaseContext.Audits.Audits ) Questionnaires.AddRange( a.Questionnaires );
			}
			GenerateReport();
		}
		public override string Title
		{
			get { return ReportStrings.RptQuestionnaireCreateFillOutXL_EmptyQuestionnaireMFillOutMForm; }
		}
		public override string Category => StringTable.GetResourceString( 390764 );

		public override string Description => ReportStrings.RptQuestionnaireFillOutXL_DescriptionX;

		public override Tordaza.BowTieXP.Data.BowTieCaseFile.LicenseEnum[] RequiredLicenses
		{
			// A single license entry whose value is the bitwise combination of the three flags.
			get { return new Tordaza.BowTieXP.Data.BowTieCaseFile.LicenseEnum[] { Tordaza.BowTieXP.Data.BowTieCaseFile.LicenseEnum.BowTieXP | Tordaza.BowTieXP.Data.BowTieCaseFile.LicenseEnum.IncidentXP | Tordaza.BowTieXP.Data.BowTieCaseFile.LicenseEnum.Audit }; }
		}
		public override string ReportName => StringTable.GetResourceString( 407071 );

		public override void GenerateReport()
		{
			CreateFile( CaseContext, CaseFileTitle );
		}

        /// <summary>
        /// Returns a new criteria object on each read; the object requires an AuditContainer at the
        /// top level of the tree-view filter.
        /// </summary>
        public TreeViewFilterTopLevelCrit TvwFilterTopLevelCrit =>
            new TreeViewFilterTopLevelCrit
                {
                    Required = new[]
                        {
                            typeof(AuditContainer)
                        }
                };

        public bool ShowCriteriaField
        {
            get { return _showCriteriaField; }
            set { _showCriteriaField = value; }
        }

        public List<Hazard> Hazards
        {
            get { return _hazards; }
            set { _hazards = value; }
        }

        public bool ShowBowTieContext
        {
            get { return _showBowTieContext; }
            set { _showBowTieContext = value; }
        }

        /// <summary>
        /// The column layout must exist before any row is written, because the header, GetNewCells
        /// and every row rely on _columns. The document is saved under the generated output name
        /// plus the helper's extension, and only then passed to FinishReport.
        /// </summary>
        private void CreateFile(Tordaza.BowTieXP.Data.BowTieCaseFile owningBowTieCaseFile, string caseFileTitle)
		{
			InitializeColumns();
			XLHelper helper = new XLHelper();
			helper.OpenDocument( true );
            helper.SetFontBaseProperties( 8 );
			helper.CaseFileName = caseFileTitle;

            string sFileName = GenerateOutputFileName() + helper.FileExtension;

            CellsUpdateOp( owningBowTieCaseFile, caseFileTitle, helper );

			helper.SaveDocument( sFileName );

            FinishReport( sFileName );
		}

        private void CellsUpdateOp(Tordaza.BowTieXP.Data.BowTieCaseFile owningBowTieCaseFile, string caseFileTitle, XLHelper helper)
		{
			// Exactly one source must be set: both null or both non-null throws, while a non-null
			// but empty list passes and writes no sheets.
			if( FillOuts == null && Questionnaires == null )
				throw new ArgumentException( "Can't have both null when calling this method." );

			if( FillOuts != null && Questionnaires != null )
				throw new ArgumentException( "Can't have both when calling this method (yet)." );

			if( Questionnaires != null && Questionnaires.Count > 0 )
			{
				for( int i = 0 ; i < Questionnaires.Count ; i++ )
				{
					Questionnaire q = Questionnaires[ i ];
					// The first sheet reuses the workbook's initial worksheet, and each later one
					// asks the helper for a new sheet. "Sheet0", "Sheet1" and so on is text
					// written into the rows, not the tab name, which GetWorkSheetName builds from
					// the questionnaire.
					bool hasSheets = i > 0;
					string sheetName = "Sheet" + i.ToString();

					WriteQuestionnaireSheet( owningBowTieCaseFile, helper, hasSheets, q, null, sheetName );
				}
			}
			else if( FillOuts != null && FillOuts.Count > 0 )
			{
				for( int i = 0 ; i < FillOuts.Count ; i++ )
				{
					FillOut fo = FillOuts[ i ];
					// The fill-out's parent is cast to Questionnaire, so a parent of any other
					// type throws InvalidCastException.
					Questionnaire q = (Questionnaire)fo.Parent;

					bool hasSheets = i > 0;
					string sheetName = "Sheet" + i.ToString();

					WriteQuestionnaireSheet( owningBowTieCaseFile, helper, hasSheets, q, fo, sheetName );
				}
			}
		}

		private void InitializeColumns()
		{
			BowTieCaseFile bowTieCaseFile = CaseContext;

            // 11 is the position of the "#" column in the list below, since A to K take indexes 0
            // to 10.
            _firstQuestionColumn = 11;

			// Sixteen columns. ColumnName is the key that Find and IndexOf look up, and the titles
			// for M to P come from the case file's terminology.
			_columns = new List<CellColumn>()
			{
                new CellColumn(){ ColumnName="A", Title="Sheet Name" },
                new CellColumn(){ ColumnName="B", Title="Sheet Title" },
				new CellColumn(){ ColumnName="C", Title="Type" },
				new CellColumn(){ ColumnName="D", Title="Key" },
                new CellColumn(){ ColumnName="E", Title="Questionnaire Guid" },
                new CellColumn(){ ColumnName="F", Title="Questionnaire Text" },
                new CellColumn(){ ColumnName="G", Title="Fill Out Guid" },
                new CellColumn(){ ColumnName="H", Title="Fill Out Desc" },
                new CellColumn(){ ColumnName="I", Title="Fill Out Detail" },
                new CellColumn(){ ColumnName="J", Title=StringTable.GetResourceString( 154971 ) },
                new CellColumn(){ ColumnName="K", Title="" },
				new CellColumn(){ ColumnName="#", Title="#", Width=10, HorizontalAlign = HorizontalAlignment.Right },
				new CellColumn(){ ColumnName="M", Title=bowTieCaseFile.ToTerm("Questionnaire"), Width=20 },
				new CellColumn(){ ColumnName="N", Title=bowTieCaseFile.ToTerm("Question"), Width=60 },
                new CellColumn(){ ColumnName="O", Title=bowTieCaseFile.ToTerm("Answer"), Width=40, HorizontalAlign = HorizontalAlignment.Center, VerticalAlign = VerticalAlignment.Middle },
                new CellColumn(){ ColumnName="P", Title=bowTieCaseFile.ToTerm(StringTable.GetResourceString( 338707 )), Width=60, HorizontalAlign = HorizontalAlignment.Center, VerticalAlign = VerticalAlignment.Middle }
             };
		}

		private void WriteQuestionnaireSheet(Tordaza.BowTieXP.Data.BowTieCaseFile caseFile, XLHelper helper, bool nextSheet, Questionnaire questionnaire, FillOut fillOut, string sheetName)
		{
			// Question numbering restarts at 1 on each sheet.
			_questionNumber = 0;
			if( nextSheet )
				helper.NextSheet();

			helper.Workbook.ActiveWorksheet.Name = GetWorkSheetName( helper, questionnaire );

			List<Question> questionsList = questionnaire.QuestionsAsEnumerable().ToList();
			// firstTime is true here, so WriteHeaderRow keeps the title of every column.
			bool firstTime = true;
			List<Entity> entitiesList = new List<Entity>();
			foreach( Question q in questionsList ) entitiesList.Add( q );

			// A header row is written only when the questionnaire has questions; an empty
			// questionnaire still gets the sign-off rows.
			if( entitiesList.Count > 0 )
			{
				WriteHeaderRow( caseFile, helper, firstTime, typeof( Question ) );
			}

			// WriteQuestionTree writes nodes of this tree that hold one of these questions as
			// question rows, and any other node as a context row.
			List<EntityUtility.EntityItem> questionsTree = EntityUtility.Inst.BuildExcerptTree( entitiesList );

			WriteQuestionTree( caseFile, helper, questionsList, sheetName, questionsTree, fillOut );
			addLinkingTables( caseFile, helper, questionnaire, sheetName, fillOut );

			// Widths are fitted first to the header row and then to the row below it, and each fit
			// is followed by a fixed margin added through formatColumn.
			IRange r = helper.Workbook.ActiveWorksheet.Cells[ "1:1" ];
			r.Columns.AutoFit();
            formatColumn( r, 2 );
			r = helper.Workbook.ActiveWorksheet.Cells[ "2:2" ];
			r.Columns.AutoFit();
            formatColumn( r, 5 );

            // Columns C and D, which hold the row type and the key, are hidden from the person
            // filling in the form.
            helper.Workbook.ActiveWorksheet.Cells["C:C"].Columns.Hidden = true;
            helper.Workbook.ActiveWorksheet.Cells["D:D"].Columns.Hidden = true;

			helper.Workbook.ActiveWorksheet.WindowInfo.ScrollRow = 0;
			// Freezes the top row so the header stays visible while scrolling.
			helper.Workbook.ActiveWorksheet.WindowInfo.SplitRows = 1;
			helper.Workbook.ActiveWorksheet.WindowInfo.FreezePanes = true;

			// Protection is switched on only for questionnaires with questions. Once it is on,
			// only cells set to Locked = false can be edited: answers, remarks, and the sign-off
			// and org-unit inputs.
			if( questionnaire.Questions.Count > 0 )
			{
				IRange range = helper.GetRange( 1, 17, 1, 17 );
				range.Select();
				helper.Workbook.ActiveWorksheet.ProtectContents = true;
			}
		}

		/// <summary>
		/// Widens the sheet's columns, just fitted to the texts of the range's row, by the given number of
		/// characters, so the texts keep a margin.
		/// </summary>
		private void formatColumn( IRange range, int extraWidth )
		{
			// Runs over all 16 layout columns; range[0, i] is the i-th cell of the range's first
			// row.
			for( int i = 0 ; i < _columns.Count ; i++ )
				range[ 0, i ].ColumnWidth += extraWidth;
		}

		private void addLinkingTables(Tordaza.BowTieXP.Data.BowTieCaseFile caseFile, XLHelper helper, Questionnaire questionnaire, string sheetName, FillOut fillOut)
		{
			// Adds the org-unit named range first. An empty name means the case file has no org
			// units, which skips both the formula in J and the whole org-unit row.
			string linkListFormula = addOrgList( caseFile, helper );

			Cell[] cells = helper.GetNewCells( _columns );
			Cell.SetBordersTop( cells, true );

			Cell thisCell = cells.Find( "A", true );
			thisCell.Value = sheetName;

			// Column C holds the row type, here the FillOut type name, which marks this as the
			// sign-off row.
			thisCell = cells.Find( "C", true );
			thisCell.Value = typeof( Tordaza.BowTieXP.Data.FillOut ).Name;
			thisCell.XLWrapText = false;

			thisCell.XLWrapText = false;
			thisCell.XLWrapText = false;

            // The sign-off row is laid out around column O: the label goes in the cell before it
            // (N), the fill-out description in O, and the long description in the cell after it
            // (P).
            int rightAlignCell = cells.IndexOf( "O", true );
            cells[ rightAlignCell - 1 ].Value = ReportStrings.RptQuestionnaireCreateFillOutXL_SignOff + " " + ReportStrings.RptQuestionnaireCreateFillOutXL_FilledOutBy + " ";
            cells[ rightAlignCell - 1 ].VerticalAlign = VerticalAlignment.Middle;
            cells[ rightAlignCell - 1 ].HorizontalAlign = HorizontalAlignment.Right;
            cells[ rightAlignCell - 1 ].Font = helper.FontHeader5;
            cells[ rightAlignCell - 1 ].BackgroundColor = Color.Yellow;
            cells[ rightAlignCell - 1 ].Borders = true;

            int fillInOrgUnitCell = rightAlignCell;
            cells[ fillInOrgUnitCell ].Value = "";
            cells[ fillInOrgUnitCell ].Borders = true;
            cells[ fillInOrgUnitCell ].BorderWidth = 10;
            cells[ fillInOrgUnitCell ].BorderColor = Color.Red;
            cells[ fillInOrgUnitCell ].Font = helper.FontTableColumnHeader;
            cells[ fillInOrgUnitCell ].HorizontalAlign = HorizontalAlignment.Left;
            cells[ fillInOrgUnitCell ].VerticalAlign = VerticalAlignment.Middle;
            // For a fill-out these inputs are prefilled; for a blank questionnaire they stay
            // empty.
            if( fillOut != null )cells[ fillInOrgUnitCell ].Value = fillOut.Description;

            int fillInNameCell = rightAlignCell + 1;
            cells[ fillInNameCell ].Value = "";
            cells[ fillInNameCell ].Borders = true;
            cells[ fillInNameCell ].BorderWidth = 10;
            cells[ fillInNameCell ].BorderColor = Color.Red;
            cells[ fillInNameCell ].Font = helper.FontTableColumnData;
            cells[ fillInNameCell ].HorizontalAlign = HorizontalAlignment.Left;
            cells[ fillInNameCell ].VerticalAlign = VerticalAlignment.Middle;
            if( fillOut != null ) cells[ fillInNameCell ].Value = fillOut.LongDescription;

            helper.WriteTableRow( cells );

			// RunningCell.Y has moved past the row just written, so Y - 1 addresses that row; the
			// formula placed in its J cell refers to K in row Y + 1 and to the org-unit named
			// range.
			if( linkListFormula != "" )
			{
                int qContextCell = cells.IndexOf( "J", true );

                IRange r = helper.GetRange( helper.RunningCell.Y - 1, qContextCell, helper.RunningCell.Y - 1, qContextCell ); 
				string f = string.Format( @"=IF($K{0}="""","""","".AS Table(SELECT Description FROM [{1}] WHERE KeyType=?KeyType)"")", (helper.RunningCell.Y + 1), linkListFormula );
				r.Formula = f;
			}

            // Cells O and P of the sign-off row are raised to a height of 60 and unlocked, so they
            // stay editable after protection.
            int rangeAbove = fillInOrgUnitCell;
			int rangeBelow = fillInNameCell;

            IRange range = helper.GetRange( helper.RunningCell.Y - 1, rangeAbove, helper.RunningCell.Y - 1, rangeBelow );
			range.RowHeight = 60;
			range.Locked = false;

			string rowNumberAsString = helper.RunningCell.Y.ToString();
			// Newlines are removed and double quotes are doubled so the text can sit inside a
			// quoted literal in the formulas below; for example, say "go" becomes say ""go"".
			string questionnaireTextJoined = (caseFile.ToTerm( "Search" ) + questionnaire.Description).Replace( "\n", "").Replace( "\"", "\"\"" );

            // The key column D gets the row number joined to the text. Column E uses the value in
            // G of the same row as a prefix, but only when G is not empty.
            int cellE = cells.IndexOf( "D", true );
			range = helper.GetRange( helper.RunningCell.Y - 1, cellE, helper.RunningCell.Y - 1, cellE);
			range.Formula = string.Format( @"=CONCAT({0},""-"",""{1}"")", rowNumberAsString, questionnaireTextJoined );

            int cellE1 = cells.IndexOf( "E", true );
			range = helper.GetRange( helper.RunningCell.Y - 1, cellE1, helper.RunningCell.Y - 1, cellE1 );
			range.Formula = string.Format( @"=IF(G{0}="""",""{1}"",CONCAT(G{0},""-"",""{1}""))", rowNumberAsString, questionnaireTextJoined );

			// The org-unit row is written only when the case file has org units.
			if( linkListFormula != "" )
			{
                Cell[] cells1 = helper.GetNewCells( _columns );
				
				thisCell = cells1.Find( "C", true ); 
				thisCell.Value = "Org Unit"; 
				
				thisCell = cells1.Find( "N", true ); 
				thisCell.Value = caseFile.ToTerm( "Org Unit" ); 
				thisCell.VerticalAlign = VerticalAlignment.Middle; //Title for dropdown
				thisCell.HorizontalAlign = HorizontalAlignment.Right;
				thisCell.Font = helper.FontHeader5;
				thisCell.BackgroundColor = Color.Yellow;
				thisCell.Borders = true;

				thisCell = cells1.Find( "O", true ); 
				thisCell.Value = ""; 
				thisCell.Borders = true;
				thisCell.BorderWidth = 10;
				thisCell.BorderColor = Color.Red;
				thisCell.Font = helper.FontTableColumnHeader;
				thisCell.HorizontalAlign = HorizontalAlignment.Left;
				thisCell.VerticalAlign = VerticalAlignment.Middle;

				if( fillOut != null )
				{
                    // When the fill-out's org unit can't be read, the cell is left empty and the
                    // report continues.
                    try { thisCell.Value = fillOut.OrgUnit.Text; } catch { }
				}

				helper.WriteTableRow( cells1 );

                int jCell = cells1.IndexOf( "O", true );
                range = helper.GetRange( helper.RunningCell.Y - 1, jCell, helper.RunningCell.Y - 1, jCell );
				range.Locked = false;
                // Adds a Stop-style list validation whose source is the named range with a [Guid]
                // suffix, so entries outside that list are refused.
                range.Validation.Add( SpreadsheetGear.ValidationType.List, SpreadsheetGear.ValidationAlertStyle.Stop, SpreadsheetGear.ValidationOperator.Default, "=" + linkListFormula + "[Guid]", "" );
			}
		}

        private string addOrgList(Tordaza.BowTieXP.Data.BowTieCaseFile caseFile, XLHelper helper)
        {
			// Org units are those the case file offers for linking; when there are none, no list
			// is built and the empty name is returned.
			ReadOnlyCollection<Entity> orgUnitsList = Array.AsReadOnly(caseFile.GetAllEntitiesForLinking( typeof( OrgUnit ) ));

			if( orgUnitsList.Count == 0 ) return "";

			// Picks a name not yet used in the workbook. It starts from the helper's valid form of
			// "OrgUnitsList" and then tries "_1", "_2" and so on, so each sheet that adds a list
			// gets its own name.
			string listName = helper.GetValidNamedRangeName( "OrgUnitsList" );
			int listNr = 0;
			string oriName = listName;
			while( helper.GetNamedRange( listName ) != null )
			{
				listNr++;
				listName = oriName + "_" + listNr.ToString();
			}

			List<Cell[]> orgUnitCells = new List<Cell[]>();
			foreach( OrgUnit orgUnit in orgUnitsList )
			{
				// Each list row has two cells: the org unit's text, and its Guid followed directly
				// by the text.
				Cell[] cells = helper.GetNewCells(2);
				cells[ 0 ].Value = orgUnit.Text;
				cells[ 1 ].Value = orgUnit.Guid.ToString() + orgUnit.Text;
				orgUnitCells.Add( cells );
			}

			helper.AddNamedRange( _columns.Count, 1, listName, orgUnitCells);
			return listName;
		}

		/// <summary>
		/// Joins the question's ordinal answer values with the invariant culture's list separator,
		/// a comma, for use as a list-validation source. Values Yes, No and N/A give "Yes,No,N/A",
		/// and a question without values yields an empty string.
		/// </summary>
		private string GetAnswerList( Question question )
		{
			if( !_answerListCache.ContainsKey( question ) )
			{
				StringBuilder result = new StringBuilder();
				for( int i = 0 ; i < question.OrdinalAnswerValuesArray.Length ; i++ )
				{
					result.Append( question.OrdinalAnswerValuesArray[ i ] );
					if( i < question.OrdinalAnswerValuesArray.Length - 1 )
						result.Append( System.Globalization.CultureInfo.InvariantCulture.TextInfo.ListSeparator.ToString() );
				}
				_answerListCache.Add( question, result.ToString() );
			}
			return _answerListCache[ question ];
		}

        /// <summary>
        /// The tab name is the "Search" term, a colon and the questionnaire text, passed through
        /// the helper's sheet-name check.
        /// </summary>
        private string GetWorkSheetName(XLHelper helper, Questionnaire questionnaire)
        {
            string workSheetName = questionnaire.OwningBowTieCaseFile.ToTerm( "Search" ) + ": " + questionnaire.Text;
            workSheetName = helper.GetValidSheetName( workSheetName );
            return workSheetName;
        }

        private void WriteHeaderRow(Tordaza.BowTieXP.Data.BowTieCaseFile caseFile, XLHelper helper, bool firstTime, Type type)
		{
			Cell[] cells = GetBlankCells( caseFile, helper, _columns );
			Cell.SetColors( cells, Color.DarkGreen, Color.Yellow );
			Cell.SetVerticalAlign( cells, VerticalAlignment.Bottom );
			Cell.SetBorders( cells, true );

			// Column K is left without a title. When firstTime is false, every column before the
			// "#" column (A to K) is cleared as well.
			cells.Find( "K", true ).Value = null;
			if( !firstTime )
				for( int i = 0 ; i < _firstQuestionColumn ; i++ )
					cells[ i ].Value = null;

			helper.WriteTableRow( cells );
		}

		private void WriteQuestionTree(Tordaza.BowTieXP.Data.BowTieCaseFile caseFile, XLHelper helper, List<Question> questions, string sheetName, List<EntityUtility.EntityItem> items, FillOut fo = null)
		{
			foreach( EntityUtility.EntityItem ei in items )
			{
				// Tree items whose tag is one of this questionnaire's questions become question
				// rows, and every other item becomes a context row.
				Question q = ei.Tag as Question;

				if( q != null && questions.Contains( q ) )
				{
					// Finds the fill-out's answer to this question. No answer gives null and an
					// empty answer cell, while more than one answer to the same question makes
					// SingleOrDefault throw.
					QuestionAnswer ar = fo != null ? fo.Answers.SingleOrDefault( a1 => a1.Question == q ) : null;
					addQuestion( caseFile, helper, sheetName, q, ar );
				}
				else
				{
					addItem( caseFile, helper, ei.Tag );
				}

				// Children are written after their parent, so the sheet lists the tree
				// depth-first.
				WriteQuestionTree( caseFile, helper, questions, sheetName, ei.Items, fo );
			}
		}

		private void addItem(Tordaza.BowTieXP.Data.BowTieCaseFile caseFile, XLHelper helper, Entity entity)
		{
			// Colors for the "#" cell: the foreground comes from backColor and the background from
			// lightGrey, which is replaced by a type-specific color for consequences, threats and
			// escalation factors.
			System.Drawing.Color lightGrey = Color.FromArgb( 245, 245, 245 );
			System.Drawing.Color backColor = helper.ColorHeader;
			bool merge = false;
			// Hazard and BowTieGroup rows are merged across the full width; all other rows are
			// merged from "#" to N.
			if( entity is Hazard )
			{
				merge = true;
			}
			if( entity is BowTieGroup)
			{
				merge = true;
			}
			if( entity is Consequence )
			{
				backColor = Color.White;
				lightGrey = Color.FromArgb( 228, 89, 51 );
			}
			else if( entity is Threat )
			{
				backColor = Color.White;
				lightGrey = Color.FromArgb( 42, 129, 218 );
			}
			else if( entity is EscalationFactor )
			{
				backColor = helper.ColorHeader;
				lightGrey = Color.FromArgb( 255, 200, 126 );
			}

			Cell[] cells = helper.GetNewCells( _columns );
			Cell.SetVerticalAlign( cells, VerticalAlignment.Middle );
			Cell.SetFont( cells, helper.FontTableColumnHeader );
			// These are the base colors for the whole row; only the "#" cell gets the per-type
			// colors below.
			Cell.SetColors( cells, helper.ColorHeader, Color.FromArgb( 245, 245, 245 ) );
			Cell.SetBorders( cells, false );

			Cell thisCell = cells.Find( "C", true );
			thisCell.Value = "Page.Parent";

            int rightAlignCell = cells.IndexOf( "#", true );
			thisCell = cells[ rightAlignCell ];
			thisCell.ForegroundColor = backColor;
			thisCell.BackgroundColor = lightGrey;
			string type = entity.GetAbbreviatedTypeDescription();
			if( entity is Question ) type = "";
			// The label is the type abbreviation, a dash and the entity text; a question gets no
			// abbreviation.
			thisCell.Value = (type + "-" + entity.Text).Trim();

            int mergeColumn = cells.IndexOf( "N", true );
			cells[ mergeColumn ].BorderRight = true;
			cells[ _columns.Count - 1 ].BorderRight = true;

			helper.WriteTableRow( cells );

            int rightBorderCell = mergeColumn;
			if( merge ) rightBorderCell = _columns.Count;

			// Merges the row just written from the "#" column to N, or out to the column count for
			// the full-width types.
			IRange r = helper.GetRange( helper.RunningCell.Y - 1, rightAlignCell, helper.RunningCell.Y - 1, rightBorderCell );
			r.Merge();
		}
		private void addQuestion( BowTieCaseFile caseFile, XLHelper helper, string sheetName, Question question, QuestionAnswer answer)
		{
			// Numbers rise once per question row, in the order in which WriteQuestionTree visits
			// the questions.
			_questionNumber++;

			Cell[] cells = helper.GetNewCells(_columns);
			Cell.SetVerticalAlign( cells, VerticalAlignment.Top );
			Cell.SetBorders( cells, true );
			cells.Find( "A", true ).Value = "";
			cells.Find( "B", true ).Value = sheetName;
			cells.Find( "C", true ).Value = typeof( Tordaza.BowTieXP.Data.QuestionAnswer ).Name;

			Cell ruleGuidCell = cells.Find( "G", true );
			ruleGuidCell.Value = question.Guid.ToString() + question.Text;
			ruleGuidCell.XLWrapText = false;

            // Shades the three columns starting at _firstQuestionColumn (#, M and N) light yellow,
            // with top and bottom borders only.
            for( int i = _firstQuestionColumn ; i < _firstQuestionColumn + 3 ; i++ )
			{
				cells[ i ].Borders = false;
				cells[ i ].BackgroundColor = Color.LightYellow;
				cells[ i ].BorderTop = true;
				cells[ i ].BorderBottom = true;
			}

			Cell thisCell = cells.Find( "#", true );
			thisCell.Value = _questionNumber;
			thisCell.Font = helper.FontTableColumnHeader;
			thisCell.HorizontalAlign = HorizontalAlignment.Right;
			thisCell.BorderRight = false;

			thisCell = cells.Find( "M", true );
			thisCell.Value = question.Code;
			thisCell.Font = helper.FontNormalItalic;

			thisCell = cells.Find( "N", true );
			// Builds the question text in this order: description, long description, criteria when
			// ShowCriteriaField is set, and bow-tie context when ShowBowTieContext is set. Each
			// non-empty part is set off by a blank line.
			string q = question.Description + "\n";
			if( question.LongDescription.Trim() != "" ) q += "\n" + question.LongDescription.Trim() + "\n";
			if( ShowCriteriaField && question.Criteria.Trim() != "" )
				q += "\n" + question.Criteria.Trim() + "\n";
			if( ShowBowTieContext )
			{
				string context = getQuestionBacktrackString( question );
				if( context != "" )
				{
					q += "\n" + context + "\n";
				}
			}
			thisCell.Value = q;
			thisCell.Font = helper.FontNormalItalic;

			thisCell = cells.Find( "O", true ); 
			thisCell.ForegroundColor = Color.DarkBlue;
			thisCell.Font = helper.FontTableColumnHeader;
			thisCell.HorizontalAlign = HorizontalAlignment.Center;
			thisCell.VerticalAlign = VerticalAlignment.Middle;
			int n = Array.IndexOf( cells, thisCell );
			string formulaList = GetAnswerList( question );
			// Formats and validation are set before WriteTableRow, using RunningCell.Y for the row
			// about to be written; after the write, the same row is addressed as Y - 1.
			IRange r1 = helper.GetRange( helper.RunningCell.Y, n, helper.RunningCell.Y, n );
			r1.NumberFormat = "@";
			// The answer cell is text-formatted and limited to the question's answer list with
			// Stop style, so values outside the list are refused.
			r1.Validation.Add( SpreadsheetGear.ValidationType.List, SpreadsheetGear.ValidationAlertStyle.Stop, SpreadsheetGear.ValidationOperator.Default, formulaList, "" );
			if( answer != null )
			{
                // If the cell can't take the answer value, it is left empty and the report
                // continues.
                try
                {
                    thisCell.Value = answer.AnswerValue;
                }
                catch
                {
                }
			}

			thisCell = cells.Find( "P", true ); 
			thisCell.ForegroundColor = Color.DarkBlue;
			thisCell.Font = helper.FontTableColumnHeader;
			thisCell.HorizontalAlign = HorizontalAlignment.Center;
			thisCell.VerticalAlign = VerticalAlignment.Middle;
			if( answer != null )thisCell.Value = answer.Remarks;

			// Unlocks O and its neighbour P, the answer and remarks cells, so they stay editable
			// once the sheet is protected.
			r1 = helper.GetRange( helper.RunningCell.Y, n, helper.RunningCell.Y, n + 1 );
			r1.Locked = false;

			helper.WriteTableRow( cells );

			int countFormulaRow = cells.IndexOf( "H", true ); 
			r1 = helper.GetRange( helper.RunningCell.Y - 1, countFormulaRow, helper.RunningCell.Y - 1, countFormulaRow );
			string rw = helper.RunningCell.Y.ToString();
			r1.Formula = string.Format( @"=CONCAT(MAX([default.K:{0}]), "" of "", COUNTROWS([default.L:{0}]))", rw );

			r1 = helper.GetRange( helper.RunningCell.Y - 1, countFormulaRow, helper.RunningCell.Y - 1, countFormulaRow );
			r1.NumberFormat = "@";

            int rightCell = cells.IndexOf( "I", true );
			r1 = helper.GetRange( helper.RunningCell.Y - 1, rightCell, helper.RunningCell.Y - 1, rightCell );
			rw = helper.RunningCell.Y.ToString();
			r1.Formula = string.Format( @"=CONCAT(MAX([default.K:{0}]), "" of "", COUNTROWS([default.L:{0}]))", rw );

            // Auto-fits the row height over columns 1 to 8 (B to I), then raises the height to 44
            // when it is lower.
            int rightKCell = countFormulaRow + 1;
			r1 = helper.GetRange( helper.RunningCell.Y - 1, 1, helper.RunningCell.Y - 1, rightKCell );
			r1.Rows.AutoFit();
			if( r1.RowHeight < 44 ) r1.RowHeight = 44;
		}

        private string getQuestionBacktrackString(Question question)
        {
            StringBuilder sb = new StringBuilder( "" );

            List<BowTieControl> controlList = new List<BowTieControl>();
            Dictionary<Activity, List<BowTieControl>> activityControlMapping = new Dictionary<Activity, List<BowTieControl>>();
            List<Hazard> hazardList = new List<Hazard>();
            // Fills the three lists with the controls, the activity-to-controls map and the
            // hazards linked back from the question; only the first two are read below.
            Question.GetQuestionBacklinkCatogorized( question, controlList, activityControlMapping, hazardList );

			List<BowTieControl> resControlList = new List<BowTieControl>();
            List<string> toStrList = new List<string>();

            // With a non-empty hazard filter, each linked control of a filtered hazard is printed
            // once per distinct text line. It is also recorded in resControlList so activities
            // don't repeat it.
            if( Hazards?.Any() ?? false )
            {
                foreach( BowTieControl bt in controlList )
                {
                    if( Hazards.Contains( bt.Hazard ) )
                    {
                        string thisStr = GetBowtieControlString( bt );
						resControlList.Add( bt );
                        if( !toStrList.Contains( thisStr ) )
                        {
                            toStrList.Add( thisStr );
                            sb.Append( "\n" );
                            sb.Append( thisStr );
                        }
                    }
                }
            }

            //Add activities
            foreach( Activity act in activityControlMapping.Keys )
            {
                sb.Append( "\n" );
                String resStr = getActControlCollStr( act, activityControlMapping[ act ], resControlList, toStrList );
                sb.Append( resStr );
            }

            return sb.ToString();
        }

        private string getActControlCollStr(Activity activity, List<BowTieControl> bowTieControlCollection, List<BowTieControl> alreadyPrintedControlCollection, List<string> allStrCollection)
        {
			string resStr = activity.GetTypeDescription() + "-" +activity.Text;

            if( Hazards?.Any() ?? false )
            {
                foreach( BowTieControl bt in bowTieControlCollection )
                {
                    // A control is marked as printed even when its text was a duplicate, so later
                    // activities skip it.
                    if( Hazards.Contains( bt.Hazard ) && !alreadyPrintedControlCollection.Contains( bt ) )
                    {
                        string thisStr = "\n" + bt.GetAbbreviatedTypeDescription() + "-" + bt.Text;
                        if( !allStrCollection.Contains( thisStr ) )
                        {
                            allStrCollection.Add( thisStr );
							resStr += thisStr;
                        }
						alreadyPrintedControlCollection.Add( bt );
                    }
                }
            }

            return resStr;
        }

        private string GetBowtieControlString(BowTieControl bowTieControl)
        {
            string resStr = bowTieControl.GetTypeDescription() + "-" + bowTieControl.Text;
            return resStr;
        }

        #endregion Methods
    }
}
