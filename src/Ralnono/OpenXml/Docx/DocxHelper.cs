/*
 * Creates a Word package from a built-in template, a template file or a template stream, then
 * appends tables to its body. The package is built in either a temp file or a memory stream. Every
 * OpenDocument overload copies its template through CopyTemplateStream and finishes in
 * OpenDocumentCore. WriteDataTable, WriteTableRow and WriteCell add rows to the table returned by
 * RunningTable. The header, table-look and merge helpers then work on the table that holds
 * LastRowWritten. Raw row and cell writes throw an ApplicationException while the running writing
 * context is an SdtRun.
 */
using DocumentFormat.OpenXml;
using DocumentFormat.OpenXml.Math;
using DocumentFormat.OpenXml.Packaging;
using DocumentFormat.OpenXml.Vml;
using DocumentFormat.OpenXml.Vml.Office;
using Bt = DocumentFormat.OpenXml.Drawing;
using Wp = DocumentFormat.OpenXml.Drawing.Wordprocessing;
using DWord = DocumentFormat.OpenXml.Drawing.Wordprocessing;
using V = DocumentFormat.OpenXml.Vml;
using W = DocumentFormat.OpenXml.Wordprocessing;

using System;
using System.Collections.Generic;
using System.Data;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Linq;
using System.Xml;
using System.Xml.XPath;
using Ralnono.Reporting;

namespace Ralnono.OpenXml.Docx {
public partial class DocxHelper : IDisposable {
    #region properties

    /// <summary>
    /// Stream the package is built in: a FileStream on _tempFilePath for the path-based overloads,
    /// or a MemoryStream when a destination stream is given.
    /// </summary>
    Stream _tmpStream;
    /// <summary>
    /// Set only by the destination overload of OpenDocument; stays null for the overloads that
    /// build in a temp file.
    /// </summary>
    Stream _destinationStream;
    /// <summary>
    /// Non-null means a document is open; each OpenDocument overload disposes and throws when this
    /// is already set.
    /// </summary>
    WordprocessingDocument _document;
    W.DocDefaults _docDefaults;
    const string CUSTOM_XML_PROP_ID = "welritra.com.bowtiexp.data.props";
    const string CUSTOM_XML_ID = "welritra.com.bowtiexp.data";
    const string CUSTOM_XML_DATASTORE_ID = "{30ED779D-AE73-4356-91F4-706950EBE898}";
    /// <summary>
    /// Empty until a path-based OpenDocument assigns a temp path; the destination overload leaves
    /// it as it was.
    /// </summary>
    string _tempFilePath = "";

    public bool UseExplicitCellPading { get; set; } = false;
    public int CellPadding = 3;

    public bool NumbererdListsContinueWithNumbering { get; set; } = false;

    public string DateTimeFormatstring = "%2/%M/%y %H:%m";
    public string FloatFormatString = "#.#";

    public string CaseFileName = string.Empty;
    public string SubTitle = string.Empty;
    public string FooterRemark = string.Empty;

    protected PaperSize _PaperSize = PaperSize.A4;
    W.Body _body = null;

    public Color HrColor { get; set; } = Color.LightGray;
    Size pageDxaSize = Size.Empty;

    bool _disposed = false;

    protected Font _CurrentFont;

    int bulletListNumberId = -1;
    int numberedListNumberId = -1;
    int abstractNumNumberedListProtoTypeId = -1;
    int _pictureCounter = 0;

    OpenXmlElement _runningObject = null;

    bool _runningParagraphBlockQuote = false;
    ListMode _runningParagraphListMode = ListMode.None;
    int _runningParagraphListLvl = 0;
    ParagraphAlignment _runningParagraphAlignment = ParagraphAlignment.Left;
    Color _runningFontColor = Color.Empty;
    bool usingCustomTemplatePath = false;
    Font _runningFont = null;
    bool _runningLandscape = false;
    W.SectionProperties _runningSectionProps = null;
    List<FontStyleMapEntry> _runningStyleMap = null;
    string _runningTableStyleId = null;
    bool _startedNumberedList = true;

