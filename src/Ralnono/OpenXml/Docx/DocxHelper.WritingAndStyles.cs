using DocumentFormat.OpenXml;
using DocumentFormat.OpenXml.Packaging;
using W = DocumentFormat.OpenXml.Wordprocessing;

using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using Ralnono.Reporting;

namespace Ralnono.OpenXml.Docx {
/// <summary>
/// A report font and the document style its paragraphs are given.
/// </summary>
internal static class StreamExtensions {
    /// <summary>
    /// Copies the whole stream from its start, leaving both streams at the start.
    /// </summary>
    public static void DeepCopyTo(this Stream source, Stream destination) {
        // The source is returned to where it was, not to its start; only the destination is
        // rewound. Both streams must be seekable, or setting Position throws
        // NotSupportedException.
        long position = source.Position;
        source.Position = 0;
        source.CopyTo(destination);
        // Flushed before the destination is rewound, so buffered bytes reach it.
        destination.Flush();
        source.Position = position;
        destination.Position = 0;
    }
}

/// <summary>
/// Pairs a report font with the paragraph style given to text in that font. Lookups compare the
/// Font by reference.
/// </summary>
public sealed class FontStyleMapEntry {
    public FontStyleMapEntry(Font font, W.Style style) {
        Font = font;
        Style = style;
    }

    public Font Font { get; private set; }
    public W.Style Style { get; private set; }
}

public partial class DocxHelper {
    public void Dispose() {
        // _disposed is set before any work, so a second call returns at once. The temp file is
        // cleaned up even when no document was open.
        if (_disposed) return;
        _disposed = true;
        if (_document != null) {
            _document.Dispose();
            _document = null;
        }
        CleanUpTempFile();
    }

    /// <summary>
    /// Whether the running paragraph or table is reused when there is one, or a new one started.
    /// </summary>
    public enum CreationMode {
        /// <summary>
        /// Reuses the running paragraph or table and creates one only when none is running.
        /// </summary>
        CreateIfNull,
        /// <summary>
        /// Starts a new one even if one is running.
        /// </summary>
        CreateAlways,
    }

    public int NetDocumentWidth { get { return _NetDocumentWidth; } }

    /// <summary>
    /// Where new paragraphs and tables go: the cell or content control written to, else the body.
    /// </summary>
    private OpenXmlElement WritingContainer {
        get {
            // Only a cell or a block content control becomes the container. Any other context,
            // including a run-level content control, sends new blocks to the body.
            if (_runningWritingContext is W.TableCell || _runningWritingContext is W.SdtBlock) {
                var block = _runningWritingContext as W.SdtBlock;
                // A block content control takes blocks inside its content element, not as direct
                // children.
                return block != null ? (OpenXmlElement)block.SdtContentBlock : _runningWritingContext;
            }
            return _body;
        }
    }

    /// <summary>
    /// Adds a paragraph or table at the end of the writing container; in the body that is before
    /// its closing section properties.
    /// </summary>
    private void AppendBlock(OpenXmlElement block) {
        var container = WritingContainer;
        // Only the last child is checked. Block-level section properties must stay last in the
        // body, so new blocks go in front of them.
        var closingSection = container.LastChild as W.SectionProperties;
        if (closingSection != null) {
            closingSection.InsertBeforeSelf(block);
        } else {
            container.Append(block);
        }
    }

