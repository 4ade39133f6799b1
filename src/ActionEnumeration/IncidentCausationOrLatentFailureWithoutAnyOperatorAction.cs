using System;
using System.Security.Permissions;

namespace ActionEnumeration
{
  using Tordaza.BowTieXP.Data;
  using Tordaza.BowTieXP.Data.Incidents;
  using Bscat = Tordaza.BowTieXP.Data.Incidents.Bscat;
  using Bfa = Tordaza.BowTieXP.Data.Incidents.Bfa;
  using Tripod = Tordaza.BowTieXP.Data.Incidents.Tripod;

  /// <summary>
  /// Provides the means to find any <value>Causation/LatentFailures</value> which do not have any associated actions.
  /// </summary>
  /// <typeparam name="CausationType">The type of causation to check.</typeparam>
  internal abstract class EntityQualityCheck2<CausationType> : IQualityCheck, Tordaza.BowTieXP.Data.IHasTreeViewFilterTopLevelCriteria
    where CausationType : Entity
  {
    public BowTieCaseFile.LicenseEnum License 
    { 
      get
      {
        // The license combines IncidentXP with the flag of the methodology matching the type
        // parameter. Any other type parameter throws when License is read, not when the check is
        // constructed.
        if (typeof(CausationType) == typeof(Bscat.BscatCausation)) return BowTieCaseFile.LicenseEnum.IncidentXP | BowTieCaseFile.LicenseEnum.Bscat;
        if (typeof(CausationType) == typeof(Bfa.BfaCausation)) return BowTieCaseFile.LicenseEnum.IncidentXP | BowTieCaseFile.LicenseEnum.Bfa;
        if (typeof(CausationType) == typeof(Tripod.LatentFailure)) return BowTieCaseFile.LicenseEnum.IncidentXP | BowTieCaseFile.LicenseEnum.Tripod;
        throw new NotImplementedException();
      }
    }
    /// <summary>
    /// Returns false unless a subclass overrides it.
    /// </summary>
    public virtual bool IsValidationQualityCheck => false;

    /// <summary>
    /// The description of this check.
    /// </summary>
    public string GetCheckDescription(BowTieCaseFile file)
    {
      // The text is built from the plural name of the causation type and the translated term for
      // operator actions, so each subclass gets its own description without overriding.
      return file.ToTerm(string.Format(CheckMessages.FormMain_Without1, file.GetPluralTypeDescription(typeof(CausationType)), file.ToTerm(CheckMessages.QualityChecks_OperatorActions)));
    }

    /// <summary>
    /// Gets the <value>Type</value>.
    /// </summary>
    public Type EntityType
    {
      get
      {
        // Reports the type parameter, which is the same type that selects the causation list read
        // from each control.
        return typeof(CausationType);
      }
    }

    #region Incident Diagram Node Tree methods

    /// <summary>
    /// The TVW top-level criteria.
    /// </summary>
    public TreeViewFilterTopLevelCrit TvwFilterTopLevelCrit
    {
      get
      {
        var criteria = new TreeViewFilterTopLevelCrit();

        criteria.Required = new Type[] { typeof(IncidentContainer) };

        return criteria;
      }
    }
    #endregion

    /******************************/
    /******************************/
    /******************************/

    #region Code to find elements with no actions

    /// <summary>
    /// Provides the means to find Causations or LatentFailures with no OperatorActions.
    /// </summary>
    public EntityList<Entity> GetEntities(BowTieCaseFile file)
    {
      var ret = new EntityList<Entity>();

      foreach (var incident in file.Incidents.Incidents)
      {
        foreach (var incidentDiagram in incident.IncidentDiagrams)
        {
          // Diagrams are scanned regardless of methodology or license. The type parameter alone
          // decides which causations are read from each control.
          foreach (var edge in incidentDiagram.BbmEdges)
          {
            foreach (var control in edge.IncidentControls)
            {
              AddCausationsWithoutActions(ret, control);
            }
          }
        }
      }

      return ret;
    }

    /// <summary>
    /// Adds each causation of the selected kind whose Actions list is empty. The type tests mirror
    /// those in License, and the final branch throws for any other type, so a new causation type
    /// needs a branch in both places.
    /// </summary>
    protected void AddCausationsWithoutActions(EntityList<Entity> ret, IncidentControl control)
    {
      if (typeof(CausationType) == typeof(Bscat.BscatCausation))
      {
        foreach (var cause in control.BscatCausations)
        {
          if (cause.Actions.Count == 0)
          {
            ret.Add(cause);
          }
        }
      }
      else if (typeof(CausationType) == typeof(Bfa.BfaCausation))
      {
        foreach (var cause in control.BfaCausations)
        {
          if (cause.Actions.Count == 0)
            ret.Add(cause);
        }
      }
      else if (typeof(CausationType) == typeof(Tripod.LatentFailure))
      {
        // Latent failures come from GetRecursiveLinkedLatentFailures rather than a direct list on
        // the control, unlike the BSCAT and BFA branches.
        foreach (var cause in control.GetRecursiveLinkedLatentFailures())
        {
          if (cause.Actions.Count == 0)
            ret.Add(cause);
        }
      }
      else
      {
        throw new NotImplementedException();
      }
    }
    #endregion
  }

  /// <summary>
  /// Provides the means to find any <type>BfaCausation</type> which does not have any operator actions.
  /// </summary>
  internal sealed class BfaCausationQualityCheck : EntityQualityCheck2<Bfa.BfaCausation> {}

  /// <summary>
  /// Provides the means to find any <type>LatentFailure</type> which does not have any operator actions.
  /// </summary>
  internal sealed class LatentFailureQualityCheck : EntityQualityCheck2<Tripod.LatentFailure> {}
}
