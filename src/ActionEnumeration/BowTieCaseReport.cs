/*
 * Builds a Word document through DocxHelper that walks every incident in a case file and, for each
 * diagram kept by the optional selection, writes one page per fully connected edge. Each page has
 * a From/To table and a rendered image of the edge; Bbm edges then get a table per incident
 * control with its cause rows, and every edge ends with a date-sorted table of actions.
 * WriteReport drives the run, WriteIncidentDiagram sorts the edges, and WriteEdge keeps one action
 * list per edge that WriteControl extends before WriteActions prints it. GetCauseLinks maps the
 * diagram's methodology (Bscat, Bfa or Tripod) to three cause levels, and FindLastCauseEntity
 * picks the one cause row that keeps a closing bottom border.
 */
namespace ActionEnumeration {
    using Ralnono.OpenXml.Docx;
    using Ralnono.Reporting;
    using Tordaza.BowTieXP.Data;
    using Tordaza.BowTieXP.Data.Incidents;
    using Tordaza.BowTieXP.Data.Incidents.Bfa;
    using Tordaza.BowTieXP.Data.Incidents.Bscat;
    using Tordaza.BowTieXP.Data.Incidents.Tripod;
    using Tordaza.BowTieXP.Diagram;
    using System;
    using System.Collections.Generic;
    using System.Diagnostics;
    using System.Drawing;
    using System.IO;
    using System.Linq;
    using System.Text;
    using Action = Tordaza.BowTieXP.Data.Action;

    /// <summary>
    /// Report section over a case file that also supplies tree view filter criteria requiring an
    /// IncidentContainer; its only mutable state is the diagram selection.
    /// </summary>
    public sealed class BowTieCaseReport : BowTieReportSectionBase, IHasTreeViewFilterTopLevelCriteria {
        /// <summary>
        /// Backing field for SelectedIncidentDiagrams. While it is null, WriteReport writes every
        /// diagram of every incident; once it is set, only diagrams that the list contains are
        /// written. The attribute hides it from debugger variable windows.
        /// </summary>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]


        private List<IncidentDiagram> selectedIncidentDiagrams = null;


        /// <summary>
        /// Padding handed to Cell.SetCellPadding for every table row this report writes, so all of
        /// its tables share one inner spacing.
        /// </summary>
        private readonly int cellPadding = 40;
        /// <summary>
        /// Passes the case file to the base constructor and sets the inherited InList flag.
        /// </summary>
        public BowTieCaseReport(BowTieCaseFile caseFile) : base(caseFile) {
            InList = true;
        }

        /// <summary>
        /// Chains to the public constructor with a case file from CreateEmptyCaseFile.
        /// </summary>
        private BowTieCaseReport() : this(BowTieReportSectionBase.CreateEmptyCaseFile()) {
        }

        /// <summary>
        /// Replaces any earlier selection with the diagrams whose methodology is Tripod, Bfa or
        /// Bscat, then generates the report so WriteReport filters by that list. Other
        /// methodologies stay out, and so they never reach GetCauseLinks, whose default case
        /// throws.
        /// </summary>
        private void SelectAllIncidentDiagramsAndGenerate() {
            SelectedIncidentDiagrams = new List<IncidentDiagram>();
            foreach (Incident incident in CaseContext.Incidents.Incidents) {
                foreach (Incident i in CaseContext.Incidents.Incidents) {
                    foreach (IncidentDiagram id in i.IncidentDiagrams) {
                        if (id.MethodologyType == IncidentDiagram.MethodologyTypes.Tripod || id.MethodologyType == IncidentDiagram.MethodologyTypes.Bfa || id.MethodologyType == IncidentDiagram.MethodologyTypes.Bscat) SelectedIncidentDiagrams.Add(id);
                    }
                }
            }
            GenerateReport();
        }

        public override string Title => ReportStrings.RptIncidentEdgeBreakdown_ReportOnAllControlM;

        public override string Category => StringTable.GetResourceString(392318);

        public override string Description => ReportStrings.RptIncidentEdgeBreakdown_Descr_ReportOnAllControlM;

        /// <summary>
        /// Each entry ORs IncidentXP with one methodology flag, giving two flag combinations, one
        /// with Bfa and one with Tripod.
        /// </summary>
        public override BowTieCaseFile.LicenseEnum[] RequiredLicenses => new BowTieCaseFile.LicenseEnum[] {
            BowTieCaseFile.LicenseEnum.IncidentXP | BowTieCaseFile.LicenseEnum.Bfa,
            BowTieCaseFile.LicenseEnum.IncidentXP | BowTieCaseFile.LicenseEnum.Tripod
        };

        public override string ReportName => StringTable.GetResourceString(409283);

        /// <summary>
        /// Passes the base class's CaseContext and CaseFileTitle; a null CaseContext makes
        /// WriteReport return without writing a document.
        /// </summary>
        public override void GenerateReport() => WriteReport(CaseContext, CaseFileTitle);