    public W.Paragraph RunningParagraph(CreationMode mode) {
        // Inside a run-level content control, the paragraph holding it is used whatever the mode,
        // and nothing is created. First throws if the control is not inside a paragraph.
        if (_runningWritingContext is W.SdtRun sdtRun) {
            return sdtRun.Ancestors<W.Paragraph>().First();
        }
        var p = RunningAnchor as W.Paragraph;
        if (p == null || mode == CreationMode.CreateAlways) {
            p = new W.Paragraph();
            var pp = new W.ParagraphProperties();
            // Block quote wins when list mode is also set. With neither, only the justification is
            // set.
            if (_runningParagraphBlockQuote && StyleBlockQuoteParagraph != null) {
                pp.ParagraphStyleId = new W.ParagraphStyleId() { Val = StyleBlockQuoteParagraph.StyleId };
            } else if (_runningParagraphListMode != ListMode.None) {
                // Falls back to the id ListParagraph when no list style is loaded.
                pp.ParagraphStyleId = new W.ParagraphStyleId() { Val = StyleListParagraph != null ? (string)StyleListParagraph.StyleId : "ListParagraph" };
                // Numbered lists use the numbered id; every other list mode uses the bullet id.
                int numId = _runningParagraphListMode == ListMode.Numbered ? numberedListNumberId : bulletListNumberId;
                pp.NumberingProperties = new W.NumberingProperties(
                    new W.NumberingLevelReference() { Val = _runningParagraphListLvl },
                    new W.NumberingId() { Val = numId });
            }
            pp.Justification = new W.Justification() { Val = GetRunningJustificationValue() };
            p.ParagraphProperties = pp;
            AppendBlock(p);
            // Becoming the anchor is what lets CreateIfNull reuse this paragraph next time.
            RunningAnchor = p;
        }
        return p;
    }

    public W.Table RunningTable(CreationMode mode) {
        // A running paragraph is never reused here; when the anchor is a paragraph, a new table is
        // made.
        var t = RunningAnchor as W.Table;
        if (t == null || mode == CreationMode.CreateAlways) {
            t = new W.Table();
            int width = _NetDocumentWidth;
            if (_runningWritingContext is W.TableCell cell) {
                // Inside a cell, the table takes the cell's net width, or the page width when the
                // cell width can't be read.
                width = GetNetCellDxaWidth(cell) ?? _NetDocumentWidth;
            }
            SetNewTableDefaults(t, width);
            AppendBlock(t);
            RunningAnchor = t;
        }
        return t;
    }

    /// <summary>
    /// Writes the text in the running font and colour to the running paragraph.
    /// </summary>
    public void Write(string text) {
        var p = RunningParagraph(CreationMode.CreateIfNull);
        // Without a running font, FontNormal is used. Style mapping is on for this path.
        Write(text, p, _runningFont ?? FontNormal, _runningFontColor, true);
    }

    private void Write(string text, W.Paragraph p, Font font, Color color, bool useStyleMappingTable) {
        if (useStyleMappingTable) {
            TryMapAndSetParagraphStyle(p, font);
        }
        var run = new W.Run();
        run.RunProperties = GetFontAndColorProperties<W.RunProperties>(font, color, useStyleMappingTable);
        // In a run-level content control, the run goes into the control's content, not into the
        // paragraph passed in.
        if (_runningWritingContext is W.SdtRun sdtRun) {
            sdtRun.SdtContentRun.Append(run);
        } else {
            p.Append(run);
        }
        Write(text, run);
    }

    /// <summary>
    /// Line breaks in the text become breaks in the run.
    /// </summary>
    private void Write(string text, W.Run run) {
        // CRLF becomes LF first, so each line break gives one Break, not two; "a\r\nb" gives Text
        // a, Break, Text b. A lone CR stays in the text. A null text writes one empty Text.
        string[] lines = (text ?? "").Replace("\r\n", "\n").Split('\n');
        for (int i = 0; i < lines.Length; i++) {
            if (i > 0) run.Append(new W.Break());
            // Preserve keeps leading and trailing spaces, which would otherwise be dropped.
            run.Append(new W.Text(lines[i]) { Space = SpaceProcessingModeValues.Preserve });
        }
    }

    private void WriteHyperlink(Uri uri, string text, W.Paragraph p, Font font, Color color) {
        // Absolute URIs get an external relationship; relative ones get an internal one.
        var rel = _document.MainDocumentPart.AddHyperlinkRelationship(uri, uri.IsAbsoluteUri);
        var run = new W.Run();
        // Mapping is off here, so a link never changes its paragraph's style.
        run.RunProperties = GetFontAndColorProperties<W.RunProperties>(font, color, false);
        if (StyleHyperlink != null) {
            run.RunProperties.RunStyle = new W.RunStyle() { Val = StyleHyperlink.StyleId };
        }
        var link = new W.Hyperlink() { Id = rel.Id, History = OnOffValue.FromBoolean(true) };
        link.Append(run);
        if (_runningWritingContext is W.SdtRun sdtRun) {
            sdtRun.SdtContentRun.Append(link);
        } else {
            p.Append(link);
        }
        Write(text, run);
    }

