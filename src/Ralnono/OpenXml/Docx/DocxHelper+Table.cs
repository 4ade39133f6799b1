/*
 * Builds and finishes Word tables and resolves styles for the DocxHelper document writer.
 * SetNewTableDefaults gives a new table its properties and an empty grid, and GetNewRow adds rows
 * whose cell widths are scaled from percentages. Later, FinalizeTable reworks fixed-layout tables:
 * it widens the table to its widest row and recomputes the grid anchors and spans. The style half
 * reads the file's style parts once into arrays, ensures the standard styles exist, and resolves
 * names against the cached style fields first and then against the file's own styles. Document
 * defaults are filled in piece by piece, only where the file leaves them missing.
 */
using DocumentFormat.OpenXml;
using DocumentFormat.OpenXml.Packaging;
using DocumentFormat.OpenXml.Wordprocessing;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using Color = System.Drawing.Color;
using Font = System.Drawing.Font;

namespace Ralnono.OpenXml.Docx
{
    public partial class DocxHelper : IDisposable
    {
        /// <summary>
        /// Reworks a fixed-layout table once its rows are written. It sets a Dxa table width to the
        /// widest row and gathers horizontal grid anchors from every row's cell widths. It then
        /// applies those anchors to the table and recomputes each row's grid spans. Spans are set
        /// only after every row has added to hzanchors, because each row's spans are computed
        /// against the full anchor list.
        /// </summary>
        private void FinalizeTable(Table tbl)
        {
            // If it is fixed, we need to get things *right*
            TableProperties p = tbl.Elements<TableProperties>().Single();
            // Single() throws unless exactly one TableProperties child exists. A table with no
            // TableLayout counts as autofit, so only an explicit Fixed layout gets past this
            // return.
            if(p != null && (p.TableLayout == null || p.TableLayout.Type == TableLayoutValues.Autofit))
            {
                return;
            }

            // Calculate each cell dimension and determine the hgrid anchors
            TableRow[] rows = tbl.Elements<TableRow>().ToArray();
            // Shared across all rows: DetermineAnchors adds each row's cell boundaries to this one
            // list.
            List<int> hzanchors = new List<int>();
            // Widest row in dxa (twentieths of a point). For example, rows whose cells sum to 5000
            // and 3000 leave 5000 here.
            int maxWidth = 0;

            // Go through each cell of each row and collect them
            // We begin by splitting by mergers. We create the hgrid object in sequence based on the width of the cells (newer ones)
            // After calculating the hgrid object for all of them, we then set the missing lengths on the corresponding cells.
            foreach (TableRow r in rows)
            {
                int[] dxaWidths = GetRowCellsDxaWidths(r).ToArray();
                int sum = dxaWidths.Sum();
                if (sum > maxWidth)
                {
                    maxWidth = sum;
                }

                DetermineAnchors(hzanchors, dxaWidths);
                EnsureCellsValid(r);
            }

            // Set the table with expanded width, if it complies (Dxa)
            if (p != null
                && p.TableWidth != null
                && p.TableWidth.Type != null && (TableWidthUnitValues)p.TableWidth.Type == TableWidthUnitValues.Dxa
                && maxWidth > 0)
            {
                // Only a width already typed Dxa is overwritten, and it may shrink as well as grow
                // to match the widest row. Percent or auto widths stay as they are, as does any
                // width when no row reported a positive sum.
                p.TableWidth.Width = maxWidth.ToString();
            }

            // Set the hgrid anchors for each row.
            // Set the gridspans on each row (because of changes on grid counts)
            SetColumnAnchors(tbl, hzanchors);
            foreach (TableRow rw in rows)
            {
                SetHzCellGridSpans(hzanchors, rw);
            }
        }