        public List<IncidentDiagram> SelectedIncidentDiagrams { get => selectedIncidentDiagrams; set => selectedIncidentDiagrams = value; }

        /// <summary>
        /// Each read builds a new criteria object whose Required list holds only IncidentContainer,
        /// so a caller that changes the returned object does not change later reads.
        /// </summary>
        public TreeViewFilterTopLevelCrit TvwFilterTopLevelCrit {
            get {
                TreeViewFilterTopLevelCrit treeViewFilterTopLevelCrit = new TreeViewFilterTopLevelCrit();
                treeViewFilterTopLevelCrit.Required = new Type[] {
                    typeof(IncidentContainer)
                };
                return treeViewFilterTopLevelCrit;
            }
        }

        /// <summary>
        /// Returns at once on a null case file. Otherwise it writes a title heading and a case
        /// subtitle, then each selected diagram in incident order, saves the document to a
        /// generated path and passes that same path to FinishReport.
        /// </summary>
        private void WriteReport(BowTieCaseFile caseFile, string caseFileTitle) {
            if (caseFile == null) {
                return;
            }
            // The title goes through the case file's ToTerm, and the result serves as both the
            // document subtitle and the first heading.
            string text = caseFile.ToTerm(Title);
            DocxHelper docxHelper = DocxHelperFactory.CreateDocxHelper();
            // The path is the base class's generated name followed by the extension this helper
            // reports, so the extension always matches the helper in use.
            string saveFilePath = BowTieReportSectionBase.GenerateOutputFileName() + docxHelper.FileExtension;
            docxHelper.CaseFileName = caseFileTitle;
            docxHelper.SubTitle = text;
            // Case name, subtitle and base font size are all set on the helper before
            // InitializeDocument receives it.
            docxHelper.SetFontBaseProperties(9f);
            DocxHelperFactory.InitializeDocument(docxHelper, false);
            docxHelper.SetFont(docxHelper.FontHeader1);
            docxHelper.Write(text);
            docxHelper.NewLine();
            docxHelper.SetFont(docxHelper.FontSubTitle);
            docxHelper.Write(string.Format(ReportStrings.Report_CasePrefixWithTitle, caseFileTitle));
            docxHelper.NewLine();
            // Puts a page break between diagrams but not before the first. For example, three
            // selected diagrams give two breaks.
            bool isFirstDiagram = true;
            foreach (Incident incident in caseFile.Incidents.Incidents) {
                foreach (IncidentDiagram ids in incident.IncidentDiagrams) {
                    IncidentDiagram icopy = ids;
                    // A null selection skips nothing. Otherwise membership is tested with
                    // List.Contains, which compares by Equals.
                    bool skip = SelectedIncidentDiagrams != null && !SelectedIncidentDiagrams.Contains(icopy);
                    if (!skip) {
                        if (isFirstDiagram) {
                            isFirstDiagram = false;
                        }
                        else {
                            docxHelper.NewPage();
                        }
                        WriteIncidentDiagram(docxHelper, caseFile, icopy);
                    }
                }
            }
            // Saving comes first so that FinishReport receives a path to a file that has already
            // been written.
            docxHelper.SaveDocument(saveFilePath);
            BowTieReportSectionBase.FinishReport(saveFilePath);
        }

        /// <summary>
        /// Writes the incident text as a level 1 heading and the diagram text as a level 2 heading,
        /// then writes each fully connected edge in sorted order. Only the first edge is passed
        /// isFirst as true, so every later edge starts on a new page. A diagram with no edges
        /// produces just the two headings.
        /// </summary>
        private void WriteIncidentDiagram(DocxHelper docxHelper, BowTieCaseFile caseFile, IncidentDiagram incidentDiagram) {
            docxHelper.SetFont(docxHelper.FontHeader1);
            docxHelper.Write(incidentDiagram.Incident.Text);
            docxHelper.SetFont(docxHelper.FontHeader2);
            docxHelper.NewLine();
            docxHelper.Write(incidentDiagram.Text);
            bool isFirst = true;
            // The edges are copied into a local list so they can be sorted in place without
            // touching the diagram's own collection.
            List<BaseIncidentEdge> list = new List<BaseIncidentEdge>();
            foreach (BaseIncidentEdge edge in incidentDiagram.FullyConnectedEdges) {
                list.Add(edge);
            }
            list.Sort(new BowTieReportSectionBase.ItemComparer<BaseIncidentEdge>());
            foreach (BaseIncidentEdge bbmEdge in list) {
                WriteEdge(docxHelper, caseFile, incidentDiagram, bbmEdge, isFirst);
                isFirst = false;
            }
        }