    /// <summary>
    /// Ends the running paragraph or table: what is written next starts a new paragraph.
    /// </summary>
    public void NewLine() {
        // A paragraph is created only when nothing or a table is running; that empty paragraph is
        // the line break after a table. A running paragraph is just closed.
        if (RunningAnchor == null || RunningAnchor is W.Table) {
            RunningParagraph(CreationMode.CreateAlways);
        }
        RunningAnchor = null;
    }

    public void NewPage() {
        // The break goes into a fresh paragraph. Clearing the anchor keeps later text out of it.
        var p = RunningParagraph(CreationMode.CreateAlways);
        p.Append(new W.Run(new W.Break() { Type = W.BreakValues.Page }));
        RunningAnchor = null;
    }

    /// <summary>
    /// A new page in the given orientation: the section so far ends, keeping its orientation.
    /// </summary>
    public void NewPage(bool landscape) {
        // Same orientation: a plain page break, with no new section.
        if (landscape == _runningLandscape) {
            NewPage();
            return;
        }
        // The ended section is a copy of the running properties set to the old orientation. It is
        // placed in an empty paragraph's properties, which ends a section inside the body.
        var endedSection = (W.SectionProperties)_runningSectionProps.CloneNode(true);
        SetLandscape(endedSection, _runningLandscape);
        AppendBlock(new W.Paragraph(new W.ParagraphProperties(endedSection)));
        // Switched only after the copy has taken the old value. The running properties stay the
        // body's final section.
        _runningLandscape = landscape;
        SetLandscape(_runningSectionProps, landscape);
        // The width is recomputed for the new orientation. The out argument overwrites the
        // parameter, which is not read again.
        _NetDocumentWidth = GetNetDocumentWidthFromSectionProperties(_runningSectionProps, out landscape);
        RunningAnchor = null;
    }

    public bool NewPageConditionally() {
        // Asks for the orientation opposite to the running one.
        return NewPageConditionally(!_runningLandscape);
    }

    /// <summary>
    /// One cell per width, in the given font.
    /// </summary>
    public Cell[] GetNewCells(int[] widthsPerc, Font font) {
        Cell[] cells = GetNewCells(widthsPerc);
        Cell.SetFont(cells, font);
        return cells;
    }

    /// <summary>
    /// One cell per column, with its name, width, alignment and visibility.
    /// </summary>
    public Cell[] GetNewCells(IEnumerable<CellColumn> columns) {
        List<Cell> cells = new List<Cell>();
        foreach (CellColumn column in columns) {
            Cell cell = new Cell();
            cell.ColumnName = column.ColumnName;
            cell.WidthPerc = column.Width;
            cell.HorizontalAlign = column.HorizontalAlign;
            cell.VerticalAlign = column.VerticalAlign;
            cell.Visible = column.Visible;
            // The font comes from the running font or FontNormal, never from the column.
            cell.Font = _runningFont ?? FontNormal;
            cells.Add(cell);
        }
        return cells.ToArray();
    }

    /// <summary>
    /// One cell per width, in the running font.
    /// </summary>
    public Cell[] GetNewCells(params int[] widthsPerc) {
        Cell[] cells = new Cell[widthsPerc.Length];
        for (int i = 0; i < cells.Length; i++) {
            cells[i] = new Cell();
            // Widths are copied as given; nothing checks that they add up to 100.
            cells[i].WidthPerc = widthsPerc[i];
            cells[i].Font = _runningFont ?? FontNormal;
        }
        return cells;
    }

    public void SetFontBaseProperties(float baseSize) {
        // Keeps the current family.
        SetFontBaseProperties(baseSize, FontFamily);
    }