        /// <summary>
        /// Builds a row of empty cells whose dxa widths are percentages of an available width. The
        /// base is the net document width. It is replaced by the section width for the running
        /// context, and replaced again by the cell's net width when writing inside a table cell
        /// whose width is known.
        /// </summary>
        private TableRow GetNewRow(int[] percWidths)
        {
            // Calculate the widths for the cells
            int dimension = _NetDocumentWidth;

            if (_runningWritingContext != null)
            {
                bool isFromMargin;
                SectionProperties sectionProperties = GetSectionPropertiesFor(_runningWritingContext);
                dimension = GetNetDocumentWidthFromSectionProperties(sectionProperties, out isFromMargin);
                TableCell tableCell = _runningWritingContext as TableCell;

                if (tableCell != null)
                {
                    int? netCellDxaWidth = GetNetCellDxaWidth(tableCell);
                    if (netCellDxaWidth != null)
                    {
                        dimension = (int)netCellDxaWidth;

                        // This applies only inside a cell with a known width. If any percentage is
                        // zero or negative, every column gets an equal integer share instead. For
                        // example, 3 columns get 100 / 3 = 33 each, totalling 99. The caller's
                        // array is changed in place.
                        if (percWidths.Any() && percWidths.Any(i => i <= 0))
                        {
                            int newDimension = 100 / percWidths.Length;

                            for (int i = 0; i < percWidths.Length; i++)
                            {
                                percWidths[i] = newDimension;
                            }
                        }
                    }
                }
            }

            // Create the row
            TableRow ret = new TableRow();

            foreach (int p in percWidths)
            {

                // Use those cell widths to produce a row
                int width = (int)Math.Round((p * dimension) / (double)100);
                TableCell newCell = new TableCell();
                TableCellProperties props = GetDefaultCellProps();

                // A percentage of 0, or one small enough to round to 0, leaves Width unset. It
                // also switches the type from the Dxa set by GetDefaultCellProps to Auto.
                if (width == 0)
                {
                    // Never set to 0 unless it is to be hidden, that's why we need to set auto, then.
                    props.TableCellWidth.Type = TableWidthUnitValues.Auto;
                }
                else
                {
                    props.TableCellWidth.Width = width.ToString();
                }

                // Append them
                newCell.Append(props);
                ret.Append(newCell);
            }

            return ret;
        }

        /// <summary>
        /// Writes a TableProperties block and an empty TableGrid onto a newly created table. A
        /// running table style id, when set, replaces the table-grid style. A dxaWidth of 0 or less
        /// yields an Auto width. fixedLayout defaults to true, and a fixed layout is what
        /// FinalizeTable later acts on.
        /// </summary>
        private void SetNewTableDefaults(Table t, int dxaWidth = 0, bool fixedLayout = true)
        {
            // Table will be added only with the properties whilst we're still writing it to the stream.
            TableProperties tp = new TableProperties();

            // Set Style Id
            string styleId = StyleTableGrid.StyleId.ToString();

            if (!string.IsNullOrEmpty(_runningTableStyleId))
            {
                styleId = _runningTableStyleId;
            }

            tp.Append(new TableStyle() { Val = styleId });

            // Align table to passage aligning
            if (_runningParagraphAlignment != Reporting.ParagraphAlignment.Unset)
            {
                // Justify and Center both center the table, and Right right-aligns it. Any other
                // set alignment adds no justification element, so the table keeps its default
                // placement.
                if (_runningParagraphAlignment == Reporting.ParagraphAlignment.Justify ||
                    _runningParagraphAlignment == Reporting.ParagraphAlignment.Center)
                {
                    tp.Append(new TableJustification() { Val = TableRowAlignmentValues.Center });
                }
                else if (_runningParagraphAlignment == Reporting.ParagraphAlignment.Right)
                {
                    tp.Append(new TableJustification() { Val = TableRowAlignmentValues.Right });
                }
            }

            // Cell letter needs to be auto-fitted.
            TableWidth width = new TableWidth() { Type = dxaWidth > 0 ? TableWidthUnitValues.Dxa : TableWidthUnitValues.Auto, Width = dxaWidth > 0 ? dxaWidth.ToString() : ActionEnumeration.StringTable.GetResourceString(54506) };
            // Without a positive dxaWidth, the width is typed Auto and its Width string comes from
            // the resource table.
            tp.TableWidth = width;

            // When fixedLayout is false, the table has no TableLayout, so FinalizeTable treats it
            // as autofit and returns early.
            if (fixedLayout)
            {
                TableLayout tableLayout = new TableLayout() { Type = TableLayoutValues.Fixed };
                tp.Append(tableLayout);
            }

            // First-row formatting is on and vertical banding is off. Horizontal banding stays on,
            // and first column, last column and last row are off.
            TableLook tblLook = new TableLook() { FirstColumn = OnOffValue.FromBoolean(false), FirstRow = OnOffValue.FromBoolean(true), LastColumn = OnOffValue.FromBoolean(false), LastRow = OnOffValue.FromBoolean(false), NoVerticalBand = OnOffValue.FromBoolean(true), NoHorizontalBand = OnOffValue.FromBoolean(false) };
            tp.Append(tblLook);

            // Append table properties, grid
            t.Append(tp);
            // WordprocessingML requires tblPr before tblGrid and both before the rows, so these
            // two are appended while the table is still empty.
            t.Append(new TableGrid());
        }