        /// <summary>
        /// Appends each action from source that target does not already contain, keeping first-seen
        /// order with no duplicates. For example, target [A] and source [A, B] give [A, B].
        /// Contains compares by Equals, and each check scans the whole target.
        /// </summary>
        private void AddActions(EntityList<Action> source, List<Action> target) {
            foreach (Action twActionCopy in source) {
                if (!target.Contains(twActionCopy)) {
                    target.Add(twActionCopy);
                }
            }
        }

        /// <summary>
        /// Lays out one edge: a page break for every edge but the first, two rows naming the From
        /// and To events, then the edge image. After that, for Bbm edges only, one control table
        /// per incident control, and finally the actions table. The action list starts with the
        /// From event's actions, then the To event's; WriteControl adds each control's actions and
        /// those of its cause entities, so WriteActions prints the combined, de-duplicated set once
        /// per edge.
        /// </summary>
        private void WriteEdge(DocxHelper docxHelper, BowTieCaseFile caseFile, IncidentDiagram incidentDiagram, BaseIncidentEdge edge, bool isFirst) {
            if (isFirst == false) {
                docxHelper.NewPage();
                docxHelper.NewLine();
            }
            // Column widths here sum to 100, as does every width array in this class: 8+92,
            // 36+28+20+16, 19+17+28+36 and the single 100.
            int[] columnWidths = {
                8,
                92
            };
            // The label cell gets right alignment and italics; the value cell keeps the column
            // header font set just below.
            Cell[] array = docxHelper.GetNewCells(columnWidths);
            Cell.SetCellPadding(array, cellPadding);
            Cell.SetFont(array, docxHelper.FontTableColumnHeader);
            string value = ReportStrings.RptIncidentEdgeBreakdown_From + StringTable.GetResourceString(83244);
            string value2 = edge.FromIncidentEvent.CurrentAppearanceDescription;
            array[0].Value = value;
            array[0].HorizontalAlign = HorizontalAlignment.Right;
            array[0].Font = docxHelper.FontNormalItalic;
            // The runs copy array[1].Font only after Cell.SetFont has run, so both parts of the
            // value show in the column header font.
            List<Run> list = new List<Run>();
            list.Add(new Run {
                Font = array[1].Font,
                Text = value2 + StringTable.GetResourceString(3451)
            });
            list.Add(new Run {
                Font = array[1].Font,
                Text = edge.FromIncidentEvent.Name
            });
            array[1].Value = list;
            docxHelper.WriteTableRow(array);
            array = docxHelper.GetNewCells(columnWidths);
            Cell.SetFont(array, docxHelper.FontTableColumnHeader);
            array[0].HorizontalAlign = HorizontalAlignment.Right;
            array[0].Font = docxHelper.FontNormalItalic;
            Cell.SetCellPadding(array, cellPadding);
            value = ReportStrings.RptIncidentEdgeBreakdown_To + StringTable.GetResourceString(83244);
            value2 = edge.ToIncidentEvent.CurrentAppearanceDescription;
            array[0].Value = value;
            list = new List<Run>();
            list.Add(new Run {
                Font = array[1].Font,
                Text = value2 + StringTable.GetResourceString(3451)
            });
            list.Add(new Run {
                Font = array[1].Font,
                Text = edge.ToIncidentEvent.Name
            });
            array[1].Value = list;
            docxHelper.WriteTableRow(array);
            docxHelper.NewLine();
            docxHelper.NewLine();
            WriteEdgeImage(docxHelper, caseFile, edge);
            // Shared accumulator for the whole edge, filled in event, control and cause order
            // before it is sorted by date.
            List<Action> list2 = new List<Action>();
            AddActions(edge.FromIncidentEvent.Actions, list2);
            AddActions(edge.ToIncidentEvent.Actions, list2);
            // Only a BbmEdge carries IncidentControls, so any other edge goes straight from its
            // image to the actions table.
            if (edge is BbmEdge) {
                BbmEdge bbmEdge = edge as BbmEdge;
                foreach (IncidentControl ic3 in bbmEdge.IncidentControls) {
                    WriteControl(docxHelper, caseFile, incidentDiagram, edge, ic3, list2);
                }
            }
            WriteActions(caseFile, docxHelper, list2);
        }

