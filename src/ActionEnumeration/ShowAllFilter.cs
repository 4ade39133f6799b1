/*
 * Diagram filter that never hides any entity, exposed as one shared instance through Inst because
 * the constructor is private.
 */
using System.Diagnostics;

using Tordaza.BowTieXP.Data;
using Tordaza.BowTieXP.Diagram;

namespace ActionEnumeration {
  internal sealed class ShowAllFilter : IDiagramFilter {
    private ShowAllFilter() {
    }

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private static readonly ShowAllFilter instance = new ShowAllFilter();

    public static ShowAllFilter Inst {
      get { return instance; }
    }

    /// <summary>
    /// Returns false for every entity, including null, so nothing is filtered out.
    /// </summary>
    public bool IsHidden(Entity e) {
      return false;
    }
  }
}
