/*
 * Renders bow-tie hazard diagrams and incident diagrams (a whole diagram, one edge with its
 * related items, or one event with its outgoing edges) into image streams or SVG XML documents.
 * The drawing entry points copy the caller's ImageOptions, check the expand options where they
 * apply, and may build an AdHocFilter of visible items before handing off to a private builder.
 * Each builder lays the model out into a fresh GoDocument from CreateDocument, with the matching
 * animation manager switched off and then restored. Bitmap and EMF output goes through DrawPages,
 * which fits the bounds to the size limits with AdjustScaleFactor, may rotate by 90 degrees and
 * paints the document in layer order. SVG output comes from the layout tool, and only its root
 * width and height are rescaled; in both cases the final size is copied back into the caller's
 * options.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Drawing;
using System.Drawing.Imaging;
using System.Globalization;
using System.Xml;
using ActionEnumeration;
using Tordaza.Windows.Forms;
using Tordaza.BowTieXP.Data;
using Tordaza.BowTieXP.Data.Incidents;
using Northwoods.Go;

namespace Tordaza.BowTieXP.Diagram
{
	/// <summary>
	/// Holds only static members, so it is used without an instance.
	/// </summary>
	public class ImageGenerator
	{
		/// <summary>
		/// Runs once, before any static member is used, so the GoDiagram license is set before any
		/// GoView or GoDocument work here.
		/// </summary>
		static ImageGenerator()
		{
			GoView.LicenseKey = "YOUR_GO_LICENSE_KEY";
		}

		/// <summary>
		/// Draws the diagram of a hazard on an output stream
		/// (which the calling function defines first and passes as our 'image' parameter).
		/// </summary>
		/// <param name="haz">Our hazard object to convert to a diagram and draw</param>
		/// <param name="o">An ImageOptions object specifying, in part, our format to image</param>
		/// <param name="image">Our output stream</param>
		public static void DrawImage(Hazard haz, ImageOptions o, Stream image, FilterStack filterstack = null)
		{
			// Only the hazard is required; the options may be null because ImageOptions is copied
			// from them, and the filter stack gets a default below.
			if (haz == null)
				throw new ArgumentException("Unexpected null parameter.");

			// The working copy absorbs every change made during drawing, such as the scale factor
			// and size limits. Only the rendered size is written back to o at the end.
			ImageOptions options = new ImageOptions(o);
			// Hazards accept expand levels from 1 to 6; 0 and anything above 6 are rejected.
			if (options.ExpandLevel == 0 || options.ExpandLevel > 6)
				throw new ApplicationException("Expansion level out of range.");
			// A positive level cannot be combined with IgnoreExpandState, because the level is
			// applied through the hazard's own expand state.
			if (options.ExpandLevel > 0 && options.IgnoreExpandState)
				throw new ApplicationException("Invalid diagram expansion options.");

			// change the level of the diagram before image generation
			if (options.ExpandLevel > 0 && !options.IgnoreExpandState)
				haz.SetExpandCollapseLevel(options.ExpandLevel);

			// Called before the layout builds entity editors. InitDoc and DrawPages call it again.
			EntityEditorBase.Initialize();

			// Hazard layouts use the tertiary animation manager. It is switched off so objects are
			// placed directly at their final positions before painting, then restored afterwards.
			bool animationWasEnabled = TertiaryAnimationManager.Instance.Enabled;
			TertiaryAnimationManager.Instance.Enabled = false;

			// it doesn't really matter which ImageOptions settings we use,
			// because we will soon know the layout's width, and so we make
			// sure that we won't have too much space around the layout later.
			GoDocument doc = CreateDocument();
			// ActionCollector fills doc with the hazard's diagram objects. ResetState is called
			// once painting is done and before the document is cleared.
			ActionCollector updater = new ActionCollector(doc, false);

			// Copies the flag so the collector either follows each entity's collapsed state or
			// ignores it.
			updater.IgnoreEntityCollapsedState = options.IgnoreExpandState;
			// Collapse handles are interactive controls and are left out of a static image.
			updater.DontDrawCollapseHandles = true;

			// Without a caller filter, a default stack in HideNonSelected mode decides which items
			// appear.
			if (filterstack == null)
				filterstack = new FilterStack(DiagramFilterMode.HideNonSelected);

			// The order matters: build the model into doc, paint it into the stream, then release
			// the collector's state and empty the document.
			updater.UpdateModelHazard(haz, filterstack);
			DrawPages(doc, options, image);
			updater.ResetState();
			doc.Clear();

			TertiaryAnimationManager.Instance.Enabled = animationWasEnabled;

			// Passing null options is allowed; the caller then has no way to learn the rendered
			// size.
			if (o != null)
			{
				o.RenderedWidth = options.RenderedWidth;
				o.RenderedHeight = options.RenderedHeight;
			}
		}

		/// <summary>
		/// Timeline diagrams go to the column-based timeline renderer. Every other methodology uses
		/// the incident layout tool with expand levels from 1 to 3.
		/// </summary>
		public static void DrawImage(IncidentDiagram id, ImageOptions o, Stream image, IDiagramFilter diagramFilter = null)
		{
			if (id == null)
				throw new ArgumentException("Unexpected null parameter.");

			ImageOptions options = new ImageOptions(o);

			EntityEditorBase.Initialize();

			// The timeline renderer does not use expand levels, so the copy is normalised to level
			// 0 with IgnoreExpandState set.
			if (id.MethodologyType == IncidentDiagram.MethodologyTypes.Timeline)
			{
				if (options.ExpandLevel > 0)
				{
					options.ExpandLevel = 0;
				}

				if (!options.IgnoreExpandState)
				{
					options.IgnoreExpandState = true;
				}

				DrawTimelineImage(id, options, image);
			}
			else
			{
				// Incident diagrams accept levels 1 to 3 only; for example, a level of 4 that
				// would be valid for a hazard is rejected here.
				if (options.ExpandLevel == 0 || options.ExpandLevel > 3)
					throw new ApplicationException("Expansion level out of range.");
				if (options.ExpandLevel > 0 && options.IgnoreExpandState)
					throw new ApplicationException("Invalid diagram expansion options.");

				// A null edge means the whole diagram is drawn, limited only by diagramFilter.
				DrawImage(id, null, options, image, diagramFilter);
			}

			if (o != null)
			{
				o.RenderedWidth = options.RenderedWidth;
				o.RenderedHeight = options.RenderedHeight;
			}
		}

		/// <summary>
		/// Produces SVG for a non-timeline incident diagram. The width and height written to the
		/// root are also reported back into options, when options is given.
		/// </summary>
		public static XmlDocument DrawSvg(IncidentDiagram id, ImageOptions options = null, IDiagramFilter diagramFilter = null)
		{
			if (id == null)
				throw new ArgumentException("Unexpected null parameter.");

			ImageOptions o;
			XmlDocument svgDocument;

			o = new ImageOptions(options);

			EntityEditorBase.Initialize();

			if (id.MethodologyType == IncidentDiagram.MethodologyTypes.Timeline)
			{
				// Only the non-timeline path has an SVG renderer, so timeline diagrams fail here.
				throw new ApplicationException("Tripod Beta does not support the creation of SVG.");
			}
			else
			{
				if (o.ExpandLevel == 0 || o.ExpandLevel > 3)
					throw new ApplicationException("Expansion level out of range.");
				if (o.ExpandLevel > 0 && o.IgnoreExpandState)
					throw new ApplicationException("Invalid diagram expansion options.");

				svgDocument = DrawSvg(id, null, o, diagramFilter);
			}

			// The caller's options, not the working copy o, receive the size read back from the
			// SVG root.
			UpdateSVGSize(options, svgDocument);

			return svgDocument;
		}

		private static void UpdateSVGSize(ImageOptions options, XmlDocument svgDocument)
        {
			// Null options leave nothing to update. If either root attribute is missing or does
			// not parse, the rendered size is left as it was.
			if (options != null)
			{
				XmlNode heightNode = svgDocument?.DocumentElement?.Attributes.GetNamedItem("height");
				XmlNode widthNode = svgDocument?.DocumentElement?.Attributes.GetNamedItem("width");
				// Both attributes are parsed as invariant-culture floats, as DrawSvg writes them
				// (such as 812.5), and truncated to whole pixels.
				if (float.TryParse(heightNode?.Value, NumberStyles.Float, CultureInfo.InvariantCulture, out float height) && float.TryParse(widthNode?.Value, NumberStyles.Float, CultureInfo.InvariantCulture, out float width))
				{
					options.RenderedWidth = (long)width;
					options.RenderedHeight = (long)height;
				}
			}
		}

		/// <summary>
		/// Draws a single edge of a barrier-based incident diagram, together with the related items
		/// chosen by FillEdgeFilter. Unlike the whole-diagram overload, no expand-level range is
		/// checked here.
		/// </summary>
		public static void DrawImage(BaseIncidentEdge edge, ImageOptions options, Stream image)
		{
			if (edge == null)
				throw new ArgumentException("Unexpected null parameter.");

			ImageOptions o = new ImageOptions(options);

			// The edge's parent must be an IncidentDiagram; the null check covers an edge that has
			// no parent.
			var id = (IncidentDiagram)edge.Parent;
			if (id == null)
				throw new ArgumentException("The object has no parent.", "incidentEdge");
			if (!id.IsBarrierBasedMethodology)
				throw new ApplicationException("Should be used only for RCA or PRA diagram images.");

			EntityEditorBase.Initialize();
			AdHocFilter filter = new AdHocFilter();
			FillEdgeFilter(edge, filter);
			// The edge is passed to the layout as well as the filter, so the layout tool can treat
			// it as the focus of the drawing.
			DrawImage(id, edge, o, image, filter);

			if (options != null)
			{
				options.RenderedWidth = o.RenderedWidth;
				options.RenderedHeight = o.RenderedHeight;
			}
		}

		/// <summary>
		/// SVG counterpart of the single-edge DrawImage, with the same parent and methodology
		/// checks.
		/// </summary>
		public static XmlDocument DrawSvg(BaseIncidentEdge edge, ImageOptions options = null)
		{
			if (edge == null)
				throw new ArgumentException("Unexpected null parameter.");

			ImageOptions o = new ImageOptions(options);

			var id = (IncidentDiagram)edge.Parent;
			if (id == null)
				throw new ArgumentException("The object has no parent.", "incidentEdge");
			if (!id.IsBarrierBasedMethodology)
				throw new ApplicationException("Should be used only for RCA or PRA diagram images.");

			EntityEditorBase.Initialize();
			AdHocFilter filter = new AdHocFilter();
			FillEdgeFilter(edge, filter);
			var svgDocument = DrawSvg(id, edge, o, filter);

			UpdateSVGSize(options, svgDocument);

			return svgDocument;
		}

		/// <summary>
		/// Adds to filter the edge and its two end events. For a BbmEdge it also adds each incident
		/// control and, per control, its BSCAT and BFA causations, linked active failures, and
		/// recursively linked preconditions and latent failures. Other edge types contribute only
		/// the edge and its end events.
		/// </summary>
		private static void FillEdgeFilter(BaseIncidentEdge edge, AdHocFilter filter)
		{
			filter.Visibles.Add(edge);
			filter.Visibles.Add(edge.FromIncidentEvent);
			filter.Visibles.Add(edge.ToIncidentEvent);
			if (edge is BbmEdge bbmEdge)
			{
				foreach (var c in bbmEdge.IncidentControls)
				{
					filter.Visibles.Add(c);

					//add the bsc's, bfa's, and tripods...
					foreach (var bscat in c.BscatCausations)
						filter.Visibles.Add(bscat);
					foreach (var bfa in c.BfaCausations)
						filter.Visibles.Add(bfa);
					//for tripods add all active failures linked to, and their related ones...
					var actfails = c.GetLinkedActiveFailures();
					foreach (var af in actfails)
					{
						filter.Visibles.Add(af);
					}
					var preconds = c.GetRecursiveLinkedPreconditions();
					foreach (var pre in preconds)
						filter.Visibles.Add(pre);
					var latentfails = c.GetRecursiveLinkedLatentFailures();
					foreach (var lat in latentfails)
						filter.Visibles.Add(lat);

				}
			}
		}
		/// <summary>
		/// Builds one filter that is the union of the items FillEdgeFilter picks for each edge. An
		/// empty list gives an empty AdHocFilter, and a null list throws when the loop starts.
		/// </summary>
		public static IDiagramFilter CreateEdgesFilter(List<BaseIncidentEdge> edges)
        {
			var filter = new AdHocFilter();
			foreach (var edge in edges)
            {
				FillEdgeFilter(edge, filter);
            }
			return filter;
        }

		/// <summary>
		/// Draws firstEvent plus each fully connected outgoing edge and that edge's target event.
		/// Edges without both ends connected are skipped along with their targets.
		/// </summary>
		public static void DrawImage(RcaEvent firstEvent, ImageOptions o, Stream image)
		{
			if (firstEvent == null)
				throw new ArgumentException("Unexpected null parameter.");

			ImageOptions options = new ImageOptions(o);

			var id = (IncidentDiagram)firstEvent.Parent;
			if (id == null)
				throw new ArgumentException("The object has no parent.", "firstEvent");

			//forget about zones
			bool orig = id.ShowZones;
			id.ShowZones = false;

			AdHocFilter filter = new AdHocFilter();
			filter.Visibles.Add(firstEvent);
			foreach (var edge in firstEvent.OutgoingEdges)
			{
				if (!edge.IsFullyConnected)
					continue;

				filter.Visibles.Add(edge);
				filter.Visibles.Add(edge.ToIncidentEvent);
			}

			EntityEditorBase.Initialize();

			// No expand-level checks are made on this path; the copied options go straight to the
			// incident builder.
			DrawImage(id, null, options, image, filter);

			//return the value to its original
			id.ShowZones = orig;

			if (o != null)
			{
				o.RenderedWidth = options.RenderedWidth;
				o.RenderedHeight = options.RenderedHeight;
			}
		}

		/// <summary>
		/// SVG counterpart of the first-event DrawImage: it uses the same filter and the same
		/// temporary zone switch.
		/// </summary>
		public static XmlDocument DrawSvg(RcaEvent firstEvent, ImageOptions options = null)
		{
			if (firstEvent == null)
				throw new ArgumentException("Unexpected null parameter.");

			ImageOptions o = new ImageOptions(options);

			var id = (IncidentDiagram)firstEvent.Parent;
			if (id == null)
				throw new ArgumentException("The object has no parent.", "firstEvent");

			//forget about zones
			bool orig = id.ShowZones;
			id.ShowZones = false;

			AdHocFilter filter = new AdHocFilter();
			filter.Visibles.Add(firstEvent);
			foreach (var edge in firstEvent.OutgoingEdges)
			{
				if (!edge.IsFullyConnected)
					continue;

				filter.Visibles.Add(edge);
				filter.Visibles.Add(edge.ToIncidentEvent);
			}

			EntityEditorBase.Initialize();

			var svgDocument = DrawSvg(id, null, o, filter);

			//return the value to its original
			id.ShowZones = orig;

			UpdateSVGSize(options, svgDocument);

			return svgDocument;
		}

		/// <summary>
		/// Shared bitmap/EMF builder for incident diagrams; edge may be null. ModelLevel is set
		/// only when a positive level is used together with the stored expand state.
		/// </summary>
		private static void DrawImage(IncidentDiagram id, BaseIncidentEdge edge, ImageOptions options, Stream image, IDiagramFilter diagramFilter = null)
		{
			bool animationWasEnabled = PrimaryAnimationManager.Instance.Enabled;
			PrimaryAnimationManager.Instance.Enabled = false;

			// it doesn't really matter which ImageOptions settings we use,
			// because we will soon know the layout's width, and so we make
			// sure that we won't have too much space around the layout later.
			GoDocument doc = CreateDocument();
			// IncidentLayoutTool builds the diagram into doc, and DrawPages then paints that
			// document.
			IncidentLayoutTool updater = new IncidentLayoutTool();
			if (options.ExpandLevel > 0 && !options.IgnoreExpandState)
				updater.ModelLevel = options.ExpandLevel;
			updater.UpdateModelIncident(doc, id, diagramFilter, edge);

			DrawPages(doc, options, image);
			doc.Clear();

			PrimaryAnimationManager.Instance.Enabled = animationWasEnabled;
		}

		/// <summary>
		/// Shared SVG builder: the layout tool lays the diagram out in doc and serialises it with
		/// ToXml, so doc is needed only while the XML is produced.
		/// </summary>
		private static XmlDocument DrawSvg(IncidentDiagram id, BaseIncidentEdge edge, ImageOptions options, IDiagramFilter diagramFilter = null)
		{
			bool animationWasEnabled = PrimaryAnimationManager.Instance.Enabled;
			PrimaryAnimationManager.Instance.Enabled = false;

			// it doesn't really matter which ImageOptions settings we use,
			// because we will soon know the layout's width, and so we make
			// sure that we won't have too much space around the layout later.
			GoDocument doc = CreateDocument();
			IncidentLayoutTool updater = new IncidentLayoutTool();
			if (options.ExpandLevel > 0 && !options.IgnoreExpandState)
				updater.ModelLevel = options.ExpandLevel;
			updater.UpdateModelIncident(doc, id, diagramFilter, edge);

			XmlDocument svgDocument = updater.ToXml();
			doc.Clear();

			PrimaryAnimationManager.Instance.Enabled = animationWasEnabled;

			// The root width and height are parsed with the current culture and written back in
			// invariant form, after the same fitting that DrawPages uses for bitmaps. Only these
			// two attributes change; options.ScaleFactor is reduced to match by reference.
			var svgElement = svgDocument?.DocumentElement;
			if (svgElement != null)
			{
				var deltaX = svgElement.Attributes.GetNamedItem("width");
				var deltaY = svgElement.Attributes.GetNamedItem("height");

				if (
						float.TryParse(deltaX?.Value, out float width) &&
						float.TryParse(deltaY?.Value, out float height))
				{
					// A non-positive limit means no limit; float.MaxValue makes that side's ratio
					// effectively zero in AdjustScaleFactor.
					if (options.MaxWidth <= 0)
					{
						options.MaxWidth = float.MaxValue;
					}
					if (options.MaxHeight <= 0)
					{
						options.MaxHeight = float.MaxValue;
					}
					//maybe adjust the scalefactor and convert to string to insert in xmldocument
					AdjustScaleFactor(options.MaxWidth, options.MaxHeight, options.MinimumScaleFactor, ref options.ScaleFactor, ref width, ref height);
					deltaX.Value = width.ToString(CultureInfo.InvariantCulture);
					deltaY.Value = height.ToString(CultureInfo.InvariantCulture);
				}
			}

			return svgDocument;
		}

		/// <summary>
		/// Timeline diagrams are drawn by ColumnLayout, with animation and the
		/// CorrectMinimumBoundingBox setting switched off during the build and restored in reverse
		/// order afterwards.
		/// </summary>
		private static void DrawTimelineImage(IncidentDiagram id, ImageOptions options, Stream image)
		{
			bool saveCorrectMinimumBoundingBox = ApplicationSettings.Instance.CorrectMinimumBoundingBox;
			ApplicationSettings.Instance.CorrectMinimumBoundingBox = false;
			bool animationWasEnabled = SecondaryAnimationManager.Instance.Enabled;
			SecondaryAnimationManager.Instance.Enabled = false;

			// it doesn't really matter which ImageOptions settings we use,
			// because we will soon know the layout's width, and so we make
			// sure that we won't have too much space around the layout later.
			GoDocument doc = CreateDocument();
			ColumnLayout updater = new ColumnLayout();
			updater.Build(doc, id);

			DrawPages(doc, options, image);
			doc.Clear();

			SecondaryAnimationManager.Instance.Enabled = animationWasEnabled;
			ApplicationSettings.Instance.CorrectMinimumBoundingBox = saveCorrectMinimumBoundingBox;
		}

		/// <summary>
		/// Returns an empty document whose layers are already set up by InitDoc, so layout tools
		/// can place objects on named layers.
		/// </summary>
		public static GoDocument CreateDocument()
		{
			var doc = new GoDocument();
			InitDoc(doc);
			return doc;
		}

		/// <summary>
		/// The resulting layer order, first to last, is Background, BackgroundBorder,
		/// BackgroundTime, BackgroundZone, Link, Event, Highlight. DrawActualPage paints in the
		/// document's enumeration order.
		/// </summary>
		private static void InitDoc(GoDocument doc)
		{
			// The three chained insertions first build Background, Link, Event, Highlight. Each
			// later insertion goes straight after Background, pushing the link, event and
			// highlight layers further back.
			GoLayer grid = doc.DefaultLayer;
			grid.Identifier = LayerNames.BackgroundLayer;
			GoLayer highlight = doc.Layers.CreateNewLayerAfter(grid);
			highlight.Identifier = LayerNames.LinkLayer;
			GoLayer maps = doc.Layers.CreateNewLayerAfter(highlight);
			maps.Identifier = LayerNames.EventLayer;
			GoLayer top = doc.Layers.CreateNewLayerAfter(maps);
			top.Identifier = LayerNames.HighlightLayer;

			GoLayer after = doc.Layers.CreateNewLayerAfter(grid);
			after.Identifier = LayerNames.BackgroundBorderLayer;
			after = doc.Layers.CreateNewLayerAfter(after);
			after.Identifier = LayerNames.BackgroundTimeLayer;
			after = doc.Layers.CreateNewLayerAfter(after);
			after.Identifier = LayerNames.BackgroundZoneLayer;

			EntityEditorBase.Initialize();
		}

		/// <summary>
		/// Paints doc into image at options.ScaleFactor, shrunk to fit MaxWidth and MaxHeight. The
		/// stream is left positioned at its start, and the final pixel size is written to options.
		/// </summary>
		internal static void DrawPages(GoDocument doc, ImageOptions options, Stream image)
		{
			EntityEditorBase.Initialize();

			// A non-positive scale factor defaults to 2, so the document is drawn at twice its own
			// units.
			if (options.ScaleFactor <= 0)
				options.ScaleFactor = 2;

			RectangleF docRect = doc.ComputeBounds();
			float w = docRect.Width * options.ScaleFactor;
			// A zero-size document still yields at least a 1x1 image, because Bitmap and Metafile
			// need positive dimensions.
			if (w == 0)	w = 1;
			float h = docRect.Height * options.ScaleFactor;
			if (h == 0) h = 1;
			float originX = docRect.X;
			float originY = docRect.Y;

			if (options.MaxWidth <= 0) options.MaxWidth = float.MaxValue;
			if (options.MaxHeight <= 0) options.MaxHeight = float.MaxValue;
			// For example, a 400x300 document at scale 2 gives 800x600. With MaxWidth 600 and no
			// height limit, the ratio is 1.33, giving w=600, h=450 and a scale of 1.5.
			AdjustScaleFactor(options.MaxWidth, options.MaxHeight, options.MinimumScaleFactor, ref options.ScaleFactor, ref w, ref h);

			float translate = 0;
			if (options.AutoRotate)
			{
				// The origin arguments are passed through but the choice depends only on the
				// limits and the fitted size.
				translate = GetRotation(options.MaxWidth, options.MaxHeight, originX, originY, w, h, options.AutoRotateClockwise);
				if (translate != 0)
				{
					//swap x and y since we're rotating the docs 90 degrees
					float temp = w; w = h; h = temp;
				}
			}

			Image bitmap = null;
			Metafile metafile = null;

			// A Metafile needs a reference device context, so a 1x1 bitmap's Graphics lends its
			// HDC while the EMF+ dual metafile is created on the stream with the final size.
			if (options.ImageFormat == ImageFormat.Emf)
			{
				bitmap = new Bitmap(1, 1);
				using (Graphics g1 = Graphics.FromImage(bitmap))
				{
					IntPtr gHdc = g1.GetHdc();
					metafile = new Metafile(image, gHdc, new RectangleF(0, 0, w, h), MetafileFrameUnit.Pixel, EmfType.EmfPlusDual);
					g1.ReleaseHdc(gHdc);
				}
				bitmap = metafile;
			}
			else
			{
				try
				{
					// w and h are truncated to whole pixels. GDI+ throws ArgumentException for
					// sizes it cannot allocate, and the size is logged before rethrowing.
					bitmap = new Bitmap((int)w, (int)h, PixelFormat.Format32bppArgb);
				}
				catch (ArgumentException)
				{
					Console.WriteLine(string.Format("Could not create image with w = {0}, h = {1}.", (int)w, (int)h));
					throw;
				}
			}

			float scaleFactor = options.ScaleFactor;
			// These are the unrotated, scaled document dimensions and become the clip rectangle,
			// with a minimum of 1.
			float docwidth = (float)Math.Max(docRect.Width * scaleFactor, 1);
			float docheight = (float)Math.Max(docRect.Height * scaleFactor, 1);

			using (var graphics = Graphics.FromImage(bitmap))
			{
				graphics.CompositingQuality = options.CompositingQuality;
				graphics.InterpolationMode = options.InterpolationMode;
				graphics.SmoothingMode = options.SmoothingMode;
				graphics.TextRenderingHint = options.TextRenderingHint;

				Console.WriteLine("Scale factor is: {0}", options.ScaleFactor);

				// For +90, shifting right by the new width and rotating clockwise moves the
				// unrotated drawing back into the visible area; -90 shifts down by the new height
				// and rotates the other way.
				if (translate == 90)
				{
					graphics.TranslateTransform(w, 0);
					graphics.RotateTransform(90);
				}
				if (translate == -90)
				{
					graphics.TranslateTransform(0, h);
					graphics.RotateTransform(-90);
				}

				ImageFormat clientFormat = options.ImageFormat;
				float dpiFactor = 1;
				// EMF output is multiplied by the desktop scaling unless the app runs with
				// per-monitor DPI scaling. The clip, offset and scale all grow by the same factor.
				if (clientFormat == ImageFormat.Emf && !(Config.Inst.DpiScalingLevel == DpiTools.DpiScalingLevel.PerMonitor))
					dpiFactor = DpiTools.GetDesktopScaling();
				docwidth *= dpiFactor;
				docheight *= dpiFactor;
				scaleFactor *= dpiFactor;
				graphics.SetClip(new RectangleF(0, 0, docwidth, docheight));
				// Moving the document origin to (0,0) before scaling makes the bounds' top-left
				// corner land on the image's top-left corner.
				graphics.TranslateTransform(-docRect.Location.X * scaleFactor, -docRect.Location.Y * scaleFactor);
				graphics.ScaleTransform(scaleFactor, scaleFactor);
				if (options.ClearBackground)
					DrawWhiteBackground(graphics);
				DrawActualPage(graphics, doc);
			}

			// For EMF the stream already holds the recorded metafile, so it is rewound and the
			// metafile is disposed. Other formats are encoded into the stream by Bitmap.Save.
			if (metafile != null)
			{
				image.Flush();
				image.Seek(0, SeekOrigin.Begin);
				metafile.Dispose();
				metafile = null;
			}
			else
			{
				bitmap.Save(image, options.ImageFormat);
				image.Flush();
				// Rewinding lets the caller read the image from the start; the stream must allow
				// seeking.
				image.Position = 0;
			}
			bitmap.Dispose();
			bitmap = null;

			// The reported size is the fitted and possibly rotated size, truncated to whole pixels
			// and without the EMF DPI factor.
			options.RenderedWidth = (long)w;
			options.RenderedHeight = (long)h;
		}

		/// <summary>
		/// Returns 0 when the page limits and the image share an orientation, otherwise +90 or -90
		/// depending on clockwise. Square counts as landscape. With both limits unbounded, maxw
		/// equals maxh, so an image taller than wide is rotated.
		/// </summary>
		private static float GetRotation(float maxw, float maxh, float originx, float originy, float width, float height, bool clockwise)
		{
			float angle = 90;
			float direction = clockwise ? angle : -angle;

			if (maxw >= maxh && width >= height)
			{
				//page and image are both landscape
				return 0;
			}
			else if (maxw < maxh && width >= height)
			{
				//rotate to match the page orientation
				return direction;
			}
			else if (maxw >= maxh && width < height)
			{
				//rotate to match the page orientation
				return direction;
			}
			else if (maxw < maxh && width < height)
			{
				//page and image are both portrait
				return 0;
			}

			// Reached only when a comparison involves NaN, because the four branches above cover
			// every other case.
			return 0;
		}

		/// <summary>
		/// Divides w, h and scale by the larger of the two overflow ratios, but never by less than
		/// minscale. minscale is forced into (0,1], so it caps enlargement at 1/minscale. For
		/// example, with minscale 0.5 and ratios of 0.25, the divisor is 0.5 and the image doubles;
		/// with the default 1, a small image keeps its size.
		/// </summary>
		private static void AdjustScaleFactor(float maxw, float maxh, float minscale, ref float scale, ref float w, ref float h)
		{
			double diffw = w / maxw;
			double diffh = h / maxh;
			double biggest = Math.Max(diffw, diffh);

			if (minscale > 1 || minscale <= 0)
				minscale = 1.0f;

			if (biggest < minscale)
				biggest = minscale;

			// only dramatically reduce the size if you have to
			w = (float)(w / biggest);
			h = (float)(h / biggest);
			scale = (float)(scale / biggest);
		}

		/// <summary>
		/// The GoView serves only as the paint context. Objects are painted in the document's
		/// enumeration order, which follows the layer order set by InitDoc, and objects whose
		/// CanView is false are skipped.
		/// </summary>
		private static void DrawActualPage(Graphics g, GoDocument doc)
		{
			GoView view = new GoView();

			foreach (GoObject obj in doc)
			{
				if (obj.CanView())
				{
					obj.Paint(g, view);
				}
			}
		}

		private static void DrawWhiteBackground(Graphics g)
		{
			// ClipBounds is read after the transforms and clip are set, so the fill covers exactly
			// the clipped document area in world coordinates.
			g.FillRectangle(Brushes.White, g.ClipBounds);
		}
	}
}
