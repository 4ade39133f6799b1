/*
 * Builds a Word document that lists, for one operation, the activities attached to its bow-tie
 * controls, grouped under the job title responsible for each. GenerateReport passes the case
 * context, the case file title and CurrentOperation to AnalyseActivitiesForAnOperationXL. That
 * method gathers activities from the controls of every threat and consequence under the
 * operation's hazards, and from loosely linked threats and consequences. It then writes one
 * numbered section per job title, saves the file and hands the path to FinishReport.
 * CurrentOperation must be set before GenerateReport is called, or the analysis returns without
 * producing a file.
 */
using Ralnono.Reporting;
using Ralnono.OpenXml.Docx;
using Tordaza.BowTieXP.Data;
using System;
using System.Collections;
using System.DirectoryServices;

namespace BowTieReports
{
	public sealed class ActivitiesByResponsibleReport2 : BowTieReportSectionBase, Tordaza.BowTieXP.Data.IHasTreeViewFilterTopLevelCriteria
	{
		private Operation _cboOperation;
		/// <summary>
		/// Parameterless construction chains to a case file created by CreateEmptyCaseFile, so the
		/// base class always receives a case file.
		/// </summary>
		private ActivitiesByResponsibleReport2() : this(BowTieReportSectionBase.CreateEmptyCaseFile()){}
		public ActivitiesByResponsibleReport2(BowTieCaseFile bowTieCaseFile) : base(bowTieCaseFile){}

		private void GenerateForFirstOperation()
		{
			// Indexes the first operation directly, so the case file must contain at least one
			// operation before this is called.
			this.CurrentOperation = CaseContext.OperationContainer.Operations[0];
			GenerateReport();
		}

		public override string Title
		{
			get
			{
				return ReportStrings.RptActivitiesOfAnOperationByResponsibleXL_Title;
			}
		}
		public override string Category
		{
			get
			{
				return Tordaza.BowTieXP.Data.Properties.Resources.AnalysisActivitiesOfAnOperationByResponsilbeDocx_Description;
			}
		}
		public override string Description
		{
			get
			{
				return "";
			}
		}
		public override BowTieCaseFile.LicenseEnum[] RequiredLicenses
		{
			get
			{
				return new BowTieCaseFile.LicenseEnum[]{BowTieCaseFile.LicenseEnum.BowTieXP | BowTieCaseFile.LicenseEnum.Advanced};
			}
		}
		public override string ReportName
		{
			get
			{
				return Tordaza.BowTieXP.Data.Properties.Resources.AnalysisActivitiesOfAnOperationByResponsibleDocx_WordWheelLabelText;
			}
		}
		public override void GenerateReport()
		{
			AnalyseActivitiesForAnOperationXL(CaseContext, this.CaseFileTitle, this.CurrentOperation, true);
		}
		#region Properties

		public Operation CurrentOperation
		{
			set { _cboOperation = value; }
			get { return _cboOperation; }
		}
		/// <summary>
		/// Builds a new criteria object on every read, requiring the management system,
		/// operations-and-risks, operation and bow-tie group container types.
		/// </summary>
		public Tordaza.BowTieXP.Data.TreeViewFilterTopLevelCrit TvwFilterTopLevelCrit
		{
			get
			{
				Tordaza.BowTieXP.Data.TreeViewFilterTopLevelCrit TvFilterTopLevelCrit = new Tordaza.BowTieXP.Data.TreeViewFilterTopLevelCrit();
				TvFilterTopLevelCrit.Required = new Type[]
				{
					typeof(Tordaza.BowTieXP.Data.ManagementSystemContainer),
					typeof(Tordaza.BowTieXP.Data.OperationsAndRisksContainer),
					typeof(Tordaza.BowTieXP.Data.OperationContainer),
					typeof(Tordaza.BowTieXP.Data.BowTieGroupContainer)
				};
				return TvFilterTopLevelCrit;
			}
		}
		#endregion

