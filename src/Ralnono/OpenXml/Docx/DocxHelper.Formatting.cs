using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Drawing;
using Ralnono.Reporting;
using DocumentFormat.OpenXml;
using DocumentFormat.OpenXml.Packaging;
using DocumentFormat.OpenXml.Wordprocessing;
using DocColors = DocumentFormat.OpenXml.Wordprocessing.Color;
using W = DocumentFormat.OpenXml.Wordprocessing;
using Drw = System.Drawing;
using Wp = DocumentFormat.OpenXml.Drawing.Wordprocessing;
using Pic = DocumentFormat.OpenXml.Drawing.Pictures;
using Color = System.Drawing.Color;
using Font = System.Drawing.Font;
namespace Ralnono.OpenXml.Docx
{
    public partial class DocxHelper : IDisposable
    {

        /// <summary>
        /// Adds a new abstract numbered list definition.
        /// The document has to already contain at least one numbered list/numbering. 
        /// This method clones that definition and gives it a new id it to create a unique 
        /// definition that starts with numner one, 
        /// </summary>
        private void AddNewAbstractNumberedListDefinition()
        {
            // A negative prototype id clones nothing and leaves numberedListNumberId as it was.
            if (abstractNumNumberedListProtoTypeId >= 0)
            {
                var usedIds = new List<int>();
                MainDocumentPart mainPart = _document.MainDocumentPart;
                Numbering numbering = mainPart.NumberingDefinitionsPart.Numbering;
                var _abstrList = numbering.Elements<AbstractNum>();
                foreach (var an in _abstrList)
                {
                    if (an.Nsid != null && an.Nsid.Val != null)
                    {
                        // Nsid is a hex string; a value that is not hex throws FormatException.
                        int id = int.Parse(an.Nsid.Val, System.Globalization.NumberStyles.HexNumber);
                        usedIds.Add(id);
                    }
                }
                // This picks the smallest positive nsid not in use. Used values 1, 2 and 4 give 3,
                // written as the eight hex digits Word reads, "00000003"; 26 would be "0000001A".
                int newid = 1;
                while (usedIds.Contains(newid))
                {
                    newid++;
                }
                string newNsidVal = newid.ToString("X8").ToUpper();

                var abstractNumIds = _abstrList.Select(a => a.AbstractNumberId).ToArray();
                int maxanid = 0;
                foreach (Int32Value an in abstractNumIds)
                {
                    if ((int)an > maxanid)
                    {
                        maxanid =  (int)an;
                    }
                }
                // This is the highest abstract id plus one, so ids 0, 1 and 5 give 6. Unlike the
                // nsid above, gaps are never reused.
                int newanid = maxanid + 1;

                // First throws InvalidOperationException if no abstractNum carries the prototype
                // id.
                var abNumToBeCloned = _abstrList.First(a => (int)a.AbstractNumberId == abstractNumNumberedListProtoTypeId);
                // A deep clone copies every level definition. Because the new num below points to
                // this separate definition, the list gets its own counter and starts again at the
                // level's start value.
                var newAbNum = (AbstractNum)abNumToBeCloned.CloneNode(true);
                if (newAbNum.Nsid == null)
                {
                    newAbNum.Nsid = new Nsid();
                }
                // The clone gets its own list identifier instead of sharing the prototype's.
                newAbNum.Nsid.Val = newNsidVal;
                newAbNum.AbstractNumberId = newanid;
                // The last abstractNum is read before the insert, so the clone lands after the
                // last original one. The numbering schema requires every abstractNum to come
                // before any num element.
                var lastabnum = _abstrList.Last();
                var inserted = numbering.InsertAfter(newAbNum, lastabnum);


                var _numberings = numbering.Elements<NumberingInstance>();
                abstractNumIds = _numberings.Select(ni => ni.NumberID).ToArray();


                int maxId = 0;
                foreach (Int32Value an in abstractNumIds)
                {
                    if ((int)an > maxId)
                    {
                        maxId = (int)an;
                    }
                }
                // The same rule applies to the num id: ids 1 and 2 give 3.
                int newid2 = maxId + 1;
                var newni = new NumberingInstance(new AbstractNumId() { Val = newanid })
                {
                    NumberID = newid2
                };


                // Last throws InvalidOperationException when the numbering part has no num element
                // yet, so at least one numbering instance must exist before the first restart.
                var lastni = _numberings.Last();
                var inserted2 = numbering.InsertAfter(newni, lastni);

                numberedListNumberId = newid2;
            }
        }