        /// <summary>
        /// Writes nothing at all, not even the heading, when no actions were gathered. Otherwise it
        /// sorts the caller's list in place by ActionDateComparer and writes a header row, then one
        /// bordered row per action: its text, its parent's abbreviated type and text, its action
        /// party and its target date.
        /// </summary>
        private void WriteActions(BowTieCaseFile caseFile, DocxHelper docxHelper, List<Action> actions) {
            if (actions.Count == 0) {
                return;
            }
            docxHelper.NewLine();
            docxHelper.SetFont(docxHelper.FontHeader2);
            docxHelper.Write(caseFile.ToTerm(StringTable.GetResourceString(4264)));
            docxHelper.SetFont(docxHelper.FontNormal);
            docxHelper.SetFontColor(Color.Black);
            actions.Sort(new ActionDateComparer());
            int[] columnWidths = {
                36,
                28,
                20,
                16
            };
            WriteActionsHeader(caseFile, docxHelper, columnWidths);
            foreach (Action actionCopy in actions) {
                Cell[] array = docxHelper.GetNewCells(columnWidths);
                Cell.SetFont(array, docxHelper.FontTableColumnData);
                Cell.SetCellPadding(array, cellPadding);
                Cell.SetBorders(array, true);
                array[0].Value = actionCopy.Text;
                // Joins the parent's abbreviated type description, a resource separator and the
                // parent's text, so the row shows which item the action hangs on.
                array[1].Value = caseFile.GetAbbreviatedTypeDescription(actionCopy.Parent.GetType()) + StringTable.GetResourceString(3451) + actionCopy.Parent.Text;
                // An action party that reports IsNullValue leaves the cell blank instead of
                // showing its description.
                string value = (!actionCopy.ActionParty.IsNullValue) ? actionCopy.ActionParty.Description : "";
                array[2].Value = value;
                // A blank cell when there is no target date; otherwise ToShortDateString formats
                // the date with the current culture.
                string value2 = actionCopy.HasDateTarget ? actionCopy.DateTarget.ToShortDateString() : "";
                array[3].Value = value2;
                array[3].HorizontalAlign = HorizontalAlignment.Center;
                docxHelper.WriteTableRow(array);
            }
        }

        /// <summary>
        /// Header row for the actions table; it takes the same widths array as the data rows so the
        /// columns line up.
        /// </summary>
        private void WriteActionsHeader(BowTieCaseFile caseFile, DocxHelper docxHelper, int[] columnWidths) {
            Cell[] array = docxHelper.GetNewCells(columnWidths);
            Cell.SetCellPadding(array, cellPadding);
            Cell.SetBorders(array, true);
            Cell.SetColors(array, Color.White, Color.Maroon);
            Cell.SetFont(array, docxHelper.FontTableColumnHeader);
            Cell.SetHorizontalAlign(array, HorizontalAlignment.Center);
            Cell.SetVerticalAlign(array, VerticalAlignment.Middle);
            array[0].Value = caseFile.ToTerm(StringTable.GetResourceString(183084));
            array[1].Value = caseFile.ToTerm("");
            array[2].Value = caseFile.ToTerm(StringTable.GetResourceString(183148));
            array[3].Value = caseFile.ToTerm(StringTable.GetResourceString(183105));
            docxHelper.WriteTableRow(array);
        }

        /// <summary>
        /// Renders the edge into an in-memory stream with the base class's image options and
        /// inserts it at the rendered width and height at 96 DPI on both axes. The stream is
        /// disposed when the using block ends, right after InsertImage returns.
        /// </summary>
        private void WriteEdgeImage(DocxHelper docxHelper, BowTieCaseFile caseFile, BaseIncidentEdge edge) {
            ImageOptions imageOptions = BowTieReportSectionBase.CreateImageOptions();
            using (MemoryStream memoryStream = new MemoryStream()) {
                ImageGenerator.DrawImage(edge, imageOptions, memoryStream);
                docxHelper.InsertImage(memoryStream, imageOptions.ImageFormat, imageOptions.RenderedWidth, imageOptions.RenderedHeight, 96f, 96f);
            }
        }

