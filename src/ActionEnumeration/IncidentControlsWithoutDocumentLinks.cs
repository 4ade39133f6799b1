/*
 * Lists every incident control on licensed incident diagrams that has no document links.
 * GetEntities walks the case file from incidents to their diagrams, skips diagrams that
 * Entity.CheckEntityLicensed rejects, then visits each edge's controls and collects those whose
 * DocumentLinks collection is empty. The description and tree-view criteria only supply text and
 * filter settings; no state is kept between calls, so each run rebuilds its result from the file.
 */
using System;
using System.Linq;
using System.Security.Permissions;

namespace ActionEnumeration
{
  using Tordaza.BowTieXP.Data;
  using Tordaza.BowTieXP.Data.Incidents;

  /// <summary>
  /// Provides the means to find any <value>IncidentControl</value> which do not have any associated document links.
  /// </summary>
  internal sealed class IncidentControlsWithoutDocumentLinks : EntityQualityCheck<IncidentControl>, IHasTreeViewFilterTopLevelCriteria
  {
    public override BowTieCaseFile.LicenseEnum License => BowTieCaseFile.LicenseEnum.IncidentXP;

    /******************************/
    /******************************/
    /******************************/

    #region Description

    /// <summary>
    /// Returns the check's description.
    /// </summary>
    public override string GetCheckDescription(BowTieCaseFile file)
    {
      return file.ToTerm(CheckMessages.QualityChecks_IncidentControlMWithoutIncidentControlPDocumentLinks);
    }

    #endregion

    /******************************/
    /******************************/
    /******************************/

    #region Incident Diagram Node Tree methods

    /// <summary>
    /// The TVW top-level criteria.
    /// </summary>
    public TreeViewFilterTopLevelCrit TvwFilterTopLevelCrit
    {
      get
      {
        var criteria = new TreeViewFilterTopLevelCrit();

        // Both the incident container and the document link group container are required, as
        // results tie incidents to document links; a fresh criteria object is built on every get,
        // so a caller changing it does not affect later reads.
        criteria.Required = new Type[] { typeof(IncidentContainer), typeof(DocumentLinkGroupContainer) };

        return criteria;
      }
    }
    #endregion

    /******************************/
    /******************************/
    /******************************/

    #region Code to find incident controls with no document links

    /// <summary>
    /// Provides the means to find IncidentControls of licensed incident diagrams with no DocumentLinks.
    /// </summary>
    public override EntityList<Entity> GetEntities(BowTieCaseFile file)
    {
      var ret = new EntityList<Entity>();

      foreach (var incident in file.Incidents.Incidents)
      {
        // Unlicensed diagrams are dropped before their edges are visited, so their controls are
        // never reported; no methodology filter applies here, unlike the bowtie-link checks that
        // keep only BFA and Tripod diagrams.
        foreach (var incidentDiagram in incident.IncidentDiagrams.Where(id => Entity.CheckEntityLicensed(id)))
        {
          foreach (var edge in incidentDiagram.BbmEdges)
          {
            foreach (var control in edge.IncidentControls)
            {
              if (control.DocumentLinks.Count == 0)
              {
                ret.Add(control);
              }
            }
          }
        }
      }

      return ret;
    }

    #endregion
  }
}