        /// <summary>
        /// Returns the cell props base object
        /// </summary>
        private TableCellProperties GetDefaultCellProps()
        {
            // The type starts as Dxa with no Width value. GetNewRow then either fills in the Width
            // or changes the type to Auto.
            TableCellProperties ret = new TableCellProperties()
            {
                TableCellWidth = new TableCellWidth()
                {
                    Type = TableWidthUnitValues.Dxa // begin propertely
                }
            };

            return ret;
        }

        /// <summary>
        /// Builds single-line borders for the requested sides only, and returns null when no side
        /// is requested so callers can skip the element. Widths are multiplied by 4 because border
        /// sizes are stored in eighths of a point, so a width of 1 becomes 4, which is half a
        /// point. Convert.ToUInt32 throws OverflowException for a negative width.
        /// </summary>
        private TableCellBorders GetNewCellBorders(bool top, bool right, bool bot, bool left, Color? topCol = null, Color? rigCol = null, Color? botCol = null, Color? lefCol = null, int topWd = 1, int rigWd = 1, int botWd = 1, int lefWd = 1)
        {
            TableCellBorders ret = new TableCellBorders();

            // Top
            TopBorder top_ = ret.TopBorder;
            if (top)
            {
                if (top_ == null)
                {
                    top_ = new TopBorder() { Val = BorderValues.Single };
                    ret.TopBorder = top_;
                }

                top_.Size = Convert.ToUInt32(topWd * 4);
                // A missing, empty or transparent colour falls back to gray through
                // GetBorderColor.
                top_.Color = ColorToString(GetBorderColor(topCol));
            }

            // Right
            RightBorder right_ = ret.RightBorder;
            if (right)
            {
                if (right_ == null)
                {
                    right_ = new RightBorder() { Val = BorderValues.Single };
                    ret.RightBorder = right_;
                }

                right_.Size = Convert.ToUInt32(rigWd * 4);
                right_.Color = ColorToString(GetBorderColor(rigCol));
            }

            // Bot
            BottomBorder bot_ = ret.BottomBorder;
            if (bot)
            {
                if (bot_ == null)
                {
                    bot_ = new BottomBorder() { Val = BorderValues.Single };
                    ret.BottomBorder = bot_;
                }

                bot_.Size = Convert.ToUInt32(botWd * 4);
                bot_.Color = ColorToString(GetBorderColor(botCol));
            }

            // Left
            LeftBorder left_ = ret.LeftBorder;
            if (left)
            {
                if (left_ == null)
                {
                    left_ = new LeftBorder() { Val = BorderValues.Single };
                    ret.LeftBorder = left_;
                }

                left_.Size = Convert.ToUInt32(lefWd * 4);
                left_.Color = ColorToString(GetBorderColor(lefCol));
            }

            // Return only if there are child elements
            if (ret.ChildElements.Any())
            {
                return ret;
            }

            return null;
        }