        /// <summary>
        /// Writes one control block: its own header row, a full-width shaded row with the To
        /// event's text, then the control row, then up to three groups of cause rows in level order
        /// 1, 2, 3. The control's actions, and those of each cause entity, are merged into the
        /// caller's list even when an entity writes no row.
        /// </summary>
        private void WriteControl(DocxHelper docxHelper,
            BowTieCaseFile caseFile, IncidentDiagram incidentDiagram,
            BaseIncidentEdge edge, IncidentControl control,
            List<Action> actions) {
            // Row shades: the first is a pale yellow for the full-width event row, the second a
            // light gray for level 2 rows and the third a lighter gray for level 1 rows; level 3
            // rows use white.
            Color color = Color.FromArgb(255, 255, 155);
            Color color2 = Color.FromArgb(220, 220, 220);
            Color color3 = Color.FromArgb(245, 245, 245);
            AddActions(control.Actions, actions);
            int[] columnWidths = {
                19,
                17,
                28,
                36
            };
            // The header is written again for every control, so each control block stands on its
            // own.
            WriteControlsHeader(docxHelper, caseFile, columnWidths);
            Cell[] array = docxHelper.GetNewCells(new int[] {
                100
            });
            Cell.SetFont(array, docxHelper.FontTableColumnHeader);
            Cell.SetColors(array, Color.Black, color);
            Cell.SetBorders(array, true);
            Cell.SetCellPadding(array, cellPadding);
            array[0].Value = edge.ToIncidentEvent.Text;
            docxHelper.WriteTableRow(array);
            array = docxHelper.GetNewCells(columnWidths);
            Cell.SetCellPadding(array, cellPadding);
            Cell.SetBorders(array, true);
            List<IHasLevel1CauseLinks> level1causeEntities = new List<IHasLevel1CauseLinks>();
            List<IHasLevel2CauseLinks> level2causeEntities = new List<IHasLevel2CauseLinks>();
            List<IHasLevel3CauseLinks> level3causeEntities = new List<IHasLevel3CauseLinks>();
            Type level1cause;
            Type level2cause;
            Type level3cause;
            // Fills the three entity lists and names the cause type of each level for this
            // control's methodology.
            GetCauseLinks(control, level1causeEntities, level2causeEntities, level3causeEntities, out level1cause, out level2cause, out level3cause);
            // When any cause entity exists, the control row drops its bottom borders so the cause
            // rows below read as part of it.
            if (level1causeEntities.Count + level2causeEntities.Count + level3causeEntities.Count > 0) {
                foreach (Cell cell in array) {
                    cell.BorderBottom = false;
                }
            }
            Tordaza.BowTieXP.Data.Entity lastEntity;
            Type lastLevelCauseType;
            // Finds the single cause row whose first column keeps a bottom border, closing the
            // first-column block under the control.
            FindLastCauseEntity(level1causeEntities, level2causeEntities, level3causeEntities, out lastEntity, out lastLevelCauseType);
            array[0].Value = control.Text;
            // The Bscat inadequacy text is appended only for Bscat diagrams; Trim then strips
            // whitespace left at either end.
            string value = control.AppearanceDescription + StringTable.GetResourceString(17936);
            if (incidentDiagram.MethodologyType == IncidentDiagram.MethodologyTypes.Bscat) {
                value += GetInadequacyDescription(caseFile, control);
            }
            array[1].Value = value.Trim();
            array[2].Value = control.Challenge;
            // Joins failure description, failure details and response with resource separators
            // into one comment cell.
            string value2 = (control.FailureDescription + StringTable.GetResourceString(5159) + control.FailureDetails + StringTable.GetResourceString(17936) + control.Response).Trim();
            array[3].Value = value2;
            docxHelper.WriteTableRow(array);
            // The level's plural type name appears only in the first row written for that level,
            // and later rows leave column 1 empty. For example, two Bfa causations with level 1
            // content give a first row naming the plural of BfaLevel1Cause and a second row with
            // that cell blank.
            bool level1HeaderWritten = false;
            foreach (IHasLevel1CauseLinks hasLevel1CauseLinks in level1causeEntities) {
                // Actions are gathered here, before the content check, so an entity's actions are
                // kept even when it gets no row.
                if (hasLevel1CauseLinks is GraphableEntity) {
                    AddActions((hasLevel1CauseLinks as GraphableEntity).Actions, actions);
                }
                string freeLevel1Text = hasLevel1CauseLinks.FreeLevel1Text;
                int level1CauseCount = hasLevel1CauseLinks.Level1Causes.Count();
                // A row is written only when the free text is not blank or at least one level 1
                // cause is linked.
                if (!(freeLevel1Text.Trim() == "") || level1CauseCount != 0) {
                    array = docxHelper.GetNewCells(columnWidths);
                    Cell.SetCellPadding(array, cellPadding);
                    Cell.SetBorders(array, true);
                    // The first column drops its top border on every cause row and its bottom
                    // border on all but the closing row. Because Bscat and Bfa add the same
                    // causation to all three lists, the closing row must match on level type as
                    // well as entity.
                    array[0].BorderTop = false;
                    if (lastLevelCauseType != typeof(Level1Cause) || hasLevel1CauseLinks != lastEntity) {
                        array[0].BorderBottom = false;
                    }
                    for (int j = 1; j < columnWidths.Length; j++) {
                        array[j].BackgroundColor = color3;
                    }
                    if (!level1HeaderWritten) {
                        array[1].Value = caseFile.GetPluralTypeDescription(level1cause);
                        level1HeaderWritten = true;
                    }
                    array[3].Value = freeLevel1Text;
                    string level1CausesText = "";
                    // Each cause's text is wrapped in a resource prefix and suffix and appended in
                    // link order, and the whole string is trimmed once at the end.
                    foreach (Level1Cause level1Cause in hasLevel1CauseLinks.Level1Causes) {
                        level1CausesText = level1CausesText + StringTable.GetResourceString(387048) + level1Cause.Text + StringTable.GetResourceString(5159);
                    }
                    array[2].Value = level1CausesText.Trim();
                    docxHelper.WriteTableRow(array);
                }
            }
            bool level2HeaderWritten = false;
            foreach (IHasLevel2CauseLinks hasLevel2CauseLinks in level2causeEntities) {
                if (hasLevel2CauseLinks is GraphableEntity) {
                    AddActions((hasLevel2CauseLinks as GraphableEntity).Actions, actions);
                }
                string freeLevel2Text = hasLevel2CauseLinks.FreeLevel2Text;
                int level2CauseCount = hasLevel2CauseLinks.Level2Causes.Count();
                if (!(freeLevel2Text.Trim() == "") || level2CauseCount != 0) {
                    array = docxHelper.GetNewCells(columnWidths);
                    Cell.SetCellPadding(array, cellPadding);
                    Cell.SetBorders(array, true);
                    array[0].BorderTop = false;
                    if (lastLevelCauseType != typeof(Level2Cause) || hasLevel2CauseLinks != lastEntity) {
                        array[0].BorderBottom = false;
                    }
                    for (int k = 1; k < columnWidths.Length; k++) {
                        array[k].BackgroundColor = color2;
                    }
                    if (!level2HeaderWritten) {
                        array[1].Value = caseFile.GetPluralTypeDescription(level2cause);
                        level2HeaderWritten = true;
                    }
                    array[3].Value = freeLevel2Text;
                    string level2CausesText = "";
                    foreach (Level2Cause level2Cause in hasLevel2CauseLinks.Level2Causes) {
                        level2CausesText = level2CausesText + StringTable.GetResourceString(387048) + level2Cause.Text + StringTable.GetResourceString(5159);
                    }
                    array[2].Value = level2CausesText.Trim();
                    docxHelper.WriteTableRow(array);
                }
            }
            bool level3HeaderWritten = false;
            foreach (IHasLevel3CauseLinks hasLevel3CauseLinks in level3causeEntities) {
                if (hasLevel3CauseLinks is GraphableEntity) {
                    AddActions((hasLevel3CauseLinks as GraphableEntity).Actions, actions);
                }
                string freeLevel3Text = hasLevel3CauseLinks.FreeLevel3Text;
                // For Tripod latent failures only, the BrfCode text is put in front of the free
                // text, using the code when the description is empty. For example, description D
                // and free text X give D, a separator, then X; with no free text, D stands alone.
                if (level3cause == typeof(Tordaza.BowTieXP.Data.Incidents.Tripod.LatentFailure)) {
                    BrfCode brfCode = null;
                    LatentFailure latentFailure = hasLevel3CauseLinks as LatentFailure;
                    if (latentFailure != null) {
                        brfCode = latentFailure.BrfCode;
                    }
                    else {
                        LatentFailure latentFailure2 = hasLevel3CauseLinks as LatentFailure;
                        if (latentFailure2 != null) {
                            brfCode = latentFailure2.BrfCode;
                        }
                    }
                    if (!brfCode.IsNullValue) {
                        string brfText = brfCode.Description;
                        if (brfCode.Description == "") {
                            brfText = brfCode.Code;
                        }
                        if (brfText != "") {
                            if (freeLevel3Text == "") {
                                freeLevel3Text = brfText;
                            }
                            else {
                                freeLevel3Text = brfText + StringTable.GetResourceString(35671) + freeLevel3Text;
                            }
                        }
                    }
                }
                // The content check runs after the BrfCode merge, so a BrfCode alone is enough for
                // a level 3 row to appear.
                int level3CauseCount = hasLevel3CauseLinks.Level3Causes.Count();
                if (!(freeLevel3Text.Trim() == "") || level3CauseCount != 0) {
                    array = docxHelper.GetNewCells(columnWidths);
                    Cell.SetCellPadding(array, cellPadding);
                    Cell.SetBorders(array, true);
                    array[0].BorderTop = false;
                    if (lastLevelCauseType != typeof(Level3Cause) || hasLevel3CauseLinks != lastEntity) {
                        array[0].BorderBottom = false;
                    }
                    for (int l = 1; l < columnWidths.Length; l++) {
                        array[l].BackgroundColor = Color.White;
                    }
                    if (!level3HeaderWritten) {
                        array[1].Value = caseFile.GetPluralTypeDescription(level3cause);
                        level3HeaderWritten = true;
                    }
                    array[3].Value = freeLevel3Text;
                    string level3CausesText = "";
                    foreach (Level3Cause level3Cause in hasLevel3CauseLinks.Level3Causes) {
                        level3CausesText = level3CausesText + StringTable.GetResourceString(387048) + level3Cause.Text + StringTable.GetResourceString(5159);
                    }
                    array[2].Value = level3CausesText.Trim();
                    docxHelper.WriteTableRow(array);
                }
            }
            docxHelper.NewLine();
        }