        /// <summary>
        /// Ensures the headers and footers.
        /// If headers or footers are not included in document, they will be added.
        /// </summary>
        private void EnsureHeadersAndFooters()
        {
            // All new references are appended to the main body's section properties.
            SectionProperties sectPr = GetMainBodySectionProps();

            MainDocumentPart mainPart = _document.MainDocumentPart;
            // This runs only when the document has no header part at all. A single existing header
            // of any type means none are added, and footers follow the same rule below.
            if (!mainPart.HeaderParts.Any())
            {
                // The first-page and even-page headers get an empty paragraph in the "Header"
                // style; only the default header takes the stylesheet template.
                HeaderPart headerPart = mainPart.AddNewPart<HeaderPart>();
                string rIdHeader = mainPart.GetIdOfPart(headerPart);
                GenerateHeader().Save(headerPart);
                sectPr.Append(new HeaderReference()
                {
                    Type = HeaderFooterValues.First,
                    Id = rIdHeader
                });

                var headerPart2 = mainPart.AddNewPart<HeaderPart>();
                string rIdHead2 = mainPart.GetIdOfPart(headerPart2);
                GenerateHeader().Save(headerPart2);
                sectPr.Append(new HeaderReference()
                {
                    Type = HeaderFooterValues.Even,
                    Id = rIdHead2
                });

                var headerPart3 = mainPart.AddNewPart<HeaderPart>();
                var tmplHeader = ActionEnumeration.DefaultStyleSheet.Inst.DefaultHeader;
                if (tmplHeader == null)
                {
                    tmplHeader = GenerateHeader();
                }
                tmplHeader.Save(headerPart3);

                string rIdHead3 = mainPart.GetIdOfPart(headerPart3);
                sectPr.Append(new HeaderReference()
                {
                    Type = HeaderFooterValues.Default,
                    Id = rIdHead3
                });

            }
            if (!mainPart.FooterParts.Any())
            {
                FooterPart footerPart = mainPart.AddNewPart<FooterPart>();
                string rIdFooter = mainPart.GetIdOfPart(footerPart);
                GenerateFooter().Save(footerPart);
                sectPr.Append(new FooterReference()
                {
                    Type = HeaderFooterValues.First,
                    Id = rIdFooter
                });

                var footerPart2 = mainPart.AddNewPart<FooterPart>();
                string rIdFooter2 = mainPart.GetIdOfPart(footerPart2);
                GenerateFooter().Save(footerPart2);
                sectPr.Append(new FooterReference()
                {
                    Type = HeaderFooterValues.Even,
                    Id = rIdFooter2
                });

                var footerPart3 = mainPart.AddNewPart<FooterPart>();


                var tmplFooter = ActionEnumeration.DefaultStyleSheet.Inst.DefaultFooter;
                if (tmplFooter == null)
                {
                    tmplFooter = GenerateFooter();
                }
                tmplFooter.Save(footerPart3);


                string rIdFooter3 = mainPart.GetIdOfPart(footerPart3);
                sectPr.Append(new FooterReference()
                {
                    Type = HeaderFooterValues.Default,
                    Id = rIdFooter3
                });
            }
        }

        /// <summary>
        /// Generates the footer.
        /// </summary>
        /// <returns></returns>
        private static DocumentFormat.OpenXml.Wordprocessing.Footer GenerateFooter()
        {
            var footer =
                new Footer
                (
                    new Paragraph
                    (
                        new ParagraphProperties
                        (
                            new ParagraphStyleId()
                            {
                                Val = "Footer"
                            }
                        )
                    )
                ); // Footer
            return footer;
        }


        /// <summary>
        /// Generates the header.
        /// </summary>
        /// <returns></returns>
        private static DocumentFormat.OpenXml.Wordprocessing.Header GenerateHeader()
        {
            var header =
            new Header
            (
                new Paragraph
                (
                    new ParagraphProperties
                    (
                        new ParagraphStyleId()
                        {
                            Val = "Header"
                        }
                    )
                )
            ); // Header
            return header;
        }

