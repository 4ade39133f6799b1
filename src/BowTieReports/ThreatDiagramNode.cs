/*
 * Builds a diagram rooted on a threat whose child entities are that threat's operations, with
 * localized title and description. The diagram can be exported as SVG XML.
 */
using System.Windows.Forms;
using Northwoods.Go;
using System.Xml;
using Tordaza.BowTieXP.Data;

namespace BowTieReports
{
	sealed partial class ThreatDiagramNode : BowTieDiagramBase, IXmlExportable
	{
		public ThreatDiagramNode(Threat threat)
		{
			RootEntity = threat;
			KindValue = DiagramKind.ThreatsAndConsequences;
			DiagramTitle = threat.OwningBowTieCaseFile.ToTerm(DiagramStrings.ThreatPanel_TableFormat_MyThreats_Row);
			DiagramDescription = RootEntity.OwningBowTieCaseFile.ToTerm(DiagramStrings.ThreatOperationsModel_Description);

		}


		public override EntityList<Entity> GetChildEntities()
		{
			EntityList<Entity> EL = new EntityList<Entity>();
			var MyThreat = Root as Threat;
			// Copies the threat's operations into a new list in their existing order.
			foreach (var op in MyThreat.Operations)
			{
				EL.Add(op);
			}
			return EL;
		}

		public XmlDocument ToXml()
		{
			return CreateSvgDocument();
		}
	}
}
