#region Using Directives
// System
using System;
using System.Collections.Generic;
using System.Linq;
// Tordaza
using Tordaza.BowTieXP.Data;
using Tordaza.BowTieXP.Data.Incidents;
using Tordaza.BowTieXP.Data.Incidents.Bscat;
using Tordaza.BowTieXP.Data.Incidents.Bfa;
using Tordaza.BowTieXP.Data.Incidents.Tripod;
#endregion

namespace ActionEnumeration
{
  #region CausationQueries
  /// <summary>
  /// Queries over the incidents of a bow tie and their causation entities.
  /// </summary>
  internal static class CausationQueries
  {
    #region Private static fields
    /// <summary>
    /// The entity types that count as causation entities.
    /// </summary>
    private static readonly Type[] causationTypes = new Type[]
    {
      typeof(BscatCausation),
      typeof(BfaCausation),
      typeof(Level1Cause),
      typeof(Level2Cause),
      typeof(Level3Cause),
      typeof(BbmEvent),
      typeof(ActiveFailure),
      typeof(Precondition),
      typeof(LatentFailure)
    };
    #endregion

    #region Public methods
    /// <summary>
    /// Gets all the incidents that are placed on the bow tie.
    /// </summary>
    /// <returns>A list of incidents.</returns>
    public static IEnumerable<IncidentControl> EnumerateIncidents(BowTieControl bowTie)
    {
      // Iteration is deferred, so a null bowTie throws on the first MoveNext, not at the call.
      foreach (BackLink bl in bowTie.BackLinks)
      {
        // Back links from items on the clipboard are skipped.
        if (!bl.IsOnClipboard)
        {
          IncidentControl ic = bl.Parent as IncidentControl;

          // Only incidents with both a parent and a grandparent count as placed on the bow tie.
          if (ic != null && ic.Parent != null && ic.Parent.Parent != null)
            yield return ic;
        }
      }
    }

    /// <summary>
    /// Gets the incidents of the given methodologies and their causation entities.
    /// </summary>
    public static IEnumerable<Entity> EnumerateEntities(BowTieControl bowTie, bool includeUnlisted, 
      params IncidentDiagram.MethodologyTypes[] methodologyFilter)
    {
      // The flags are computed once, before the loop, since the filter does not change per
      // incident.
      bool b1 = methodologyFilter.Contains(IncidentDiagram.MethodologyTypes.Bscat);
      bool b2 = methodologyFilter.Contains(IncidentDiagram.MethodologyTypes.Tripod);
      bool b3 = methodologyFilter.Contains(IncidentDiagram.MethodologyTypes.Bfa);

      foreach (IncidentControl icd in EnumerateIncidents(bowTie))
      {
        // The entity kinds walked below follow the whole filter, not this incident's own
        // methodology: with Bscat and Tripod both in the filter, a Bscat incident is also searched
        // for Tripod entities. An empty filter yields nothing.
        if (Array.IndexOf(methodologyFilter, icd.Incident.MethodologyType) != -1)
        {
          if (includeUnlisted)
          {
            // With includeUnlisted, each incident comes just before its own entities.
            yield return icd;
          }

          if (b1)
          {
            foreach (Entity e in EnumerateBscatEntities(icd))
            {
              yield return e;
            }
          }
          if (b2)
          {
            foreach (Entity e in EnumerateTripodEntities(icd))
            {
              yield return e;
            }
          }
          if (b3)
          {
            foreach (Entity e in EnumerateBfaEntities(icd))
            {
              yield return e;
            }
          }
        }
      }
    }

    /// <summary>
    /// Whether the entity is one of the causation entity types.
    /// </summary>
    public static bool IsCausationEntity(Entity entity)
    {
      Type entityType = entity.GetType();

      // IsAssignableFrom also matches subclasses of the listed types. A null entity throws at
      // GetType.
      return causationTypes.Any(t => t.IsAssignableFrom(entityType));
    }
    #endregion

    #region Private methods
    /// <summary>
    /// Gets the Tripod entities linked to the incident.
    /// </summary>
    private static IEnumerable<Entity> EnumerateTripodEntities(IncidentControl incident)
    {
      // Active failures come from direct links only; preconditions and latent failures are
      // gathered recursively.
      foreach (ActiveFailure af in incident.GetLinkedActiveFailures())
      {
        yield return af;
      }

      foreach (Precondition p in incident.GetRecursiveLinkedPreconditions())
      {
        yield return p;
      }

      foreach (LatentFailure lf in incident.GetRecursiveLinkedLatentFailures())
      {
        yield return lf;
      }
    }

    /// <summary>
    /// Gets the Bscat causations of the incident.
    /// </summary>
    private static IEnumerable<Entity> EnumerateBscatEntities(IncidentControl incident)
    {
      foreach (BscatCausation bc in incident.BscatCausations)
      {
        yield return bc;
      }
    }

    /// <summary>
    /// Gets the Bfa causations of the incident.
    /// </summary>
    private static IEnumerable<Entity> EnumerateBfaEntities(IncidentControl incident)
    {
      foreach (BfaCausation bc in incident.BfaCausations)
      {
        yield return bc;
      }
    }
    #endregion
  }
  #endregion
}