        /// <summary>
        /// Gets or sets the anchor to XML element where text writing will go.
        /// </summary>
        /// <value>
        /// The running anchor.
        /// </value>
        public OpenXmlElement RunningAnchor
        {
            get
            {
                return _runningObject;
            }
            private set
            {
                // Only a real change counts, so assigning the same table again does not finalize
                // it twice.
                if (_runningObject != value)
                {
                    if (_runningObject != null && _runningObject is Table)
                    {
                        // If running anchor is TABLE, ensure that the written table contains cells that
                        // are correct and has all columns included.
                        FinalizeTable(_runningObject as Table);
                    }
                    _runningObject = value;
                }
            }
        }

        /// <summary>
        /// Clears the running anchor. When the SDK writer is called to write content, the modification(s) are
        /// first written into an anchor point in document. When cleared anchor is set to nothing
        /// and all content subsequently written will go straight to the main body.
        /// </summary>
        public void ClearAnchor()
        {
            // Going through the setter means a table still used as anchor is finalized here.
            RunningAnchor = null;
        }

        /// <summary>
        /// Initialize the running state: Called by the constructor, re-initializing states for a document.
        /// </summary>
        private void InitializeRunningStates()
        {
            usingCustomTemplatePath = false;

            _runningFontColor = Color.Empty;
            // This also goes through the setter, so re-initializing finalizes an open table.
            RunningAnchor = null;
            _runningParagraphAlignment = Ralnono.Reporting.ParagraphAlignment.Left;
            _runningLandscape = false;

            _runningParagraphBlockQuote = false;
            _runningParagraphListMode = ListMode.None;
            _runningParagraphListLvl = 0;
            _runningParagraphAlignment = Ralnono.Reporting.ParagraphAlignment.Left;
            _runningFontColor = Color.Empty;
            _runningFont = null;
            _runningLandscape = false;
            _runningTableStyleId = "";
            _runningWritingContext = null;
        }

        /// <summary>
        /// Sets the font of running states, this overrides the general document font set
        /// by the states of the underlying document template.
        /// The backend document writer will add specialized formatting elements to textformatting
        /// element groups such as Run, Paragraph, Cell and Table respectively depending on 
        /// the runtime context that is presently being written to.
        /// </summary>
        /// <param name="font">The font.</param>
        public void SetFont(Font font)
        {
            _CurrentFont = font;
            _runningFont = font;
        }

        /// <summary>
        /// Sets the color of the running font.
        /// </summary>
        /// <param name="color">The color.</param>
        public void SetFontColor(Color color)
        {
            _runningFontColor = color;
        }

        /// <summary>
        /// Sets the table style ID. 
        /// The style id has to be present as String.
        /// Example: <c>SetTableStyleID("GridTable4-Accent1");</c>
        /// </summary>
        /// <param name="id">The identifier.</param>
        public void SetTableStyleID(string id)
        {
            _runningTableStyleId = id;
        }

        /// <summary>
        /// Sets running paragraph alignment. Left, Right, CenterJustify or Both.
        /// </summary>
        /// <param name="align">The align.</param>
        public void SetParagraphAlign(Ralnono.Reporting.ParagraphAlignment align)
        {
            // Setting the same alignment again does nothing, so it never breaks the current
            // paragraph.
            if (align != _runningParagraphAlignment)
            {
                // cp is true only when the anchor is something other than a paragraph, such as a
                // table. In that case a paragraph is created at once so the new alignment is in
                // place before the first text. With no anchor or a paragraph anchor, nothing is
                // created here.
                bool cp = RunningAnchor != null &&
                         ((RunningAnchor as Paragraph) == null);
                RunningAnchor = null;
                _runningParagraphAlignment = align;
                if (cp)
                {
                    //Extend paragraph in order to get the alignment set before first token written:
                    RunningParagraph(CreationMode.CreateIfNull);
                }
            }


        }

