/*
 * Builds a spreadsheet report that lists actions in their bowtie context. CreateReport opens an
 * XLHelper document and walks the structure top-down: bowtie group, selected hazard, then threats
 * and consequences, their controls, and escalation factors, which can hold further controls. Each
 * Print method appends one or more table rows at xl.RunningCell and then calls the next level
 * down. The rows share one 22-column layout: the 12 structure columns come first and the 10 action
 * columns follow. When actionsOnly is set, branches that contain no Action are skipped and no
 * blank action rows are written.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Diagnostics;
using System.Linq;
using Ralnono.XL;
using Ralnono.Reporting;
using Tordaza.BowTieXP.Data;
using SpreadsheetGear;
using Color = System.Drawing.Color;

namespace ActionEnumeration
{
    /// <summary>
    /// reports action in the context of the bowtie, i.e. lists which actions belong to which suitable system component 
    /// </summary>

    public class HazardActionReport2 : BowTieReportSectionBase, IHasTreeViewFilterTopLevelCriteria, IColumnSource
    {

        #region fields and ctor
        /// <summary>
        /// When true, groups, hazards, threats, consequences, controls and escalation factors with
        /// no contained Action are skipped, and PrintActions stops appending its blank row.
        /// </summary>
        protected bool actionsOnly = false;


        /// <summary>
        /// The first 12 columns of every row. Print methods address these by index (0 to 11), so
        /// reordering or inserting entries shifts what each index means.
        /// </summary>
        private readonly List<CellColumn> structureColumns = new List<CellColumn>
            {
                new CellColumn {ColumnName = "CauseNr", Width = 4, Title = ""},
                new CellColumn {ColumnName = "CauseAbbr", Width = 4, Title = ""},
                new CellColumn {ColumnName = "ConsequenceNr", Width = 4, Title = ""},
                new CellColumn {ColumnName = "ConsequenceAbbr", Width = 15, Title = ""},
                new CellColumn {ColumnName = "SystemComponent", Width = 60, Title = ""},
                new CellColumn {ColumnName = "BarrierFamily", Width = 25, Title =  ReportStrings.General_Category},
                new CellColumn {ColumnName = "SpecialTriggerCode", Width = 15, Title = "BarrierType" },
                new CellColumn {ColumnName = "BarrierCategory", Width = 15, Title = "CfInformation"},
                new CellColumn {ColumnName = "BarrierAccountability", Width = 15, Title = ReportStrings.RptActionsInBowTieContext_StartDate},
                new CellColumn {ColumnName = "BehaviourTrigger", Width = 15, Title = "Accountable"},
                new CellColumn {ColumnName = "BarrierFunction", Width = 15, Title = "Description"},
                new CellColumn {ColumnName = "BarrierResponsibility", Width = 15, Title = ReportStrings.General_Criticality},
            };
        /// <summary>
        /// The last 10 columns of every row. They sit at indices 12 to 21 of AllColumns and are
        /// mostly addressed by ColumnName through cells.Find.
        /// </summary>
        private readonly  List<CellColumn> actionColumns = new List<CellColumn>
            {
                                    new CellColumn {ColumnName = "ActionNr", Width = 15, Title = "NR"},
                                    new CellColumn {ColumnName = "ActionName", Width = 45, Title = "NAME"},
                                    new CellColumn {ColumnName = "ActionBarrierNr", Width = 15, Title = ReportStrings.BowTieRegister_PreventionBarrier},
                                    new CellColumn {ColumnName = "ActionBarrierFunction", Width = 15, Title = ReportStrings.RptSystemModel_Function},
                                    new CellColumn {ColumnName = "ActionBarrier", Width = 15, Title = ReportStrings.RiskAssessmentWard_ControlDescription},
                                    new CellColumn {ColumnName = "ActionParty", Width = 15, Title = "External Party"},
                                    new CellColumn {ColumnName = "ActionOrgUnit", Width = 15, Title = "Org Unit"},
                                    new CellColumn {ColumnName = "ActionPoo", Width = 15, Title = "Accountancy"},
                                    new CellColumn {ColumnName = "ActionCategory", Width = 15, Title = ReportStrings.RptActionsInBowTieContext_Priority},
                                    new CellColumn {ColumnName = "ActionCompleted", Width = 15, Title = ReportStrings.RptActionsInBowTieContext_Completed} 

            };

        /// <summary>
        /// Background for control and escalation-factor rows.
        /// </summary>
        readonly Color lightGrayColor = Color.FromArgb( 230, 230, 230 );
        /// <summary>
        /// Row height applied to hazard and threat/consequence header rows after merging.
        /// </summary>
        readonly int rowHeight = 22;

        /// <summary>
        /// Parameterless path that chains to the public constructor with the case file returned by
        /// CreateEmptyCaseFile.
        /// </summary>
        private HazardActionReport2() : this( CreateEmptyCaseFile() )
        {
        }

        /// <summary>
        /// ctor
        /// </summary>

        public HazardActionReport2( BowTieCaseFile caseFile ) : base( caseFile )
        {

            Icon = ReportIcons.ActionsInContext;
        }

        #endregion
        #region methods its event


        /// <summary>
        /// Runs the same generation as GenerateReport.
        /// </summary>
        private void RunExport()
        {
            GenerateReport();
        }
#endregion

        #region internal methods


        /// <summary>
        /// read only collection of the action cell columns
        /// </summary>

        public ReadOnlyCollection<CellColumn> Columns
        {
            // Exposes only the action columns, not the structure columns. ReadOnlyCollection wraps
            // the list rather than copying it.
            get {

                var columns =
                    new ReadOnlyCollection<CellColumn>( actionColumns );
                return columns;
            }
        }

        /// <summary>
        /// Lazily built on first access and reused afterwards: structure columns first, then action
        /// columns, giving 12 + 10 = 22 entries.
        /// </summary>
        private List<CellColumn> AllColumns
        {
            get
            {
                if ( allColumns == null )
                {
                    allColumns = new List<CellColumn>();
                    allColumns.AddRange( structureColumns );
                    allColumns.AddRange( actionColumns );
                }
                return allColumns;
            }
        }


        /// <summary>
        /// gets/sets the list of hazards to treat
        /// </summary>

        public List<Hazard> SelectedHazards
        {
            get { return selectedHazards; }
            set { selectedHazards = value; }
        }

        /// <summary>
        /// Cache backing AllColumns; null until first read.
        /// </summary>
        private List<CellColumn> allColumns;
        /// <summary>
        /// Null until set by a caller or filled by CreateReport with every hazard in the case.
        /// </summary>
        [DebuggerBrowsable( DebuggerBrowsableState.Never )]
        List<Hazard> selectedHazards;

        #endregion



        #region overriden public methods



        /// <summary>
        /// returns the title text of the report main heading
        /// </summary>

        public override string Title
        {
            get
            {
                string title = ReportStrings.RptActionsInBowTieContext_ActionMInBowTieContext;
                return title;
            }
        }
        /// <summary>
        /// returns the caption of the report
        /// </summary>
        public override string Category
        {
            get
            {
                // Returns a fixed key string rather than a ReportStrings lookup.
                const string caption =
                    "NonTranslatable_Report_ActionListingsInContextOfBowTie";
                return caption;
            }
        }

        /// <summary>
        /// gets the report's subtitle
        /// </summary>

        public override string Description
        {
            get
            {
                string title = ReportStrings.RptActionsInBowTieContext_ActionMInBowTieContextWithEmptyFill;
                return title;
            }
        }

        /// <summary>
        /// returns the licenses under which this report should be activated
        /// </summary>

        public override BowTieCaseFile.LicenseEnum[] RequiredLicenses
        {
            get {
                // A new single-entry array is built on each read.
                BowTieCaseFile.LicenseEnum[] licenses = {BowTieCaseFile.LicenseEnum.BowTieXP};
                return licenses;
            }

        }

        /// <summary>
        /// returns the default file name of the report
        /// </summary>

        public override string ReportName
        {
            get {

                string fileName = ReportStrings.RptActionsInContextOfTheBowTieAssignedToSC;
                return fileName;
            }
        }

        /// <summary>
        /// creates an Excel report
        /// </summary>

        public override void GenerateReport()
        {
            // Passes CaseContext both as the case file to walk and as the source of the title.
            CreateReport(CaseContext, CaseFileTitle);
        }

        /// <summary>
        /// gets a filter indicating which containers the selected objects must belong to (via its filteringTreeNode)
        /// </summary>

        public TreeViewFilterTopLevelCrit TvwFilterTopLevelCrit
        {
            get {

                TreeViewFilterTopLevelCrit crit = new TreeViewFilterTopLevelCrit();
                // Restricts selectable objects to those under a BowTieGroupContainer; a fresh
                // criterion is built on each read.
                crit.Required = new Type[] {typeof (BowTieGroupContainer)};
                return crit;
            }
        }


        #endregion
        #region methods
        #region automated printing to avoid having to print the header every time (using a temporary flag)



        /// <summary>
        /// Writes a borderless, black-on-white row merged across all 22 columns. Callers place it
        /// just before a horizontal page break.
        /// </summary>
        private void PrintSeparatorRow( XLHelper xl )
        {
            var cells = xl.GetNewCells( AllColumns );
            Cell.SetBorders( cells, false );
            Cell.SetColors( cells, Color.Black, Color.White );
            // The range is taken before WriteTableRow, so it refers to the row this call writes.
            IRange mergeRange = GetRowRange( xl, xl.RunningCell.Y );
            xl.WriteTableRow( cells );
            xl.Merge( mergeRange );
        }

        #endregion
        #region report routines


        /// <summary>
        /// Sets up the document, then prints each bowtie group, saves the file and hands it to
        /// FinishReport. A null case file produces no file at all.
        /// </summary>
        private void CreateReport( BowTieCaseFile caseFile, string caseFileTitle )
        {
            if ( caseFile == null ) return;

            XLHelper xl = new XLHelper();


            // Base name from GenerateOutputFileName, with the extension supplied by the helper's
            // output format.
            string fileName =  GenerateOutputFileName() + xl.FileExtension;
            xl.SetFontBaseProperties( 8 );
            xl.CaseFileName = caseFileTitle;
            xl.SubTitle = Title; // "Actions in the context of the Bow-tie";
            
            // Layout settings are applied before OpenDocument. Width percentages and wrapping are
            // applied just after it.
            xl.MarginLeft = 500;
            xl.MarginRight = 500;
            
            //start a new Excel file
            xl.OpenDocument( true );

            xl.UseCellWidthPercentages = true;
            xl.UseCellTextWrapping = true;


            // With no explicit selection, every hazard in CaseContext is used. The list is stored
            // on the instance, so later runs reuse it instead of recomputing it.
            if ( SelectedHazards == null )
            {
                SelectedHazards = new List<Hazard>();
                SelectedHazards.AddRange( CaseContext.BowTieGroupContainer.AllRecursiveHazards );
            }

            // Groups are derived from the selected hazards. Each group is later filtered again
            // against SelectedHazards in PrintBowTieGroup.
            var bowTieGroups = GetBowTieGroups( SelectedHazards );

            // Separates groups by page. With groups A, B and C, A is printed directly, while B and
            // C are each preceded by a separator row and a page break.
            bool alreadyPrintedOnePage = false;

            foreach ( var bowTieGroup in bowTieGroups )
            {
                // A group skipped here does not set the flag, so the first group actually printed
                // never gets a leading page break.
                if ( actionsOnly && ContainsActions( bowTieGroup ) == false )
                {
                    continue;
                }
                if ( alreadyPrintedOnePage )
                {
                    PrintSeparatorRow( xl );
                    xl.InsertHPageBreak();
                }
                else
                {
                    alreadyPrintedOnePage = true;
                }

                PrintBowTieGroup( caseFile, xl, bowTieGroup );
            }


            //save and show
            xl.SaveDocument( fileName );
            // FinishReport is called only after SaveDocument has written the file.
            FinishReport( fileName );
        }

        /// <summary>
        /// Writes a header row naming the group, then prints each of its hazards that is also in
        /// SelectedHazards. Hazards after the first are separated by a separator row and a page
        /// break.
        /// </summary>
        private void PrintBowTieGroup( BowTieCaseFile caseFile, XLHelper xl, Tordaza.BowTieXP.Data.BowTieGroup bowTieGroup )
        {
            Boolean alreadPrintedOneHazard = false;
            Cell[] cells = xl.GetNewCells( AllColumns );
            Cell.SetBorders( cells, true );
            Cell.SetVerticalAlign( cells, VerticalAlignment.Middle );
            Cell.SetFont( cells, xl.FontHeader1 );
            // The group header text goes into column 0 and is merged across the full row below.
            // The row height is set to 25 after the merge.
            cells[0].Value = bowTieGroup.GetTypeDescription() + "." + bowTieGroup.Text;

            IRange mergeRange = GetRowRange( xl, xl.RunningCell.Y );
            xl.WriteTableRow( cells );
            xl.Merge( mergeRange );

            //after the header there must be a seperator space
            mergeRange.RowHeight = 25;

            //view the hazard part
            foreach ( Hazard hazard in bowTieGroup.Hazards )
            {
                // The group may contain hazards the user did not select. These are skipped without
                // affecting the page-break flag.
                if ( SelectedHazards.Contains( hazard ) == false ) continue;

                //print page break if subsequen
                if ( alreadPrintedOneHazard )
                {

                    PrintSeparatorRow( xl );
                    xl.InsertHPageBreak();
                }
                else
                {
                    alreadPrintedOneHazard = true;
                }

                PrintHazard( caseFile, xl, hazard );
            }
        }

        /// <summary>
        /// Prints one hazard block in a fixed order: column header row, hazard header, the hazard's
        /// own actions, then every threat followed by every consequence.
        /// </summary>
        private void PrintHazard( BowTieCaseFile caseFile, XLHelper xl, Hazard hazard )
        {
            // A second check alongside the group-level one, so hazards without actions are dropped
            // even inside a group that has some.
            if ( actionsOnly && ContainsActions( hazard ) == false ) return;


            //print out the headers
            PrintColumnHeaders( caseFile, xl );

            //print out the hazard table column
            PrintHazardHeader( caseFile, xl, hazard );

            //and print the hazard actions
            PrintActions( caseFile, xl, hazard.Actions );



            //then print out the threats
            foreach ( Threat threat in hazard.Threats )
            {
                PrintThreatOrConsequence( caseFile, xl, threat );
            }

            foreach ( Consequence consequence in hazard.Consequences )
            {
                PrintThreatOrConsequence( caseFile, xl, consequence );
            }
        }
        /// <summary>
        /// True if any Action exists anywhere beneath the entity, not only as a direct child.
        /// </summary>
        private bool ContainsActions( Entity entity )
        {
            return entity.GetAllContainedOfType<Tordaza.BowTieXP.Data.Action>().Any();

        }


        /// <summary>
        /// Threat and consequence header row. Consequences get white on red and everything else
        /// white on blue. Column 0 is gray and the name goes in column 1, merged through column 4.
        /// </summary>
        private void PrintEntityHeader( BowTieCaseFile caseFile, XLHelper xl, Entity entity )
        {
            Color foreColor = Color.White;
            Color backColor = Color.Blue;
            if ( entity is Consequence )
            {
                foreColor = Color.White;
                backColor = Color.Red;
            }
            Cell[] cells = xl.GetNewCells( AllColumns );
            // Merge starts at column 1, not 0, so the gray column 0 stays separate as an indent.
            IRange mergeRange = xl.GetRange( xl.RunningCell.Y, 1, xl.RunningCell.Y, 4 );
            Cell.SetFont( cells, xl.FontTableColumnHeader );
            Cell.SetColors( cells, foreColor, backColor);
            Cell.SetVerticalAlign( cells, VerticalAlignment.Middle );
            Cell.SetBorders( cells, true );

            cells[ 0 ].BackgroundColor = Color.Gray;
            cells[ 1 ].Value = entity.Text;
            xl.WriteTableRow( cells );
            xl.Merge( mergeRange );
            mergeRange.RowHeight = rowHeight;
        }
        private void PrintHazardHeader( BowTieCaseFile caseFile, XLHelper xl, Hazard hazard )
        {
            Color foreColor = Color.Black;
            Color backColor = Color.PaleGoldenrod;

            Cell[] cells = xl.GetNewCells( AllColumns );
            // Unlike the entity header, this merge starts at column 0, so the hazard line spans
            // columns 0 to 4.
            IRange mergeRange = xl.GetRange( xl.RunningCell.Y, 0, xl.RunningCell.Y, 4 );
            Cell.SetFont( cells, xl.FontTableColumnHeader );
            Cell.SetColors( cells, foreColor, backColor );
            Cell.SetVerticalAlign( cells, VerticalAlignment.Middle );
            Cell.SetBorders( cells, true );

            // The translated term is concatenated directly with the hazard text, with no separator
            // added.
            cells[ 0 ].Value = caseFile.ToTerm( "Hazards" )  + hazard.Text;
            // Borders are cleared between the first and last cells so the row reads as a single
            // band.
            cells[ 0 ].BorderRight = false;
            cells[ AllColumns.Count - 1 ].BorderLeft = false;




            xl.WriteTableRow( cells );
            xl.Merge( mergeRange );
            mergeRange.RowHeight = rowHeight;
        }

        /// <summary>
        /// Prints the header, the entity's direct actions, then its controls. PrintHazard passes
        /// only threats and consequences here.
        /// </summary>
        private void PrintThreatOrConsequence( BowTieCaseFile caseFile, XLHelper xl, Entity entity )
        {
            if ( actionsOnly && ContainsActions( entity ) == false ) return;
            PrintEntityHeader( caseFile, xl, entity );
            PrintEntityActions( caseFile, xl, entity );
            // Stays null unless the entity is a Consequence or a Threat; those two types supply
            // their BowTieControls.
            IBowTieList controls = null;
            if ( entity is Consequence )
                controls = ((Consequence)entity).BowTieControls;
            else if ( entity is Threat )
                controls = ((Threat)entity).BowTieControls;


            PrintBowTieControls( caseFile, xl, controls );
        }
        /// <summary>
        /// Each control may recursively print escalation factors and their nested controls.
        /// </summary>
        private void PrintBowTieControls( BowTieCaseFile caseFile, XLHelper xl, IBowTieList controls )
        {
            foreach ( Tordaza.BowTieXP.Data.BowTieControl control in controls )
            {
                PrintBowTieControl( caseFile, xl, control );
            }
        }

        /// <summary>
        /// Writes one control row, then the control's actions, then its escalation factors. The
        /// escalation factors can in turn print more controls, so this recursion follows the
        /// model's nesting depth.
        /// </summary>
        private void PrintBowTieControl( BowTieCaseFile caseFile, XLHelper xl, Tordaza.BowTieXP.Data.BowTieControl control )
        {
            if ( actionsOnly && ContainsActions(control) == false )  return;

            Cell[] cells = xl.GetNewCells( AllColumns );

            Cell.SetFont( cells, xl.FontTableColumnData );

            Cell.SetBorders( cells, true );
            Cell.SetColors( cells, Color.Black, lightGrayColor );
            Cell.SetVerticalAlign( cells, VerticalAlignment.Middle );

            cells[ 0 ].BackgroundColor = Color.Gray;
            cells[ 1 ].BackgroundColor = Color.Gray;

            // Columns 0 to 1 (gray indent) and 2 to 4 (control text) are merged separately, which
            // nests the control one step deeper than entity headers.
            IRange rowRange = xl.GetRange( xl.RunningCell.Y, 0, xl.RunningCell.Y, 1 );
            IRange mergeRange = xl.GetRange( xl.RunningCell.Y, 2, xl.RunningCell.Y, 4 );
            //only prefix control with text if needed

            if ( control.Parent is EscalationFactor ) {
                    // A control under an escalation factor is prefixed with both abbreviations.
                    // For abbreviations X and Y and text T, the cell reads "X Y: T".
                    var text = String.Format("{0} {1}: {2}", control.Parent.GetAbbreviatedTypeDescription(), control.GetAbbreviatedTypeDescription(), control.Text );
                    cells[ 2 ].Value = text;
            } else {
                    cells[ 2 ].Value = control.Text;
            }


            // Resets the action columns to black on white, overriding the light gray row colour.
            // FillEntityCell may recolour some of them afterwards.
            foreach (var column in actionColumns)
            {
                var cell = cells.Find(column.ColumnName, true);
                cell.ForegroundColor = Color.Black;
                cell.BackgroundColor = Color.White;
            }


            //Just the cells in the system control will be populated
            cells.Find("ActionNr", true).Value = control.Code;
            cells.Find("ActionName", true).Value = control.Description;
            cells.Find("ActionBarrierNr", true).Value = control.Family;
            cells.Find("ActionBarrierFunction", true).Value = control.Verification;
            // These values are entities, so FillEntityCell handles empty values and the entity's
            // own colours.
            FillEntityCell(cells.Find("ActionBarrier", true), control.Category);
            FillEntityCell(cells.Find("ActionParty", true), control.Type);
            FillEntityCell(cells.Find("ActionOrgUnit", true), control.Accountable);
            FillEntityCell(cells.Find("ActionPoo", true), control.BrfCode);
            FillEntityCell(cells.Find("ActionCategory", true), control.Criticality);

            // Unlike PrintAction, a false value here prints the "No" text instead of an empty
            // cell.
            cells.Find("ActionCompleted", true).Value = control.AcceptanceCriteriaMet
                                                                                  ? ReportStrings.Report_Yes
                                                                                  : ReportStrings.Report_No;

            xl.WriteTableRow( cells );
            xl.Merge( rowRange );
            xl.Merge( mergeRange );
                                                
                                                // Action rows follow directly beneath their
                                                // control's row.
                                                PrintActions(caseFile, xl, control.Actions);

            PrintEscalationFactors(caseFile, xl, control.EscalationFactors);
        }
        /// <summary>
        /// Writes an entity's display text and colours into a cell. A null entity, or one with
        /// IsNullValue set, leaves an empty white cell with black text.
        /// </summary>
        private void FillEntityCell( Cell cell, Entity entity )
        {
            string text = "";
            Color backColor = Color.White;
            Color foreColor = Color.Black;
            if (entity != null && entity.IsNullValue == false)
            {
                if (entity is IHasColors)
                {
                    foreColor = ((IHasColors) entity).TextColor;
                    backColor = ((IHasColors) entity).Color;
                }
                // Description takes precedence over Text when the entity offers one.
                if (entity is IHasDescription)
                {
                    text = ((IHasDescription) entity).Description;
                }
                else text = entity.Text;
            }

            cell.BackgroundColor = backColor;
            cell.ForegroundColor = foreColor;
            cell.Value = text;

        }

        private void PrintEscalationFactors( BowTieCaseFile caseFile, XLHelper xl, IBowTieList escalationFactors )
        {

            foreach ( EscalationFactor escalationFactor in escalationFactors )
            {
                PrintEscalationFactor( caseFile, xl, escalationFactor );
            }
        }
        /// <summary>
        /// Writes an escalation-factor row in orange on light gray with the same 0–1 and 2–4 merges
        /// as a control row, then its actions, then its controls.
        /// </summary>
        private void PrintEscalationFactor( BowTieCaseFile caseFile, XLHelper xl, EscalationFactor escalationFactor )
        {
            if (actionsOnly && ContainsActions(escalationFactor) == false) return;
            Cell[] cells = xl.GetNewCells( AllColumns );

            Cell.SetFont( cells, xl.FontTableColumnHeader );

            Cell.SetBorders( cells, true );
            Cell.SetColors( cells, Color.Orange, lightGrayColor );
            Cell.SetVerticalAlign( cells, VerticalAlignment.Middle );

            cells[ 0 ].BackgroundColor = Color.Gray;
            cells[ 1 ].BackgroundColor = Color.Gray;

            IRange rowRange = xl.GetRange( xl.RunningCell.Y, 0, xl.RunningCell.Y, 1 );
            IRange mergeRange = xl.GetRange( xl.RunningCell.Y, 2, xl.RunningCell.Y, 4 );

            cells[ 2 ].Value = escalationFactor.Text;

            xl.WriteTableRow( cells );
            xl.Merge( rowRange );
            xl.Merge( mergeRange );

            PrintActions(caseFile, xl, escalationFactor.Actions);

            // Recurses back into PrintBowTieControls for the controls that guard this escalation
            // factor.
            PrintBowTieControls( caseFile, xl, escalationFactor.BowTieControls );
        }


        /// <summary>
        /// Header row printed at the top of each hazard. Structure columns 5 to 11 get translated
        /// titles by index, and action columns get their Title through caseFile.ToTerm, found by
        /// name.
        /// </summary>
        private void PrintColumnHeaders( BowTieCaseFile caseFile, XLHelper xl )
        {
            Cell[] cells = xl.GetNewCells( AllColumns );

            Cell.SetBorders( cells, true );

            Cell.SetVerticalAlign( cells, VerticalAlignment.Middle );
            Cell.SetHorizontalAlign( cells, HorizontalAlignment.Center );

            Cell.SetFont( cells, xl.FontTableColumnHeader );
            Cell.SetColors( cells, Color.White, Color.Gray );

            // Columns 0 to 3 are merged into one blank header block.
            IRange rowRange = xl.GetRange( xl.RunningCell.Y, 0, xl.RunningCell.Y, 3 );

            cells [ 5 ].Value	= caseFile.ToTerm( ReportStrings.RptActionsInBowTieContext_BarrierFamily );
            cells [ 6 ].Value	= caseFile.ToTerm( ReportStrings.RptActionsInBowTieContext_BarrierType );
            cells [ 7 ].Value	= caseFile.ToTerm( ReportStrings.RptActionsInBowTieContext_BarrierCategory );
            cells [ 8 ].Value	= caseFile.ToTerm( ReportStrings.RptActionsInBowTieContext_StartDate );
            cells [ 9 ].Value	= caseFile.ToTerm( ReportStrings.RptActionsInBowTieContext_BarrierAccountability );
            cells [ 10 ] .Value	= caseFile.ToTerm( ReportStrings.RptActionsInBowTieContext_BarrierFunction );
            cells [ 11 ] .Value	= caseFile.ToTerm( ReportStrings.RptActionsInBowTieContext_BarrierResponsibility );



            foreach ( var column in actionColumns )
            {
                cells.Find( column.ColumnName, true ).Value =
                    caseFile.ToTerm( column.Title );
            }

            xl.WriteTableRow( cells );
            xl.Merge( rowRange );
        }

        /// <summary>
        /// Prints every action in the list, then, unless actionsOnly is set, one blank action row.
        /// That blank row is written even when the list is empty.
        /// </summary>
        private void PrintActions( BowTieCaseFile caseFile, XLHelper xl, IBowTieList actions )
        {
            foreach ( Tordaza.BowTieXP.Data.Action action in actions )
            {
                PrintAction( caseFile, xl, action );
            }
            
            
            
                if ( actionsOnly == false )
                    PrintEmptyActionRow(caseFile, xl);
            
        }


        /// <summary>
        /// Writes one action row. Its values go into cells 3 to 11, which in AllColumns order are
        /// structure columns ConsequenceAbbr through BarrierResponsibility, not the action columns.
        /// Cells 0 to 2 are merged as a gray indent.
        /// </summary>
        private void PrintAction( BowTieCaseFile caseFile, XLHelper xl, Tordaza.BowTieXP.Data.Action action )
        {
	        // THIS PRINTS THE ACTIONS

            Cell[] cells = xl.GetNewCells( AllColumns );

            Cell.SetBorders( cells, true );


            Cell.SetFont( cells, xl.FontTableColumnData );
            Cell.SetColors( cells, Color.Black, Color.Transparent );

            IRange mergeRange = xl.GetRange( xl.RunningCell.Y, 0, xl.RunningCell.Y, 2 );
            IRange rowRange = xl.GetRange( xl.RunningCell.Y, 0, xl.RunningCell.Y, cells.Length - 1);

            cells[0].BackgroundColor = Color.Gray;
            // Code and the combined name/description fill cells 3 and 4. Each optional reference
            // field below becomes an empty string when IsNullValue is set.
            cells [ 3 ].Value = action.Code;
            cells[3].HorizontalAlign = HorizontalAlignment.Center;

            // Trim removes the joining space when Name or Description is empty.
            cells [ 4 ].Value = (action.Name + " " + action.Description).Trim();
            cells [ 5 ].Value = action.Priority.IsNullValue ? "" : action.Priority.Text;
            cells[5].HorizontalAlign = HorizontalAlignment.Center;

            cells [ 6 ].Value = action.ActionParty.IsNullValue ? "" : action.ActionParty.Text;
            cells[6].HorizontalAlign = HorizontalAlignment.Center;

            cells [ 7 ].Value = action.OrgUnit.IsNullValue ? "" : action.OrgUnit.Text;
            cells[7].HorizontalAlign = HorizontalAlignment.Center;

            // Cell 8 is always left empty for actions.
            cells[ 8 ].Value = "";
            cells[8].HorizontalAlign = HorizontalAlignment.Center;

            //dateTarget
            cells [ 9 ].Value = action.DateTarget == DateTime.MinValue ? "" : action.DateTarget.ToShortDateString();
            cells[9].HorizontalAlign = HorizontalAlignment.Center;

            cells [ 10 ] .Value = action.Category.IsNullValue ? "" : action.Category.Text;
            cells[10].HorizontalAlign = HorizontalAlignment.Center;

            cells[ 11 ].Value = action.Completed ? ReportStrings.Report_Yes : "";
            cells[11].HorizontalAlign = HorizontalAlignment.Center;

            xl.WriteTableRow( cells );

            // Row height is fitted to the wrapped content before merging, so long action names get
            // taller rows.
            rowRange.EntireRow.AutoFit();
            xl.Merge( mergeRange );
        }

        /// <summary>
        /// Same layout and formatting as PrintAction but with every value empty, giving a blank row
        /// beneath each action list.
        /// </summary>
        private void PrintEmptyActionRow( BowTieCaseFile caseFile, XLHelper xl )
        {
            Cell[] cells = xl.GetNewCells( AllColumns );

            Cell.SetBorders( cells, true );


            Cell.SetFont( cells, xl.FontTableColumnData );
            Cell.SetColors( cells, Color.Black, Color.Transparent );

            IRange mergeRange = xl.GetRange( xl.RunningCell.Y, 0, xl.RunningCell.Y, 2 );


            cells[0].BackgroundColor = Color.Gray;
            cells[3].Value = "";
            cells[4].Value = "";
            cells[5].Value = "";
            cells[5].HorizontalAlign = HorizontalAlignment.Center;

            cells[6].Value = "";
            cells[6].HorizontalAlign = HorizontalAlignment.Center;

            cells[7].Value = "";
            cells[7].HorizontalAlign = HorizontalAlignment.Center;

            cells [ 8 ].Value = "";
            cells[8].HorizontalAlign = HorizontalAlignment.Center;

            //dateTarget
            cells[9].Value = "";
            cells[9].HorizontalAlign = HorizontalAlignment.Center;

            cells[10].Value = "";
            cells[10].HorizontalAlign = HorizontalAlignment.Center;

            cells[11].Value = "";
            cells[11].HorizontalAlign = HorizontalAlignment.Center;

            xl.WriteTableRow( cells );
            xl.Merge( mergeRange );
        }

        /// <summary>
        /// Prints direct actions of a consequence or a threat. Any other entity type prints
        /// nothing.
        /// </summary>
        private void PrintEntityActions( BowTieCaseFile caseFile, XLHelper xl, Entity entity )
        {
            Consequence consequence = entity as Consequence;

            if ( consequence != null )
            {
                PrintActions(caseFile, xl, consequence.Actions);
                return;
            }

            Threat preventionBarrier = entity as Threat;

            if ( preventionBarrier != null ) {
                    PrintActions(caseFile, xl, preventionBarrier.Actions);
                    return;
            }
        }

        #endregion
        #region structure and barrier providers


        /// <summary>
        /// returns an iRange that occupies the selected row from the first to the last column
        /// </summary>

        private IRange GetRowRange( XLHelper xl, int row )
        {
            // Full-width range for the given row.
            return GetRowRange( xl, row, 0 );
        }

        /// <summary>
        /// returns an iRange that occupies the selected row from the given column to the last column
        /// </summary>

        private IRange GetRowRange( XLHelper xl, int row, int column )
        {
            // The last column index is AllColumns.Count - 1, which is 21 with the 22 columns
            // defined.
            return xl.GetRange( row, column, row, AllColumns.Count - 1 );
        }


        /// <summary>
        /// Collects the control's own document links, then adds links from its escalation factors
        /// that are not already in the list.
        /// </summary>
        public DocumentLink[] GetDocumentLinks( Tordaza.BowTieXP.Data.BowTieControl control ) {

                var documentLinks = new List<DocumentLink>();
                // The control's own links are added without a duplicate check.
                foreach ( var documentLink in control.DocumentLinks ) {

                        documentLinks.Add( documentLink );
                }

                foreach ( var factor in control.EscalationFactors ) {

                        EscalationFactor escalationFactor = factor;
                        foreach ( var documentLink in escalationFactor.DocumentLinks ) {

                                // Contains uses the link type's equality, so a link that compares
                                // equal to one already added is not listed twice.
                                if ( documentLinks.Contains( documentLink ) == false ) {

                                        documentLinks.Add( documentLink );
                                }
                        }
                }

                var result =  documentLinks.ToArray();
                return result;
        }
#endregion


        #endregion

    }
}