		#region Analysis Functions
		private void AnalyseActivitiesForAnOperationXL(BowTieCaseFile bowTieCaseFile, string caseFileName, Operation operation, bool showLinkedControls)
		{
			// A missing case file or operation ends the report silently, without creating or
			// saving any document.
			if (bowTieCaseFile == null || operation == null) return;
            
			// Filled by AddActivitiesOfControl; each key is an activity and each value is read
			// back later as an ArrayList of the controls linked to it.
			Hashtable activityControls = new Hashtable();
			EntityList<Activity> activities = new EntityList<Activity>();
			Hazard[] hazards = Operation.GetHazardsFromOperation(operation);
			foreach (Hazard hazard in hazards)
			{
				foreach (Threat threat in hazard.Threats)
				{
					foreach (BowTieControl bowTieControl in threat.Children)
					{
						AddActivitiesOfControl(bowTieControl, activities, activityControls);
					}
				}
				foreach (Consequence consequence in hazard.Consequences)
				{
					foreach (BowTieControl bowTieControl in consequence.Children)
					{
						AddActivitiesOfControl(bowTieControl, activities, activityControls);
					}
				}
			}

			EntityList<Threat> threats = new EntityList<Threat>();
			EntityList<Consequence> consequences = new EntityList<Consequence>();
			EntityList<Hazard> looseHazards = new EntityList <Hazard>();
			// Threats and consequences reached through loose links are collected here, so their
			// controls contribute activities as well as those found through the hazards above.
			Operation.GetLooselyLinkedThreatsAndConsequencesFromOperation(operation, threats, consequences, looseHazards);
			foreach(Threat threat in threats)
			{
				foreach (BowTieControl bowTieControl in threat.Children)
				{
					AddActivitiesOfControl(bowTieControl, activities, activityControls);
				}
			}
			foreach(Consequence consequence in consequences)
			{
				foreach (BowTieControl bowTieControl in consequence.Children)
				{
					AddActivitiesOfControl(bowTieControl, activities, activityControls);
				}
			}

			EntityList<JobTitle> jobTitles = new EntityList<JobTitle>();
			// Each distinct responsible job title is added once, and null-value titles are
			// skipped. Activities with no responsible are therefore never listed under any
			// heading.
			foreach (Activity activity in activities) if (!jobTitles.Contains(activity.Responsible) && !activity.Responsible.IsNullValue) jobTitles.Add(activity.Responsible);
			activities.Sort();

			TypeDescription tdOperation = bowTieCaseFile.GetTypeDescriptionObject(typeof(Operation));
			TypeDescription tdActivity = bowTieCaseFile.GetTypeDescriptionObject(typeof(Activity));
			TypeDescription tdHazard = bowTieCaseFile.GetTypeDescriptionObject(typeof(Hazard));
			TypeDescription tdControl = bowTieCaseFile.GetTypeDescriptionObject(typeof(BowTieControl));
			string strSubTitle = bowTieCaseFile.ToTerm(string.Format(ReportStrings.RptActivitiesOfAnOperationByResponsible_SubTitle, operation.Text));
			
			DocxHelper docx = DocxHelperFactory.CreateDocxHelper();
			string filePath = BowTieReportSectionBase.GenerateOutputFileName() + docx.FileExtension;
			docx.SetFontBaseProperties(7);
			docx.CaseFileName = caseFileName;
			docx.SubTitle = strSubTitle;
			DocxHelperFactory.InitializeDocument(docx, true);
			int i = 1;
			jobTitles.Sort();
			// Write header
			docx.SetFont(docx.FontHeader1);
			docx.Write(bowTieCaseFile.ToTerm(Tordaza.BowTieXP.Data.Properties.Resources.RptActivityReviewOperation) + operation.Text);

			// Numbers the job title headings from 1 in sorted order, so the third title gets the
			// prefix 3.
			i = 1;
			foreach(JobTitle jobTitle in jobTitles)
			{
				docx.NewLine();
				docx.SetFont(docx.FontHeader2);
				docx.Write(i + Tordaza.BowTieXP.Data.Properties.Resources.RptActivityReviewResponsibleHeader + jobTitle.Text);

				// The six widths add up to 100, the same total as the two-column rows used for
				// linked controls.
				int[] colWidths = new int[] { 6, 23, 25, 24, 11, 11 };
				// This one set of value cells is reused for every activity row. Each row
				// overwrites all six values before it is written.
				Cell[] cellsValues = docx.GetNewCells(colWidths);
				foreach(Cell cell in cellsValues)
				{
					cell.Borders = true;
				}
				Cell[] cellsHeader = docx.GetNewCells(colWidths);
				Cell.SetBorders(cellsHeader, true);
				Cell.SetFont(cellsHeader, docx.FontTableColumnHeader);
				cellsHeader[0].Value = tdActivity.ActiveDescription;
				cellsHeader[1].Value = tdActivity.GetPropertyDescription(Tordaza.BowTieXP.Data.Properties.Resources.propertyName);
				cellsHeader[2].Value = tdActivity.GetPropertyDescription(Tordaza.BowTieXP.Data.Properties.Resources.propertyDescription);
				cellsHeader[3].Value = tdActivity.GetPropertyDescription(Tordaza.BowTieXP.Data.Properties.Resources.propertyVerification);
				cellsHeader[4].Value = tdActivity.GetPropertyDescription(Tordaza.BowTieXP.Data.Properties.Resources.propertyFrequency);
				cellsHeader[5].Value = tdActivity.GetPropertyDescription(Tordaza.BowTieXP.Data.Properties.Resources.propertyCategory);
				ArrayList activitiesList = new ArrayList();
				foreach(Activity activity in activities)
				{
					// Compares by object reference through the casts, so an activity matches only
					// the exact JobTitle instance collected above.
					if ((object)activity.Responsible == (object)jobTitle) 
					{
						activitiesList.Add(activity);
					}

				}
				// A job title whose activities did not match by reference gets an italic note
				// instead of a table.
				if (activitiesList.Count == 0)
				{
					docx.NewLine();
					docx.SetFont(docx.FontNormalItalic);
					docx.Write(ReportStrings.RptActivitiesOfAnOperationByResponsible_NoAssociatedActivities);
				}
				else
				{
					docx.WriteTableRow(cellsHeader);
					// Called right after the column header row has been written.
					docx?.SetAsHeaderRow(true);
					foreach (Activity activity in activitiesList)
					{
						cellsValues[0].Value = activity.Code;
						cellsValues[0].Font = docx.FontTableColumnHeader;
						cellsValues[1].Value = activity.Name;
						cellsValues[2].Value = activity.Description;
						cellsValues[3].Value = activity.Verification;
						// Null-value frequencies and categories are written as empty strings
						// rather than as their text.
						cellsValues[4].Value = activity.Frequency.IsNullValue ? "" : activity.Frequency.Text;
						cellsValues[5].Value = activity.Category.IsNullValue ? "" : activity.Category.Text;
						docx.WriteTableRow(cellsValues);
						if (showLinkedControls)
						{
							ArrayList bowTieControlsList = new ArrayList();
							// An activity with no entry in the table keeps the empty list, and the
							// placeholder row below is written for it.
							if(activityControls.ContainsKey(activity))
							{
								bowTieControlsList = (ArrayList)activityControls[activity];
							}
							string strActivityCtls = bowTieCaseFile.ToTerm(string.Format(
								ReportStrings.RptActivitiesOfAnOperationByResponsible_Activity0IsLinkedToTheseControls,
								activity.Code));
							// The narrow first column stays empty, so the italic text is indented
							// under the activity code column.
							int[] colWidthsItalic = new int[] { 6, 94 };
							Cell[] cellsActivityCtls = docx.GetNewCells(colWidthsItalic);
							Cell.SetFont(cellsActivityCtls, docx.FontNormalItalic);
							Cell[] cellsCtls = docx.GetNewCells(colWidthsItalic);
							Cell.SetFont(cellsCtls, docx.FontNormalItalic);
							foreach (Cell cell in cellsCtls) cell.ForegroundColor = System.Drawing.Color.DarkBlue;
							cellsActivityCtls[1].Value = strActivityCtls;
							docx.WriteTableRow(cellsActivityCtls);
							if(bowTieControlsList.Count == 0)
							{
								// When no controls are linked, a dashed placeholder row is written
								// so the heading row is not left without a row under it.
								cellsCtls[1].Value = "    -------------";
								docx.WriteTableRow(cellsCtls);
							}
							else
							{
								foreach (BowTieControl bowTieControl in bowTieControlsList)
								{
									GraphableEntity[] grEntities = this.GetCausesAndDamagesFromControl(bowTieControl);
									string strCtl = "";
									int sp = 0;
									foreach (GraphableEntity grEntity in grEntities)
									{
										// Before each entity, sp copies of six spaces are added,
										// and all entities are joined into one string. For
										// entities A, B and C this gives "A", then six spaces and
										// "B", then twelve spaces and "C".
										for (int s = 0; s < sp; s++) strCtl += "      ";
										strCtl += string.Format("{0} - {1}", grEntity.GetAbbreviatedTypeDescription(), grEntity.Text);
										sp++;
									}
									cellsCtls[1].Value = strCtl;
									docx.WriteTableRow(cellsCtls);
								}
							}
							docx.NewLine();
						}
					}
				}
				i++;
			}

			// The document is saved to the generated path first, and then that same path is passed
			// to FinishReport.
			docx.SaveDocument(filePath);
			BowTieReportSectionBase.FinishReport(filePath);
		}

		#endregion
	}

}
