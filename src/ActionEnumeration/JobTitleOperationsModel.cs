/*
 * Builds a diagram rooted at a job title that lists the operations linking to it, and exports it
 * as SVG through ToXml. GetChildEntities supplies what the base class draws.
 */
namespace ActionEnumeration
{
	sealed class JobTitleOperationsModel : BowTieDiagramBase, IXmlExportable
	{
		public JobTitleOperationsModel(Tordaza.BowTieXP.Data.JobTitle jobTitle)
		{
			RootEntity = jobTitle;
			KindValue = BowTieDiagramBase.DiagramKind.ThreatsAndConsequences;
			DiagramTitle = jobTitle.OwningBowTieCaseFile.ToTerm(StringTable.GetResourceString(277652));
			DiagramDescription = jobTitle.OwningBowTieCaseFile.ToTerm(DiagramStrings.JobTitleOperationsModel_Description);
		}

		public override Tordaza.BowTieXP.Data.BowTieCaseFile.LicenseEnum RequiredLicense
		{
			get
			{
				return Tordaza.BowTieXP.Data.BowTieCaseFile.LicenseEnum.BowTieXP | Tordaza.BowTieXP.Data.BowTieCaseFile.LicenseEnum.Advanced;
			}
		}

		public override Tordaza.BowTieXP.Data.EntityList<Tordaza.BowTieXP.Data.Entity> GetChildEntities()
		{
			Tordaza.BowTieXP.Data.EntityList<Tordaza.BowTieXP.Data.Entity> entities = new Tordaza.BowTieXP.Data.EntityList<Tordaza.BowTieXP.Data.Entity>();

			Tordaza.BowTieXP.Data.JobTitle jobTitle = (Tordaza.BowTieXP.Data.JobTitle)Root;
			foreach (Tordaza.BowTieXP.Data.PropertyBackLink backLink in jobTitle.PropertyBackLinks)
			{
				if (backLink.IsOnClipboard)
				{
					continue;
				}
				// An operation counts whichever of its properties points at the job title, and
				// hazards and other owners are left out.
				if (backLink.PropertyOwner is Tordaza.BowTieXP.Data.Operation) 
				{
					entities.Add(backLink.PropertyOwner);
				}
			}

			// No sort is applied here, so entities keep the order in which the back-links are
			// enumerated.
			return entities;
		}

		public System.Xml.XmlDocument ToXml()
		{
			return CreateSvgDocument();
		}
	}
}