        /// <summary>
        /// Null, Color.Empty and Color.Transparent all become gray. System.Drawing.Color equality
        /// also compares the colour's name, so only those exact values match, not an unnamed colour
        /// with zero alpha.
        /// </summary>
        private Color GetBorderColor(Color? col)
        {
            if (col != null && col.Value != Color.Empty && col.Value != Color.Transparent)
                return col.Value;
            else return Color.Gray;
        }

        /// <summary>
        /// Builds dxa cell margins for the sides given. Null, zero and negative values are left
        /// out, and null is returned when no side remains. For example, (0, 100, null, 100) yields
        /// only right and left margins of 100.
        /// </summary>
        private TableCellMargin GetNewCellMargins(int? top, int? right, int? bot, int? left)
        {
            TableCellMargin ret = new TableCellMargin();

            if (top != null && top.Value > 0)
            {
                ret.TopMargin = new TopMargin() { Type = TableWidthUnitValues.Dxa, Width = top.Value.ToString() };
            }

            if (right != null && right.Value > 0)
            {
                ret.RightMargin = new RightMargin() { Type = TableWidthUnitValues.Dxa, Width = right.Value.ToString() };
            }

            if (bot != null && bot.Value > 0)
            {
                ret.BottomMargin = new BottomMargin() { Type = TableWidthUnitValues.Dxa, Width = bot.Value.ToString() };
            }

            if (left != null && left.Value > 0)
            {
                ret.LeftMargin = new LeftMargin() { Type = TableWidthUnitValues.Dxa, Width = left.Value.ToString() };
            }

            // Return only if there are child elements
            if (ret.ChildElements.Any())
            {
                return ret;
            }

            return null;
        }

        /// <summary>
        /// Filters the combined file styles with the predicate. Union drops duplicate entries, and
        /// the result is deferred, so the predicate runs only when the caller enumerates it. It
        /// reads the two arrays filled by GetAvailableStylesInDocument.
        /// </summary>
        private IEnumerable<Style> FindOrigDocStyle(Expression<Func<Style, bool>> where)
        {
            // The expression is compiled again on every call.
            Func<Style, bool> compiled = where.Compile();
            IEnumerable<Style> un = _originalDocumentStyles.Union(_OriginalDocumentStylesWithEffects);
            IEnumerable<Style> filtered = un.Where(compiled);

            return filtered;
        }

        /// <summary>
        /// Copies the style definitions of the styles part and the styles-with-effects part into
        /// two arrays. A missing part yields an empty array. Styles added later through
        /// AddStyleDefinitionToDocumentPart are not added to these arrays.
        /// </summary>
        private void GetAvailableStylesInDocument()
        {
            List<Style> styles = new List<Style>();
            List<Style> stylesWEffects = new List<Style>();

            // Get the Styles part for this document.
            MainDocumentPart mainPart = _document.MainDocumentPart;
            StylesWithEffectsPart swe = mainPart.StylesWithEffectsPart;
            StylesPart part = mainPart.StyleDefinitionsPart;

            if (swe != null)
            {
                foreach (Style st in swe.Styles.Elements<Style>())
                {
                    stylesWEffects.Add(st);
                }
            }

            if (part != null)
            {
                foreach (Style st in part.Styles.Elements<Style>())
                {
                    styles.Add(st);
                }
            }

            // Finalize
            _originalDocumentStyles = styles.ToArray();
            _OriginalDocumentStylesWithEffects = stylesWEffects.ToArray();
        }