    #region styles
    W.Style[] _originalDocumentStyles = new W.Style[] {};

    W.Style[] _OriginalDocumentStylesWithEffects = new W.Style[] {};

    W.Style StyleNormal = null;
    W.Style StyleHeading1 = null;
    W.Style StyleHeading2 = null;
    W.Style StyleHeading3 = null;
    W.Style StyleHeading4 = null;
    W.Style StyleHeading5 = null;
    W.Style StyleHeading6 = null;
    W.Style StyleHeading7 = null;
    W.Style StyleHeading8 = null;
    W.Style StyleDefaultParagraphFont = null;
    W.Style StyleTableNormal = null;
    W.Style StyleNoList = null;
    W.Style StyleTitle = null;
    readonly W.Style StyleSubtitle = null;
    W.Style StyleHyperlink = null;
    W.Style StyleTableGrid = null;
    W.Style StyleListParagraph = null;
    W.Style StyleBlockQuoteParagraph = null;
    #endregion

    public float? docxFontBaseSize = null;

    float fontScalingFactor = 1.0f;

    public string FontFamily = "Arial";
    public float FontBaseSize = 7.0f;
    public float FontNormalDefaultSize = 7.0f;
    public Font FontHeader1 = null;
    public Font FontHeader2 = null;
    public Font FontHeader2a = null;
    public Font FontHeader2b = null;
    public Font FontHeader3 = null;
    public Font FontHeader4 = null;
    public Font FontNormalItalic = null;
    public Font FontNormalBold = null;
    public Font FontTitle = null;
    public Font FontSubTitle = null;
    public Font FontNormalUnderline = null;
    public Font FontHeader5 = null;
    public Font FontHeader6 = null;
    public Font FontHeader7 = null;
    public Font FontHeader8 = null;
    public Font FontNormal = null;
    public Font FontPageHeaderFooter = null;
    public Font FontTableColumnData = null;
    public Font FontTableColumnHeader = null;
    public Font FontSmallBold = null;
    public Font FontSmall = null;
    public Font FontSmallItalic = null;
    public Font FontWikiH1 = null;
    public Font FontWikiH2 = null;
    public Font FontWikiH3 = null;
    public Font FontWikiH4 = null;
    public Font FontWikiH5 = null;
    public Font FontWikiH6 = null;

    public int MarginTop = 1000;
    public int MarginBottom = 1000;
    public int MarginLeft = 1000;
    public int MarginRight = 1000;

    public Color ColorHeader = Color.FromArgb(79, 129, 189);

    Bt.MajorFont _majorFontFaceTheme = null;
    Bt.MinorFont _minorFontFaceTheme = null;

    /// <summary>
    /// Usable body width in dxa that WriteCell treats as 100 percent when it sets a table width.
    /// </summary>
    protected int _NetDocumentWidth = 0;

    public bool UseLegacyImageScalingFudgeFactor = true;

    XmlDocument _CustomXmlDocument = null;

    /// <summary>
    /// Page sizes in dxa (twentieths of a point), width by height. For example, US Letter 12240 x
    /// 15840 is 8.5 x 11 inches at 1440 dxa per inch.
    /// </summary>
    public static Size PageSizeLTPortraitDxa = new Size(12240, 15840);
    public static Size PageSizeLGPortraitDxa = new Size(12246, 20160);
    public static Size PageSizeA0PortraitDxa = new Size(47679, 67408);
    public static Size PageSizeA1PortraitDxa = new Size(33676, 47679);
    public static Size PageSizeA2PortraitDxa = new Size(23811, 33676);
    public static Size PageSizeA3PortraitDxa = new Size(16838, 23811);
    /// <summary>
    /// A4 in dxa: 11906 / 20 gives about 595.3 points wide, and 16838 / 20 gives about 841.9 points
    /// high.
    /// </summary>
    public static Size PageSizeA4PortraitDxa = new Size(11906, 16838);
    public static bool AddEduWarningToHeaderAndFooter { get; set; } = false;

    public static bool ContentTruncatedFlag { get; set; } = false;

