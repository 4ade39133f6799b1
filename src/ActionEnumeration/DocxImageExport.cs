/*
 * Renders a hazard's diagram into an in-memory image and inserts it into a Word document.
 * ExportDiagramImage wraps the single filter in a HideNonSelected stack, gets size limits from
 * CreateImageOptions, draws into a MemoryStream and hands that stream to the docx helper.
 */
using System;
using System.IO;
using Ralnono.OpenXml.Docx;
using Tordaza.BowTieXP.Data;
using Tordaza.BowTieXP.Diagram;

namespace ActionEnumeration
{
    sealed class DocxImageExport
    {
        public static void ExportDiagramImage(DocxHelper docx, BowTieCaseFile caseFile, Hazard hazard, AdHocFilter filter, bool landscape)
        {
            FilterStack filters = new FilterStack(DiagramFilterMode.HideNonSelected, new IBowTieFilter[] { filter });
            ImageOptions options = CreateImageOptions(landscape);
            using (MemoryStream stream = new MemoryStream())
            {
                ImageGenerator.DrawImage(hazard, options, stream, filters);
                // The rendered pixel size from the options is inserted at 96 DPI on both axes.
                docx.InsertImage(stream, options.ImageFormat, options.RenderedWidth, options.RenderedHeight, 96f, 96f);
            }
        }

        public static ImageOptions CreateImageOptions(bool landscape)
        {
            ImageOptions options = new ImageOptions();
            options.IgnoreExpandState = false;
            int maxWidth = 2000;
            if (landscape)
            {
                // Landscape widens the limit by about √2: floor(1.414 × 2000) = 2828.
                maxWidth = (int)Math.Floor(1.414 * maxWidth);
            }
            options.MaxWidth = maxWidth;
            // Height is capped at twice the width: 4000 in portrait, 5656 in landscape.
            options.MaxHeight = 2f * options.MaxWidth;
            options.AutoRotate = false;
            return options;
        }
    }
}
