/*
 * Writes the report section that lists a hazard's threats and consequences into a Word document.
 * WriteSection puts threats first and consequences second, each under a level-2 heading. Each
 * entry gets a caption, a description table, a filtered bowtie picture and its controls. Controls
 * and escalation factors call each other in turn, so nesting goes as deep as the data does. All
 * output goes through the shared DocxHelper, so the order of the calls is the order of the text in
 * the document.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using Tordaza.BowTieXP.Data;



using Entity = Tordaza.BowTieXP.Data.Entity;
using Tordaza.BowTieXP.Diagram;
using System.IO;
using Ralnono.OpenXml.Docx;
using Ralnono.Reporting;


namespace ActionEnumeration
{
    /// <summary>
    /// Report section whose title comes from the resource string set in the constructor.
    /// </summary>
    sealed class ThreatsAndConsequencesSection : ReportSection
    {
        public ThreatsAndConsequencesSection()
        {
            Text = ReportStrings.RptListThreatsAndConsequences_Title;
        }

        /// <summary>
        /// Writes nothing, not even a page break, when the hazard has no threats and no
        /// consequences.
        /// </summary>
        public override void WriteSection(DocxHelper docx, BowTieCaseFile caseFile, Hazard hazard)
        {
            if (hazard.Threats.Any() || hazard.Consequences.Any())
                docx.NewPageConditionally();
            if (hazard.Threats.Any())
            {
                docx.NewLine();
                docx.SetFont(docx.FontHeader2);
                docx.Write(caseFile.ToTerm(Resources.term_threat));
                foreach (var threat in hazard.Threats)
                    WriteThreatConsequence(docx, caseFile, hazard, threat);
            }
            if (hazard.Consequences.Any())
            {
                // Adds an extra blank line only when the threats block came first, to separate the
                // two blocks.
                if (hazard.Threats.Any())
                    docx.NewLine();
                docx.NewLine();
                docx.SetFont(docx.FontHeader2);
                docx.Write(caseFile.ToTerm(Resources.term_consequences));
                foreach (var consequence in hazard.Consequences)
                    WriteThreatConsequence(docx, caseFile, hazard, consequence);
            }
        }

        /// <summary>
        /// Expects a Threat or a Consequence and reads the name, description and controls from
        /// whichever cast succeeds. The description table gets the hazard's parent as its entity
        /// list, the level 3 and true, in that order.
        /// </summary>
        private void WriteThreatConsequence(DocxHelper docx, BowTieCaseFile caseFile, Hazard hazard,
            Entity entity)
        {
            docx.NewLine();
            docx.NewLine();
            docx.SetFont(docx.FontHeader3);
            var threat = entity as Threat;
            var consequence = entity as Consequence;
            var caption = (threat != null) ? threat.Name : consequence.Name;
            var description = (threat != null) ? threat.Description : consequence.Description;
            docx.Write(entity.GetTypeDescription() + @": " + caption);
            WriteEntityTable(docx, caseFile, new List<Entity>() { hazard.Parent }, description, 3, true);
            // The picture comes after the description table and before the controls, so it sits
            // directly under the entry's text.
            WriteBowtiePicture(docx, entity);
            docx.NewLine();
            var controls = (threat != null) ? threat.BowTieControls
                : consequence.BowTieControls;
            if(controls.Any())
                WriteBowTieControls(caseFile, docx, hazard, entity, controls);
        }

        /// <summary>
        /// WriteEntityTable and ReportEscalationFactor both reach this method, so it serves
        /// controls at any nesting level.
        /// </summary>
        private void WriteBowTieControls(BowTieCaseFile caseFile, DocxHelper docx, Hazard hazard, Entity entity, EntityList<BowTieControl> bowTieControls)
        {
            if (!bowTieControls.Any())
            {
                return;
            }
            foreach(var control in bowTieControls)
                ReportBowTieControl(caseFile, docx, hazard, entity, control);
        }

        private void ReportBowTieControl(BowTieCaseFile caseFile, DocxHelper docx, Hazard hazard, Entity entity, BowTieControl control)
        {
            docx.NewLine();
            docx.NewLine();
            docx.SetFont(docx.FontHeader4);
            // A control whose parent is an escalation factor gets the escalation-factor term in
            // front of its name, which marks it apart from the main controls.
            string strName = control.GetTypeDescription() + @": " + control.Text;
            if (control.Parent is EscalationFactor)
                strName = caseFile.ToTerm(Resources._term_escalation_factor) + @" " + strName;
            docx.Write(strName );

            // One pair of cells with widths 30 and 35 is reused for every property row, and the
            // first column is bold. Each row is written right after its values are set.
            var cells = docx.GetNewCells(30, 35);
            Cell.SetBorders(cells, true);
            cells[0].Font = docx.FontNormalBold;

                // Category, type, effectiveness, accountable and criticality each add a row only
                // when set. A control with none of them set gets no table rows.
                if (!control.Category.IsNullValue)
            {
                cells[0].Value = control.GetPropertyDescription(Resources.xlbl_BowTieX_Category);
                cells[1].Value = control.Category.IsNullValue ? "" : control.Category.Description;
                docx.WriteTableRow(cells);
            }
            if (!control.Type.IsNullValue)
            {
                cells[0].Value = control.GetPropertyDescription(Resources.xlbl_EventSecurity_ControlType);
                cells[1].Value = control.Type.IsNullValue ? "" : control.Type.Description;
                docx.WriteTableRow(cells);
            }
            if (!control.Effectiveness.IsNullValue)
            {
                cells[0].Value = control.GetPropertyDescription(Resources._xlbl_EffectivenesRating);
                cells[1].Value = control.Effectiveness.IsNullValue ? "" : control.Effectiveness.Text;
                docx.WriteTableRow(cells);
            }
            if (!control.Accountable.IsNullValue)
            {
                cells[0].Value = control.GetPropertyDescription(Resources.xLbl_BowTieX_Accountable);
                cells[1].Value = control.Accountable.IsNullValue ? "" : control.Accountable.Description;
                docx.WriteTableRow(cells);
            }
            if (!control.Criticality.IsNullValue)
            {
                cells[0].Value = control.GetPropertyDescription(Resources.xlbl_EventSecurity_Criticality);
                cells[1].Value = control.Criticality.IsNullValue ? "" : control.Criticality.Text;
                docx.WriteTableRow(cells);
            }
            docx.NewLine();

            // Description and verification each get a level-5 heading and a table only when they
            // are non-empty.
            if (!string.IsNullOrEmpty(control.Description))
            {
                docx.NewLine();
                docx.SetFont(docx.FontHeader5);
                docx.Write(control.GetPropertyDescription(Resources.term_description) + Resources._60bb5609f16b47ea9ec34da03aa57ed8);
                WriteEntityTable(docx, caseFile, new List<Entity>() { hazard.Parent }, control.Description, 2, true);
            }
            if (!string.IsNullOrEmpty(control.Verification))
            {
                docx.NewLine();
                docx.SetFont(docx.FontHeader5);
                docx.Write(control.GetPropertyDescription(Resources._xlbl_Verification) + Resources._60bb5609f16b47ea9ec34da03aa57ed8);
                WriteEntityTable(docx, caseFile, new List<Entity>() { hazard.Parent }, control.Verification, 2, true);
            }
            if (control.DocumentLinks.Any())
            {
                docx.NewLine();
                docx.SetFont(docx.FontHeader5);
                docx.Write(caseFile.ToTerm(Resources._term_supporting_documents) ?? "");
                // The document-link table has a bold header row, then one row per link in normal
                // font, reusing the same cells.
                var cellDocumentLinks = docx.GetNewCells(15, 45);
                Cell.SetBorders(cellDocumentLinks, true);
                Cell.SetFont(cellDocumentLinks, docx.FontNormalBold);
                cellDocumentLinks[0].Value = caseFile.ToTerm(Resources._xlbl_code) ?? "";
                cellDocumentLinks[1].Value = caseFile.ToTerm(Resources._xlbl_name) ?? ""; ;
                docx.WriteTableRow(cellDocumentLinks);
                Cell.SetFont(cellDocumentLinks, docx.FontNormal);
                foreach (var link in control.DocumentLinks)
                {
                    cellDocumentLinks[0].Value = link.Code;
                    // When a link has no name, its location is shown in its place.
                    cellDocumentLinks[1].Value = string.IsNullOrEmpty(link.Name) ? link.Location : link.Name;
                    // The hyperlink is set or cleared on every row because the cells are reused.
                    // Without the clear, a link with no location would keep the previous row's
                    // URL.
                    if (!string.IsNullOrEmpty(link.Location))
                        cellDocumentLinks[1].HyperLinkUrl = link.Location;
                    else
                        cellDocumentLinks[1].HyperLinkUrl = "";
                    docx.WriteTableRow(cellDocumentLinks);
                }
                docx.NewLine();
            }

            // Escalation factors come after all of this control's own details, so their nested
            // controls appear below it.
            if (control.EscalationFactors.Any())
                WriteEscalationFactors(caseFile, docx, hazard, entity,
                    control.EscalationFactors);
        }

        private void WriteEscalationFactors(BowTieCaseFile caseFile, DocxHelper docx, Hazard hazard, Entity entity,
            EntityList<EscalationFactor> escalationFactors)
        {
            if (!escalationFactors.Any())
                return;
            foreach (var factor in escalationFactors)
                ReportEscalationFactor(caseFile, docx, hazard, entity, factor);
        }

        /// <summary>
        /// Escalation factors use the same level-4 heading as controls, and their descriptions use
        /// level 6. The description is followed by the controls attached to the factor, which come
        /// back through WriteBowTieControls.
        /// </summary>
        private void ReportEscalationFactor(BowTieCaseFile caseFile, DocxHelper docx, Hazard hazard, Entity entity,
            EscalationFactor factor)
        {
            docx.NewLine();
            docx.NewLine();
            docx.SetFont(docx.FontHeader4);
            docx.Write(factor.GetTypeDescription() + @": " + factor.Text);

            if (!string.IsNullOrEmpty(factor.Description))
            {
                docx.NewLine();
                docx.SetFont(docx.FontHeader6);
                docx.Write(factor.GetPropertyDescription(Resources.term_description) + Resources._60bb5609f16b47ea9ec34da03aa57ed8);
                docx.NewLine();
                WriteEntityTable(docx, caseFile, new List<Entity>() { hazard.Parent }, factor.Description, 2, true);
            }
            if (factor.BowTieControls.Any())
                WriteBowTieControls(caseFile, docx, hazard, entity, factor.BowTieControls);
        }

        /// <summary>
        /// Draws the whole bowtie of the nearest enclosing hazard, with only the entity and its
        /// descendants shown. Writes nothing when the entity has no Hazard ancestor.
        /// </summary>
        private void WriteBowtiePicture(DocxHelper docx, Entity entity)
        {
            var hazard = entity.GetNearestParent<Hazard>();
            if (hazard == null)
                return;
            var descendantFilter = new DescendantFilter(entity);
            var filter = new FilterStack(DiagramFilterMode.HideNonSelected,
                descendantFilter);
            var imageOptions = CreateImageOptions();
            docx.NewLine();
            // The helper's legacy image-scaling flag is turned on only for this insert and put
            // back afterwards, so later images use the caller's setting.
            var previousFudgeFactor = docx.UseLegacyImageScalingFudgeFactor;
            docx.UseLegacyImageScalingFudgeFactor = true;
            using (var stream = new MemoryStream())
            {
                // The image is drawn into memory and inserted at its rendered width and height at
                // 96 DPI in both directions.
                ImageGenerator.DrawImage(hazard, imageOptions, stream, filter);
                docx.InsertImage(stream, imageOptions.ImageFormat,
                    imageOptions.RenderedWidth, imageOptions.RenderedHeight, 96, 96);
            }

            docx.UseLegacyImageScalingFudgeFactor = previousFudgeFactor;
        } 
    }
}