    /// <summary>
    /// Checked by the raw table writers, which throw while this holds an SdtRun.
    /// </summary>
    OpenXmlElement _runningWritingContext = null;



    #endregion
    public string FileExtension { get => ".docx"; }

    /// <summary>
    /// Sets up A4 portrait with 1000 on every margin, then the base fonts and running states. The
    /// base fonts are built while FontFamily still holds "Arial"; it is cleared to an empty string
    /// only after that call.
    /// </summary>
    public DocxHelper() {
        InitializePageFormat(PaperSize.A4, false, 1000, 1000, 1000, 1000);
        SetFontBaseProperties_Internal(FontNormalDefaultSize, FontFamily);
        InitializeRunningStates();
        docxFontBaseSize = null;
        FontFamily = "";
    }
    /// <summary>
    /// Opens a portrait document from the built-in template; a null template stream tells
    /// CopyTemplateStream to use it.
    /// </summary>
    public void OpenDocument() { OpenDocument(false, ""); }
    public void OpenDocument(bool? landscape) { OpenDocument(landscape, ""); }

    public bool HasDocumentOpen => (_document != null);

    /// <summary>
    /// Uses the template file only when the path is non-empty, the file exists and copying does not
    /// throw. Every other case falls back to the built-in template, and usingCustomTemplatePath
    /// records which one was used.
    /// </summary>
    public void OpenDocument(bool? landscape, string customTemplatePath) {
        // Opening twice without closing is an error; Dispose runs before the ArgumentException is
        // thrown.
        if (_document != null) {
            Dispose();
            throw new System.ArgumentException("Existing Open Document!");
        }

        _tempFilePath = CreateTempFilePath();
        // FileShare.Read lets other readers open the temp file while this stream holds it for
        // writing.
        _tmpStream = new FileStream(_tempFilePath, FileMode.Create, FileAccess.ReadWrite, FileShare.Read);

        if (string.IsNullOrEmpty(customTemplatePath)) {
            CopyTemplateStream(_tmpStream, null);
            usingCustomTemplatePath = false;
        } else {
            try {
                if (!string.IsNullOrEmpty(customTemplatePath) && File.Exists(customTemplatePath)) {
                    using (FileStream ss = new FileStream(customTemplatePath, FileMode.Open, FileAccess.Read, FileShare.ReadWrite)) {
                        CopyTemplateStream(_tmpStream, ss);
                        usingCustomTemplatePath = true;
                    }
                } else {
                    CopyTemplateStream(_tmpStream, null);
                    usingCustomTemplatePath = false;
                }

            } catch {
                // Any exception, including one from opening the template file, is swallowed here
                // and the built-in template is copied instead.
                CopyTemplateStream(_tmpStream, null);
                usingCustomTemplatePath = false;
            }

        }
        OpenDocumentCore(landscape);
    }

    /// <summary>
    /// Builds a unique name in the system temp folder from a new GUID plus FileExtension, giving
    /// something of the form "&lt;temp&gt;\&lt;guid&gt;.docx".
    /// </summary>
    string CreateTempFilePath() {
        return System.IO.Path.Combine(System.IO.Path.GetTempPath(), Guid.NewGuid().ToString() + FileExtension);
    }

    /// <summary>
    /// Same flow as the path overload, but the template comes from a caller stream and the temp
    /// file path may be given. A null or empty tmpFilePath gets a generated GUID path.
    /// </summary>
    public void OpenDocument(bool? landscape, string tmpFilePath, Stream templateStream) {
        if (_document != null) {
            Dispose();
            throw new System.ArgumentException("Existing Open Document!");
        }

        // get temp file for new doc
        if (string.IsNullOrEmpty(tmpFilePath)) {
            _tempFilePath = CreateTempFilePath();
        } else {
            _tempFilePath = tmpFilePath;
        }
        // FileMode.Create truncates any existing file, so a caller-supplied tmpFilePath that
        // already exists is overwritten.
        _tmpStream = new FileStream(_tempFilePath, FileMode.Create, FileAccess.ReadWrite, FileShare.Read);

        try {
            CopyTemplateStream(_tmpStream, templateStream);
            // True only when a stream was supplied and the copy finished without throwing.
            usingCustomTemplatePath = templateStream != null;

        } catch {
            CopyTemplateStream(_tmpStream, null);
            usingCustomTemplatePath = false;
        }

        OpenDocumentCore(landscape);
    }

