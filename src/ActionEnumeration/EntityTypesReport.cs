/*
 * Builds a Word document of color legends, one section per colorable entity type. GenerateReport
 * hands the case file and its title through RunTheReport to WriteDocument, which sets up a
 * DocxHelper and then asks SortTypes for the types to include. For each type, WriteDocument writes
 * the type's plural name as a heading and inserts a legend image. It then saves the document under
 * one generated file name and passes that same name to FinishReport.
 */
namespace ActionEnumeration;

using CaseFile = Tordaza.BowTieXP.Data.BowTieCaseFile;
using Tordaza.BowTieXP.Data;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;

public sealed class EntityTypesReport : BowTieReportSectionBase
{
        [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
        private List<Type> selectedTypes;

		#region SelectedTypes
		/// <summary>
		/// When null, no filter by selection is applied; otherwise SortTypes keeps only the types
		/// in this list.
		/// </summary>
		public List<Type> SelectedTypes
		{
			get { return selectedTypes; }
			set { selectedTypes = value; }
		}
		#endregion // SelectedTypes

		#region Constructors
		/// <summary>
		/// Chains to the public constructor with an empty case file from the base class.
		/// </summary>
		private EntityTypesReport()
            : this (BowTieReportSectionBase.CreateEmptyCaseFile())
		{
		}
		
		public EntityTypesReport(CaseFile caseFile)
			: base(caseFile)
		{
		}
		
		private void RunReport()
		{
			GenerateReport();
		}
		#endregion // Constructors

		#region Public properties and methods
		public override string Title
		{
			get { return ReportStrings.RptColorLegend_ColorLegends; }
		}
			
		public override string Category
		{
			get { return ReportStrings.Report_Category_Other; }
		}
		
		public override string Description
		{
			get { return ""; }
		}

		/// <summary>
		/// Get the license type necessary to run this report.
		/// </summary>
		public override CaseFile.LicenseEnum[] RequiredLicenses
		{
			get { return new CaseFile.LicenseEnum[] { CaseFile.LicenseEnum.AnyLicense }; }
		}

		public override string ReportName
		{
			get { return ("Eg0210"); }
		}
		#endregion // Public properties and methods

		#region BuildForm

		public override void GenerateReport()
		{
			RunTheReport(CaseContext, CaseFileTitle);
		}
		
		private void RunTheReport(CaseFile caseFile, string caseFileTitle)
		{
			WriteDocument(caseFile, caseFileTitle);
		}
		
		private void WriteDocument(CaseFile caseFile, string caseFileTitle)
		{
			TypeDescription entityDescription = caseFile.GetTypeDescriptionObject(typeof(Hazard));
			string reportTitle = ReportStrings.RptColorLegend_ColorLegends;
				
			// A blank or whitespace-only title is replaced by the localized "untitled" string
			// before the helper gets it.
			if (caseFileTitle.Trim().Length == 0)
				caseFileTitle = ReportStrings.Report_Untitled;

			Ralnono.OpenXml.Docx.DocxHelper helper = DocxHelperFactory.CreateDocxHelper();
			// This one name is used both to save the document and to finish the report, so the two
			// calls refer to the same file.
			string headerFileExtension = BowTieReportSectionBase.GenerateOutputFileName() + helper.FileExtension;
			helper.CaseFileName = caseFileTitle;
#pragma warning disable CA1416 // MS says property is Windows-only, but its not
			helper.SubTitle = reportTitle;
			DocxHelperFactory.InitializeDocument(helper, false);
#pragma warning restore CA1416

			// Every section after the first starts on a new page, so the document does not begin
			// with an empty page.
			bool firstSection = true;

			foreach (Type type in SortTypes(caseFile))
			{
				if (firstSection)
					firstSection = false;
				else
					helper.NewPage();

				helper.SetFont(helper.FontHeader1);
				helper.Write(caseFile.GetPluralTypeDescription(type));
				helper.NewLine();

				// The legend builder may return null, in which case the type keeps only its
				// heading; a returned image is disposed once the helper has inserted it.
				Image image = LegendImageBuilder.CreateColorLegend(5f, type, true, LegendImageBuilder.LegendOutputKind.Metafile, caseFile);
				if (image != null)
				{
					helper.InsertImage(image, image.Width, image.Height);
					image.Dispose();
				}
			}

			// Save to a file.
			helper.SaveDocument(headerFileExtension);

			//	Open the file created.
#pragma warning disable CA1416 // MS says property is Windows-only, but its not
			BowTieReportSectionBase.FinishReport(headerFileExtension);
#pragma warning restore CA1416
		}

		/// <summary>
		/// Keeps types that implement IHasColors, for which HasNullValue returns true, that are
		/// licensed and selected, and that are neither TimelineColumn nor MaturityLevel, then
		/// orders them by plural description.
		/// </summary>
		private List<Type> SortTypes(CaseFile caseFile)
		{
			List<Type> types = new List<Type>();

			List<string> categories = new List<string>();
			Dictionary<Type, string> catByType = new Dictionary<Type, string>();
			foreach (Type type in Entity.AllEntityTypes)
			{
				if (!typeof(IHasColors).IsAssignableFrom(type))
					continue;

				if (!Tordaza.BowTieXP.Data.BowTieCaseFile.HasNullValue(type))
					continue;

				if (!caseFile.IsLicensedType(type))
					continue;

				// If we are to only include selected types
				if (SelectedTypes != null && !SelectedTypes.Contains(type))
					continue;

				// Never use timeline columns in this report.
				// Dates are not color coded.
				if (type == typeof(Tordaza.BowTieXP.Data.Incidents.TimelineColumn))
					continue;

				// Never use maturity levels in this report.
				if (type == typeof(MaturityLevel))
					continue;

				string category = caseFile.GetPluralTypeDescription(type);
				if (!categories.Contains(category))
					categories.Add(category);

				catByType[type] = category;
			}

			// Categories are sorted alphabetically; for example, a type described as
			// "Consequences" is listed before one described as "Hazards".
			categories.Sort();

			foreach (string category in categories)
				foreach (Type type in catByType.Keys)
					if (catByType[type] == category)
						if (!types.Contains(type))
							types.Add(type);

			return types;
		}
		#endregion // BuildForm

}