    public void SetBasicPageSize(Size dxaSize) {
        // Width and height in dxa, twentieths of a point.
        pageDxaSize = dxaSize;
    }

    public void SetWritingContextBody() {
        // Clearing the anchor stops the next write from reusing a paragraph or table from the
        // previous context. The same holds for the two setters below.
        RunningAnchor = null;
        _runningWritingContext = null;
    }

    /// <summary>
    /// What is written next goes into the given cell of a written table.
    /// </summary>
    public void SetWritingContextCell(W.TableCell cell) {
        RunningAnchor = null;
        _runningWritingContext = cell;
    }

    public void SdtSetWritingContext(W.SdtElement sdt) {
        RunningAnchor = null;
        _runningWritingContext = sdt;
    }

    private void InitializePageFormat(PaperSize paperSize, bool landscape, int marginTop, int marginBottom, int marginLeft, int marginRight) {
        _PaperSize = paperSize;
        _runningLandscape = landscape;
        MarginTop = marginTop;
        MarginBottom = marginBottom;
        MarginLeft = marginLeft;
        MarginRight = marginRight;
    }

    /// <summary>
    /// The report fonts, all sized from the base size: headings larger and bold, small ones one
    /// point less.
    /// </summary>
    private void SetFontBaseProperties_Internal(float baseSize, string familyName) {
        FontBaseSize = baseSize;
        FontFamily = familyName;
        // A ratio to the default size; if that default were 10, a base of 12 would give 1.2.
        fontScalingFactor = baseSize / FontNormalDefaultSize;
        // One point below the base but never under 1; a base of 10 gives 9, and 1.5 gives 1.
        float small = Math.Max(1f, baseSize - 1f);
        FontNormal = new Font(familyName, baseSize, FontStyle.Regular);
        FontNormalItalic = new Font(familyName, baseSize, FontStyle.Italic);
        FontNormalBold = new Font(familyName, baseSize, FontStyle.Bold);
        FontNormalUnderline = new Font(familyName, baseSize, FontStyle.Underline);
        // With a base of 10: title 20, subtitle 15, heading 1 is 16, heading 2 is 14.
        FontTitle = new Font(familyName, baseSize * 2f, FontStyle.Bold);
        FontSubTitle = new Font(familyName, baseSize * 1.5f, FontStyle.Regular);
        FontHeader1 = new Font(familyName, baseSize + 6f, FontStyle.Bold);
        FontHeader2 = new Font(familyName, baseSize + 4f, FontStyle.Bold);
        FontHeader2a = new Font(familyName, baseSize + 4f, FontStyle.Bold | FontStyle.Italic);
        FontHeader2b = new Font(familyName, baseSize + 3f, FontStyle.Bold);
        FontHeader3 = new Font(familyName, baseSize + 2f, FontStyle.Bold);
        FontHeader4 = new Font(familyName, baseSize + 1f, FontStyle.Bold);
        FontHeader5 = new Font(familyName, baseSize, FontStyle.Bold);
        FontHeader6 = new Font(familyName, baseSize, FontStyle.Bold | FontStyle.Italic);
        FontHeader7 = new Font(familyName, baseSize, FontStyle.Italic);
        FontHeader8 = new Font(familyName, baseSize, FontStyle.Underline);
        FontPageHeaderFooter = new Font(familyName, small, FontStyle.Regular);
        FontTableColumnData = new Font(familyName, baseSize, FontStyle.Regular);
        FontTableColumnHeader = new Font(familyName, baseSize, FontStyle.Bold);
        FontSmall = new Font(familyName, small, FontStyle.Regular);
        FontSmallBold = new Font(familyName, small, FontStyle.Bold);
        FontSmallItalic = new Font(familyName, small, FontStyle.Italic);
        // The wiki headings share the same Font objects as the headers, so they find the same
        // style-map entries by reference.
        FontWikiH1 = FontHeader1;
        FontWikiH2 = FontHeader2;
        FontWikiH3 = FontHeader3;
        FontWikiH4 = FontHeader4;
        FontWikiH5 = FontHeader5;
        FontWikiH6 = FontHeader6;
    }

