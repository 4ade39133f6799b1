/*
 * Abstract entity that exposes Level2Cause items. Its internal constructor limits derivation to
 * this assembly.
 */
using System.Collections.Generic;

namespace Tordaza.BowTieXP.Data.Incidents
{
	public abstract class Level2Cause : Entity
	{
		public abstract ICollection<Level2Cause> Level2Causes {get;}

		internal Level2Cause(BowTieCaseFile owningBowTieCaseFile) : base(owningBowTieCaseFile) {}
	}
}