        /// <summary>
        /// Returns a style disregarding the language
        /// </summary>
        public Style GetStyleByName(string styleName, bool ignoreCase = true)
        {
            // Matching is on the style's name value, not its id. The cached standard style fields
            // are checked in this fixed order, then the file's styles, then its
            // styles-with-effects, and the first match wins. Null is returned when nothing
            // matches, which includes a null or empty name. A standard field that is still null
            // never matches.
            if (StyleIsNamed(StyleNormal, styleName, ignoreCase))
            {
                return StyleNormal;
            }
            else if (StyleIsNamed(StyleHeading1, styleName, ignoreCase))
            {
                return StyleHeading1;
            }
            else if (StyleIsNamed(StyleHeading2, styleName, ignoreCase))
            {
                return StyleHeading2;
            }
            else if (StyleIsNamed(StyleHeading3, styleName, ignoreCase))
            {
                return StyleHeading3;
            }
            else if (StyleIsNamed(StyleHeading4, styleName, ignoreCase))
            {
                return StyleHeading4;
            }
            else if (StyleIsNamed(StyleHeading5, styleName, ignoreCase))
            {
                return StyleHeading5;
            }
            else if (StyleIsNamed(StyleHeading6, styleName, ignoreCase))
            {
                return StyleHeading6;
            }
            else if (StyleIsNamed(StyleHeading7, styleName, ignoreCase))
            {
                return StyleHeading7;
            }
            else if (StyleIsNamed(StyleHeading8, styleName, ignoreCase))
            {
                return StyleHeading8;
            }
            else if (StyleIsNamed(StyleDefaultParagraphFont, styleName, ignoreCase))
            {
                return StyleDefaultParagraphFont;
            }
            else if (StyleIsNamed(StyleTableNormal, styleName, ignoreCase))
            {
                return StyleTableNormal;
            }
            else if (StyleIsNamed(StyleNoList, styleName, ignoreCase))
            {
                return StyleNoList;
            }
            else if (StyleIsNamed(StyleTitle, styleName, ignoreCase))
            {
                return StyleTitle;
            }
            else if (StyleIsNamed(StyleSubtitle, styleName, ignoreCase))
            {
                return StyleSubtitle;
            }
            else if (StyleIsNamed(StyleHyperlink, styleName, ignoreCase))
            {
                return StyleHyperlink;
            }
            else if (StyleIsNamed(StyleTableGrid, styleName, ignoreCase))
            {
                return StyleTableGrid;
            }
            else if (StyleIsNamed(StyleListParagraph, styleName, ignoreCase))
            {
                return StyleListParagraph;
            }
            else if (StyleIsNamed(StyleBlockQuoteParagraph, styleName, ignoreCase))
            {
                return StyleBlockQuoteParagraph;
            }

            // Order of search is internal x style payload x file
            Style ret = _originalDocumentStyles.Where(p => StyleIsNamed(p, styleName, ignoreCase)).FirstOrDefault();
            if (ret != null)
            {
                return ret;
            }

            ret = _OriginalDocumentStylesWithEffects.Where(p => StyleIsNamed(p, styleName, ignoreCase)).FirstOrDefault();
            if (ret != null)
            {
                return ret;
            }

            return null;
        }

        /// <summary>
        /// Compares the style's first StyleName child with name using string.Compare, ignoring case
        /// by default. A null style, an empty name or a style without a StyleName never matches.
        /// </summary>
        private bool StyleIsNamed(Style st, string name, bool ignoreCase = true)
        {
            if (st == null)
            {
                return false;
            }

            if (string.IsNullOrEmpty(name))
            {
                return false;
            }

            StyleName sn1 = st.Elements<StyleName>().FirstOrDefault();
            if (sn1 == null)
            {
                return false;
            }

            return string.Compare(sn1.Val, name, ignoreCase) == 0;
        }