    #region styles
    private W.Style EnsureStyle(W.Style found, ActionEnumeration.DefaultStyleSheet.Ids id) {
        // Order of choice: the field already set, then a style with that id in the opened
        // document, then a newly added one.
        return found ?? FindOrigDocStyle(s => s.StyleId == id.ToString()).FirstOrDefault() ?? CreateAnAddNewStyleInDoc(id);
    }

    private void EnsureDefaultParagraphFontStyle() { StyleDefaultParagraphFont = EnsureStyle(StyleDefaultParagraphFont, ActionEnumeration.DefaultStyleSheet.Ids.DefaultParagraphFont); }
    private void EnsureNormalParagraphStyle() { StyleNormal = EnsureStyle(StyleNormal, ActionEnumeration.DefaultStyleSheet.Ids.Normal); }
    private void EnsureTableNormalStyle() { StyleTableNormal = EnsureStyle(StyleTableNormal, ActionEnumeration.DefaultStyleSheet.Ids.TableNormal); }
    private void EnsureHyperlinkCharstyle() { StyleHyperlink = EnsureStyle(StyleHyperlink, ActionEnumeration.DefaultStyleSheet.Ids.Hyperlink); }
    private void EnsureTitleParagraphStyle() { StyleTitle = EnsureStyle(StyleTitle, ActionEnumeration.DefaultStyleSheet.Ids.Title); }
    private void EnsureNoListNumberingStyle() { StyleNoList = EnsureStyle(StyleNoList, ActionEnumeration.DefaultStyleSheet.Ids.NoList); }
    private void EnsureListParagraphStyle() { StyleListParagraph = EnsureStyle(StyleListParagraph, ActionEnumeration.DefaultStyleSheet.Ids.ListParagraph); }
    private void EnsureBlockQuoteParagraphStyle() { StyleBlockQuoteParagraph = EnsureStyle(StyleBlockQuoteParagraph, ActionEnumeration.DefaultStyleSheet.Ids.BlockQuote); }
    private void EnsureTableGridStyle() { StyleTableGrid = EnsureStyle(StyleTableGrid, ActionEnumeration.DefaultStyleSheet.Ids.TableGrid); }

    private W.Style EnsureHeadingParagraphStyle(int level) {
        // level must match an Ids member named Heading plus the number, or Enum.Parse throws
        // ArgumentException. Passing null means the document is always searched.
        var id = (ActionEnumeration.DefaultStyleSheet.Ids)Enum.Parse(typeof(ActionEnumeration.DefaultStyleSheet.Ids), "Heading" + level);
        return EnsureStyle(null, id);
    }

    /// <summary>
    /// The base size set before opening goes into the document defaults (half points).
    /// </summary>
    private void PropagateFontBaseSettingsToStyles() {
        // Half points with banker's rounding; 10.5 gives 21, while 10.25 gives 20.5, which rounds
        // to 20.
        string halfPoints = ((int)Math.Round(docxFontBaseSize.Value * 2)).ToString();
        var rpbs = _docDefaults.RunPropertiesDefault.RunPropertiesBaseStyle;
        rpbs.FontSize = new W.FontSize() { Val = halfPoints };
        rpbs.FontSizeComplexScript = new W.FontSizeComplexScript() { Val = halfPoints };
        // Fonts are set only when a family is known; otherwise the document's own remain.
        if (!string.IsNullOrEmpty(FontFamily)) {
            rpbs.RunFonts = new W.RunFonts() { Ascii = FontFamily, HighAnsi = FontFamily, ComplexScript = FontFamily };
        }
    }

    /// <summary>
    /// Without a base size of its own, the fonts follow the document defaults' size.
    /// </summary>
    private void PropagateDocDefaultsToFontFields() {
        var size = _docDefaults.RunPropertiesDefault.RunPropertiesBaseStyle.FontSize;
        float baseSize;
        // The value is in half points, so 22 gives 11. A missing, unparsable or non-positive value
        // leaves the fonts as they are.
        if (size != null && float.TryParse(size.Val, out baseSize) && baseSize > 0) {
            SetFontBaseProperties_Internal(baseSize / 2f, FontFamily);
        }
    }

