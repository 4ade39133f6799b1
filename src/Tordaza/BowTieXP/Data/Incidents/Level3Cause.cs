/*
 * Abstract entity that exposes Level3Cause items. Its internal constructor limits derivation to
 * this assembly.
 */
using System.Collections.Generic;

namespace Tordaza.BowTieXP.Data.Incidents
{
	public abstract class Level3Cause : Entity
	{
		public abstract ICollection<Level3Cause> Level3Causes {get;}

		internal Level3Cause(BowTieCaseFile owningBowTieCaseFile) : base(owningBowTieCaseFile) {}
	}
}
