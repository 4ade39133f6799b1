/*
 * Embeds raster and SVG images into the WordprocessingML package held by DocxHelper, and also
 * copies .docx templates into streams and locates list numbering definitions. The public image
 * entry points fetch the running paragraph, and raster images are first encoded into a memory
 * stream. A private worker then adds an image part, converts the pixel size to EMU through
 * GetImageEMUSize, and builds an inline Drawing whose blip refers to that part by relationship id.
 * The run holding the drawing goes into the current content-control run if there is one, otherwise
 * into the paragraph. SVG input is validated and measured before the same steps run, and both
 * paths share _pictureCounter for picture ids.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Reflection;
using System.Xml;
using System.Xml.Linq;
using DocumentFormat.OpenXml;
using DocumentFormat.OpenXml.Packaging;
using DocumentFormat.OpenXml.Wordprocessing;

namespace Ralnono.OpenXml.Docx
{
    public partial class DocxHelper : IDisposable
    {
        /// <summary>
		/// Inserts an image into the document
		/// </summary>
		/// <param name="image">The image to write to the document</param>
		/// <param name="pixWidth">Pixel width</param>
		/// <param name="pixHeight">Pixel height</param>
		/// <param name="format">Image format, defaults to PNG if not specified</param>
		public void InsertImage(Image image, int pixWidth, int pixHeight, ImageFormat format = null)
        {
            if (image == null) // without an image in the parameters, there is nothing to do. return void
                return;

            // The paragraph is requested with CreateIfNull even when the running context turns out
            // to be an SdtRun; in that case the worker does not use it.
            Paragraph paragraph = RunningParagraph(DocxHelper.CreationMode.CreateIfNull);
            // The private overload encodes the Image. The pixel size passed here, not the image's
            // own size, sets the displayed extent.
            InsertImage(image, pixWidth, pixHeight, paragraph, format);
        }

        /// <summary>
		/// Inserts an image into the document
		/// </summary>
		/// <param name="imageStream">Stream containing the encoded image to write to the document</param>
		/// <param name="format">The encoded image format, required to embed the image in the resulting document.</param>
		/// <param name="pixelWidth">The image width, in pixels</param>
		/// <param name="pixelHeight">The image height, in pixels</param>
		public void InsertImage(Stream imageStream, ImageFormat format, long pixelWidth, long pixelHeight, float dpiX = 96.0f, float dpiY = 96.0f)
        {
            if (imageStream == null) // without an image in the parameters, there is nothing to do. return void
                return;
            // A zero-length stream counts as a missing image and inserts nothing. Reading Length
            // requires a seekable stream.
            if (imageStream.Length == 0)
                return;

            Paragraph paragraph = RunningParagraph(DocxHelper.CreationMode.CreateIfNull);
            // The caller's dpi values flow on to GetImageEMUSize, which falls back to 96 for any
            // value of zero or less.
            InsertImage(imageStream, pixelWidth, pixelHeight, dpiX, dpiY, paragraph, format);
        }

        /// <summary>
        /// Maps a System.Drawing ImageFormat to an Open XML image part type using Equals. MemoryBmp
        /// shares the Bmp part type. Exif, and any format not listed, throws ApplicationException,
        /// so an unknown format stops insertion instead of producing a mislabelled part.
        /// </summary>
        private PartTypeInfo GetImagePartType(ImageFormat format)
        {
            if (format.Equals(ImageFormat.Bmp))
                return ImagePartType.Bmp;

            if (format.Equals(ImageFormat.Emf))
                return ImagePartType.Emf;

            if (format.Equals(ImageFormat.Exif))
                throw new ApplicationException("EXIF format not supported");

            if (format.Equals(ImageFormat.Gif))
                return ImagePartType.Gif;

            if (format.Equals(ImageFormat.Icon))
                return ImagePartType.Icon;

            if (format.Equals(ImageFormat.Jpeg))
                return ImagePartType.Jpeg;

            if (format.Equals(ImageFormat.MemoryBmp))
                return ImagePartType.Bmp;

            if (format.Equals(ImageFormat.Png))
                return ImagePartType.Png;

            if (format.Equals(ImageFormat.Tiff))
                return ImagePartType.Tiff;

            if (format.Equals(ImageFormat.Wmf))
                return ImagePartType.Wmf;

            throw new ApplicationException("Unsupported image format");
        }

        /// <summary>
        /// Converts a pixel size to EMU extents. The legacy path ignores dpi and uses five times
        /// the pixel count as the dxa value. The normal path divides pixels by dpi to get inches
        /// and passes that to InchToDxa. Both paths finish with DxaToEmu. Example: 192 x 96 pixels
        /// at 96 dpi give 2.0 x 1.0 inches; with the legacy flag, 100 x 50 pixels give 500 x 250.
        /// </summary>
        private void GetImageEMUSize(long pixelWidth, long pixelHeight, float DpiX, float DpiY,
            out long cx, out long cy, bool useLegacyImageScalingFudgeFactor)
        {
            int intWidth, intHeight;
            if (useLegacyImageScalingFudgeFactor)
            {
                long hackFudgedWidth = 5L * pixelWidth;
                long hackFudgedHeight = 5L * pixelHeight;

                // The long product is narrowed to int, so both branches hand DxaToEmu the same int
                // values.
                intWidth = (int)hackFudgedWidth;
                intHeight = (int)hackFudgedHeight;
            }
            else
            {
                // A resolution of zero or less, for example from an image reporting none, falls
                // back to 96, so the division below never uses a zero or negative divisor.
                float simpleDpiX = DpiX > 0.0f ? DpiX : 96.0f;
                float simpleDpiY = DpiY > 0.0f ? DpiY : 96.0f;
                // Multiplying by 1.0f forces float division, so 150 pixels at 96 dpi give 1.5625
                // inches rather than a truncated 1.
                float inchWidth = (pixelWidth * 1.0f) / simpleDpiX;
                float inchHeight = (pixelHeight * 1.0f) / simpleDpiY;
                intWidth = InchToDxa(inchWidth);
                intHeight = InchToDxa(inchHeight);
            }

            // The same cx and cy values are later used for both the inline Extent and the shape's
            // Extents.
            cx = System.Convert.ToInt64(DxaToEmu(intWidth));
            cy = System.Convert.ToInt64(DxaToEmu(intHeight));
        }

        /// <summary>
        /// Raster worker: embeds an encoded stream as a new image part and appends an inline
        /// picture run. It depends on shared instance state (_document, _pictureCounter,
        /// _runningWritingContext, UseLegacyImageScalingFudgeFactor), so the document must be open
        /// and the running context set before it is called.
        /// </summary>
        private void InsertImage(Stream image, long pixelWidth, long pixelHeight, float DpiX, float DpiY,
            Paragraph p, ImageFormat format)
        {
            if (image == null) // without an image in the parameters, there is nothing to do. return void
                return;

            MainDocumentPart mainPart = _document.MainDocumentPart;

            // The stream is rewound because callers have just written into it, which leaves the
            // position at the end; rewinding lets FeedData read the whole encoding.
            image.Position = 0;
            // The part type is resolved before the part is created, so an unsupported format
            // throws before anything is added to the package.
            PartTypeInfo imgFormat = GetImagePartType(format);
            ImagePart img = mainPart.AddImagePart(imgFormat);

            // Add image part to the paragraph
            string rId = mainPart.GetIdOfPart(img);
            // FeedData writes the encoded bytes into the part that rId already identifies. The id
            // was obtained just after the part was added.
            img.FeedData(image);
            // The counter is shared with the SVG worker and bumped once per inserted picture. Its
            // new value serves as both the docPr id and the cNvPr id, and names the picture
            // "Picture N".
            _pictureCounter++;
            UInt32Value docPropId = new UInt32Value(System.Convert.ToUInt32(_pictureCounter));

            long cx, cy;
            // UseLegacyImageScalingFudgeFactor is read from the instance, so every raster and SVG
            // insertion on this helper is sized the same way.
            GetImageEMUSize(pixelWidth, pixelHeight, DpiX, DpiY, out cx, out cy, UseLegacyImageScalingFudgeFactor);

            Int64Value width = new Int64Value(cx);
            Int64Value height = new Int64Value(cy);
            // Inline drawing: Extent and the shape's Extents both carry cx/cy so the frame and the
            // picture agree. Zero effect extents and zero distances keep it flush with the text.
            // NoChangeAspect locks the ratio when resized, and Stretch with FillRectangle scales
            // the blip to fill the frame.
            Drawing drawing =
                new Drawing(
                    new DocumentFormat.OpenXml.Drawing.Wordprocessing.Inline(
                        new DocumentFormat.OpenXml.Drawing.Wordprocessing.Extent() { Cx = width, Cy = height },
                        new DocumentFormat.OpenXml.Drawing.Wordprocessing.EffectExtent()
                        {
                            LeftEdge = 0L,
                            TopEdge = 0L,
                            RightEdge = 0L,
                            BottomEdge = 0L
                        },
                        new DocumentFormat.OpenXml.Drawing.Wordprocessing.DocProperties()
                        { Id = docPropId, Name = "Picture " + _pictureCounter.ToString() },
                        new DocumentFormat.OpenXml.Drawing.Wordprocessing.NonVisualGraphicFrameDrawingProperties(
                            new DocumentFormat.OpenXml.Drawing.GraphicFrameLocks() { NoChangeAspect = true }),
                        new DocumentFormat.OpenXml.Drawing.Graphic(
                            new DocumentFormat.OpenXml.Drawing.GraphicData(
                                new DocumentFormat.OpenXml.Drawing.Pictures.Picture(
                                    new DocumentFormat.OpenXml.Drawing.Pictures.NonVisualPictureProperties(
                                        new DocumentFormat.OpenXml.Drawing.Pictures.NonVisualDrawingProperties()
                                        { Id = docPropId, Name = "Picture " + _pictureCounter.ToString() },
                                        new DocumentFormat.OpenXml.Drawing.Pictures.NonVisualPictureDrawingProperties()),
                                    new DocumentFormat.OpenXml.Drawing.Pictures.BlipFill(
                                        new DocumentFormat.OpenXml.Drawing.Blip(
                                            new DocumentFormat.OpenXml.Drawing.BlipExtensionList(
                                                new DocumentFormat.OpenXml.Drawing.BlipExtension()
                                                { Uri = "{28A0092B-C50C-407E-A947-70E740481C1C}" })
                                            )
                                        {
                                            // Embed links the blip to the image part through the
                                            // relationship id taken above; the blip's compression
                                            // state is set to Print.
                                            Embed = rId,
                                            CompressionState = DocumentFormat.OpenXml.Drawing
                                            .BlipCompressionValues.Print
                                        },
                                        new DocumentFormat.OpenXml.Drawing.Stretch(
                                            new DocumentFormat.OpenXml.Drawing.FillRectangle())),
                                    new DocumentFormat.OpenXml.Drawing.Pictures.ShapeProperties(
                                        new DocumentFormat.OpenXml.Drawing.Transform2D(
                                            new DocumentFormat.OpenXml.Drawing.Offset() { X = 0L, Y = 0L },
                                            new DocumentFormat.OpenXml.Drawing.Extents() { Cx = width, Cy = height }),
                                        new DocumentFormat.OpenXml.Drawing.PresetGeometry(
                                            new DocumentFormat.OpenXml.Drawing.AdjustValueList())
                                        { Preset = DocumentFormat.OpenXml.Drawing.ShapeTypeValues.Rectangle }))
                            ) { Uri = "http://schemas.openxmlformats.org/drawingml/2006/picture" }
                            )
                        )
                    {
                        DistanceFromTop = (UInt32Value)0U,
                        DistanceFromBottom = (UInt32Value)0U,
                        DistanceFromLeft = (UInt32Value)0U,
                        DistanceFromRight = (UInt32Value)0U,
                    });

            // Build out the run and insert the image
            Run runForSVGImage = new Run(
                new RunProperties()
                {
                    NoProof = new NoProof()
                },
                drawing
                );

            // Inside a content-control run, the picture goes into that control's content so it
            // stays within the control; otherwise it is appended to paragraph p.
            if (_runningWritingContext is SdtRun)
                ((SdtRun)_runningWritingContext).SdtContentRun.Append(runForSVGImage);
            else
                p.Append(runForSVGImage);
        }

        /// <summary>
        /// Encodes a System.Drawing Image into a memory stream in the requested format, PNG when
        /// none is given. It passes the image's own horizontal and vertical resolution to the
        /// stream worker as dpi. The using block disposes the stream only after the part has taken
        /// the bytes.
        /// </summary>
        private void InsertImage(Image image, int pixelWidth, int pixelHeight, Paragraph p, ImageFormat format = null)
        {
            if (image == null) // without an image in the parameters, there is nothing to do. return void
                return;
            if (format == null)
                format = ImageFormat.Png;

            using (MemoryStream imgStream = new System.IO.MemoryStream())
            {
                image.Save(imgStream, format);
                InsertImage(imgStream, pixelWidth, pixelHeight,
                    image.HorizontalResolution, image.VerticalResolution,
                    p, format);
            }
        }

        /// <summary>
		/// Insert a SVG image into the document as a PNG version of the SVG and an SVG.
		/// </summary>
		/// <param name="svgDoc">XML Document containing a DOM of a valid SVG document</param>
		public void InsertImageSvg(XmlDocument svgDoc)
        {
            // A null or non-SVG document, or one whose size cannot be read, is skipped silently
            // instead of throwing.
            if (!ValidateSvgDoc(svgDoc))
                return;
            int pixWidth, pixHeight; // integer sizes of svg
            // Arguments are passed height first, matching the helper's (height, width) parameter
            // order.
            if (!TryGetSvgDimensions(svgDoc, out pixHeight, out pixWidth))
                return;
            // insert the image
            InsertImageSvg(svgDoc, pixWidth, pixHeight);
        }

        /// <summary>
        /// Reads the root's width and height as integers, falling back to the third and fourth
        /// numbers of viewBox; attribute names match case-insensitively. Values with units or
        /// decimals such as "100px" or "12.5" fail Int32.TryParse and become 0, which sends the
        /// method down the viewBox path. Example: width="100px" height="50px" viewBox="0 0 300 150"
        /// yields width 300 and height 150.
        /// </summary>
        private bool TryGetSvgDimensions(XmlDocument svgDoc, out int height, out int width)
        {
            // Outputs start at -1 so a return before any parsing leaves them plainly invalid.
            height = -1;
            width = -1;

            XmlElement svgRoot = svgDoc.DocumentElement; // check XML document for valid width and height attributes, else we need to not render the SVG
            XmlAttribute widthAttr = null;
            XmlAttribute heightAttr = null;
            XmlAttribute viewBoxAttr = null;
            // If the same attribute appears under different casings, the last one seen is used.
            foreach (XmlAttribute attr in svgRoot.Attributes)
            {
                if (String.Compare(attr.LocalName, "width", true) == 0)
                    widthAttr = attr;
                else
                    if (String.Compare(attr.LocalName, "height", true) == 0)
                        heightAttr = attr;
                    else
                        if (String.Compare(attr.LocalName, "viewBox", true) == 0)
                    viewBoxAttr = attr;
            }
            // Without both width and height attributes the viewBox is needed; if it is missing too,
            // the SVG is rejected and nothing is inserted.
            if ((widthAttr == null || heightAttr == null) && viewBoxAttr == null)
                return false;

            // When an attribute is absent, TryParse gets null, fails and sets the output to 0, so
            // that side fails the positivity check below.
            Int32.TryParse(widthAttr?.Value, out width);
            Int32.TryParse(heightAttr?.Value, out height);
            if (width > 0 && height > 0)
                return true;

            // some SVG docs do not have width and height in root attributes
            // powerpoint mostly writes these into svg, but i have seen pdf conversions to SVG where no
            // width and height are included in the svg DOM.  THanks Cairo.  But we have viewBox
            // in that case we compute PixWidth and PixHeight of UInt32Type and store it in Extents objects
            // from the width and height of the viewbox
            string[] viewBoxStrSplit = viewBoxAttr?.Value?.Split(' ');
            // viewBox is split on single spaces only. A list using commas or repeated spaces does
            // not yield exactly four parts, so width and height keep the values parsed above.
            if (viewBoxStrSplit?.Length == 4)
            {
                // The third and fourth entries are the viewBox width and height; the origin
                // entries are ignored.
                Int32.TryParse(viewBoxStrSplit[2], out width);
                Int32.TryParse(viewBoxStrSplit[3], out height);
            }

            // Reached only when the attributes were unusable; if viewBox did not supply both
            // sides, the SVG is rejected.
            if (width <= 0 || height <= 0) // validate that these are what we now have
                return false;

            return true;
        }

        /// <summary>
		/// Insert a SVG image into the document as a PNG version of the SVG and an SVG.
		/// </summary>
		/// <param name="svgDoc">XML Document containing a DOM of a valid SVG document</param>
		public void InsertImageSvg(XmlDocument svgDoc, int pixWidth, int pixHeight)
        {
            // Validation repeats here because this public overload can be called directly with
            // caller-chosen pixel sizes.
            if (!ValidateSvgDoc(svgDoc))
                return;

            Paragraph paragraph = RunningParagraph(DocxHelper.CreationMode.CreateIfNull);
            using (MemoryStream stream = new MemoryStream())
            {
                // The DOM is serialised into memory so the SVG part receives its XML text. The
                // stream is then rewound for the worker, which rewinds it again.
                svgDoc.Save(stream);
                stream.Flush();
                stream.Position = 0;
                InsertImageSvg(stream, pixWidth, pixHeight, paragraph);
            }
        }

        /// <summary>
        /// SVG worker: follows the raster worker, but always creates an Svg part and sizes it at a
        /// fixed 128 dpi. It refers to the part from a blip extension instead of the blip's Embed
        /// attribute.
        /// </summary>
        private void InsertImageSvg(Stream image, int pixelWidth, int pixelHeight, Paragraph p)
        {
            if (image == null) // without an image in the parameters, there is nothing to do. return void
                return;

            MainDocumentPart mainPart = _document.MainDocumentPart;

            image.Position = 0;
            // ImagePartType.Svg is used directly because GetImagePartType has no SVG mapping.
            ImagePart img = mainPart.AddImagePart(ImagePartType.Svg);

            // Add image part to the paragraph
            string rId = mainPart.GetIdOfPart(img);
            img.FeedData(image);
            // This is the same counter as in the raster worker, so raster and SVG pictures draw
            // ids from one sequence.
            _pictureCounter++;
            UInt32Value docPropId = new UInt32Value(System.Convert.ToUInt32(_pictureCounter));

            // dpi taken as 128f, kind of a best guess
            long cx, cy;
            // Example at 128 dpi: 256 x 128 pixels give 2.0 x 1.0 inches, so an SVG appears
            // smaller than a raster image of equal pixel size at 96 dpi, unless the legacy flag is
            // set, which ignores dpi.
            GetImageEMUSize(pixelWidth, pixelHeight, 128.0f, 128.0f, out cx, out cy, UseLegacyImageScalingFudgeFactor);

            Int64Value width = new Int64Value(cx);
            Int64Value height = new Int64Value(cy);

            DocumentFormat.OpenXml.Drawing.BlipExtension blipExt = // construct blipExtention outside of the openXML library and libooxml in word 2013 doesn't mind
                    new DocumentFormat.OpenXml.Drawing.BlipExtension()
                    { Uri = "{96DAC541-7B7A-43D3-8B79-37D633B846F1}" }; 
            // The inner XML is a raw string holding an svgBlip element in the 2016 SVG namespace,
            // whose r:embed carries rId. The r prefix is declared inline so the fragment parses on
            // its own.
            blipExt.InnerXml = @"<asvg:svgBlip xmlns:asvg=""http://schemas.microsoft.com/office/drawing/2016/SVG/main"" xmlns:r=""http://schemas.openxmlformats.org/officeDocument/2006/relationships"" r:embed=""" + rId + @"""/>";

            // The drawing mirrors the raster worker's structure, except that the blip's only child
            // is the extension list built above.
            Drawing drawing =
                new Drawing(
                    new DocumentFormat.OpenXml.Drawing.Wordprocessing.Inline(
                        new DocumentFormat.OpenXml.Drawing.Wordprocessing.Extent() { Cx = width, Cy = height },
                        new DocumentFormat.OpenXml.Drawing.Wordprocessing.EffectExtent()
                        {
                            LeftEdge = 0L,
                            TopEdge = 0L,
                            RightEdge = 0L,
                            BottomEdge = 0L
                        },
                        new DocumentFormat.OpenXml.Drawing.Wordprocessing.DocProperties()
                        { Id = docPropId, Name = "Picture " + _pictureCounter.ToString() },
                        new DocumentFormat.OpenXml.Drawing.Wordprocessing.NonVisualGraphicFrameDrawingProperties(
                            new DocumentFormat.OpenXml.Drawing.GraphicFrameLocks() { NoChangeAspect = true }),
                        new DocumentFormat.OpenXml.Drawing.Graphic(
                            new DocumentFormat.OpenXml.Drawing.GraphicData(
                                new DocumentFormat.OpenXml.Drawing.Pictures.Picture(
                                    new DocumentFormat.OpenXml.Drawing.Pictures.NonVisualPictureProperties(
                                        new DocumentFormat.OpenXml.Drawing.Pictures.NonVisualDrawingProperties()
                                        { Id = docPropId, Name = "Picture " + _pictureCounter.ToString() },
                                        new DocumentFormat.OpenXml.Drawing.Pictures.NonVisualPictureDrawingProperties()),
                                    new DocumentFormat.OpenXml.Drawing.Pictures.BlipFill(
                                        new DocumentFormat.OpenXml.Drawing.Blip(
                                            new DocumentFormat.OpenXml.Drawing.BlipExtensionList(blipExt)
                                                )
                                        { Embed = "" },
                                        new DocumentFormat.OpenXml.Drawing.Stretch(
                                            new DocumentFormat.OpenXml.Drawing.FillRectangle())),
                                    new DocumentFormat.OpenXml.Drawing.Pictures.ShapeProperties(
                                        new DocumentFormat.OpenXml.Drawing.Transform2D(
                                            new DocumentFormat.OpenXml.Drawing.Offset() { X = 0L, Y = 0L },
                                            new DocumentFormat.OpenXml.Drawing.Extents() { Cx = width, Cy = height }),
                                        new DocumentFormat.OpenXml.Drawing.PresetGeometry(
                                            new DocumentFormat.OpenXml.Drawing.AdjustValueList())
                                        { Preset = DocumentFormat.OpenXml.Drawing.ShapeTypeValues.Rectangle }))
                            ) { Uri = "http://schemas.openxmlformats.org/drawingml/2006/picture" }
                            )
                        )
                    {
                        DistanceFromTop =
                            (UInt32Value)0U,
                        DistanceFromBottom =
                            (UInt32Value)0U,
                        DistanceFromLeft =
                            (UInt32Value)0U,
                        DistanceFromRight =
                            (UInt32Value)0U,
                    });

            // Build out the run and insert the image
            Run runForSVGImage = new Run(
                new RunProperties()
                {
                    NoProof = new NoProof()
                },
                drawing);

            // As in the raster worker, an open content-control run takes the picture in preference
            // to the paragraph.
            if (_runningWritingContext is SdtRun)
                ((SdtRun)_runningWritingContext).SdtContentRun.Append(runForSVGImage);
            else
                p.Append(runForSVGImage);
        }

        /// <summary>
        /// Accepts only a document whose root element is named svg, in any letter case, in the SVG
        /// namespace, which is compared case-sensitively. A null document or one without a root
        /// element is rejected.
        /// </summary>
        private bool ValidateSvgDoc(XmlDocument svgDoc)
        {
            if (svgDoc == null)
                return false;

            if (svgDoc.DocumentElement == null)
                return false;

            XmlElement svgRoot = svgDoc.DocumentElement;
            if (String.Compare(svgRoot.LocalName, "svg", true) != 0)
                return false; // must be root svg element

            if (String.Compare(svgRoot.NamespaceURI, "http://www.w3.org/2000/svg", false) != 0)
                return false; // must have only an element named "svg" in the root context, in this context and namespace

            return true;
        }

        /// <summary>
        /// Fills destinationStream with a .docx template: the custom stream if one is given,
        /// otherwise the embedded resource of this assembly. Source and destination are rewound
        /// before copying, and the destination is rewound again afterwards so the caller can open
        /// it as a package straight away.
        /// </summary>
        private void CopyTemplateStream(Stream destinationStream, Stream customTemplateStream = null)
        {
            destinationStream.Position = 0;
            if (customTemplateStream != null)
            {
                customTemplateStream.Position = 0;
                customTemplateStream.CopyTo(destinationStream);
                destinationStream.Flush();
            }
            else // use the default
            {
                // The resource is found by its manifest name in the executing assembly. The using
                // block disposes that resource stream, while the destination stays owned by the
                // caller.
                using (Stream stream =
                    Assembly.GetExecutingAssembly().GetManifestResourceStream("Ralnono.Shared.OpenXml.RalnonoDocTemplate.docx"))
                {
                    stream.Position = 0;
                    stream.CopyTo(destinationStream);
                    destinationStream.Flush();
                }
            }
            destinationStream.Position = 0;
        }

        /// <summary>
        /// Creates or overwrites the file at createFilePath, opened read/write and shared for
        /// reading, writes the template bytes into it, and returns it rewound to 0. The caller owns
        /// and must dispose the returned FileStream. The buffer is sized from
        /// customTemplateStream.Length and filled from its current position.
        /// </summary>
        private FileStream GetDefaultDocCopy(string createFilePath, Stream customTemplateStream)
        {
            FileStream fileStreamDoc = new System.IO.FileStream(createFilePath, FileMode.Create, FileAccess.ReadWrite, FileShare.Read);
            byte[] buffer = new byte[customTemplateStream.Length]; ;
            customTemplateStream.Read(buffer, 0, buffer.Length);
            fileStreamDoc.Write(buffer, 0, buffer.Length);
            fileStreamDoc.Position = 0;
            return fileStreamDoc;
        }

        /// <summary>
        /// Ensures the main part has a numbering part, then records which numId values the helper
        /// uses for bullet and numbered lists. It finds abstract definitions by marker text in
        /// their inner XML and maps them to num instances through abstractNumId.
        /// </summary>
        private void EnsureListNumberDefinitions()
        {
            MainDocumentPart mdp = _document.MainDocumentPart;
            NumberingDefinitionsPart ndp;
            if (mdp.NumberingDefinitionsPart == null)
            {
                ndp = mdp.AddNewPart<NumberingDefinitionsPart>();
                // The default style sheet's numbering is saved into the new part only when none
                // exists, and is then read back through mdp.NumberingDefinitionsPart below.
                Numbering numberingTemplate = ActionEnumeration.DefaultStyleSheet.Inst.Numbering;
                numberingTemplate.Save(ndp);
            }
            Numbering numbering = mdp.NumberingDefinitionsPart.Numbering;
            // -1 means the marker was not found; the checks below use it so that no num instance
            // is matched to a missing definition.
            int bulletListAbstractNumberId = -1, numListAbstractNumberId = -1;
            if (numbering != null)
            {
                foreach (var absNum in numbering.Elements<AbstractNum>()) // collect the abstractNumIds of our prototype num styles
                {
                    int abstractNumberId = -1;
                    if (absNum.AbstractNumberId != null)
                        abstractNumberId = (int)absNum.AbstractNumberId;
                    // The bullet marker is tested first, so a definition containing both markers
                    // counts as the bullet list.
                    if (absNum.InnerXml.Contains("ralnonoBullet"))
                        bulletListAbstractNumberId = abstractNumberId;
                    else
                        if (absNum.InnerXml.Contains("ralnonoMultiLevelList"))
                        numListAbstractNumberId = abstractNumberId;
                    // The loop stops once both markers are found, so among duplicate definitions
                    // the first in document order wins.
                    if (bulletListAbstractNumberId >= 0 && numListAbstractNumberId >= 0)
                        break;
                }
                // Every instance is scanned without breaking, so when several nums point at the
                // same definition, the last one sets the field.
                foreach (var numInstance in numbering.Elements<NumberingInstance>()) // get the numIds from the numInstances packaged with these in the template
                {
                    if (numInstance.AbstractNumId != null && numInstance.NumberID != null)
                    {
                        if ((int)numInstance.AbstractNumId.Val == bulletListAbstractNumberId &&
                            bulletListAbstractNumberId >= 0)
                            this.bulletListNumberId = numInstance.NumberID;
                        if ((int)numInstance.AbstractNumId.Val == numListAbstractNumberId &&
                            numListAbstractNumberId >= 0)
                        {
                            this.numberedListNumberId = numInstance.NumberID;
                            // The numbered list's abstract id is stored alongside its numId. When
                            // no marker matches, all three fields keep their previous values.
                            this.abstractNumNumberedListProtoTypeId = numListAbstractNumberId;
                        }
                    }
                }
            }
        }
    }
}