        /// <summary>
        /// Start or stop block quote at current pargraph.
        /// </summary>
        /// <param name="on">if set to <c>true</c> [on].</param>
        public void SetParagraphBlockQuote(bool on)
        {
            if (on != _runningParagraphBlockQuote)
            {
                // This follows the same rule as SetParagraphAlign: only a non-paragraph anchor
                // leads to an immediate paragraph.
                bool cp = RunningAnchor != null &&
                         ((RunningAnchor as Paragraph) == null);

                RunningAnchor = null;

                _runningParagraphBlockQuote = on;

                // If no new paragraph is created the running paragraph is 
                // extended to make it come through as properties on the first 'token' that
                // will be written after this property is changed.
                if (cp)
                {
                    RunningParagraph(CreationMode.CreateIfNull);
                }
            }
        }

        /// <summary>
        /// Ends the running list and returns to normal flow. 
        /// The next paragraph will not be layed out as list item anymore.
        /// </summary>
        public void EndList()
        {
            // The flag is cleared even when no list is running, so the next numbered list entered
            // at level 0 gets a fresh definition and restarts.
            _startedNumberedList = false;
            if (_runningParagraphListMode != ListMode.None)
            {
                _runningParagraphListMode = ListMode.None;
                // A new paragraph is always started, so text written after this is not a list
                // item.
                RunningParagraph(CreationMode.CreateAlways);
            }
        }

        /// <summary>
        /// Sets the running paragraphs list level with ListMode.Bullet
        /// </summary>
        /// <param name="lvl">The level to set, -1 resets the level to "no list" for next paragraph.</param>
        public void SetListLvl(int lvl)
        {
            SetListLvl(lvl, ListMode.Bullet);
        }

        /// <summary>
        /// Sets the running paragraphs list level with ListMode.Bullet
        /// </summary>
        /// <param name="lvl">The lvl.</param>
        /// <param name="mode">The list mode the setting is for. Bullet or Numbered</param>
        public void SetListLvl(int lvl, ListMode mode = ListMode.Bullet)
        {
            // Any negative level or ListMode.None ends the list instead of setting a level.
            if (mode == ListMode.None || lvl < 0)
            {
                EndList();
                return;
            }
            var newmode = _runningParagraphListMode != mode;
            _runningParagraphListMode = mode; // may change back, but never to mode.none.

            // A fresh definition is made only for a numbered list entered at level 0 since the
            // last EndList, and only when NumbererdListsContinueWithNumbering is false. Returning
            // to level 0 inside the same list keeps the numbering going.
            if (lvl == 0 && !_startedNumberedList && _runningParagraphListMode == ListMode.Numbered 
                && !NumbererdListsContinueWithNumbering
                )
            {
                _startedNumberedList = true;
                AddNewAbstractNumberedListDefinition();
            }
            if (lvl >= 0)
            {
                // A new paragraph starts only when the level or mode changes, so repeating the
                // same call keeps writing into the current paragraph.
                if (lvl != _runningParagraphListLvl || newmode)
                {
                    _runningParagraphListLvl = lvl;
                    RunningParagraph(CreationMode.CreateAlways);
                }
            }
        }

        /// <summary>
        /// Gets the running justification value.
        /// </summary>
        /// <returns></returns>
        /// <exception cref="System.ApplicationException">Paragraph was not left, right, centered or justified!</exception>
        private JustificationValues GetRunningJustificationValue()
        {
            // Justify maps to Both; any other alignment value throws.
            if (_runningParagraphAlignment == Ralnono.Reporting.ParagraphAlignment.Left)
            {
                return JustificationValues.Left;
            }
            else if (_runningParagraphAlignment == Ralnono.Reporting.ParagraphAlignment.Right)
            {
                return JustificationValues.Right;
            }
            else if (_runningParagraphAlignment == Ralnono.Reporting.ParagraphAlignment.Center)
            {
                return JustificationValues.Center;
            }
            else if (_runningParagraphAlignment == Ralnono.Reporting.ParagraphAlignment.Justify)
            {
                return JustificationValues.Both;
            }
            else
                throw new ApplicationException("Paragraph was not left, right, centered or justified!");
        }

        /// <summary>
        /// Millimeters to XDA converter.
        /// </summary>
        /// <param name="mm">The mm.</param>
        /// <returns></returns>
        public static int MmToDxa(float mm)
        {
            // 1 mm = 56.692857142857 xda
            return (int)Math.Round(56.693604f * mm);
        }

