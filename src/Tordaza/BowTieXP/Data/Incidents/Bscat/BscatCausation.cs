using System;
using System.Collections.Generic;
using System.Text;
using System.Linq;
using Tordaza.BowTieXP.Core.Incidents;
using Tordaza.BowTieXP.Core.Incidents.Sif;
using Tordaza.BowTieXP.Core.Incidents.Sir;
using Tordaza.BowTieXP.Notifications;

namespace Tordaza.BowTieXP.Data.Incidents.Bscat {
	/// <summary>
	/// Causation for one incident, holding cause lists, a free-text description and an inadequate
	/// flag for each of the three levels. The cause lists are written and read as references, while
	/// the SIR answers are written and read as whole entities.
	/// </summary>
	[TypeDescription("BSCAT Causation", "BSCAT Causations", "Assmnt.")]
    public class BscatCausation : GraphableEntity, 
		IHasThreeLevelsOfCauseLinks, IHasLevel1CauseLinks,
		IHasLevel2CauseLinks, IHasLevel3CauseLinks, IHasSirAnswers {
		#region Private Fields
		private EntityList<BscatLevel1Cause> causes1;
		private EntityList<BscatLevel2Cause> causes2;
		private EntityList<BscatLevel3Cause> causes3;
		private EntityList<SirQuestionAnswer> sirQuestionAnswers;
		private string level1Description = "";
		private string level2Description = "";
		private string level3Description = "";
		private bool level1SystemlInadequate = false;
		private bool level2StandardInadequate = false;
		private bool level3ComplianceInadequate = false;
		#endregion
		#region Constructor
		public BscatCausation(BowTieCaseFile p) : base(p) {
			this.causes1 = new EntityList<BscatLevel1Cause>(this, true);
			this.causes2 = new EntityList<BscatLevel2Cause>(this, true);
			this.causes3 = new EntityList<BscatLevel3Cause>(this, true);
			this.sirQuestionAnswers = new EntityList<SirQuestionAnswer>(this, false);
		}
		#endregion
		#region Public Properties - Root Cause Analysis
		[PropertyDescription("#BscatLevel1Cause@s# Description", PropertyCategory.None)]
		
		[Searchable(
			 UseInSpellCheck = true,
			 UseInTextSearch = true,
			 ExcludeFromExtraInfo = true,
			 UseAutoComplete = true)]
		public string Level1Description {
			get { return this.level1Description; }
			set {
				// The edit check runs before the field changes, so a refused edit leaves the old
				// text in place. Deserialize also assigns through these setters, so the check runs
				// during loading too.
				this.EnsureWritable();
				this.level1Description = value;
			}
		}
		
		[PropertyDescription("#BscatLevel2Cause@s# Description", PropertyCategory.None)]
		
		[Searchable(
			 UseInSpellCheck = true,
			 UseInTextSearch = true,
			 ExcludeFromExtraInfo = true,
			 UseAutoComplete = true)]
		public string Level2Description {
			get { return this.level2Description; }
			set {
				this.EnsureWritable();
				this.level2Description = value;
			}
		}
		[PropertyDescription("#BscatLevel3Cause@s# Description", PropertyCategory.None)]
		[Searchable(
			 UseInSpellCheck = true,
			 UseInTextSearch = true,
			 ExcludeFromExtraInfo = true,
			 UseAutoComplete = true)]
		public string Level3Description {
			get { return this.level3Description; }
			set {
				this.EnsureWritable();
				this.level3Description = value;
			}
		}
		#endregion
		#region Public Properties - Bscat
		[CollectionType(true, typeof(BscatLevel1Cause),
			 ExcludeFromExtraInfo = true)]
		[PropertyDescription("#ItemType@m#", PropertyCategory.None)]
		public EntityList<BscatLevel1Cause> BscatLevel1Causes {
			get { return this.causes1; }
		}
		[CollectionType(true, typeof(BscatLevel2Cause),
			 ExcludeFromExtraInfo = true)]
		[PropertyDescription("#ItemType@m#", PropertyCategory.None)]
		public EntityList<BscatLevel2Cause> BscatLevel2Causes {
			get { return this.causes2; }
		}
		[CollectionType(true, typeof(BscatLevel3Cause),
			 ExcludeFromExtraInfo = true)]
		[PropertyDescription("#ItemType@m#", PropertyCategory.None)]
		public EntityList<BscatLevel3Cause> BscatLevel3Causes {
			get { return this.causes3; }
		}

		[PropertyDescription("#ItemType@m#", PropertyCategory.None)]
		[CollectionType(false, typeof(SirQuestionAnswer),
			ExcludeFromExtraInfo = true)]
		public EntityList<SirQuestionAnswer> SirQuestionAnswers {
			get { return this.sirQuestionAnswers; }
		}
		#endregion
		#region Inadequate Flags
		[PropertyDescription("System Inadequate", PropertyCategory.None)]
		[Searchable(
			UseInSpellCheck = false,
			UseInTextSearch = false,
			UseAutoComplete = false)]
		 public bool SystemInadequate {
			get { return this.level1SystemlInadequate; }
			set {
				EnsureWritable();
				this.level1SystemlInadequate = value;
			}
		}
		[PropertyDescription("Standard Inadequate", PropertyCategory.None)]
		[Searchable(UseInSpellCheck = false,
			UseInTextSearch = false,
			UseAutoComplete = false)]
		public bool StandardInadequate {
			get { return this.level2StandardInadequate; }
			set {
				EnsureWritable();
				this.level2StandardInadequate = value;
			}
		}
		[PropertyDescription("Compliance Inadequate", PropertyCategory.None)]
		[Searchable(UseInSpellCheck = false,
			UseInTextSearch = false,
			UseAutoComplete = false)]
		public bool ComplianceInadequate {
			get { return this.level3ComplianceInadequate; }
			set {
				EnsureWritable();
				this.level3ComplianceInadequate = value;
			}
		}
		#endregion
		#region Public Properties - Miscellaneous
		/// <summary>Used to position the object on the incident page.</summary>
		[PropertyDescription("PositionX", PropertyCategory.None)]
		
		[Searchable]
		public override float PositionX {
			get { return base.PositionX; }
			set { base.PositionX = value; }
		}

		/// <summary>Used to position the object on the incident page.</summary>
		[PropertyDescription("PositionY", PropertyCategory.None)]
		[Searchable]
		public override float PositionY {
			get { return base.PositionY; }
			set { base.PositionY = value; }
		}
		#endregion
        #region Public Convenience Properties
        public IncidentDiagram Incident {
			get {
				// Walks up the parent chain and returns the first ancestor whose exact type is
				// IncidentDiagram. A subclass of IncidentDiagram does not match, and null is
				// returned when no ancestor matches.
				for (Entity e = this.Parent; e != null; e = e.Parent) {
					if (e.GetType() == typeof(IncidentDiagram)) {
						return (IncidentDiagram)e;
					}
				}
				return null;
			}
		}
		#endregion
		#region Validation
		public override ValidationError[] Validate() {
			// Always valid: no rule is checked for this entity.
			return new ValidationError[0];
		}
#endregion
		#region Display Properties
		public override string Text {
			get {
				return GetTypeDescription();
			}
		}
		public override Entity.ImageIndex TreeViewImageIndex {
			get { return Entity.ImageIndex.BallPurple; }
		}
		public override AbstractListViewColumn[] CreateColumnHeaders() {
			AbstractListViewColumn[] cols = new AbstractListViewColumn[3];
			cols[0] = new AbstractListViewColumn();
			cols[0].Text = this.GetPropertyDescription("BscatLevel1Causes");
			cols[1] = new AbstractListViewColumn();
			cols[1].Text = this.GetPropertyDescription("BscatLevel2Causes");
			cols[2] = new AbstractListViewColumn();
			cols[2].Text = this.GetPropertyDescription("BscatLevel3Causes");
			return cols;
		}
		/// <summary>
		/// Builds one cell per level, in the same order as CreateColumnHeaders. Each cell joins the
		/// cause texts with ", " and no trailing separator, so causes "A" and "B" give "A, B" and
		/// an empty level gives "".
		/// </summary>
		public override AbstractListViewItem CreateListViewItem() {
			StringBuilder t1 = new StringBuilder();
			StringBuilder t2 = new StringBuilder();
			StringBuilder t3 = new StringBuilder();
			for (int t = 0; t < this.BscatLevel1Causes.Count; ++t) {
				t1.AppendFormat("{0}{1}", this.BscatLevel1Causes[t].Text, t < this.BscatLevel1Causes.Count - 1 ? ", " : "");
			}
			for (int t = 0; t < this.BscatLevel2Causes.Count; ++t) {
				t2.AppendFormat("{0}{1}", this.BscatLevel2Causes[t].Text, t < this.BscatLevel2Causes.Count - 1 ? ", " : "");
			}
			for (int t = 0; t < this.BscatLevel3Causes.Count; ++t) {
				t3.AppendFormat("{0}{1}", this.BscatLevel3Causes[t].Text, t < this.BscatLevel3Causes.Count - 1 ? ", " : "");
			}
			AbstractListViewItem i = new AbstractListViewItem(t1.ToString());
			i.SubItems.Add(new AbstractListViewSubItem(t2.ToString()));
			i.SubItems.Add(new AbstractListViewSubItem(t3.ToString()));
			// The row carries the entity itself so a selected row maps back to this causation.
			i.Tag = this;
			return i;
		}
		public override IBowTieList Children {
			// A new empty list on every call, so the causes never show as tree children of this
			// node.
			get { return new EntityList<Entity>(); }

		}

		public override bool LeftToRight {
			// Always throws, so callers must not ask a causation for a direction.
			get { throw new ArgumentException("LeftToRight should never be called on a bscat causation"); }
		}

		/// <summary>
		/// Each text is followed by "\n" and the result is trimmed. "A" and "B" give "A\nB", and an
		/// empty level gives "". Trim also strips leading and trailing whitespace from the first
		/// and last texts.
		/// </summary>
		public void GetCausationsAsText(out string l1, out string l2, out string l3) {
			l1 = "";
			foreach (BscatLevel1Cause b1 in BscatLevel1Causes) {
				l1 = l1 + b1.Text + "\n";
			}
			l2 = "";
			foreach (BscatLevel2Cause b2 in BscatLevel2Causes) {
				l2 = l2 + b2.Text + "\n";
			}
			l3 = "";
			foreach (BscatLevel3Cause b3 in BscatLevel3Causes) {
				l3 = l3 + b3.Text + "\n";
			}
			l1 = l1.Trim();
			l2 = l2.Trim();
			l3 = l3.Trim();
		}
#endregion
		#region Summary Writing
		/// <summary>
		/// Element order here must match Deserialize, which reads the same names in the same
		/// sequence. Positions are widened to double for writing and narrowed back to float on
		/// reading.
		/// </summary>
		internal override void Serialize(BowTieXmlWriter w) {
			w.BeginElement("BscatCausation");
			base.Serialize(w);
			w.WriteValue("PositionX", (double)PositionX);
			w.WriteValue("PositionY", (double)PositionY);
			w.WriteValue("Level1Description", Level1Description);
			w.WriteValue("Level2Description", Level2Description);
			w.WriteValue("Level3Description", Level3Description);
			w.WriteValue("SystemInadequate", SystemInadequate);
			w.WriteValue("StandardInadequate", StandardInadequate);
			w.WriteValue("ComplianceInadequate", ComplianceInadequate);
			w.WriteNonEmptyList(this.BscatLevel1Causes, "Level1Causes");
			w.WriteNonEmptyList(this.BscatLevel2Causes, "Level2Causes");
			w.WriteNonEmptyList(this.BscatLevel3Causes, "Level3Causes");
			w.WriteEntityList(this.Actions, "Actions");
			w.WriteNonEmptyList(this.DocumentLinks, "DocumentLinks");
			w.WriteEntityList(this.SirQuestionAnswers, "SirAnswers");
			w.EndElement();
		}
		#endregion
		#region Legacy File Loading
		internal override void Deserialize(XmlCaseReader r) {
			r.BeginElement("BscatCausation");
			base.Deserialize(r);
			// Files older than these version checks lack the matching elements, so positions, the
			// three flags and the SIR answers keep their current values for such files.
			if (r.fileVersion >= FileVersion.PositionsAdded) {
				PositionX = (float)r.ReadDoubleElement("PositionX");
				PositionY = (float)r.ReadDoubleElement("PositionY");
			}
			Level1Description = r.ReadStringElement("Level1Description");
			Level2Description = r.ReadStringElement("Level2Description");
			Level3Description = r.ReadStringElement("Level3Description");
			if (r.fileVersion >= FileVersion.FileVersion38) {
				SystemInadequate = r.ReadBoolElement("SystemInadequate");
				StandardInadequate = r.ReadBoolElement("StandardInadequate");
				ComplianceInadequate = r.ReadBoolElement("ComplianceInadequate");
			}
			r.ReadEntityReferences(BscatLevel1Causes, "Level1Causes");
			r.ReadEntityReferences(BscatLevel2Causes, "Level2Causes");
			r.ReadEntityReferences(BscatLevel3Causes, "Level3Causes");
			r.ReadEntityList(Actions, "Actions");
			r.ReadEntityReferences(DocumentLinks, "DocumentLinks");
			if (r.fileVersion >= FileVersion.FileVersion4003) r.ReadEntityList(SirQuestionAnswers, "SirAnswers");

			r.EndElement();
		}
#endregion
		#region Custom SIR Methods

		/// <summary>
		/// These properties return a new list on each call, so changing the result does not change
		/// the stored causes. Cast throws if an element is not of the requested type.
		/// </summary>
		public IEnumerable<Level1Cause> Level1Causes {
			get { return causes1.Cast<Level1Cause>().ToList(); }
		}
		/// <summary>
		/// Only level 1 merges the SIR answers into its text. Levels 2 and 3 return the plain
		/// description.
		/// </summary>
		public string FreeLevel1Text { get { return SirUtil.GetLevel1CauseDescriptionWithSirAnswers(this, this.Level1Description); } }
		public IEnumerable<Level2Cause> Level2Causes {
			get { return causes2.Cast<Level2Cause>().ToList(); }
		}

		public string FreeLevel2Text { get { return Level2Description; } }
		public IEnumerable<Level3Cause> Level3Causes {
			get { return causes3.Cast<Level3Cause>().ToList(); }
		}

		public string FreeLevel3Text { get { return Level3Description; } }

		#endregion
	}
}