    /// <summary>
    /// Builds the package in memory and keeps the destination stream. The open-document check runs
    /// first, so a null destination on an already open helper reports "Existing Open Document!"
    /// rather than ArgumentNullException.
    /// </summary>
    public void OpenDocument(bool? landscape, Stream destination, Stream templateStream = null) {
        if (_document != null) {
            Dispose();
            throw new System.ArgumentException("Existing Open Document!");
        }

        // CRBUG-16226 we need a reponsible source for the destination stream
        if (destination == null) throw new ArgumentNullException("destination");

        _destinationStream = destination;

        // this is where we write to
        _tmpStream = new System.IO.MemoryStream();


        // A null template and a failed template copy both end on the built-in template with
        // usingCustomTemplatePath false.
        if (templateStream == null) {
            CopyTemplateStream(_tmpStream, null);
            usingCustomTemplatePath = false;
        } else {
            try {
                CopyTemplateStream(_tmpStream, templateStream);
                usingCustomTemplatePath = true;

            } catch {
                CopyTemplateStream(_tmpStream, null);
                usingCustomTemplatePath = false;
            }

        }
        OpenDocumentCore(landscape);
    }

    /// <summary>
    /// Top level method for writing a data table of rows to the report
    /// 
    /// Takes a DataTable with all it's columns etc, you can give it a parallel array of column widths and 
    /// a parallel array that overrides the column names in the rendered report
    /// </summary>
    /// <param name="dt">DataTable with rows to write</param>
    /// <param name="displayColumns">string array of Display Column names</param>
    /// <param name="columnWidthPerc">int array of column widths per each string in displayColumns</param>
    /// <exception cref="ApplicationException"></exception>
    public void WriteDataTable(DataTable dt, string[] displayColumns, int[] columnWidthPerc) {
        // The SdtRun check comes before any content is created, so a refused call leaves the
        // document unchanged.
        if (_runningWritingContext is W.SdtRun) {
            throw new System.ApplicationException("Cannot Write Raw Row Content To A Running SdtContent Object");
        }

        // Forces a new running paragraph before the header row; the rows then go through
        // WriteTableRow into RunningTable(CreateIfNull).
        RunningParagraph(CreationMode.CreateAlways);

        // The header cells are reused for every data row, so each row is built against the same
        // columns and widths. After the loop LastRowWritten is the last data row, or the header
        // row when the table has no rows.
        Cell[] headers = GetColumnListAsCells(dt, displayColumns, columnWidthPerc);

        WriteTableRow(headers);

        // now write out all the other rows in the table
        foreach (DataRow drTable in dt.Rows) {
            Cell[] dataCells = GetDataRowAsCells(drTable, headers);
            WriteTableRow(dataCells);
        }
    }

    /// <summary>
    /// Uses every column's ColumnName, in column order, as the display names. Columns "Id" and
    /// "Name" become { "Id", "Name" }.
    /// </summary>
    public void WriteDataTable(DataTable dt, int[] columnWidthPerc) {
        if (_runningWritingContext is W.SdtRun) {
            throw new System.ApplicationException("Cannot Write Raw Row Content To A Running SdtContent Object");
        }

        string[] columnNames = new string[dt.Columns.Count];
        int columnIndex = 0;
        foreach (DataColumn column in dt.Columns) {
            columnNames[columnIndex] = column.ColumnName;
            columnIndex++;
        }

        WriteDataTable(dt, columnNames, columnWidthPerc);
    }