        /// <summary>
        /// XDA to Millimeter converter.
        /// </summary>
        /// <param name="dxa">The xda.</param>
        /// <returns></returns>
        public static float DxaToMm(int dxa)
        {
            // 1 xda = 0.01763868338609 mm
            return 0.017638674f * dxa;
        }

        /// <summary>
        /// Inches to XDA converter.
        /// </summary>
        /// <param name="inch">The inch.</param>
        /// <returns></returns>
        public static int InchToDxa(float inch)
        {
            // Dxa is a twentieth of a point, 1440 per inch. This factor is slightly above that, so
            // 8.5 in gives round(12240.06) = 12240.
            return (int)Math.Round(1440.0068417001626 * inch);
        }

        /// <summary>
        /// XDA to INCH converter.
        /// </summary>
        /// <param name="dxa">The xda.</param>
        /// <returns></returns>
        public static float DxaToInch(int dxa)
        {
            // The factor is about 1/1440: 12240 dxa gives about 8.49996 in, so a round trip
            // through InchToDxa is not exact.
            return 0.00069444114f * dxa;
        }

        /// <summary>
        /// Office open XML height and width attributes are in English Measure Unit, and one pixel
        /// at size 96 dpi (Screen based measurement) = 9525 emu
        /// </summary>
        /// <param name="xda">dxa. For height and width attributes you have to convert a measure such as centimeter to Emu (Office Open XML)
        /// before you pass it to the element. </param>
        /// <returns></returns>
        public static int DxaToEmu(int xda)
        {
            // There are 635 EMU per dxa, since 914400 EMU per inch divided by 1440 gives 635. The
            // product is an int, so above 3,381,864 dxa it wraps in the default unchecked context.
            return 635 * xda;
        }

        /// <summary>
        /// Office open XML height and width attributes are in English Measure Unit, and one pixel
        /// at size 96 dpi (Screen based measurement) = 9525 emu
        /// </summary>
        /// <param name="emu">xda. For height and width attributes you have to convert a measure such as centimeter to Emu (Office Open XML)
        /// before you pass it to the element. </param>
        /// <returns></returns>
        public static int EmuToDxa(int emu)
        {
            // This rounds to the nearest dxa: 9525 EMU gives 15 and 317 gives 0.
            return (int)Math.Round(((float)emu) / 635);
        }

        /// <summary>
        /// Dxa to pixels.
        /// </summary>
        /// <param name="xda">The xda.</param>
        /// <returns></returns>
        public static int DxaToPixels(int xda)
        {
            // The factor is about 1/20, meaning 20 dxa per pixel, which is 72 pixels per inch. For
            // example, 300 dxa gives 15 px.
            return (int)Math.Round(0.05000594f * xda);
        }

        /// <summary>
        /// Pixels to dxa.
        /// </summary>
        /// <param name="pixels">The pixels.</param>
        /// <returns></returns>
        public static int PixelsToDxa(int pixels)
        {
            // At about 20 dxa per pixel, 100 px gives round(1999.76) = 2000.
            return (int)Math.Round(19.997625f * pixels);
        }

        /// <summary>
        /// Office open XML height and width attributes are in English Measure Unit, and one pixel
        /// at size 96 dpi (Screen based measurement) = 9525 emu
        /// </summary>
        /// <param name="pixels">xda. For height and width attributes you have to convert a measure such as centimeter to Emu (Office Open XML)
        /// before you pass it to the element. </param>
        /// <returns></returns>
        public static int PixelsToEmu(int pixels)
        {
            // About 12700 EMU per pixel, again 72 pixels per inch: 100 px gives 1269849. Beyond
            // about 169,000 pixels the product no longer fits in an int and the cast result is
            // unspecified.
            return (int)Math.Round(12698.49 * pixels);
        }

        /// <summary>
        /// Office open XML height and width attributes are in English Measure Unit, and one pixel
        /// at size 96 dpi (Screen based measurement) = 9525 emu
        /// </summary>
        /// <param name="emu">pixels. For height and width attributes you have to convert a measure such as centimeter to Emu (Office Open XML)
        /// before you pass it to the element. </param>
        /// <returns></returns>
        public static int EmuToPixels(int emu)
        {
            // This floors instead of rounding, so 12698 EMU gives 0 px and 12699 gives 1. Negative
            // values floor away from zero.
            return (int)Math.Floor(emu / 12698.49);
        }

