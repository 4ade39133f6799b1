using System.Collections.Generic;
using System.Linq;
using Tordaza.BowTieXP.Data;

namespace ActionEnumeration
{
    /// <summary>
    /// The selector as a picker of the case file's controls (barriers), several at a time.
    /// </summary>
    public sealed partial class EntitySelectorControl
    {
        public void SetCaseFile(BowTieCaseFile caseFile)
        {
            Load<BowTieControl>(caseFile, false, true);
        }

        public List<BowTieControl> GetSelectedControls()
        {
            return GetSelectedEntities().OfType<BowTieControl>().ToList();
        }
    }
}