    public void WriteTableRow(IList<Cell> textHelperCells) {
        if (_runningWritingContext is W.SdtRun) {
            throw new System.ApplicationException("Cannot Write Raw TableCell Content To A Running SdtContent Object");
        }

        // Checked across all cells, hidden ones included, and zero counts as well as negatives.
        bool hasNegatives = textHelperCells.Any(c => c.WidthPerc <= 0);

        // Hidden cells are dropped before the widths are taken, so widths, cells and the new row's
        // TableCells stay parallel. GetNewRow must return one TableCell per width for the indexing
        // below. For widths { 30, 0, 70 } with the middle cell hidden, hasNegatives is true and
        // the row gets widths { 30, 70 }.
        var cells = textHelperCells.Where(c => c.Visible).ToArray();
        int[] widths = cells.Select(c => c.WidthPerc).ToArray();

        var table = RunningTable(CreationMode.CreateIfNull);

        // Note that RALNONO BowTie reader NEEDS to do this, or older documents will not format 
        // consistently unless someone manually updates he autofit spots by right clicking
        // in Word it appears.
        if (hasNegatives) {
            // Single() throws unless the table has exactly one TableProperties; the TableLayout
            // element must already exist for the assignment.
            W.TableProperties tableProperties1 = table.Elements<W.TableProperties>().Single();
            tableProperties1.TableLayout.Type = W.TableLayoutValues.Autofit;
        }

        var newRow = GetNewRow(widths);
        var rowCells = newRow.Elements<W.TableCell>().ToArray();

        for (int i = 0; i < cells.Length; i++) {
            WriteCell(cells[i], table, newRow, rowCells[i]);
        }

        // The row joins the table only after all its cells are filled; WriteCell(Cell) appends
        // before filling.
        table.Append(newRow);

        // this is a handy record to allow consumer to toggle table options such as SetHeaderRow etc
        LastRowWritten = newRow;
    }

    /// <summary>
    /// Returns -1 before any row is written; otherwise the row's position among its table's rows,
    /// which is -1 again if the row is no longer found there.
    /// </summary>
    public int LastRowWrittenIndex {
        get {
            if (LastRowWritten == null) {
                return -1;
            } else {
                W.Table table = LastRowWritten.Parent as W.Table;
                var tRows = table.Elements<W.TableRow>().ToArray();
                return Array.IndexOf(tRows, LastRowWritten);
            }
        }
    }

    /// <summary>
    /// Returns false when no row was written, its parent is not a table, or the table has no
    /// TableProperties. Otherwise it creates a TableLook if needed and overwrites all six flags.
    /// The defaults turn on the first-row look and turn off vertical banding.
    /// </summary>
    public bool SetLastWrittenTableLook(bool firstColumn = false, bool firstRow = true, bool lastColumn = false, bool lastRow = false, bool noVerticalBand = true, bool noHorizontalBand = false) {
        // no LastRow, or parent isn't a table - this should never be the case
        if (LastRowWritten == null)
            return false;
        W.Table table = LastRowWritten.Parent as W.Table;
        if (table == null)
            return false;
        // success
        var tblProps = table.Elements<W.TableProperties>().FirstOrDefault();
        if (tblProps != null) {
            var tableLook = tblProps.TableLook;
            if (tableLook == null) {
                tableLook = new W.TableLook();
                tblProps.Append(tableLook);
            }
            tableLook.FirstColumn = OnOffValue.FromBoolean(firstColumn);
            tableLook.FirstRow = OnOffValue.FromBoolean(firstRow);
            tableLook.LastColumn = OnOffValue.FromBoolean(lastColumn);
            tableLook.LastRow = OnOffValue.FromBoolean(lastRow);
            tableLook.NoVerticalBand = OnOffValue.FromBoolean(noVerticalBand);
            tableLook.NoHorizontalBand = OnOffValue.FromBoolean(noHorizontalBand);
            return true;
        } else
            return false;
    }




    /// <summary>
    /// Assigned by WriteTableRow; the merge, header and table-look helpers locate their table
    /// through this row's parent.
    /// </summary>
    public W.TableRow LastRowWritten { get; private set; }