        /// <summary>
        /// Checks whether the element is a block type element.
        /// </summary>
        /// <param name="el">The element.</param>
        /// <returns></returns>
        private static bool IsBlockElement(OpenXmlElement el)
        {
            // Only paragraphs, tables and block-level content controls count; runs and other
            // inline content give false.
            if (el is Paragraph)
                return true;
            else if (el is Table)
                return true;
            else if (el is SdtBlock)
                return true;
            return false;
        }

        /// <summary>
        /// Colors to string.
        /// </summary>
        /// <param name="c">The c.</param>
        /// <returns></returns>
        private static string ColorToString(Color c)
        {
            // Alpha is dropped: ARGB (128, 255, 128, 0) gives "FF8000", and Color.Empty gives
            // "000000".
            return c.R.ToString("X2") + c.G.ToString("X2") + c.B.ToString("X2");
        }


        /// <summary>
        /// Gets the font and color properties of current running state
        /// for a given XML type and state parameters.
        /// </summary>
        /// <typeparam name="T">The Type of OpenXmlElement that is to return</typeparam>
        /// <param name="font">The font.</param>
        /// <param name="fontColor">Color of the font.</param>
        /// <param name="useStyleMappingTable">if set to <c>true</c> mapping table is used to try to locate specific style to reference from within the document.</param>
        /// <returns></returns>
        private T GetFontAndColorProperties<T>(Font font, Color fontColor, bool useStyleMappingTable) where T : OpenXmlElement
        {
            // Create which ever element is of <T> and give main var res that name so that we can address with standard wording
            // <T>Properties etc.
            T pr = (T)Activator.CreateInstance(typeof(T)); // e.g. new RunProperties()

            // i.e. the lambda will always return the current pr
            Func<T> pr_getter = () => pr; // lambda

            string asred = "";
            // If mapping table wants to be used, the mapping could contain a style id that
            // and specified either a paragraph or character style. If a character style is found,
            // the word character style should be used in restore. 
            // The only formatting area that needs to handle the font adjusting requirement
            // is the Run, whereas either RunProperties of ParagraphProperties is used dependant on whether
            // this method is called for a Run or a Paragraph. 
            W.Style mappedstyle = null;
            if (useStyleMappingTable)
            {
                mappedstyle = GetMappedStyle(font);
                if (mappedstyle != null)
                {
                    // Only a character style id is kept here. A mapped paragraph style still
                    // counts as mapped further down, but its id is not written.
                    if ((StyleValues)mappedstyle.Type == StyleValues.Character)
                    {
                        asred = mappedstyle.StyleId;
                    }
                }
            }
            var dfc = fontColor;
            // Color.Empty or Transparent writes explicit black only when no style was mapped, so a
            // mapped style's colour is not overridden.
            if (dfc == Color.Empty || dfc == Color.Transparent)
            {
                // Do not apply ansi default color if style is either character or paragraph style
                if (string.IsNullOrEmpty(asred) && mappedstyle == null)
                {
                    pr_getter().Append(new DocColors() { Val = "000000" }); // color style
                }
            }
            else
            {
                // A colour with zero red, green and blue, such as Color.Black, writes no colour
                // element, so the text keeps the colour it inherits.
                if (((dfc.R > 0 || dfc.G > 0 || dfc.B > 0)
                    && (dfc != Color.Transparent)))
                {
                    pr_getter().Append(new DocColors() { Val = ColorToString(dfc) }); // color style
                }
            }

            // With a character style, none of the size, family or style settings below are
            // written, because the style supplies them. For element types other than RunProperties
            // and ParagraphProperties the style id is dropped.
            if (!string.IsNullOrEmpty(asred))
            {
                if (typeof(T) == typeof(RunProperties))
                {
                    pr_getter().Append((new RunStyle() { Val = asred }));
                }
                else if (typeof(T) == typeof(ParagraphProperties))
                {
                    pr_getter().Append((new ParagraphStyleId() { Val = asred }));
                }
                
            }
            else
            {
                // Font does not define its own == operator, so this compares references. A
                // separate Font equal to FontNormal still goes through the per-property checks
                // below.
                if (string.IsNullOrEmpty(asred) && font != null && font != FontNormal)
                {
                    // Size and family are written only when no style was mapped at all.
                    if (mappedstyle == null && !(font.Size == FontNormal.Size))
                    {
                        // Sizes are written in half-points and floored: 10.5 gives "21" and 10.3
                        // gives "20". Font.Size is taken as points.
                        var fsiz = Math.Floor(font.Size * 2).ToString();
                        pr_getter().Append((new FontSize() { Val = fsiz })); // font-size 
                        pr_getter().Append((new FontSizeComplexScript() { Val = fsiz })); // font-size 
                    }
                    if (mappedstyle == null && font.FontFamily.Name != FontNormal.FontFamily.Name)
                    {
                        var fnam = font.FontFamily.Name;
                        pr_getter().Append(new RunFonts() { Ascii = font.FontFamily.Name, HighAnsi = fnam, ComplexScript = fnam }); // font name/family
                    }
                    // Italic, underline and bold are written even when a paragraph style is
                    // mapped. These flags are only ever switched on, and strikeout is never
                    // written.
                    if (!font.Style.Equals(FontNormal.Style))
                    {
                        if (font.Style.HasFlag(FontStyle.Italic))
                        {
                            pr_getter().Append(new Italic()); // italic
                        }
                        if (font.Style.HasFlag(FontStyle.Underline))
                        {
                            pr_getter().Append(new Underline() { Val = UnderlineValues.Single }); // underline text 
                        }
                        if (font.Style.HasFlag(FontStyle.Bold))
                        {
                            pr_getter().Append(new Bold()); // bold text
                        }
                    }
                }
            }

            return pr;
        }