        /// <summary>
        /// ORs each of the three inadequacy flags across all of the control's Bscat causations,
        /// then appends a property description for each flag that is set, always in the order
        /// compliance, system, standard. Each flag contributes at most once however many causations
        /// set it, and a control with no causations gives an empty string.
        /// </summary>
        private string GetInadequacyDescription(BowTieCaseFile caseFile,
            IncidentControl control) {
            bool complianceInadequate = false;
            bool systemInadequate = false;
            bool standardInadequate = false;
            foreach (BscatCausation bscatCausation in control.BscatCausations) {
                if (!complianceInadequate && bscatCausation.ComplianceInadequate) {
                    complianceInadequate = true;
                }
                if (!systemInadequate && bscatCausation.SystemInadequate) {
                    systemInadequate = true;
                }
                if (!standardInadequate && bscatCausation.StandardInadequate) {
                    standardInadequate = true;
                }
            }
            StringBuilder stringBuilder = new StringBuilder("");
            if (complianceInadequate) {
                stringBuilder.Append(caseFile.GetPropertyDescription(typeof(BscatCausation), StringTable.GetResourceString(335794)) + StringTable.GetResourceString(5159));
            }
            if (systemInadequate) {
                stringBuilder.Append(caseFile.GetPropertyDescription(typeof(BscatCausation), StringTable.GetResourceString(335724)) + StringTable.GetResourceString(5159));
            }
            if (standardInadequate) {
                stringBuilder.Append(caseFile.GetPropertyDescription(typeof(BscatCausation), StringTable.GetResourceString(335757)) + StringTable.GetResourceString(5159));
            }
            return stringBuilder.ToString().Trim();
        }