    /// <summary>
    /// The heading styles get the family of the report fonts.
    /// </summary>
    private void PropagateHeadingFontStyles() {
        // Without a family the heading styles are left alone.
        if (string.IsNullOrEmpty(FontFamily)) return;
        foreach (var st in new[] { StyleHeading1, StyleHeading2, StyleHeading3, StyleHeading4, StyleHeading5, StyleHeading6, StyleHeading7, StyleHeading8 }) {
            if (st == null) continue;
            // A heading style without run properties gets empty ones first.
            var rp = st.StyleRunProperties ?? (st.StyleRunProperties = new W.StyleRunProperties());
            rp.RunFonts = new W.RunFonts() { Ascii = FontFamily, HighAnsi = FontFamily, ComplexScript = FontFamily };
        }
    }

    /// <summary>
    /// The theme's minor font is the family when none was set.
    /// </summary>
    private void ReadFontTheme() {
        // A family that is already set is kept.
        if (!string.IsNullOrEmpty(FontFamily)) return;
        var theme = _document.MainDocumentPart.ThemePart;
        var minor = theme?.Theme?.ThemeElements?.FontScheme?.MinorFont?.LatinFont?.Typeface;
        if (minor != null && minor.HasValue) FontFamily = minor.Value;
    }

    /// <summary>
    /// The paragraph takes the style mapped to the font, when there is one.
    /// </summary>
    private void TryMapAndSetParagraphStyle(W.Paragraph p, Font font) {
        if (font == null || _runningStyleMap == null) return;
        // Fonts match by reference, so an equal but separate Font finds nothing. The first
        // matching entry wins.
        var entry = _runningStyleMap.FirstOrDefault(e => e.Font == font && e.Style != null);
        if (entry == null) return;
        var pp = p.ParagraphProperties ?? (p.ParagraphProperties = new W.ParagraphProperties());
        pp.ParagraphStyleId = new W.ParagraphStyleId() { Val = entry.Style.StyleId };
    }
    #endregion

    #region custom xml
    /// <summary>
    /// The key/value pairs stored in the document's custom XML part.
    /// </summary>
    public Dictionary<string, string> CustomXmlData { get; } = new Dictionary<string, string>();

    private void ReadCustomXmlData() {
        // Cleared first so that keys from an earlier read do not remain.
        CustomXmlData.Clear();
        foreach (var part in _document.MainDocumentPart.CustomXmlParts) {
            using (var stream = part.GetStream()) {
                var doc = new System.Xml.XmlDocument();
                // Parts that aren't well-formed XML are skipped rather than failing the read.
                try { doc.Load(stream); } catch (System.Xml.XmlException) { continue; }
                // Only parts whose root is in the CUSTOM_XML_ID namespace are read.
                if (doc.DocumentElement == null || doc.DocumentElement.NamespaceURI != CUSTOM_XML_ID) continue;
                foreach (System.Xml.XmlElement el in doc.DocumentElement.ChildNodes.OfType<System.Xml.XmlElement>()) {
                    // A later duplicate key overwrites the earlier one.
                    CustomXmlData[el.GetAttribute("key")] = el.InnerText;
                }
            }
        }
    }