        /// <summary>
        /// Ensures that cells are valid for being written going-forward
        /// </summary>
        /// <param name="rw">The row.</param>
        private static void EnsureCellsValid(TableRow rw)
        {
            foreach (DocumentFormat.OpenXml.Wordprocessing.TableCell cl in rw.Elements<DocumentFormat.OpenXml.Wordprocessing.TableCell>())
            {
                EnsureCellValid(cl);
            }
        }

        /// <summary>
        /// Ensures the cell is valid for being written going forward.
        /// </summary>
        /// <param name="cl">The cell.</param>
        private static void EnsureCellValid(DocumentFormat.OpenXml.Wordprocessing.TableCell cl)
        {
            // A table cell must end with a paragraph, so one is appended when the cell is empty or
            // its last child is anything else.
            var p = cl.Elements().LastOrDefault() as DocumentFormat.OpenXml.Wordprocessing.Paragraph;
            if (p == null)
            {
                cl.Append(new Paragraph());
            }
        }

        /// <summary>
        /// Sets the column anchors of table.
        /// </summary>
        /// <param name="tbl">The table.</param>
        /// <param name="anchors">The anchors.</param>
        private void SetColumnAnchors(Table tbl, List<int> anchors)
        {
            // First throws when the table has no grid. An empty anchor list leaves the grid with
            // no columns.
            var grid = tbl.Elements<TableGrid>().First();
            foreach (var gridcol in grid.Elements<GridColumn>().ToArray())
            {
                gridcol.Remove();
            }
            // Anchors are cumulative right edges in dxa, ascending and without 0, and column
            // widths are their differences. 2000, 3500 and 6000 give columns of 2000, 1500 and
            // 2500.
            for (int i = 0; i < anchors.Count; i++)
            {
                int width;
                if (i == 0)
                {
                    width = anchors[i];
                }
                else
                {
                    width = anchors[i] - anchors[i - 1];
                }
                grid.Append(new GridColumn() { Width = width.ToString() });
            }
        }

        /// <summary>
        /// Gets the running row cells dxa widths.
        /// </summary>
        /// <param name="cells">The cells.</param>
        /// <returns></returns>
        private List<int> GetRowCellsDxaWidths(IEnumerable<DocumentFormat.OpenXml.Wordprocessing.TableCell> cells)
        {
            var widths = new List<int>();
            foreach (DocumentFormat.OpenXml.Wordprocessing.TableCell cl in cells)
            {
                // Every cell needs a width; a missing tcPr or tcW throws NullReferenceException.
                // The value is read as dxa whatever its width type.
                widths.Add(Convert.ToInt32(cl.TableCellProperties.TableCellWidth.Width.ToString()));
            }
            return widths;
        }