        /// <summary>
        /// Picks the deepest level that has an entity with content, checking level 3, then level 2,
        /// and otherwise falling back to level 1. It then takes the last entity with content at
        /// that level. Since WriteControl writes levels 1 to 3 in order, that entity's row is the
        /// final cause row. lastEntity stays null when nothing has content.
        /// </summary>
        private void FindLastCauseEntity(List<IHasLevel1CauseLinks> level1Entities, List<IHasLevel2CauseLinks> level2Entities, List<IHasLevel3CauseLinks> level3Entities, out Tordaza.BowTieXP.Data.Entity lastEntity, out Type lastLevelCauseType) {
            lastEntity = null;
            lastLevelCauseType = typeof(Level1Cause);
            foreach (IHasLevel3CauseLinks hasLevel3CauseLinks in level3Entities) {
                if (hasLevel3CauseLinks.Level3Causes.Count() > 0 || hasLevel3CauseLinks.FreeLevel3Text.Trim() != "") {
                    lastLevelCauseType = typeof(Level3Cause);
                    break;
                }
            }
            // Level 2 is checked only when level 3 has no content, so a deeper level always wins.
            if (lastLevelCauseType == typeof(Level1Cause)) {
                foreach (IHasLevel2CauseLinks hasLevel2CauseLinks in level2Entities) {
                    if (hasLevel2CauseLinks.Level2Causes.Count() > 0 || hasLevel2CauseLinks.FreeLevel2Text.Trim() != "") {
                        lastLevelCauseType = typeof(Level2Cause);
                        break;
                    }
                }
            }
            // Each branch keeps overwriting lastEntity, so the last qualifying entity in list
            // order is the one kept. For example, if level 3 has none and level 2 has two, the
            // second of those is chosen.
            if (lastLevelCauseType == typeof(Level1Cause)) {
                foreach (IHasLevel1CauseLinks hasLevel1CauseLinks in level1Entities) {
                    string freeLevel1Text = hasLevel1CauseLinks.FreeLevel1Text;
                    int causeCount = hasLevel1CauseLinks.Level1Causes.Count();
                    if (freeLevel1Text.Trim() != "" || causeCount > 0) {
                        // Each cause entity is expected to derive from Entity; the cast throws
                        // when one does not.
                        lastEntity = (Tordaza.BowTieXP.Data.Entity)hasLevel1CauseLinks;
                    }
                }
                return;
            }
            if (lastLevelCauseType == typeof(Level2Cause)) {
                foreach (IHasLevel2CauseLinks hasLevel2CauseLinks2 in level2Entities) {
                    string freeLevel2Text2 = hasLevel2CauseLinks2.FreeLevel2Text;
                    int causeCount = hasLevel2CauseLinks2.Level2Causes.Count();
                    if (freeLevel2Text2.Trim() != "" || causeCount > 0) {
                        lastEntity = (Tordaza.BowTieXP.Data.Entity)hasLevel2CauseLinks2;
                    }
                }
                return;
            }
            if (lastLevelCauseType == typeof(Level3Cause)) {
                foreach (IHasLevel3CauseLinks hasLevel3CauseLinks2 in level3Entities) {
                    string freeLevel3Text2 = hasLevel3CauseLinks2.FreeLevel3Text;
                    int causeCount = hasLevel3CauseLinks2.Level3Causes.Count();
                    if (freeLevel3Text2.Trim() != "" || causeCount > 0) {
                        lastEntity = (Tordaza.BowTieXP.Data.Entity)hasLevel3CauseLinks2;
                    }
                }
            }
        }