    /// <summary>
    /// Returns the TableCell[] for the LastRowWritten
    /// </summary>
    public W.TableCell[] LastRowWrittenCells {
        get {
            if (LastRowWritten == null) {
                return null;
            } else
                return LastRowWritten.Elements<W.TableCell>().ToArray();
        }
    }

    /// <summary>
    /// Sets the LastRowWritten as a header.  This REQUIRES the LastRowWritten to have been set/written!
    /// </summary>
    /// <param name="value"></param>
    public void SetAsHeaderRow(bool value) {
        if (LastRowWritten != null) {
            SetAsHeaderRow(LastRowWritten, value);
        }
    }
    /// <summary>
    /// Use to set a random table row as the header row (so auto-repeats on page breaks)
    /// </summary>
    /// <param name="row"></param>
    /// <param name="value">True to add TableHeader, false to remove TableHeader if it exists</param>
    public void SetAsHeaderRow(W.TableRow row, bool value) {
        if (row == null)
            return;

        if (row.TableRowProperties == null) {
            row.TableRowProperties = new W.TableRowProperties();
        }
        var TableRowProperties = row.TableRowProperties;
        var h = TableRowProperties.Elements<W.TableHeader>().FirstOrDefault();

        if (h != null && !value) {
            // need to remove header row only
            h.Remove();
        } else if (h == null && value) {
            // need to set as header
            TableRowProperties.Append(new W.TableHeader());
        }
    }

    /// <summary>
    /// Use to handle v-merging of cells in the last row of the table (just written to)
    /// </summary>
    /// <param name="colIndex">The 0-based index of the column across</param>
    /// <param name="rowIndexStart">the 0 based index of rows down the table</param>
    /// <param name="rowIndexEnd"></param>
    public void VMergeCells(int colIndex, int rowIndexStart, int rowIndexEnd = -1) {
        // continue if we have a last row written, and the table is not null
        if (LastRowWritten == null) {
            return;
        }

        var tbl = LastRowWritten.Parent as W.Table;
        VMergeCells(tbl, colIndex, rowIndexStart, rowIndexEnd);
    }

    public void VMergeCells(W.Table table, int colIndex, int rowIndexStart, int rowIndexEnd = -1) {
        if (table == null) {
            return;
        }

        if (colIndex < 0) {
            return;
        }

        var rows = table.Elements<W.TableRow>().ToArray();

        if (!rows.Any()) {
            return;
        }

        // max the end value
        if (rowIndexEnd < 0 || rowIndexEnd >= rows.Length) {
            rowIndexEnd = rows.Length - 1;
        }

        if (rowIndexStart >= rows.Length || rowIndexStart < 0) {
            return;
        }

        // A range of a single row, or one reversed after clamping, merges nothing.
        if (rowIndexEnd <= rowIndexStart) {
            return;
        }

        // cycle through the rows in the table
        for (int t = rowIndexStart; t <= rowIndexEnd; t++) {
            var row = rows[t];
            var cells = row.Elements<W.TableCell>().ToArray();
            // VMerge specified
            if (colIndex < cells.Length) {
                // first row is restart, otherwise No merge value
                bool restart = t == rowIndexStart;
                var cell = cells[colIndex];
                SetCellVMerge(cell, restart);
            }
        }
    }

    /// <summary>
    /// A VerticalMerge with no Val attribute means "continue" in WordprocessingML, so only the
    /// first cell gets an explicit Restart. A Val already on an existing element is left unchanged
    /// when restart is false.
    /// </summary>
    void SetCellVMerge(W.TableCell cell, bool restart = false) {
        if (cell == null) {
            return;
        }

        if (cell.TableCellProperties == null) {
            cell.TableCellProperties = new W.TableCellProperties();
        }

        var tableCellProperties = cell.TableCellProperties;
        var vMerge = tableCellProperties.Elements<W.VerticalMerge>().FirstOrDefault();

        if (vMerge == null) {
            vMerge = new W.VerticalMerge();
            tableCellProperties.Append(vMerge);
        }

        if (restart) {
            vMerge.Val = W.MergedCellValues.Restart;
        }
    }