        /// <summary>
        /// The theme fonts and the file's style arrays are read before the Ensure calls. Heading
        /// levels 1 to 8 are stored from EnsureHeadingParagraphStyle, and the list numbering
        /// definitions come last. GetStyleMap copies the title and heading fields as they stand, so
        /// it is useful only after this has run.
        /// </summary>
        private void EnsureStyles()
        {
            ReadFontTheme();
            GetAvailableStylesInDocument();
            EnsureDefaultParagraphFontStyle();
            EnsureNormalParagraphStyle();
            EnsureTableNormalStyle();
            EnsureHyperlinkCharstyle();
            EnsureTitleParagraphStyle();
            EnsureNoListNumberingStyle();
            EnsureListParagraphStyle();
            EnsureBlockQuoteParagraphStyle();
            EnsureTableGridStyle();

            StyleHeading1 = EnsureHeadingParagraphStyle(1);
            StyleHeading2 = EnsureHeadingParagraphStyle(2);
            StyleHeading3 = EnsureHeadingParagraphStyle(3);
            StyleHeading4 = EnsureHeadingParagraphStyle(4);
            StyleHeading5 = EnsureHeadingParagraphStyle(5);
            StyleHeading6 = EnsureHeadingParagraphStyle(6);
            StyleHeading7 = EnsureHeadingParagraphStyle(7);
            StyleHeading8 = EnsureHeadingParagraphStyle(8);

            EnsureListNumberDefinitions();
        }

        /// <summary>
        /// Takes the style for id from the default style sheet, appends it to the styles part and
        /// returns that same instance.
        /// </summary>
        private Style CreateAnAddNewStyleInDoc(ActionEnumeration.DefaultStyleSheet.Ids id)
        {
            // get the returned Style, set it and add to document part
            Style ret = ActionEnumeration.DefaultStyleSheet.Inst.GetStyle(id);
            AddStyleDefinitionToDocumentPart(ret);

            return ret;
        }

        /// <summary>
        /// A null style is ignored. The main part must have a StyleDefinitionsPart, because its
        /// Styles is used directly. The style is appended after any existing definitions.
        /// </summary>
        private void AddStyleDefinitionToDocumentPart(Style s)
        {
            if (s == null)
            {
                return;
            }

            // Get the Styles part for this document.
            MainDocumentPart mainPart = _document.MainDocumentPart;
            Styles styles = mainPart.StyleDefinitionsPart.Styles;

            //  style as a new style in the old document.
            styles.Append(s);
        }

        /// <summary>
        /// Pairs fonts with styles for GetMappedStyle, and the wiki heading fonts share heading
        /// styles 1 to 6. Each entry holds the style field value at the time the list is built, so
        /// a field that is still null then stays null in its entry.
        /// </summary>
        private List<FontStyleMapEntry> GetStyleMap()
        {
            List<FontStyleMapEntry> ret = new List<FontStyleMapEntry>()
            {
                new FontStyleMapEntry(FontTitle, StyleTitle),

                new FontStyleMapEntry(FontHeader1, StyleHeading1),
                new FontStyleMapEntry(FontHeader2, StyleHeading2),
                new FontStyleMapEntry(FontHeader3, StyleHeading3),
                new FontStyleMapEntry(FontHeader4, StyleHeading4),
                new FontStyleMapEntry(FontHeader5, StyleHeading5),
                new FontStyleMapEntry(FontHeader6, StyleHeading6),
                new FontStyleMapEntry(FontHeader7, StyleHeading7),
                new FontStyleMapEntry(FontHeader8, StyleHeading8),

                new FontStyleMapEntry(FontWikiH1, StyleHeading1),
                new FontStyleMapEntry(FontWikiH2, StyleHeading2),
                new FontStyleMapEntry(FontWikiH3, StyleHeading3),
                new FontStyleMapEntry(FontWikiH4, StyleHeading4),
                new FontStyleMapEntry(FontWikiH5, StyleHeading5),
                new FontStyleMapEntry(FontWikiH6, StyleHeading6)
            };

            return ret;
        }