        /// <summary>
        /// Header row for a control block, placed above the control row and its cause rows in the
        /// same four widths.
        /// </summary>
        private void WriteControlsHeader(DocxHelper docxHelper, BowTieCaseFile caseFile, int[] columnWidths) {
            Cell[] array = docxHelper.GetNewCells(columnWidths);
            Cell.SetCellPadding(array, cellPadding);
            Cell.SetBorders(array, true);
            Cell.SetColors(array, Color.White, Color.Blue);
            Cell.SetFont(array, docxHelper.FontTableColumnHeader);
            Cell.SetHorizontalAlign(array, HorizontalAlignment.Center);
            Cell.SetVerticalAlign(array, VerticalAlignment.Middle);
            array[0].Value = caseFile.ToTerm(StringTable.GetResourceString(395208));
            array[1].Value = caseFile.ToTerm(ReportStrings.RptBSCATAllControls_PerformanceRCCategories);
            array[2].Value = caseFile.ToTerm(StringTable.GetResourceString(395251) + ReportStrings.RptBSCATAllControls_Causes);
            array[3].Value = caseFile.ToTerm(ReportStrings.RptBSCATAllControls_CommentsAboutPerformance);
            docxHelper.WriteTableRow(array);
        }

        /// <summary>
        /// Appends to the caller's lists rather than clearing them, so callers pass fresh lists.
        /// For Bscat and Bfa, each causation goes into all three lists because one causation
        /// carries all three levels. For Tripod, the control's linked latent failures go to level 3
        /// first; then each linked active failure goes to level 1, its preconditions to level 2 and
        /// their latent failures to level 3. Any other methodology throws an ApplicationException.
        /// </summary>
        private void GetCauseLinks(IncidentControl control, List<IHasLevel1CauseLinks> level1Entities, List<IHasLevel2CauseLinks> level2Entities, List<IHasLevel3CauseLinks> level3Entities, out Type level1CauseType, out Type level2CauseType, out Type level3CauseType) {
            IncidentDiagram incident = control.Incident;
            switch (incident.MethodologyType) {
                case IncidentDiagram.MethodologyTypes.Bscat:
                    level1CauseType = typeof(BscatLevel1Cause);
                    level2CauseType = typeof(BscatLevel2Cause);
                    level3CauseType = typeof(BscatLevel3Cause);
                    foreach (BscatCausation bscatCausation in control.BscatCausations) {
                        level1Entities.Add(bscatCausation);
                        level2Entities.Add(bscatCausation);
                        level3Entities.Add(bscatCausation);
                    }
                    break;
                case IncidentDiagram.MethodologyTypes.Bfa:
                    level1CauseType = typeof(BfaLevel1Cause);
                    level2CauseType = typeof(BfaLevel2Cause);
                    level3CauseType = typeof(BfaLevel3Cause);
                    foreach (BfaCausation bfaCausation in control.BfaCausations) {
                        level1Entities.Add(bfaCausation);
                        level2Entities.Add(bfaCausation);
                        level3Entities.Add(bfaCausation);
                    }
                    break;
                case IncidentDiagram.MethodologyTypes.Tripod:
                    level1CauseType = typeof(ActiveFailure);
                    level2CauseType = typeof(Precondition);
                    level3CauseType = typeof(LatentFailure);
                    foreach (LatentFailure lcopy in control.GetLinkedLatentFailures()) {
                        level3Entities.Add(lcopy);
                    }
                    foreach (ActiveFailure fcopy in control.GetLinkedActiveFailures()) {
                        level1Entities.Add(fcopy);
                        foreach (Precondition pCopy in fcopy.GetLinkedPreconditions()) {
                            level2Entities.Add(pCopy);
                            foreach (LatentFailure lcopy2 in pCopy.GetLinkedLatentFailures()) {
                                level3Entities.Add(lcopy2);
                            }
                        }
                    }
                    break;
                default:
                    throw new System.ApplicationException(StringTable.GetResourceString(187279));
            }
        }

        /// <summary>
        /// Sorts actions by target date, then by text, then by hash code as a last tiebreak;
        /// WriteActions applies it to each edge's action list.
        /// </summary>
        private sealed class ActionDateComparer : IComparer<Action> {
            public ActionDateComparer() {
            }

            /// <summary>
            /// Null sorts before any action, and two nulls compare equal. For two actions on the
            /// same date with texts B and A, the text comparison puts A first; string.CompareTo
            /// uses the current culture.
            /// </summary>
            public int Compare(Action x, Action y) {
                if (x == null  && y == null) {
                    return 0;
                }
                if (x != null && y == null) {
                    return 1;
                }
                if (x == null && y != null) {
                    return -1;
                }
                int num = x.DateTarget.CompareTo(y.DateTarget);
                if (num == 0) {
                    num = x.Text.CompareTo(y.Text);
                }
                if (num == 0) {
                    num = x.GetHashCode().CompareTo(y.GetHashCode());
                }
                return num;
            }
        }
    }
}