        /// <summary>
        /// Gets the running row cells dxa widths.
        /// </summary>
        /// <param name="tr">The tr.</param>
        /// <returns></returns>
        private List<int> GetRowCellsDxaWidths(DocumentFormat.OpenXml.Wordprocessing.TableRow tr)
        {
            return GetRowCellsDxaWidths(tr.Elements<DocumentFormat.OpenXml.Wordprocessing.TableCell>());
        }

        /// <summary>
        /// Determines the anchor points (table cells column breaks)
        /// </summary>
        /// <param name="anchs">The anchs.</param>
        /// <param name="rowwidths">The rowwidths.</param>
        /// <returns></returns>
        private bool DetermineAnchors(List<int> anchs, int[] rowwidths)
        {
            bool changed = false;
            int test = 0;
            for (int i = 0; i < rowwidths.Length; i++)
            {
                // This adds each cell's cumulative right edge. Anchors 3000, 6000 and a row of
                // 2000, 4000 give edges 2000 and 6000, so 2000 is added, the list becomes 2000,
                // 3000, 6000 and true is returned. The list is changed in place and kept sorted.
                test = test + rowwidths[i];
                if (!anchs.Contains(test))
                {
                    anchs.Add(test);
                    changed = true;
                }
            }
            if (changed)
            {
                anchs.Sort();
            }
            return changed;
        }

        /// <summary>
        /// Sets the horizontal column spans required in row.
        /// </summary>
        /// <param name="anchors">The anchors.</param>
        /// <param name="rw">The row.</param>
        private void SetHzCellGridSpans(List<int> anchors, DocumentFormat.OpenXml.Wordprocessing.TableRow rw)
        {
            var gridspans = new List<int>();
            var rwcells = rw.Elements<DocumentFormat.OpenXml.Wordprocessing.TableCell>().ToArray(); // must be present
            var cellwidths = GetRowCellsDxaWidths(rwcells);
            // The leading 0 makes each edge's index equal to the number of grid columns to its
            // left.
            var anchs = new List<int>(new int[] { 0 });
            anchs.AddRange(anchors);
            int last = 0;
            int rowwidth = 0;
            for (int i = 0; i < cellwidths.Count; i++)
            {
                rowwidth = rowwidth + cellwidths[i];
                int ix = anchs.IndexOf(rowwidth);
                if (ix < 0)
                {
                    // Every cell edge must already be an anchor, so DetermineAnchors has to have
                    // seen this row first.
                    throw new ApplicationException("Current row content could not be made conform with anchor-points as defined in GridStacPlaning");
                }
                // With anchors 2000, 3000, 6000 and cells 2000, 4000, the edges 2000 and 6000 sit
                // at indices 1 and 3, giving spans 1 and 2.
                gridspans.Add(ix - last); // Value = no. of cells to absorb..
                last = ix;
            }

            // Check if table is short compared to anchors - that is some empty cells are needed..
            if (anchors.Last() > rowwidth)
            {
                // The last anchor sits at index anchors.Count in anchs, so the last cell is
                // stretched over the remaining columns. A single 2000 cell against anchors 2000,
                // 3000, 6000 gets a span of 1 + 2 = 3.
                int emptycellst = anchors.Count;
                int emptycells = emptycellst - last;
                gridspans[gridspans.Count- 1] += emptycells;
            }

            // Apply the grid spans to cells
            for (int i = 0; i < rwcells.Length; i++)
            {
                var cell = rwcells[i];
                var cellprops = cell.TableCellProperties;
                var gridspan = cellprops.Elements<GridSpan>().FirstOrDefault();
                int spanneeded = gridspans[i];
                // Span 1 is the default, so an existing gridSpan is removed rather than set to 1.
                if (spanneeded <= 1 && gridspan != null)
                {
                    gridspan.Remove();
                }
                else if (spanneeded > 1)
                {
                    if (gridspan == null)
                    {
                        gridspan = new GridSpan();
                        cellprops.Append(gridspan);
                    }
                    gridspan.Val = spanneeded;
                }
            }

        }


    }
}
