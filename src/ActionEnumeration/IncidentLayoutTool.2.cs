using System.Collections.Generic;
using System.Xml;
using Northwoods.Go;
using Tordaza.BowTieXP.Data;
using Tordaza.BowTieXP.Data.Incidents;

namespace ActionEnumeration
{
	internal sealed partial class IncidentLayoutTool
	{
		private GoView view;
		private readonly Dictionary<Entity, DiagramItem> displayItems = new Dictionary<Entity, DiagramItem>();

		public override GoView View { get { return view; } }
		public override DiagramItem HitTest(Entity entity) { return null; }
		public override DiagramItem HitTest(Entity entity, IBowTieList list) { return null; }
		public override void ApplyLayout() { }
		public override bool IsCollapsed { get { return false; } }
		public override bool HasHandles { get { return false; } }
		public override void RefreshLayout() { }
		public override void ClearSelection() { }
		public XmlDocument ToXml() { return null; }
	}
}
