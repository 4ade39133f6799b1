/*
 * Adds orthogonal midpoint routing values and an orientation to the base incident edge. These
 * setters assign directly, without a writability check. Serialize writes the four values inside an
 * RcaEdge element, and Deserialize reads them back only as far as the reader's file version
 * allows.
 */
using Tordaza.BowTieXP.Notifications;

namespace Tordaza.BowTieXP.Data.Incidents {
	[TypeDescription("Connector", "Connectors", "Conn.")]
	public class RcaEdge : BaseIncidentEdge
	{
		public RcaEdge(BowTieCaseFile caseFile) : base(caseFile)
		{
		}


        float mOrthoMidPosition = 0.0f;
        [PropertyDescription("OrthoMidPoint", PropertyCategory.None)]
        [Searchable]
        public float OrthoMidPoint
        {
            get { return mOrthoMidPosition; }
            set { mOrthoMidPosition = value; }
        }

        bool mUseOrthoMidPoint = false;
        [PropertyDescription("UseOrthoMidPoint", PropertyCategory.None)]
        [Searchable]
        public bool UseOrthoMidPoint
        {
            get { return mUseOrthoMidPoint; }
            set { mUseOrthoMidPoint = value; }
        }

        bool mOrthoMidIsVertical = false;
        [PropertyDescription("OrthoMidIsVertical", PropertyCategory.None)]
        [Searchable]
        public bool OrthoMidIsVertical
        {
            get { return this.mOrthoMidIsVertical; }
            set { this.mOrthoMidIsVertical = value; }
        }

        RcaEdgeOrientation oOrientation = RcaEdgeOrientation.Horizontal;
        [Searchable]
        [PropertyDescription("Orientation", PropertyCategory.None)]
        public RcaEdgeOrientation Orientation
        {
            get {return oOrientation; }
            set {oOrientation = value; }
        }

		#region CopyPropertiesFrom

        internal override void Serialize(BowTieXmlWriter op)
        {
            op.BeginElement("RcaEdge");
            base.Serialize(op);
            op.WriteValue("UseOrthoMidPoint", this.UseOrthoMidPoint);
            // The float is widened to double for writing and narrowed back when read. Orientation
            // is written as its enum name and parsed back with ReadEnumElement.
            op.WriteValue("OrthoMidPoint", (double)this.OrthoMidPoint);
            op.WriteValue("OrthoMidIsVertical", this.OrthoMidIsVertical);
            op.WriteValue("Orientation", this.Orientation.ToString());
            op.EndElement();
        }

        internal override void Deserialize(XmlCaseReader op)
        {
            op.BeginElement("RcaEdge");
            base.Deserialize(op);
            // Files from Version100920 on carry all four values. Files from PositionsAdded up to
            // that version get a non-vertical midpoint taken from PositionY. Older files keep the
            // defaults of midpoint 0 and Horizontal orientation. UseOrthoMidPoint stays false in
            // both older cases.
            if (op.fileVersion >= FileVersion.Version100920)
            {
                this.UseOrthoMidPoint = op.ReadBoolElement("UseOrthoMidPoint");
                this.OrthoMidPoint = (float)op.ReadDoubleElement("OrthoMidPoint");
                this.OrthoMidIsVertical = op.ReadBoolElement("OrthoMidIsVertical");
                this.Orientation = (RcaEdgeOrientation)op.ReadEnumElement("Orientation", typeof(RcaEdgeOrientation));
            }
            else if (op.fileVersion >= FileVersion.PositionsAdded)
            {
                this.OrthoMidIsVertical = false;
                this.OrthoMidPoint = PositionY;
            }

            // The element is closed on every version path, so the reader stays aligned for the
            // next entity.
            op.EndElement();
        }
		#endregion
	}
}
