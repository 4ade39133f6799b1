/*
 * Builds a diagram rooted at a job title, showing the hazards it is accountable for and the
 * operations that link to it, and exports it as SVG through ToXml. The constructor sets the root,
 * kind, title and description, and GetChildEntities supplies the entities the base class draws.
 */
namespace ActionEnumeration
{
	sealed class JobTitleHazardsOperationsModel : BowTieDiagramBase, IXmlExportable
	{
		public JobTitleHazardsOperationsModel(Tordaza.BowTieXP.Data.JobTitle jobTitle)
		{
			RootEntity = jobTitle;
			KindValue = BowTieDiagramBase.DiagramKind.ThreatsAndConsequences;
			DiagramTitle = jobTitle.OwningBowTieCaseFile.ToTerm(StringTable.GetResourceString(277702));
			DiagramDescription = jobTitle.OwningBowTieCaseFile.ToTerm(DiagramStrings.JobTitleHazardsAndOperationsModel_Description);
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
				// Back-links from entities held on the clipboard are skipped, so copied items stay
				// out of the diagram.
				if (backLink.IsOnClipboard)
				{
					continue;
				}
				// Because && binds tighter than ||, a hazard counts only when its Accountable is
				// this job title, while an operation counts whichever of its properties points
				// here.
				if (backLink.PropertyOwner is Tordaza.BowTieXP.Data.Hazard
 && ((Tordaza.BowTieXP.Data.Hazard)backLink.PropertyOwner).Accountable == jobTitle
 || backLink.PropertyOwner is Tordaza.BowTieXP.Data.Operation)
				{
					entities.Add(backLink.PropertyOwner);
				}
			}

			// The list is sorted before it is returned, so the order of the back-links does not
			// affect the diagram.
			BowTieDiagramBase.EntityComparer.SortEntities(entities);

			return entities;
		}

		public System.Xml.XmlDocument ToXml()
		{
			return CreateSvgDocument();
		}
	}
}
