/*
 * Fills table cells and runs, draws horizontal rules, opens the working package, tracks page size
 * and orientation, and saves the finished document. OpenDocumentCore runs first: it opens the
 * package held in _tmpStream and sets the shared state: _document, _body, _runningSectionProps,
 * _runningLandscape, the style map and the picture counter. Write calls then add content at the
 * running paragraph or inside the current SdtRun writing context. Every save path runs
 * SaveDocument_Core, which closes the package, then copies the temp stream or moves the temp file
 * to its target, and finally disposes this helper.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using DocumentFormat.OpenXml.Packaging;
using DocumentFormat.OpenXml;
using DocumentFormat.OpenXml.Wordprocessing;
using System.Drawing.Imaging;
using DftBmp = System.Drawing.Bitmap;
using System.Drawing;
using DocumentFormat.OpenXml.Vml;
using DocumentFormat.OpenXml.Validation;
using System.Threading;
using System.Threading.Tasks;
using Color = System.Drawing.Color;

using R = Ralnono.Reporting;

namespace Ralnono.OpenXml.Docx
{
    public partial class DocxHelper : IDisposable
    {
        private void WriteCell(R.Cell cell, Table table, TableRow row, TableCell c)
        {
            // Each cell setting below replaces the existing property element in place, so running
            // this twice on one cell does not stack duplicates.
            TableCellProperties tcp = c.TableCellProperties;
            // Padding is written only when explicit padding is switched on and GetNewCellMargins
            // returns an element; otherwise the cell keeps the table's default margins.
            if (UseExplicitCellPading)
            {
                TableCellMargin cellPad = GetNewCellMargins(cell.CellPaddingTop, cell.CellPaddingRight, cell.CellPaddingBottom, cell.CellPaddingLeft);
                if (cellPad != null)
                {
                    tcp.TableCellMargin = cellPad;
                }
            }
            TableCellBorders cellB = GetNewCellBorders(cell.BorderTop, cell.BorderRight, cell.BorderBottom, cell.BorderLeft, cell.BorderTopColor, cell.BorderRightColor, cell.BorderBottomColor, cell.BorderLeftColor, cell.BorderTopWidth, cell.BorderRightWidth, cell.BorderBottomWidth, cell.BorderLeftWidth);
            if (cellB != null)
            {
                tcp.TableCellBorders = cellB;
            }
            // Transparent and Empty both mean no fill, so no Shading element is written and the
            // cell keeps whatever fill it had.
            if (cell.BackgroundColor != System.Drawing.Color.Transparent && cell.BackgroundColor != System.Drawing.Color.Empty)
            {
                tcp.Shading = new Shading
                {
                    Val = ShadingPatternValues.Clear,
                    Color = Reporting.Helper.Constants.header_text_color,
                    Fill = ColorToString(cell.BackgroundColor)
                };
            }

            // Any value outside the three mapped cases keeps the Top default set just below.
            tcp.TableCellVerticalAlignment = new TableCellVerticalAlignment();
            var vv = TableVerticalAlignmentValues.Top;
            switch (cell.VerticalAlign)
            {
                case R.VerticalAlignment.Middle: vv = TableVerticalAlignmentValues.Center; break;
                case R.VerticalAlignment.Top: vv = TableVerticalAlignmentValues.Top; break;
                case R.VerticalAlignment.Bottom: vv = TableVerticalAlignmentValues.Bottom; break;
                default: break;
            };
            tcp.TableCellVerticalAlignment.Val = vv;

            // Content goes into the cell's last paragraph, so text follows anything already there;
            // a cell with no paragraph gets a new empty one.
            var p = c.Elements<DocumentFormat.OpenXml.Wordprocessing.Paragraph>().LastOrDefault();
            if(p==null)
            {
                p = new Paragraph();
                c.Append(p);
            }

            ParagraphProperties pProps = p.ParagraphProperties;
            if(pProps==null)
            {
                pProps = new ParagraphProperties();
                p.ParagraphProperties = pProps;
            }

            // Left is the fallback for any horizontal alignment that is not mapped.
            pProps.Justification = new Justification();
            var jval = JustificationValues.Left;
            switch (cell.HorizontalAlign)
            {
                case R.HorizontalAlignment.Center: jval = JustificationValues.Center; break;
                case R.HorizontalAlignment.Left: jval = JustificationValues.Left; break;
                case R.HorizontalAlignment.Right: jval = JustificationValues.Right; break;
                default: break;
            };
            pProps.Justification.Val = jval;

            // An image is inserted at its own pixel Width and Height, and the cell text is
            // skipped.
            if (cell.Value != null && cell.Value is System.Drawing.Image)
            {
                var img = (System.Drawing.Image)cell.Value;
                this.InsertImage(img, img.Width, img.Height, p, null);
            }
            else if(cell.Value!=null && typeof(IEnumerable<R.Run>).IsAssignableFrom(cell.Value.GetType()))
            {
                foreach (var r in ((IEnumerable<R.Run>)cell.Value))
                {
                    var rr = r;
                    WriteRun(rr, p);
                }
            }
            else
            {
                // HyperLinkUrl is trimmed with no null check, so a blank or whitespace URL means
                // plain text and a null one throws.
                if (cell.HyperLinkUrl.Trim().Length == 0)
                {
                    this.Write(cell.GetValueAsString(), p, cell.Font, cell.ForegroundColor, true);
                }
                else
                {
                    string valueText = cell.GetValueAsString();
                    Uri hlUri;
                    // RelativeOrAbsolute accepts both full and relative addresses; a string that
                    // still cannot be parsed is written as plain text without a link.
                    if (Uri.TryCreate(cell.HyperLinkUrl, UriKind.RelativeOrAbsolute, out hlUri))
                    {
                        this.WriteHyperlink(hlUri, valueText, p, cell.Font, cell.ForegroundColor);
                    }
                    else
                    {
                        this.Write(valueText, p, cell.Font, cell.ForegroundColor, true);
                    }
                }
            }
        }

        /// <summary>
        /// The run goes into the running paragraph, which RunningParagraph is asked to create if
        /// there is none.
        /// </summary>
        public void WriteRun(R.Run r)
        {
            var p = RunningParagraph(CreationMode.CreateIfNull);
            WriteRun(r, p);
        }

        private void WriteRun(R.Run r, Paragraph p)
        {
            WriteRun(r, p, null, true);
        }

        /// <summary>
        /// With an owner cell, missing run formatting is filled in from the cell. Without one, the
        /// run's font may map a paragraph style onto p instead. The run object passed in is changed
        /// in place when it inherits the owner's Font or FontColor.
        /// </summary>
        private void WriteRun(R.Run r, Paragraph p, Reporting.Cell owner, bool useStyleMappingTable = true)
        {
            if(owner != null)
            {
                if(r.Font == null)
                {
                    r.Font = owner.Font;
                }
                // The run's color is replaced only when it has none, and only by a cell color that
                // is itself set, so a run with no color stays uncolored when the cell has none
                // either.
                if(r.FontColor==System.Drawing.Color.Empty || r.FontColor == System.Drawing.Color.Transparent)
                {
                    if (owner.ForegroundColor != System.Drawing.Color.Empty && owner.ForegroundColor != System.Drawing.Color.Transparent)
                    {
                        r.FontColor = owner.ForegroundColor;
                    }
                }

            }
            else
            {
                if (useStyleMappingTable)
                {
                    TryMapAndSetParagraphStyle(p, r.Font);
                }
            }

            // An image on the run is inserted ahead of the run's text in the same paragraph.
            if (r.Image != null)
            {
                this.InsertImage(r.Image, r.Image.Width, r.Image.Height, p, null);
            }
            var rpr = this.GetFontAndColorProperties<RunProperties>(r.Font, r.FontColor, useStyleMappingTable);

            // Run shading is skipped for white as well as for no color. The RGB test also catches
            // a white built from components, such as FromArgb(255, 255, 255), which does not equal
            // Color.White.
            if (r.FontBackColor != Color.Empty && r.FontBackColor != Color.Transparent && r.FontBackColor != Color.White && (r.FontBackColor.R != 255 || r.FontBackColor.G != 255 || r.FontBackColor.B != 255))
            {
                Shading sh = new Shading();
                sh.Fill = ColorToString(r.FontBackColor);
                rpr.Shading = sh;
            }

            var rr = new Run();
            if(rpr!=null)
            {
                rr.Append(rpr);
            }
            // The run's Text object is formatted with its FormatString before it is written.
            var sv = R.Cell.GetObjectAsString(r.Text, r.FormatString);

            if (r.HyperLinkUrl.Trim().Length == 0)
            {
                // Inside a content control the run belongs in the control's content, not directly
                // in the paragraph; the run is attached before Write fills in its text.
                if (_runningWritingContext is SdtRun sdtRun)
                {
                    sdtRun.SdtContentRun.Append(rr);
                }
                else
                {
                    p.Append(rr);
                }

                this.Write(sv, rr);
            }
            else
            {
                Uri hlUri;
                if (Uri.TryCreate(r.HyperLinkUrl, UriKind.RelativeOrAbsolute, out hlUri))
                {
                    // The link element is built by WriteHyperlink from the run's font and color,
                    // so rpr and rr are not used in this branch.
                    this.WriteHyperlink(hlUri, sv, p, r.Font, r.FontColor);
                }
                else
                {
                    this.Write(sv, rr);
                }
            }
        }

        public void Hr()
        {
            Hr(1.0);
        }

        /// <summary>
        /// Draws a full-width rule as a VML rectangle in its own paragraph. A missing, Empty or
        /// Transparent HrColor falls back to black.
        /// </summary>
        public void Hr(double thickness = 1.0)
        {
            var hlColor = this.HrColor;
            if (hlColor.Equals(Color.Transparent) || hlColor.IsEmpty)
            {
                hlColor = Color.Black;
            }

            DocumentFormat.OpenXml.Vml.Rectangle rectangle1 = new DocumentFormat.OpenXml.Vml.Rectangle();
            // Invariant formatting keeps a dot decimal separator: 1.5 gives "height:1.5pt" even
            // where the current culture would write "1,5".
            var thicknessStr = thickness.ToString(System.Globalization.CultureInfo.InvariantCulture);
            rectangle1.Style = "width:0;height:" + thicknessStr + "pt" + ";mso-width-percent:1000;mso-height-percent:0;mso-position-vertical:absolute";
            // Each rule gets a fresh GUID so that no two shapes share an Id.
            rectangle1.Id = Guid.NewGuid().ToString();
            rectangle1.HorizontalAlignment = DocumentFormat.OpenXml.Vml.Office.HorizontalRuleAlignmentValues.Center;
            rectangle1.HorizontalStandard = DocumentFormat.OpenXml.TrueFalseValue.FromBoolean(true);
            // The fill is the color string from ColorToString with a '#' prefix, in lower case.
            rectangle1.FillColor = "#" + ColorToString(hlColor).ToLowerInvariant();
            rectangle1.Stroked = DocumentFormat.OpenXml.TrueFalseValue.FromBoolean(false);
            rectangle1.HorizontalNoShade = DocumentFormat.OpenXml.TrueFalseValue.FromBoolean(true);
            rectangle1.Horizontal = DocumentFormat.OpenXml.TrueFalseValue.FromBoolean(true);

            Picture picture1 = new Picture(rectangle1);
            Run run1 = new Run(picture1);

            // CreateAlways gives the rule a paragraph of its own; the paragraph's properties are
            // then dropped so that no inherited spacing or alignment applies to the rule.
            var p = this.RunningParagraph(CreationMode.CreateAlways);
            p.ParagraphProperties = null;

            if (_runningWritingContext is SdtRun sdtRun)
            {
                sdtRun.SdtContentRun.Append(run1);
            }
            else
            {
                p.Append(run1);
            }

            // Clearing the anchor makes the next write start after the rule instead of inside it.
            RunningAnchor = null;
        }

        /// <summary>
        /// Opens _tmpStream as an editable package and sets up all running state. landscape
        /// overrides the template's orientation when given; null keeps the orientation of the
        /// section.
        /// </summary>
        private void OpenDocumentCore(bool? landscape)
        {
            try
            {
                _document = WordprocessingDocument.Open(_tmpStream, true);
            }
            catch (UriFormatException)
            {
                System.IO.Stream s;
                string nwTempDocPath = "";
                if (!string.IsNullOrEmpty(_tempFilePath))
                {
                    nwTempDocPath = CreateTempFilePath();
                    s = new FileStream(nwTempDocPath, FileMode.Create, FileAccess.ReadWrite, FileShare.Read);
                }
                else
                {
                  s = new MemoryStream();
                }
                _tmpStream.DeepCopyTo(s);

                // The old stream is closed before its file is deleted; a failed delete is ignored,
                // and the path switches to the new temp file.
                _tmpStream.Close();
                _tmpStream.Dispose();
                _tmpStream = null;

                if(!string.IsNullOrEmpty(_tempFilePath))
                {
                    try
                    {
                        File.Delete(_tempFilePath);
                    }
                    catch
                    {
                    }
                    _tempFilePath = nwTempDocPath;
                }

                if (_document != null)
                {
                    try
                    {
                        _document.Dispose();
                    }
                    catch
                    {
                    }
                }

                // A second failure here is not caught and reaches the caller.
                _tmpStream = s;
                _document = WordprocessingDocument.Open(_tmpStream, true);
            }

            ReadCustomXmlData();

            var sect = GetMainBodySectionProps();
            // A custom template keeps its own page size; otherwise the configured dxa size is
            // applied, or A4 portrait when none is set.
            if(!usingCustomTemplatePath)
            {
                if (pageDxaSize != Size.Empty)
                {
                    SetSectionPageSize(sect, pageDxaSize);
                }
                else
                {
                    SetSectionPageSize(sect, PageSizeA4PortraitDxa);
                }
            }

            if (landscape.HasValue)
            {
                SetLandscape(sect, landscape.Value);
                _runningLandscape = landscape.Value;
            }
            else
            {
                _runningLandscape = IsLandscape(sect);
            }

            EnsureDocDefaults();
            EnsureStyles();
            EnsureHeadersAndFooters();

            // A deep clone keeps a snapshot of the section, so later changes to the body's sectPr
            // do not change the running page metrics. The net width is computed from this clone,
            // so the clone has to exist first.
            _runningSectionProps = (SectionProperties)sect.CloneNode(true);

            SetRunningNetDocumentWidth();

            // Base font size settings are pushed into the styles only for the built-in template;
            // otherwise the template's doc defaults are read back into the font fields.
            if (docxFontBaseSize.HasValue && !usingCustomTemplatePath)
            {
                PropagateFontBaseSettingsToStyles();
            }
            else
            {
                PropagateDocDefaultsToFontFields();
            }

            PropagateHeadingFontStyles();

            _body = _document.MainDocumentPart.Document.Body;
            // With a custom template, writing is anchored at the template's last paragraph.
            // Without one, that paragraph is removed and writing starts with no anchor.
            var lastPara = _body.Elements<Paragraph>().LastOrDefault();
            RunningAnchor = lastPara;

            if (!usingCustomTemplatePath)
            {
                if (lastPara != null)
                  lastPara.Remove();
                RunningAnchor = null;
            }

            _runningStyleMap = GetStyleMap();
            // The picture counter starts at the highest existing id, so new drawings do not reuse
            // one.
            _pictureCounter = GetMaxId();
        }

        private SectionProperties GetMainBodySectionProps()
        {
            // Takes the last sectPr that is a direct child of the body, which is the final
            // section; Last throws if the body has none.
            return this._document.MainDocumentPart.Document.Body.Elements<SectionProperties>().Last();
        }

        /// <summary>
        /// Orientation is judged only by the dimensions. A missing PageSize or a square page counts
        /// as portrait, and the Orient attribute is ignored.
        /// </summary>
        private bool IsLandscape(SectionProperties sect)
        {
            var isLand = false;
            var sz = sect.Elements<PageSize>().FirstOrDefault();
            if (sz != null)
            {
                UInt32Value w = sz.Width;
                UInt32Value h = sz.Height;
                isLand = w > h;
            }

            return isLand;
        }

        /// <summary>
        /// Width and height are swapped only when the orientation differs. Orient follows the new
        /// width: 1000 x 2000 asked to become landscape turns into 2000 x 1000 with Orient set to
        /// Landscape.
        /// </summary>
        private void SetLandscape(SectionProperties sect, bool landscape)
        {
            bool currLand = IsLandscape(sect);
            if (currLand != landscape)
            {
                var sz = sect.Elements<PageSize>().FirstOrDefault();
                if (sz != null)
                {
                    UInt32Value w = sz.Width;
                    UInt32Value h = sz.Height;

                    sz.Width = h;
                    sz.Height = w;
                    if (h > w)
                    {
                        sz.Orient = PageOrientationValues.Landscape;
                    }
                    else
                    {
                        sz.Orient = PageOrientationValues.Portrait;
                    }
                }
            }
        }

        /// <summary>
        /// Starts a new page only when the requested orientation differs from the current one, and
        /// returns whether it did. Inside a writing context, the context's own section decides the
        /// current orientation instead of the running flag.
        /// </summary>
        public bool NewPageConditionally(bool landscape)
        {
            var cLandScape = _runningLandscape;
            if (_runningWritingContext != null)
            {
                var ctxSect = GetSectionPropertiesFor(_runningWritingContext);
                cLandScape = this.IsLandscape(ctxSect);
            }
            if (landscape != cLandScape)
            {
                NewPage(landscape);
                return true;
            }

            return false;
        }

        public bool IsRunningLandscape
        {
            get{ return _runningLandscape; }
        }

        /// <summary>
        /// Does nothing if the section has no PageSize element. Orient is set from the dimensions,
        /// with a square page counted as portrait; a negative dimension makes Convert throw.
        /// </summary>
        private void SetSectionPageSize(SectionProperties sect, Size sz)
        {
            var psz = sect.Elements<PageSize>().FirstOrDefault();
            if (psz != null)
            {
                psz.Width = Convert.ToUInt32(sz.Width);
                psz.Height = Convert.ToUInt32(sz.Height);
                if (sz.Width > sz.Height)
                {
                    psz.Orient = PageOrientationValues.Landscape;
                }
                else
                {
                    psz.Orient = PageOrientationValues.Portrait;
                }
            }
        }

        private void SetRunningNetDocumentWidth()
        {
            var sectPr = _runningSectionProps;
            bool landscape;
            _NetDocumentWidth = GetNetDocumentWidthFromSectionProperties(sectPr, out landscape);
        }

        /// <summary>
        /// A section that gives no usable size falls back to a fixed default width. The choice of
        /// that default follows the running orientation flag, not the landscape value read from
        /// sectPr.
        /// </summary>
        public int GetNetDocumentWidthFromSectionProperties(SectionProperties sectPr, out bool landscape)
        {
            var sz = GetNetPageSizeFromSectionProperties(sectPr, out landscape);
            if (!sz.IsEmpty)
            {
                return sz.Width;
            }

            var nDefaultPortraitWidth = 12240;
            if (_runningLandscape)
            {
                nDefaultPortraitWidth = 15840;
            }

            return nDefaultPortraitWidth;
        }

        /// <summary>
        /// Returns 95% of a width given in dxa, rounded: 2000 gives 1900, and 1234 gives 1172.3,
        /// which rounds to 1172. Widths in other units, or with no value, give null.
        /// </summary>
        private int? GetNetCellDxaWidth(TableCell cell)
        {
            var cw = cell.TableCellProperties?.TableCellWidth;
            if (cw != null && cw.Type == TableWidthUnitValues.Dxa && !string.IsNullOrEmpty(cw.Width))
            {
                double nWidth = Convert.ToDouble(cw.Width);

                nWidth = 0.95 * nWidth;

                int nRoundedWidth = (int)Math.Round(Convert.ToDouble(nWidth));
                return nRoundedWidth;
            }

            return null;
        }

        public Size GetNetPageSizeRunning(out bool landScape)
        {
            var sectPr = _runningSectionProps;
            return GetNetPageSizeFromSectionProperties(sectPr, out landScape);
        }

        /// <summary>
        /// Net size is the page size minus the margins. With a 12000 x 16000 page, left and right
        /// margins of 1000 and top and bottom margins of 1500, the result is 10000 x 13000. Only
        /// those four margins are subtracted.
        /// </summary>
        public Size GetNetPageSizeFromSectionProperties(SectionProperties sectPr, out bool landScape)
        {
            landScape = false;
            var result = Size.Empty;
            if (sectPr != null)
            {
                var ps = sectPr.Elements<PageSize>().FirstOrDefault();
                var margs = sectPr.Elements<PageMargin>().FirstOrDefault();
                // Orientation is first guessed from the dimensions; an explicit Orient attribute
                // then overrides the guess.
                landScape = ps != null && ps.Height < ps.Width;
                if (ps != null)
                {
                    if (ps.Orient != null)
                    {
                        landScape = ps.Orient == PageOrientationValues.Landscape;
                    }

                    if (ps.Width != null)
                    {
                        var w = (UInt32)ps.Width;
                        result.Width = Convert.ToInt32(w);
                    }

                    if (ps.Height != null)
                    {
                        var h = (UInt32)ps.Height;
                        result.Height = Convert.ToInt32(h);
                    }
                }

                if (margs != null)
                {
                    UInt32 rm = 0;
                    UInt32 lm = 0;
                    if (margs.Right != null)
                    {
                        rm = (UInt32)margs.Right;
                    }

                    if (margs.Left != null)
                    {
                        lm = (UInt32)margs.Left;
                    }

                    int htot = Convert.ToInt32(rm + lm);
                    result.Width = result.Width - htot;

                    int vt = 0;
                    int vb = 0;
                    if (margs.Top != null)
                    {
                        // Top and bottom margins are read as signed values, unlike left and right,
                        // so a negative one adds to the net height.
                        vt = (int)margs.Top;
                    }

                    if (margs.Bottom != null)
                    {
                        vb = (int)margs.Bottom;
                    }

                    int vtot = vt + vb;
                    result.Height = result.Height - vtot;
                }
            }

            return result;
        }

        /// <summary>
        /// In WordprocessingML a section's properties come at its end, so the search climbs to the
        /// body-level block that holds el. It then scans that block and each later sibling for the
        /// first sectPr. When none is found, and for null, Document or Body, the body's final
        /// section is returned.
        /// </summary>
        public SectionProperties GetSectionPropertiesFor(OpenXmlElement el)
        {
            var defSect = GetMainBodySectionProps();
            if (el == null || el is Document || el is Body)
            {
                return defSect;
            }

            var prev = el;
            var condNew = el.Parent;
            while (condNew != null && !(condNew is Body))
            {
                prev = condNew;
                condNew = prev.Parent;
            }

            SectionProperties nextSect = null;
            while (nextSect == null && prev != null)
            {
                nextSect = prev.Descendants<SectionProperties>().FirstOrDefault();
                if (nextSect == null)
                {
                    prev = prev.NextSibling();
                }
            }

            if (nextSect != null)
            {
                return nextSect;
            }

            return defSect;
        }

        public WordprocessingDocument WordprocessingDocument
        {
            get { return this._document; }
        }


        /// <summary>
        /// Runs the core save, then writes the package to sFilePath and disposes this helper. With
        /// an empty path nothing is written out, but the helper is still disposed.
        /// </summary>
        public void SaveDocument(string sFilePath)
        {
            SaveDocument_Core();
            if (!string.IsNullOrEmpty(sFilePath))
            {
                string dir = System.IO.Path.GetDirectoryName(sFilePath);
                if (!string.IsNullOrEmpty(dir) && !System.IO.Directory.Exists(dir))
                {
                    System.IO.Directory.CreateDirectory(dir);
                }

                if (System.IO.File.Exists(sFilePath))
                {
                    System.IO.File.Delete(sFilePath);
                }

                // After an existing target is deleted, the code waits up to 60 × 500 ms, or 30
                // seconds, for it to disappear before writing the new file.
                var trial = 0;
                while (System.IO.File.Exists(sFilePath) && trial < 60)
                {
                    System.Threading.Thread.Sleep(500);
                    trial++;
                }

                // A temp file is moved into place once its stream is closed, with the same
                // 30-second wait for it to appear; a memory stream is copied from the start into a
                // new file instead.
                if (!string.IsNullOrEmpty(_tempFilePath))
                {
                    _tmpStream.Close();
                    System.IO.File.Move(_tempFilePath, sFilePath);
                    trial = 0;
                    while (!System.IO.File.Exists(sFilePath) && trial < 60)
                    {
                        System.Threading.Thread.Sleep(500);
                        trial++;
                    }

                    CleanUpTempFile();
                }
                else
                {
                    using (var fst = new System.IO.FileStream(sFilePath, FileMode.Create, FileAccess.ReadWrite, FileShare.Read))
                    {
                        _tmpStream.Position = 0;
                        _tmpStream.CopyTo(fst);
                        fst.Flush();
                    }
                }
            }

            this.Dispose();
        }

        /// <summary>
        /// Does the same work as SaveDocumentStream on a background task, but without checking for
        /// a destination stream first. The result is the number of bytes written.
        /// </summary>
        public Task<long> SaveDocumentAsync()
        {
            long len = 0;

            return Task.Factory.StartNew(() =>
            {
                SaveDocument_Core();
                _tmpStream.Position = 0;
                // The destination is truncated before the copy, so old bytes cannot survive past
                // the new end. Its position is reset afterwards so it can be read from the start.
                _destinationStream.SetLength(0L);
                _tmpStream.CopyTo(_destinationStream);
                _destinationStream.Flush();
                len = _destinationStream.Length;
                _destinationStream.Position = 0;
                this.Dispose();

                return len;
            });
        }


        public Int64 SaveDocumentStream()
        {
            // The message string is passed as the parameter name of the ArgumentNullException.
            if (this._destinationStream == null) throw new ArgumentNullException("No destination stream has been provided");
            SaveDocument_Core();
            _tmpStream.Position = 0;
            _destinationStream.SetLength(0L);
            _tmpStream.CopyTo(_destinationStream);
            _destinationStream.Flush();
            var len = _destinationStream.Length;
            _destinationStream.Position = 0;
            this.Dispose();
            return len;
        }


        /// <summary>
        /// Finalizes and saves the package, and then disposes it; nothing can be edited afterwards,
        /// and the callers only copy _tmpStream. Writing goes back to the body and the running
        /// orientation is applied to the final section before headers and footers are written.
        /// </summary>
        private void SaveDocument_Core()
        {
            FixInvalidCellsAndBlocks(_document.MainDocumentPart.Document.Body);

            SetWritingContextBody();

            RunningAnchor = null;

            var sect = GetMainBodySectionProps();
            SetLandscape(sect, _runningLandscape);

            FixBodySection();

            FixDoubleSectionHeaderAndFooterReferences();
            FixDoubleSectionHeaderAndFooterReferences();

            WriteBowTieHeader(CaseFileName, SubTitle);
            WriteBowTieFooter(FooterRemark);

            // Header and footer parts are cleaned after the header and footer have been written,
            // so their new content is cleaned too.
            foreach (var ph in _document.MainDocumentPart.GetPartsOfType<HeaderPart>())
            {
                FixInvalidCellsAndBlocks(ph.Header);
            }

            foreach (var fp in _document.MainDocumentPart.GetPartsOfType<FooterPart>())
            {
                FixInvalidCellsAndBlocks(fp.Footer);
            }

            SaveCustomXmlData();

            _document.Save();
            _tmpStream.Flush();
            _document.Dispose();
        }

        /// <summary>
        /// A temp file that cannot be deleted is reported on the console, and the error goes no
        /// further.
        /// </summary>
        private void CleanUpTempFile()
        {
            try
            {
                if (File.Exists(this._tempFilePath))
                {
                    File.Delete(this._tempFilePath);
                }
            }
            catch
            {
                Console.WriteLine("Cannot remove temporary file: " + this._tempFilePath);
            }
        }

        /// <summary>
        /// Only the first sectPr in document order keeps its header and footer references; all
        /// later ones lose theirs, including the body's final one. Under WordprocessingML rules
        /// those sections then take the headers and footers of the section before them.
        /// </summary>
        private void FixDoubleSectionHeaderAndFooterReferences()
        {
            var seps = _body.Descendants<SectionProperties>().ToArray();
            var n = seps.Length;
            if (n > 1)
            {
                for (int i = 1; i < n; i++)
                {
                    RemoveHeaderAndFooterReferences(seps[i]);
                }
            }
        }

    }
}