        private Style GetMappedStyle(Font font)
        {
            if (font == null)
            {
                return null;
            }

            if (_runningStyleMap == null)
            {
                return null;
            }

            // Entries are scanned in list order and the first font match wins, so a font that
            // appears in two entries maps to the earlier one, such as the title before the
            // headings. No match yields null through the ?. operator.
            return _runningStyleMap.Where(e => e.Font == font).FirstOrDefault()?.Style;
        }

        /// <summary>
        /// A positive size is stored in docxFontBaseSize and passed on. A zero or negative size
        /// clears the stored value to null and passes 12 instead. An empty family falls back to
        /// FontFamily.
        /// </summary>
        public void SetFontBaseProperties(float baseSize, string familyName)
        {
            if (baseSize > 0)
            {
                docxFontBaseSize = baseSize;
            }
            else
            {
                docxFontBaseSize = null;
            }

            if (string.IsNullOrEmpty(familyName))
            {
                familyName = FontFamily;
            }

            SetFontBaseProperties_Internal(baseSize <= 0 ? 12f : baseSize, familyName);

            _runningFont = null; // Change font to default, so that GetNewRunProperties will rethink it.
        }

        /// <summary>
        /// Completes the styles part's document defaults from the default style sheet, creating
        /// each level only when it is absent, down to the base font sizes. Values already in the
        /// file are kept. The main part must have a StyleDefinitionsPart, and the completed
        /// defaults are cached in _docDefaults.
        /// </summary>
        private void EnsureDocDefaults()
        {
            // Get the Styles part for this document.
            MainDocumentPart mainPart = _document.MainDocumentPart;
            StylesPart part = mainPart.StyleDefinitionsPart;

            DocDefaults defaults = part.Styles.DocDefaults;
            if (defaults == null)
            {
                // A new DocDefaults taken from the sheet may already hold paragraph and run
                // defaults, and the checks below then leave those in place.
                defaults = ActionEnumeration.DefaultStyleSheet.Inst.GetDocDefaults();
                part.Styles.DocDefaults = defaults;
            }

            ParagraphPropertiesDefault paragraphPropertiesDefault = defaults.ParagraphPropertiesDefault;
            if (paragraphPropertiesDefault == null)
            {
                paragraphPropertiesDefault = ActionEnumeration.DefaultStyleSheet.Inst.GetParagraphPropertiesDefault();
                defaults.ParagraphPropertiesDefault = paragraphPropertiesDefault;
            }

            RunPropertiesDefault runPropertiesDefault = defaults.RunPropertiesDefault;
            if (runPropertiesDefault == null)
            {
                runPropertiesDefault = ActionEnumeration.DefaultStyleSheet.Inst.GetRunPropertiesDefault();
                defaults.RunPropertiesDefault = runPropertiesDefault;
            }

            RunPropertiesBaseStyle rpbs = runPropertiesDefault.RunPropertiesBaseStyle;
            if (rpbs == null)
            {
                rpbs = new RunPropertiesBaseStyle();
                runPropertiesDefault.RunPropertiesBaseStyle = rpbs;
            }

            FontSize size = rpbs.FontSize;
            if (size == null)
            {
                size = new FontSize() { Val = ActionEnumeration.StringTable.GetResourceString(199209) };
                rpbs.FontSize = size;
            }

            // The complex-script size is checked separately, so a file that sets only one of the
            // two sizes keeps it and gets the other from the resource string.
            FontSizeComplexScript size2 = rpbs.FontSizeComplexScript;
            if (size2 == null)
            {
                size2 = new FontSizeComplexScript() { Val = ActionEnumeration.StringTable.GetResourceString(199209) };
                rpbs.FontSizeComplexScript = size2;
            }

            _docDefaults = defaults;
        }
    }
}