    /// <summary>
    /// Use to handle h-merging of cells in the rowIndex given
    /// </summary>
    /// <param name="rowIndex">The 0-based index of the row down the table</param>
    /// <param name="colIndexStart">the 0 based index of colums across</param>
    /// <param name="colIndexEnd"></param>
    public void HMergeCells(int rowIndex, int colIndexStart, int colIndexEnd = -1) {
        // continue if we have a last row written, and the table is not null
        if (LastRowWritten == null) {
            return;
        }

        var tbl = LastRowWritten.Parent as W.Table;
        HMergeCells(tbl, rowIndex, colIndexStart, colIndexEnd);
    }

    public void HMergeCells(W.Table table, int rowIndex, int colIndexStart, int colIndexEnd = -1) {
        if (table == null) {
            return;
        }

        if (rowIndex < 0) {
            return;
        }
        // The rows are counted here and walked again by ElementAt below.
        int rc = table.Elements<W.TableRow>().Count();

        if (rowIndex < 0 || rowIndex >= rc) {
            return;
        }

        var row = table.Elements<W.TableRow>().ElementAt(rowIndex);

        var cells = row.Elements<W.TableCell>().ToArray();

        if (!cells.Any()) {
            return;
        }

        // max the end value
        if (colIndexEnd < 0 || colIndexEnd >= cells.Length) {
            colIndexEnd = cells.Length - 1;
        }

        if (colIndexStart < 0 || colIndexStart >= cells.Length) {
            return;
        }

        // A single-cell range merges nothing.
        if (colIndexEnd < 0 || colIndexEnd <= colIndexStart) {
            return;
        }

        // cycle through the cells in the row
        for (int t = colIndexStart; t <= colIndexEnd; t++) {
            var cell = cells[t];
            // first cell is restart, others are No merge value
            bool restart = t == colIndexStart;
            SetCellHMerge(cell, restart);
        }
    }

    /// <summary>
    /// Like SetCellVMerge: a HorizontalMerge with no Val reads as "continue", so only the first
    /// cell gets Restart.
    /// </summary>
    void SetCellHMerge(W.TableCell cell, bool restart = false) {
        if (cell == null) {
            return;
        }

        if (cell.TableCellProperties == null) {
            cell.TableCellProperties = new W.TableCellProperties();
        }

        var tableCellProperties = cell.TableCellProperties;
        var hMerge = tableCellProperties.Elements<W.HorizontalMerge>().FirstOrDefault();

        if (hMerge == null) {
            hMerge = new W.HorizontalMerge();
            tableCellProperties.Append(hMerge);
        }

        if (restart) {
            hMerge.Val = W.MergedCellValues.Restart;
        }
    }
    /// <summary>
    /// Hidden cells return before RunningTable is called, so no table is created for them.
    /// </summary>
    public void WriteCell(Cell cell) {
        if (_runningWritingContext is W.SdtRun) {
            throw new System.ApplicationException("Cannot Write Raw TableCell Content To A Running SdtContent Object");
        }

        if (!cell.Visible) {
            return;
        }

        var table = RunningTable(CreationMode.CreateIfNull);
        W.TableRow newRow = GetNewRow(new int[] { cell.WidthPerc });
        // Single() requires exactly one TableProperties, and its TableWidth must already exist.
        // Each call overwrites the whole table's width with this cell's share of the page.
        W.TableWidth t = table.Elements<W.TableProperties>().Single().TableWidth;
        t.Type = W.TableWidthUnitValues.Dxa;
        // Percent to dxa: with _NetDocumentWidth 9906 and WidthPerc 40, 9906 * 0.4 = 3962.4 rounds
        // to 3962.
        t.Width = ((int)System.Math.Round(_NetDocumentWidth * (cell.WidthPerc * 1.0 / 100.0))).ToString();
        table.Append(newRow);

        // The single-width row has one TableCell, which is filled after the row is already in the
        // table.
        var tableCell = newRow.Elements<W.TableCell>().First();

        WriteCell(cell, table, newRow, tableCell);
    }


}

}