    private void SaveCustomXmlData() {
        // With no data, stored parts are left in place, so clearing every key does not remove them
        // from the file.
        if (CustomXmlData.Count == 0) return;
        var main = _document.MainDocumentPart;
        // Listed first because parts are deleted during the loop.
        var existing = main.CustomXmlParts.ToList();
        foreach (var part in existing) {
            using (var stream = part.GetStream()) {
                var doc = new System.Xml.XmlDocument();
                try { doc.Load(stream); } catch (System.Xml.XmlException) { continue; }
                // Only parts in the CUSTOM_XML_ID namespace are deleted; other custom XML remains.
                if (doc.DocumentElement != null && doc.DocumentElement.NamespaceURI == CUSTOM_XML_ID) main.DeletePart(part);
            }
        }
        var newPart = main.AddCustomXmlPart(CustomXmlPartType.CustomXml);
        var xml = new System.Xml.XmlDocument();
        var root = xml.CreateElement("data", CUSTOM_XML_ID);
        xml.AppendChild(root);
        foreach (var kv in CustomXmlData) {
            var el = xml.CreateElement("item", CUSTOM_XML_ID);
            el.SetAttribute("key", kv.Key);
            el.InnerText = kv.Value;
            root.AppendChild(el);
        }
        // Create truncates the new part's stream before writing.
        using (var stream = newPart.GetStream(FileMode.Create)) {
            xml.Save(stream);
        }
    }
    #endregion

    #region saving
    /// <summary>
    /// Word wants a paragraph in every cell and after every table that ends a cell or body.
    /// </summary>
    private void FixInvalidCellsAndBlocks(OpenXmlElement root) {
        if (root == null) return;
        // Each query is turned into a list first because the loops move or add elements.
        foreach (var rPr in root.Descendants<W.RunProperties>().ToList()) {
            SortRunProperties(rPr);
        }
        foreach (var row in root.Descendants<W.TableRow>().ToList()) {
            EnsureCellsValid(row);
        }
        foreach (var cell in root.Descendants<W.TableCell>().ToList()) {
            // A cell that ends in a table gets a trailing paragraph.
            if (cell.LastChild is W.Table) cell.Append(new W.Paragraph());
            // The span goes right after the width, where Word reads it.
            var tcPr = cell.TableCellProperties;
            var span = tcPr?.GridSpan;
            if (span != null && tcPr.TableCellWidth != null && span.PreviousSibling() != tcPr.TableCellWidth) {
                span.Remove();
                tcPr.TableCellWidth.InsertAfterSelf(span);
            }
        }
    }

    /// <summary>
    /// Local names in the order the schema sequence requires. Names not listed sort after them.
    /// </summary>
    static readonly string[] RunPropertiesOrder = {
        "rStyle", "rFonts", "b", "bCs", "i", "iCs", "caps", "smallCaps", "strike", "dstrike", "outline", "shadow",
        "emboss", "imprint", "noProof", "snapToGrid", "vanish", "webHidden", "color", "spacing", "w", "kern",
        "position", "sz", "szCs", "highlight", "u", "effect", "bdr", "shd", "fitText", "vertAlign", "rtl", "cs",
        "em", "lang", "eastAsianLayout", "specVanish", "oMath" };

    /// <summary>
    /// Run formatting in the order Word reads it.
    /// </summary>
    private static void SortRunProperties(W.RunProperties rPr) {
        var children = rPr.ChildElements.ToList();
        // OrderBy is stable, so unlisted elements keep their relative order at the end.
        var sorted = children.OrderBy(c => {
            int i = Array.IndexOf(RunPropertiesOrder, c.LocalName);
            return i < 0 ? RunPropertiesOrder.Length : i;
        }).ToList();
        // Already in order, so nothing is removed.
        if (children.SequenceEqual(sorted)) return;
        rPr.RemoveAllChildren();
        foreach (var c in sorted) rPr.Append(c);
    }

    /// <summary>
    /// The body ends with a paragraph and then the running section.
    /// </summary>
    private void FixBodySection() {
        // Header and footer references lead each section's properties.
        foreach (var sectPr in _body.Descendants<W.SectionProperties>().ToList()) {
            // Walked backwards while prepending, so the references keep their order.
            var refs = sectPr.ChildElements.Where(e => e is W.HeaderReference || e is W.FooterReference).ToList();
            for (int i = refs.Count - 1; i >= 0; i--) {
                refs[i].Remove();
                sectPr.PrependChild(refs[i]);
            }
        }
        var sect = GetMainBodySectionProps();
        var sectPrev = sect.PreviousSibling();
        // Only a table directly before the final section gets a paragraph.
        if (sectPrev is W.Table) {
            sect.InsertBeforeSelf(new W.Paragraph());
        }
    }

