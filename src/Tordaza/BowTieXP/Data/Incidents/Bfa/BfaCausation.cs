/*
 * Models one BFA causation node on an incident diagram: three free-text descriptions, one per
 * cause level, plus three lists of linked causes and a list of SIR question answers. Setters and
 * the XML reader fill the fields. Text, CreateListViewItem and GetCausationsAsText turn them back
 * into display strings, and CreateColumnHeaders supplies the three matching columns. Serialize and
 * Deserialize must visit elements in the same order, and Deserialize skips the position and SIR
 * answer elements for files older than FileVersion.PositionsAdded. The interface members give
 * shared cause-link and SIR code copies of the lists, typed by base cause class.
 */
namespace Tordaza.BowTieXP.Data.Incidents.Bfa
{
	using System;
	using System.Collections.Generic;
	using System.Linq;
	using Tordaza.BowTieXP.Notifications;

	[TypeDescription("BFA Causation", "BFA Causations", "Assmnt.")]
	public class BfaCausation : GraphableEntity,
        IHasThreeLevelsOfCauseLinks, IHasLevel1CauseLinks, IHasLevel2CauseLinks, IHasLevel3CauseLinks, IHasSirAnswers
    {
		#region Constructor

		/// <summary>
		/// Each list is created with this causation as owner. The three cause lists pass true and
		/// the SIR answer list passes false, the same flags their CollectionType attributes carry,
		/// so keep the two in step if either changes.
		/// </summary>
		public BfaCausation(BowTieCaseFile owningBowTieCaseFile)
			: base(owningBowTieCaseFile)
		{
			entityListLevel1Cause = new EntityList<BfaLevel1Cause>(this, true);
			entityListLevel2Cause = new EntityList<BfaLevel2Cause>(this, true);
			entityListLevel3Cause = new EntityList<BfaLevel3Cause>(this, true);
			entityListSirQuestionAnswer = new EntityList<SirQuestionAnswer>(this, false);
		}

		#endregion

		#region Fields

		/// <summary>
		/// These start as empty strings rather than null because Text calls Trim on the level 1 and
		/// level 2 descriptions.
		/// </summary>
		string descriptionLevel1 = "";
		string descriptionLevel2 = "";
		string descriptionLevel3 = "";

		EntityList<BfaLevel1Cause> entityListLevel1Cause;
		EntityList<BfaLevel2Cause> entityListLevel2Cause;
		EntityList<BfaLevel3Cause> entityListLevel3Cause;
        EntityList<SirQuestionAnswer> entityListSirQuestionAnswer;

        #endregion
        #region Properties


        [PropertyDescription("#BfaLevel1Cause@s# Description", PropertyCategory.None)]
		[Searchable(
			ExcludeFromExtraInfo = true,
			UseAutoComplete = true,
			UseInSpellCheck = true, 
			UseInTextSearch = true)]
		public string Level1Description
		{
			get { return descriptionLevel1; }
			set
			{
				// EnsureWritable runs before the field is touched, so any check it makes happens
				// while the old value is still in place; the level 2 and level 3 setters follow
				// the same order.
				EnsureWritable();
				descriptionLevel1 = value;
			}
		}

		[PropertyDescription("#BfaLevel2Cause@s# Description", PropertyCategory.None)]
		[Searchable(
			ExcludeFromExtraInfo = true,
			UseAutoComplete = true,
			UseInSpellCheck = true, 
			UseInTextSearch = true)]
		public string Level2Description
		{
			get { return descriptionLevel2; }
			set
			{
				EnsureWritable();
				descriptionLevel2 = value;
			}
		}

		[PropertyDescription("#BfaLevel3Cause@s# Description", PropertyCategory.None)]
		[Searchable(
			ExcludeFromExtraInfo = true,
			UseAutoComplete = true,
			UseInSpellCheck = true,
			UseInTextSearch = true)]
		public string Level3Description
		{
			get { return descriptionLevel3; }
			set
			{
				EnsureWritable();
				descriptionLevel3 = value;
			}
		}

		[PropertyDescription("#ItemType@m#", PropertyCategory.None)]
        [CollectionType(true, typeof(BfaLevel1Cause), ExcludeFromExtraInfo = true)]
        public EntityList<BfaLevel1Cause> BfaLevel1Causes { get { return entityListLevel1Cause; } }

		[PropertyDescription("#ItemType@m#", PropertyCategory.None)]
		[CollectionType(true, typeof(BfaLevel2Cause), ExcludeFromExtraInfo = true)]
		public EntityList<BfaLevel2Cause> BfaLevel2Causes { get { return entityListLevel2Cause; } }

		[PropertyDescription("#ItemType@m#", PropertyCategory.None)]
		[CollectionType(true, typeof(BfaLevel3Cause), ExcludeFromExtraInfo = true)]
		public EntityList<BfaLevel3Cause> BfaLevel3Causes { get { return entityListLevel3Cause; } }

		[PropertyDescription("#ItemType@m#", PropertyCategory.None)]
		[CollectionType(false, typeof(SirQuestionAnswer), ExcludeFromExtraInfo = true)]
		public EntityList<SirQuestionAnswer> SirQuestionAnswers { get { return entityListSirQuestionAnswer; } }

		/// <summary>
		/// Overridden only to attach PropertyDescription and Searchable; the value is still stored
		/// by the base class.
		/// </summary>
		[PropertyDescription("PositionX",  PropertyCategory.None)]
        [Searchable]
        public override float PositionX { get { return base.PositionX; } set { base.PositionX = value; } }
        
		[PropertyDescription("PositionY", PropertyCategory.None)]
        [Searchable]
        public override float PositionY { get { return base.PositionY; } set { base.PositionY = value; } }

		public IncidentDiagram Incident
		{
			get
			{
				// Walks up the parent chain and returns the first ancestor whose runtime type is
				// exactly IncidentDiagram, so a subclass of it would not match; null comes back
				// when no ancestor qualifies.
				for (Entity entity = Parent; entity != null; entity = entity.Parent)
					if (entity.GetType() == typeof(IncidentDiagram))
						return (IncidentDiagram)entity;
				return null;
			}
		}

		#endregion
        #region Validation

        /// <summary>
        /// No checks are made here, so this entity never reports validation errors.
        /// </summary>
        public override ValidationError[] Validate()
        {
            List<ValidationError> validationErrorList = new List<ValidationError>();
            return validationErrorList.ToArray();
        }

        #endregion
		#region IHasText Members

		public override string Text
		{
			get 
            {
                BowTieCaseFile b = OwningBowTieCaseFile;
                // A separator follows a description only when that description is non-blank after
                // trimming. For example, "Fatigue", "", "Noise" gives "#BfaCausation@s#: Fatigue,
                // Noise", and that string is then passed through the case file's ToTerm.
                string s = b.ToTerm(string.Format("#BfaCausation@s#: {0}{1}{2}{3}{4}",
					Level1Description,
					Level1Description.Trim().Length > 0 ? ", " : "",
					Level2Description,
					Level2Description.Trim().Length > 0 ? ", " : "",
					Level3Description));
                return s;
            }
		}

		#endregion

		public override Entity.ImageIndex TreeViewImageIndex { get { return ImageIndex.BallPurple; } }

		public override AbstractListViewColumn[] CreateColumnHeaders()
		{
			// The column order here must match the cells CreateListViewItem builds: level 1, then
			// level 2, then level 3.
			return new AbstractListViewColumn[]{
				new AbstractListViewColumn() { Text = GetPropertyDescription("BfaLevel1Causes") },
				new AbstractListViewColumn() { Text = GetPropertyDescription("BfaLevel2Causes") },
				new AbstractListViewColumn() { Text = GetPropertyDescription("BfaLevel3Causes") },
			};
		}

		#region Appearance

		public override AbstractListViewItem CreateListViewItem()
		{
			System.Text.StringBuilder level1String = new System.Text.StringBuilder();
			System.Text.StringBuilder level2String = new System.Text.StringBuilder();
			System.Text.StringBuilder level3String = new System.Text.StringBuilder();
			// Each level becomes one cell listing the Text of its causes joined by ", ". Two
			// causes "A" and "B" give "A, B", and an empty list gives an empty cell.
			for (int idx = 0; idx < BfaLevel1Causes.Count; ++idx)
				level1String.AppendFormat("{0}{1}", BfaLevel1Causes[idx].Text, idx < BfaLevel1Causes.Count - 1 ? ", " : "");
			for (int idx = 0; idx < BfaLevel2Causes.Count; ++idx)
				level2String.AppendFormat("{0}{1}", BfaLevel2Causes[idx].Text, idx < BfaLevel2Causes.Count - 1 ? ", " : "");
			for (int idx = 0; idx < BfaLevel3Causes.Count; ++idx)
				level3String.AppendFormat("{0}{1}", BfaLevel3Causes[idx].Text, idx < BfaLevel3Causes.Count - 1 ? ", " : "");

			AbstractListViewItem listViewItem = new AbstractListViewItem(level1String.ToString());
			listViewItem.SubItems.Add(new AbstractListViewSubItem(level2String.ToString()));
			listViewItem.SubItems.Add(new AbstractListViewSubItem(level3String.ToString()));
			// Tag links the row back to this causation.
			listViewItem.Tag = this;
			return listViewItem;
		}

		#endregion

		/// <summary>
		/// A fresh empty list is returned on every call, so the causation shows no children and
		/// anything added to the result is discarded.
		/// </summary>
		public override IBowTieList Children { get { return new EntityList<Entity>(); } }
		
		#region Implementation of IHasDiagramProperties

		/// <summary>
		/// This throws whenever it is read, so callers must not ask a causation for its diagram
		/// direction.
		/// </summary>
		public override bool LeftToRight{ get { throw new ArgumentException("LeftToRight should never be called on a BFA causation"); } }

		#endregion

		/// <summary>
		/// Each level is built as cause texts separated by newlines and then trimmed, which drops
		/// the trailing newline and any outer whitespace. Causes "A" and "B" give "A\nB", and no
		/// causes give "".
		/// </summary>
		public void GetCausationsAsText(out string l1, out string l2, out string l3)
		{
			l1 = "";
			foreach (BfaLevel1Cause cause in BfaLevel1Causes)
				l1 += cause.Text + "\n";
			l2 = "";
			foreach (BfaLevel2Cause cause in BfaLevel2Causes)
				l2 += cause.Text + "\n";
			l3 = "";
			foreach (BfaLevel3Cause cause in BfaLevel3Causes)
				l3 += cause.Text + "\n";
			l1 = l1.Trim();
			l2 = l2.Trim();
			l3 = l3.Trim();
		}

		#region XML Serialisation

		#region XmlWrite

		internal override void Serialize(BowTieXmlWriter w)
		{
			// Element order here is the order Deserialize expects, so add or move fields in both
			// methods together. Positions and SIR answers are always written, even though older
			// files lack them.
			w.BeginElement("BfaCausation");
			base.Serialize(w);
			w.WriteValue("PositionX", (double)PositionX);
			w.WriteValue("PositionY", (double)PositionY);
			w.WriteValue("Level1Description", Level1Description);
			w.WriteValue("Level2Description", Level2Description);
			w.WriteValue("Level3Description", Level3Description);
            w.WriteNonEmptyList(BfaLevel1Causes, "Level1Causes");
			w.WriteNonEmptyList(BfaLevel2Causes, "Level2Causes");
			w.WriteNonEmptyList(BfaLevel3Causes, "Level3Causes");
			w.WriteEntityList(Actions, "Actions");
			w.WriteNonEmptyList(DocumentLinks, "DocumentLinks");
			w.WriteEntityList(SirQuestionAnswers, "SirAnswers");
			w.EndElement();
		}
		#endregion
		#region XmlRead
        /// <summary>
        /// Files older than PositionsAdded have no position elements, so those reads are skipped
        /// and the positions keep the value the base class holds.
        /// </summary>
        internal override void Deserialize(XmlCaseReader r)
		{
			r.BeginElement("BfaCausation");
			base.Deserialize(r);
			if (r.fileVersion >= FileVersion.PositionsAdded)
			{
				PositionX = (float)r.ReadDoubleElement("PositionX");
				PositionY = (float)r.ReadDoubleElement("PositionY");
			}
			Level1Description = r.ReadStringElement("Level1Description");
			Level2Description = r.ReadStringElement("Level2Description");
			Level3Description = r.ReadStringElement("Level3Description");
			// The cause lists and document links go through ReadEntityReferences, while Actions
			// uses ReadEntityList; each read must pair with the matching writer call in Serialize.
			r.ReadEntityReferences(BfaLevel1Causes, "Level1Causes");
			r.ReadEntityReferences(BfaLevel2Causes, "Level2Causes");
			r.ReadEntityReferences(BfaLevel3Causes, "Level3Causes");
			r.ReadEntityList(Actions, "Actions");
			r.ReadEntityReferences(DocumentLinks, "DocumentLinks");
			// SIR answers share the PositionsAdded version check with the positions above.
			if (r.fileVersion >= FileVersion.PositionsAdded)
				r.ReadEntityList(SirQuestionAnswers, "SirAnswers");
			r.EndElement();
		}
		#endregion

		#endregion

		#region Interface members

		/// <summary>
		/// Each interface getter casts the entities to the base cause type and copies them into a
		/// new list, so changing the result leaves the causation's own list untouched.
		/// </summary>
		public IEnumerable<Level1Cause> Level1Causes
		{
			get { return entityListLevel1Cause.Cast<Level1Cause>().ToList(); }
		}

        public string FreeLevel1Text
        {
            // Level 1 free text is the result of passing this causation and Level1Description to
            // SirUtil, while levels 2 and 3 return their descriptions unchanged.
            get { return SirUtil.GetLevel1CauseDescriptionWithSirAnswers(this, Level1Description); }
        }

        public IEnumerable<Level2Cause> Level2Causes
		{
			get { return entityListLevel2Cause.Cast<Level2Cause>().ToList(); }
		}

        public string FreeLevel2Text
        {
            get { return (Level2Description); }
        }

        public IEnumerable<Level3Cause> Level3Causes
		{
			get { return entityListLevel3Cause.Cast<Level3Cause>().ToList(); }
		}

        public string FreeLevel3Text
        {
            get { return (Level3Description); }
        }

        #endregion
    }
}
