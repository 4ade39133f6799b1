/*
 * Writes the sign-off part of a hazard report into a Docx document through the shared DocxHelper.
 * When the case file has a server, it writes a short table followed by the completed reviews held
 * in a static cache; otherwise it writes a fuller table built only from the hazard's own sign-off
 * properties. LoadCompletedReviews must run before WriteSection to fill that cache: it requests
 * hazards from the server in groups of 16 and deserializes each JSON reply into CompletedReview
 * records. WriteSection then picks out the records whose HazardId matches the hazard's Guid.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using Ralnono.OpenXml.Docx;
using Ralnono.Reporting;
using Tordaza.BowTieXP.Data;
using Tordaza.BowTieXP.Reporting;
using Newtonsoft.Json;

namespace ActionEnumeration
{
    internal sealed class SignOffSection : ReportSection
    {
        // Attributes private :
        //
        private static CompletedReview[] _caseFileData = null;

        // Constructors public :
        //
        public SignOffSection()
        {
            //
            // Heading.
            //
            Text = ReportStrings.SignOffSection_SignOff;
        }

        // Methods public:
        //
        public override void WriteSection(DocxHelper helper, BowTieCaseFile file, Hazard hazard)
        {
            bool c;

            // True when the case file names a server, which selects the server-based layout.
            c = ! (String.IsNullOrEmpty(file.Server));

            // When no page break is made, two blank lines separate this heading from the previous
            // section instead.
            if (!helper.NewPageConditionally())
            {
                helper.NewLine();
                helper.NewLine();
            }

            helper.SetFont(helper.FontHeader2);
            helper.Write(file.ToTerm(RecordCaptions.RecordCaption_Hazard + ReportStrings.SignOffSection_SignOff));

            helper.NewLine();

            helper.SetFont(helper.FontNormal);

            helper.Write(file.ToTerm(ReportStrings.SignOffSection_SignOffInformationForHazardS) + RecordCaptions.RecordCaption_Colon + hazard.Text);  

            if (c)
            {
                //
                // Write Sheet 
                //
                WriteSignOffSpreadSheet(helper, file, hazard);
            }  // if 
            else
                WriteSignOff(helper, file, hazard);
        }

        /// <summary>
        /// Writes four label/value rows at 25/75 width, then puts the sign-off comment into the
        /// value cell of the last row.
        /// </summary>
        private void WriteSignOff(DocxHelper helper, BowTieCaseFile file, Hazard hazard)
        {
            int[] span;
            Ralnono.Reporting.Cell[] cell;
            //
            // Sign-off Header and information.
            //
            span = new int [] { 25, 75 }; 
            // The one cell array is reused for every row and only Value changes, so the bold font
            // set once on cell[0] carries over to each label.
            cell = helper.GetNewCells(span);

            Cell.SetBorders(cell, true);

            //
            // Sign-off complete.
            //
            cell[0].Font = helper.FontNormalBold;
            cell[0].Value = hazard.GetPropertyDescription(nameof(Hazard.SignOffBuildComplete));
            cell[1].Value = (hazard.SignOffBuildComplete) ? ReportStrings.Report_Yes : ReportStrings.Report_No;

            helper.WriteTableRow(cell);

            //
            // Completed phase.
            //
            cell[0].Value = hazard.GetPropertyDescription(nameof(Hazard.BuildPhase));
            // A hazard with no phase gets an empty value cell rather than a description.
            cell[1].Value = (hazard.BuildPhase.IsNullValue) ? "" : hazard.BuildPhase.Description;

            helper.WriteTableRow(cell);

            //
            // SignOff Date.
            //
            cell[0].Value = hazard.GetPropertyDescription (nameof(Hazard.SignOffDate));
            // DateTime.MinValue stands for no date and leaves the cell blank.
            cell[1].Value = hazard.SignOffDate != DateTime.MinValue ? hazard.SignOffDate.ToShortDateString() : "";

            helper.WriteTableRow(cell);

            //
            // SignOff By.
            //
            cell[0].Value = hazard.GetPropertyDescription(nameof(Hazard.SignOffAuthorized));
            cell[1].Value = hazard.SignOffAuthorized.IsNullValue ? "" : hazard.SignOffAuthorized.Text;

            helper.WriteTableRow(cell);

            //
            // SignOff comment
            //
            helper.SetWritingContextCell(ReportSection.GetLastRowCells(helper)[1]);

            // The hazard's parent is passed as the only entity in the list.
            ReportSection.WriteEntityTable(helper, file, new List<Entity>() { hazard.Parent }, hazard.SignOffComment, 2, false);

            // Restores the body context; without it, later writes would still land inside the
            // table cell.
            helper.SetWritingContextBody();
        }

        /// <summary>
        /// Writes only the completion and phase rows, then the cached reviews for this hazard.
        /// </summary>
        private void WriteSignOffSpreadSheet(DocxHelper helper, BowTieCaseFile file, Hazard hazard)
        {
            //
            // Header and information.
            //
            int[] span;
           
            span = new int[] { 25, 75 };
            var cell = helper.GetNewCells(span);

            Cell.SetBorders(cell, true);

            //
            // Sign-off complete.
            //
            cell[0].Font = helper.FontNormalBold;
            cell[0].Value = hazard.GetPropertyDescription(nameof(Hazard.SignOffBuildComplete));
            cell[1].Value = (hazard.SignOffBuildComplete) ? ReportStrings.Report_Yes : ReportStrings.Report_No;

            helper.WriteTableRow(cell);

            //
            // Completed phase.
            //
            cell[0].Value = hazard.GetPropertyDescription(nameof(Hazard.BuildPhase));
            cell[1].Value = (hazard.BuildPhase.IsNullValue) ? "" : hazard.BuildPhase.Description;

            helper.WriteTableRow(cell);

            helper.NewLine();

            // When the cache was never loaded or was left null, nothing follows the two rows.
            if (_caseFileData != null)
            {
                //
                // Get sign-off data for hazard 
                //
                var toShowSignOff = _caseFileData.Where(h => h.HazardId.HasValue &&
                                                              h.HazardId.Value == hazard.Guid).ToArray();
                WriteSpreadSheetHazardSignOff(helper, file, hazard, toShowSignOff);
            }
        }

        private void WriteSpreadSheetHazardSignOff(DocxHelper helper, BowTieCaseFile file, Hazard hazard, CompletedReview[] hazardReviews)
        {
            // With no reviews, no heading or table is written at all.
            if (!hazardReviews.Any())
                return;

            var writer = new MarkDownWriter(helper);

            writer.HeadingOffset = 2;

            helper.NewLine();
            helper.SetFont(helper.FontHeader3);
            helper.Write(ReportStrings.SignOffSection_CompletedReviews);
            helper.SetFont(helper.FontNormal);

            int[] span;
            Ralnono.Reporting.Cell[] cell;

            // Date, description and remarks columns; the widths add up to 100.
            span = new int[] { 16, 42, 42 };
            cell = helper.GetNewCells(span);

            Cell.SetBorders(cell, true);

            Cell.SetFont(cell, helper.FontNormalBold);

            cell[0].Value = ReportStrings.SignOffSection_Completed;
            cell[1].Value = ReportStrings.SignOffSection_Description;
            cell[2].Value = ReportStrings.SignOffSection_Remarks;

            helper.WriteTableRow(cell);

            helper.SetAsHeaderRow(true);

            bool headingWritten = false;
            foreach (var item in hazardReviews)
            {
                headingWritten = true;

                // Each review first gets an empty bordered row; its cells are then filled by
                // switching the writing context, because they hold several runs and markdown.
                cell = helper.GetNewCells(span);

                Cell.SetBorders(cell, true);

                helper.SetWritingContextBody();

                helper.SetFont(helper.FontNormal);

                helper.WriteTableRow(cell);

                var tableCells = ReportSection.GetLastRowCells(helper);

                string s;

                // The UTC-or-local value is converted to local time before formatting; a missing
                // date leaves the first cell empty.
                if (item.CompleteDateTime.HasValue)
                    s = item.CompleteDateTime.Value.ToLocalTime().ToShortDateString();
                else
                    s = "";

                if (!string.IsNullOrEmpty(s))
                {
                    helper.SetWritingContextCell(tableCells[0]);
                    helper.SetFont(helper.FontNormal);
                    helper.Write(item.CompleteDateTime.Value.ToLocalTime().ToShortDateString());
                }

                helper.SetWritingContextCell(tableCells[1]);

                writer.WriteMarkDown(item.Description, null); 

                // The supervisor, when present, goes under the description after two blank lines,
                // with an italic label.
                if (!string.IsNullOrEmpty(item.Supervisor))
                {
                    helper.NewLine();
                    helper.NewLine();
                    helper.SetFont(helper.FontNormalItalic);
                    helper.Write(ReportStrings.SignOffSection_Supervisor + RecordCaptions.RecordCaption_Colon);
                    helper.SetFont(helper.FontNormal);
                    helper.Write(item.Supervisor);
                }

                // The remarks cell holds the remarks, then owner and participants, each written
                // only when non-empty.
                helper.SetWritingContextCell(tableCells[2]);

                if (!string.IsNullOrEmpty(item.Remarks))
                {
                    writer.WriteMarkDown(item.Remarks, null); 
                }

                if (!string.IsNullOrEmpty(item.Owner))
                {
                    helper.NewLine();
                    helper.NewLine();
                    helper.SetFont(helper.FontNormalItalic);
                    helper.Write(ReportStrings.SignOffSection_Owner + RecordCaptions.RecordCaption_Colon);
                    helper.SetFont(helper.FontNormal);
                    helper.Write(item.Owner);
                }

                if (!string.IsNullOrEmpty(item.Participants))
                {
                    helper.NewLine();
                    helper.NewLine();
                    helper.SetFont(helper.FontNormalItalic);
                    helper.Write(ReportStrings.SignOffSection_Participants + RecordCaptions.RecordCaption_Colon);
                    helper.SetFont(helper.FontNormal);
                    helper.Write(item.Participants);
                
                }
            }

            // Returns to the body after the last review so that following text is outside the
            // table.
            helper.SetWritingContextBody();

            helper.NewLine();

            // Set by any row; since empty input returned earlier, an extra blank line always
            // follows the table here.
            if(headingWritten)
                helper.NewLine();
        }

        // Methods public static:
        //
        public static void LoadCompletedReviews(IWin32Window owner, BowTieCaseFile file, Hazard[] hazards)
        {
            // Cleared first so that each early return below leaves the cache null.
            _caseFileData = null;

            if (file == null)
                return;

            if ((hazards == null) || (!hazards.Any()))
                return;

            // Without a server there is nothing to query.
            if (String.IsNullOrEmpty(file.Server))
                return;

            //
            // Break up the hazard array into arrays of 16 to allow
            // the web-server to resolve the endpoint query.
            //

            // Function to split array into chunks.
            IEnumerable<T[]> ChunkArrayBy<T>(T[] items, int size) {
              // Collects items until the chunk reaches size, yields it and starts a new one; a
              // remainder is yielded at the end. For 35 hazards and size 16 this gives 16, 16 and
              // 3, and no chunk is ever empty.
              var chunk = new List<T>();
              foreach (var item in items)
              {
                 chunk.Add(item);
                 if (chunk.Count == size)
                 {
                    yield return chunk.ToArray();
                    chunk = new List<T>();
                 }
              }
              if (chunk.Count > 0)
                 yield return chunk.ToArray();
            }

            // The iterator is lazy, so each chunk is built only as the loop below asks for it.
            var hazardChunks = ChunkArrayBy<Hazard>(hazards, 16);

            List<CompletedReview> toShow = new List<CompletedReview>();

            foreach (var hazards1 in hazardChunks)
            {
                // One server request per chunk; a null or empty reply is skipped and the other
                // chunks are still added.
                var data = GetCaseFile(owner, hazards1);

                if ((data != null) && (data.Any()))
                    toShow.AddRange(data);
            }

            _caseFileData = toShow.ToArray();
        }

        /// <summary>
        /// Builds a query such as ServerUrl +
        /// "api/caseFileOpen?Hazard0={guid}&amp;Hazard1={guid}&amp;queryType=6", sends it through
        /// the server exchange and returns the deserialized reply, or null.
        /// </summary>
        private static CompletedReview[] GetCaseFile(IWin32Window owner, Hazard[] hazards)
        {
            //
            // Build endpoint query to run.
            //

            // Get URL.
            var queryStringBuilder = new System.Text.StringBuilder();

            // No separator is added after ServerUrl, so the endpoint path is joined straight onto
            // it.
            queryStringBuilder.Append(BowTieServerCaseFileExchange.Inst.ServerUrl);

            // Endpoint.
            queryStringBuilder.Append(@"api/caseFileOpen?");

            for (int i = 0; i < hazards.Length; i++)
            {
                var riskId = hazards[i].Guid;

                // The ampersand goes only between hazard parameters; the index i numbers them from
                // 0 within each chunk.
                if (i > 0)
                    queryStringBuilder.Append("&");

                queryStringBuilder.Append($"Hazard{i}={riskId}");
            }

            queryStringBuilder.Append("&queryType=6");

            var endPoint = new Uri(queryStringBuilder.ToString());
            // Passed along with the endpoint so the exchange can check it against the server's
            // endpoint version.
            var requiredEndpointVersion = new Version("1.0.0");

            var result = BowTieServerCaseFileExchange.Inst.GetEndPointResult(owner, endPoint, requiredEndpointVersion);

            CompletedReview[] data = null;

            if (result != null)
            {
                // The reply is expected to be a JSON array of review objects.
                data = JsonConvert.DeserializeObject<CompletedReview[]>(result);
            }

            return data;
        }

        /// <summary>
        /// One review record as read from the server's JSON, with properties matched by name; the
        /// string defaults stay in place only when a field is absent, so a JSON null still yields
        /// null, which the writer checks with IsNullOrEmpty.
        /// </summary>
        private sealed class CompletedReview
        {
            public Guid Id { get; set; }
            public Guid? HazardId { get; set; }
            public string Name { get; set; } = "";
            public string Description { get; set; } = "";
            public string Supervisor { get; set; } = "";
            public string Owner { get; set; } = "";
            public bool Completed { get; set; } = false;
            public string Remarks { get; set; } = "";
            public string Participants { get; set; } = "";
            public int? RepeatMonths { get; set; }
            public DateTime? DueDate { get; set; }
            public DateTime? CompleteDateTime { get; set; }
        }
    } //SignOffSection
}