    private void RemoveHeaderAndFooterReferences(W.SectionProperties sect) {
        foreach (var r in sect.Elements<W.HeaderReference>().ToList()) r.Remove();
        foreach (var r in sect.Elements<W.FooterReference>().ToList()) r.Remove();
    }

    /// <summary>
    /// The page header shows the case file and the report's title.
    /// </summary>
    private void WriteBowTieHeader(string caseFileName, string subTitle) {
        foreach (var hp in _document.MainDocumentPart.HeaderParts) {
            // With both given, the text is "file - title"; if one is empty, the other stands
            // alone. Headers are rewritten even when both are empty, unlike footers.
            var text = string.IsNullOrEmpty(subTitle) ? caseFileName : (string.IsNullOrEmpty(caseFileName) ? subTitle : caseFileName + " - " + subTitle);
            ReplaceFirstParagraphText(hp.Header, text);
        }
    }

    private void WriteBowTieFooter(string footerRemark) {
        // An empty remark leaves the footers unchanged.
        if (string.IsNullOrEmpty(footerRemark)) return;
        foreach (var fp in _document.MainDocumentPart.FooterParts) {
            ReplaceFirstParagraphText(fp.Footer, footerRemark);
        }
    }

    private void ReplaceFirstParagraphText(OpenXmlElement root, string text) {
        // Only the first paragraph is rewritten; other paragraphs remain.
        var p = root.Descendants<W.Paragraph>().FirstOrDefault();
        if (p == null) {
            p = new W.Paragraph();
            root.Append(p);
        }
        // Only direct runs are removed; fields or hyperlinks in the paragraph stay.
        foreach (var r in p.Elements<W.Run>().ToList()) r.Remove();
        var run = new W.Run();
        run.RunProperties = GetFontAndColorProperties<W.RunProperties>(FontPageHeaderFooter, Color.Empty, false);
        p.Append(run);
        Write(text, run);
    }

    /// <summary>
    /// The highest drawing id in the document, so new pictures get ids after it.
    /// </summary>
    private int GetMaxId() {
        // Returns 0 when no drawing has an id.
        int max = 0;
        foreach (var dp in _document.MainDocumentPart.Document.Descendants<DocumentFormat.OpenXml.Drawing.Wordprocessing.DocProperties>()) {
            if (dp.Id != null && dp.Id.HasValue && (int)dp.Id.Value > max) max = (int)dp.Id.Value;
        }
        return max;
    }
    #endregion

    #region data tables
    private Cell[] GetColumnListAsCells(System.Data.DataTable dt, string[] displayColumns, int[] columnWidthPerc) {
        Cell[] headers = GetNewCells(columnWidthPerc);
        for (int i = 0; i < headers.Length; i++) {
            // Width entries beyond the names get empty, hidden headers. A header is visible only
            // when both a name and a table column exist at its position.
            headers[i].Value = i < displayColumns.Length ? displayColumns[i] : "";
            headers[i].Font = FontTableColumnHeader;
            headers[i].Visible = i < displayColumns.Length && dt.Columns.Count > i;
        }
        return headers;
    }

    private Cell[] GetDataRowAsCells(System.Data.DataRow row, Cell[] headers) {
        // Rows copy the headers' widths and visibility, so hidden columns stay hidden.
        Cell[] cells = GetNewCells(headers.Select(h => h.WidthPerc).ToArray());
        for (int i = 0; i < cells.Length; i++) {
            // Values are taken by position; a missing one becomes an empty string.
            cells[i].Value = i < row.ItemArray.Length ? row[i] : "";
            cells[i].Font = FontTableColumnData;
            cells[i].Visible = headers[i].Visible;
        }
        return cells;
    }
    #endregion
}
}

namespace Ralnono.Reporting.Helper {
/// <summary>
/// Shading of header cells: the pattern colour is left to Word.
/// </summary>
public static class Constants {
    public const string header_text_color = "auto";
}
}
