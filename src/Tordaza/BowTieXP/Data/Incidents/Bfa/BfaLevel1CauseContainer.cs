/*
 * Holds the top-level list of BFA primary causes for a case file and saves it as a BfaLevel1Causes
 * element containing an Entries list. AllLevel1Causes flattens the nested cause tree into one
 * array. Read-only state follows the case file's lookup table container.
 */
namespace Tordaza.BowTieXP.Data.Incidents.Bfa
{
	using System.Collections.Generic;
	using System.Linq;
	using Tordaza.BowTieXP.Notifications;

	[TypeDescription("BFA Primary Causes", "BFA Primary Cause Containers", "BFA 1C Cont.")]
	public class BfaLevel1CauseContainer : ContainerEntity
	{
		public BfaLevel1CauseContainer(BowTieCaseFile owningBowTieCaseFile)
			: base(owningBowTieCaseFile)
		{
			entityListLevel1Causes = new EntityList<BfaLevel1Cause>(this, false);
		}

		EntityList<BfaLevel1Cause> entityListLevel1Causes;

		[PropertyDescription("#ItemType@m#", PropertyCategory.None)]
		[CollectionType(typeof(BfaLevel1Cause))]
		public EntityList<BfaLevel1Cause> BfaLevel1Causes { get { return entityListLevel1Causes; } }

		/// <summary>
		/// A copy of the top-level causes only, cast to Level1Cause.
		/// </summary>
		public ICollection<Level1Cause> Level1Causes { get { return entityListLevel1Causes.Cast<Level1Cause>().ToList(); } }

        internal Entity[] AllLevel1Causes
        {
            get
            {
                // The result is depth-first with each parent before its children. A with children
                // B (which holds C) and D gives A, B, C, D.
                EntityList<BfaLevel1Cause> level1Causes = new EntityList<BfaLevel1Cause>();
                foreach (BfaLevel1Cause level1Cause in BfaLevel1Causes)
                {
                    level1Causes.Add(level1Cause);
                    flattenedLowerLevel(level1Causes, level1Cause);
                }

                return level1Causes.ToArray();
            }
        }

        /// <summary>
        /// Appends every descendant of level1Cause to the shared list, each one before its own
        /// descendants.
        /// </summary>
        void flattenedLowerLevel(EntityList<BfaLevel1Cause> level1Causes, BfaLevel1Cause level1Cause)
        {
            foreach (BfaLevel1Cause lowerLevel1Cause in level1Cause.BfaLevel1Causes)
            {
                level1Causes.Add(lowerLevel1Cause);
                flattenedLowerLevel(level1Causes, lowerLevel1Cause);
            }
        }

		#region XML Serialisation

		#region XmlWrite

		internal override void Serialize(BowTieXmlWriter w)
		{
			w.BeginElement("BfaLevel1Causes");
			base.Serialize(w);
			w.WriteEntityList(BfaLevel1Causes, "Entries");
			w.EndElement();
		}
		#endregion
		#region XmlRead
        internal override void Deserialize(XmlCaseReader r)
		{
			r.BeginElement("BfaLevel1Causes");
			base.Deserialize(r);
			r.ReadEntityList(BfaLevel1Causes, "Entries");
			r.EndElement();
		}
		#endregion

		#endregion

		#region Protection

        /// <summary>
        /// With no owning case file the container counts as writable; otherwise it reports whatever
        /// the lookup table container reports.
        /// </summary>
        public override bool IsReadOnly 
        { get { if (OwningBowTieCaseFile == null) return false; return OwningBowTieCaseFile.LookupTableContainer.IsReadOnly; } }

		#endregion	
	}
}
