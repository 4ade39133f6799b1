/*
 * Abstract entity that exposes Level1Cause items. Its internal constructor limits derivation to
 * this assembly.
 */
using System.Collections.Generic;

namespace Tordaza.BowTieXP.Data.Incidents
{
	public abstract class Level1Cause : Entity
	{
		public abstract ICollection<Level1Cause> Level1Causes {get;}

		internal Level1Cause (BowTieCaseFile owningBowTieCaseFile) : base(owningBowTieCaseFile) {}
	}
}
