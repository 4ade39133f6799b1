/*
 * Builds an incident report from a Word template. PrepareReportData picks the incident and its
 * diagrams, then filters the template's content controls. It then bundles the selections into a
 * DiagramContext, which the static GetActions and GetDocumentLinks helpers read.
 * FillContentControl fills each remaining control, trying common controls before the class's own
 * handlers. PostProcess then writes the chosen diagram Guids and the pending cause list back into
 * the report document. Cause state and keyed controls live in instance fields, which are reset on
 * every PrepareReportData call.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using Ralnono.OpenXml.Docx;
using DocumentFormat.OpenXml.Wordprocessing;

using Tordaza.BowTieXP.Data;
using Tordaza.BowTieXP.Data.Incidents;

using Action = Tordaza.BowTieXP.Data.Action;

namespace ActionEnumeration
{ public sealed partial class IncidentDiagramWriter : ReportTemplateBase, IHasTreeViewFilterTopLevelCriteria
  { private const string PeopleInvolvedTitle =
  "IncidentXP People Involved";

    private const string
  TimelineTitle =
  "IncidentXP Timeline";

    private const string
  TreeCutUpTitle =
  "IncidentXP TreeCutUp";

    private const string
  CountCausesTitle =
  "IncidentXP Count Causes";

      [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
  private Incident incident = null;
      [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
  private IncidentDiagram
  incidentDiagram = null;
      [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
  private List<IncidentDiagram>
  timelineDiagrams = null;
      [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
  private System.Drawing.Image
  geoLocationImage = null;
      [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
  private System.Drawing.Image
  plotPlanImage = null;
  private DiagramContext diagramContext = null;

    private const string
  TreeCutUpDiagramTag =
  "IncidentDiagram.TreeCutUp";

    private const string
  CutUpPrefix =
  "cutup=";

    /// <summary>
    /// Lets the writer be created without a case file by delegating to the public constructor with
    /// an empty case file.
    /// </summary>
    private IncidentDiagramWriter() : this(BowTieReportSectionBase.CreateEmptyCaseFile())
    { }

    /// <summary>
    /// Holds each People Involved control that carries a cutup= option, mapped to the text after
    /// that prefix; filled by ExtractTaggedControls.
    /// </summary>
    private readonly Dictionary<SdtElement, string> sdtElementsByKey =
      new Dictionary<SdtElement, string>();

    /// <summary>
    /// Causes read back from the report document under the TreeCutUP key; left empty when
    /// IsCauseLookupDisabled is set.
    /// </summary>
    private readonly List<string> selectedCauses = new List<string>();
    /// <summary>
    /// Causes that BindDiagramData writes back under the same TreeCutUP key; cleared at the start
    /// of each preparation.
    /// </summary>
    private readonly List<string> pendingCauses = new List<string>();
    public bool IsCauseLookupDisabled = false;
    /// <summary>
    /// Read once when the writer is constructed and later passed to DiagramContext as InsertEmf.
    /// </summary>
    private readonly bool includeEventDetails =
      Tordaza.BowTieXP.Config.Inst.DefaultReportSettings.InsertDiagramsAsEmf;

    public IncidentDiagramWriter(BowTieCaseFile caseFile) : base(caseFile)
    { InList = false;

      ContentControlTags = new[]
      {
  "IncidentXPPeopleInvolved",

  "IncidentXPTimeline",

  "IncidentXPTreeCutUP"
      }; }

    public static string DefaultReportCode =
  "IncidentXP.docx";


    private static readonly Dictionary<string, CauseHandler> CauseHandlers =
      new Dictionary<string, CauseHandler>()
      { { /*IncidentXPPeopleInvolved*/ "IncidentXPPeopleInvolved",
          new CauseHandler(WritePeopleInvolved)
      },{ /*IncidentXPPeopleInvolvedHideDiagram*/ "IncidentXPPeopleInvolvedHideDiagram",
          new CauseHandler(WritePeopleInvolvedHideDiagram)
      },{ /*IncidentXPTimeline*/ "IncidentXPTimeline",
          new CauseHandler(WriteTimeline)
      } ,{ /*IncidentXPTimelineHideDetails*/ "IncidentXPTimelineHideDetails",
          new CauseHandler(WriteTimelineHideDetails)
      },{ /*IncidentXPTimelineHideDiagrams*/ "IncidentXPTimelineHideDiagrams",
          new CauseHandler(WriteTimelineHideDiagrams)
      },{ /*IncidentXPTimelineInLandscape*/ "IncidentXPTimelineInLandscape",
          new CauseHandler(WriteTimelineInLandscape)
      },{ /*IncidentXPTimelineInPortrait*/ "IncidentXPTimelineInPortrait",
          new CauseHandler(WriteTimelineInPortrait)
      },{ /*IncidentXPTreeCutUP*/ "IncidentXPTreeCutUP",
          new CauseHandler(WriteTreeCutUp)
      },{ /*IncidentXPTreeCutUPAllSaeCeOnly*/ "IncidentXPTreeCutUPAllSaeCeOnly",
          new CauseHandler(WriteTreeCutUpAllSaeCeOnly)
      },{ /*IncidentXPTreeCutUPApplyNumbering*/ "IncidentXPTreeCutUPApplyNumbering",
          new CauseHandler(WriteTreeCutUpApplyNumbering)
      },{ /*IncidentXPTreeCutUPApplySeverity*/ "IncidentXPTreeCutUPApplySeverity",
          new CauseHandler(WriteTreeCutUpApplySeverity)
      },{ /*IncidentXPTreeCutUPInLandscape*/ "IncidentXPTreeCutUPInLandscape",
          new CauseHandler(WriteTreeCutUpInLandscape)
      },{ /*IncidentXPTreeCutUPInPortrait*/ "IncidentXPTreeCutUPInPortrait",
          new CauseHandler(WriteTreeCutUpInPortrait)
      },{ /*IncidentXPTreeCutUPShowBarriers*/ "IncidentXPTreeCutUPShowBarriers",
          new CauseHandler(WriteTreeCutUpShowBarriers)
      },{ /*IncidentXPTreeCutUPShowCauses*/ "IncidentXPTreeCutUPShowCauses",
          new CauseHandler(WriteTreeCutUpShowCauses)
      },{ /*IncidentXPTreeCutUPShowConsequences*/ "IncidentXPTreeCutUPShowConsequences",
          new CauseHandler(WriteTreeCutUpShowConsequences)
      }};

    /// <summary>
    /// Takes the case file's first incident. The non-timeline diagram becomes IncidentDiagram and
    /// all timeline diagrams go into TimelineDiagrams. With no incidents it returns and leaves
    /// every selection unchanged.
    /// </summary>
    private void LoadIncidentSelection()
    { var incident = CaseContext.Incidents.Incidents.FirstOrDefault();
      if (incident == null) return;
      Incident = incident;
      this.IncidentDiagram = incident.IncidentDiagrams
        .Where(d => d.MethodologyType != IncidentDiagram.MethodologyTypes.Timeline)
        .FirstOrDefault();

      // ToList gives a non-null list even when the incident has no timeline diagrams, so
      // GetActions and GetDocumentLinks still take their sorted branch.
      this.TimelineDiagrams = incident.IncidentDiagrams.Where(x => x.MethodologyType == IncidentDiagram.MethodologyTypes.Timeline).ToList();
      UpdateReportName();
    }

    public override string Title { get => ReportStrings.RptIncidentFromTemplate_Title; }
    public override string Subtitle =>
  "DocumentDescriptionIncidentXP";

    public override string Notes => "";
    public override BowTieCaseFile.LicenseEnum[] RequiredLicenses => new[] { BowTieCaseFile.LicenseEnum.IncidentXP };
    public override string Category =>
  "GroupIncidentXP";

    public override string Summary =>
  "GroupDescriptionIncident";

    /// <summary>
    /// The incident report template the report requests take (the incident manager's custom one
    /// unless its default report is on); without it, the built-in one beside the program unless
    /// the report settings choose their custom template.
    /// </summary>
    protected override string TemplateFileName =>
  RequestedOrBuiltInTemplate(new DiagramSelectionPanel.ReportRequestEventArgs().ReportTemplatePath);

    /// <summary>
    /// Keeps the requested path when that file exists or when the settings do not ask for the
    /// built-in template. For example, a missing requested file with UseDefaultBuiltInTemplate set
    /// falls back to IncidentXP.docx in the program folder.
    /// </summary>
    private static string RequestedOrBuiltInTemplate(string requested) =>
  System.IO.File.Exists(requested) || !Tordaza.BowTieXP.Config.Inst.DefaultReportSettings.UseDefaultBuiltInTemplate ? requested : BuiltInTemplate;

    /// <summary>The built-in incident report template, beside the program.</summary>
    private static string BuiltInTemplate => System.IO.Path.Combine(Tordaza.BowTieXP.Config.ExeFolder, DefaultReportCode);

    public Incident Incident {
        get => incident;
        set => incident = value;
    }
    public IncidentDiagram IncidentDiagram
    {
        get => incidentDiagram;
        set => incidentDiagram = value;
    }
    public List<IncidentDiagram> TimelineDiagrams
    {
        get => timelineDiagrams;
        set => timelineDiagrams = value;
    }
    public System.Drawing.Image IncidentGeoLocationImage
    {
        get => geoLocationImage;
        set => geoLocationImage = value;
    }
    public System.Drawing.Image IncidentPlotPLanLocationImage
    {
        get => plotPlanImage;
        set => plotPlanImage = value;
    }

    public override string ReportCode => DefaultReportCode;

    /// <summary>
    /// Union removes duplicates. For example, incident actions A,B plus diagram actions B,C give
    /// A,B,C.
    /// </summary>
    private static List<Tordaza.BowTieXP.Data.Action>
      GetActions(DiagramContext diagramContext)
    { IEnumerable<Action> ret = null;
      var incidentActions = diagramContext.Incident.Actions;
      ret = incidentActions.ToList();
      if (diagramContext.IncidentDiagram != null)
      { var timlineActions = diagramContext.IncidentDiagram.GetAllContainedOfType<Action>();
        ret = incidentActions.Union(timlineActions);
      }
      if(diagramContext.TimelineDiagrams != null)
      { var timlineActions = diagramContext.TimelineDiagrams.SelectMany(d => d.GetAllContainedOfType<Action>());
        // Sorting by Name happens only when a timeline list exists. Otherwise actions keep
        // incident order followed by diagram order.
        ret = ret.Union(timlineActions).OrderBy(a => a.Name);
      }
      return ret.ToList();
    }

    /// <summary>
    /// Gathers links only from the diagrams, not from the incident itself. When a timeline list is
    /// present, the result is ordered by Description.
    /// </summary>
    private static List<DocumentLink>
      GetDocumentLinks(DiagramContext diagramContext)
    { var docLinks = new List<DocumentLink>();
      if (diagramContext.IncidentDiagram != null)
      { docLinks.AddRange(diagramContext.IncidentDiagram.GetAllContainedLinksOfType<DocumentLink>());
      }
      var ret = docLinks;
      if (diagramContext.TimelineDiagrams != null)
      { var timlineDocLinks = diagramContext.TimelineDiagrams
            .SelectMany(d => d.GetAllContainedLinksOfType<DocumentLink>());
        ret = docLinks.Union(timlineDocLinks).Distinct().OrderBy(l => l.Description).ToList();
      }
      return ret;
    }


    protected override void PrepareReportData()
    { // Run without a chosen incident (Execute), the report takes the file's first incident.
      // The second check turns "no incident anywhere" into an exception, so later steps can rely
      // on Incident being set.
      if (Incident == null) LoadIncidentSelection();
      if (Incident == null) throw new ApplicationException("IncidentXPLayout_191");
      // Must run before DiagramContext is built, because it resets cause state and strips keyed
      // controls from ContentControls.
      ProcessContentControls();

      foreach (SdtElement content in ContentControls)
          Console.WriteLine("FillContentControl " + content.OuterXml);

      diagramContext = new DiagramContext()
      { Incident = Incident, IncidentDiagram = IncidentDiagram,
        TimelineDiagrams = TimelineDiagrams, IncidentPlotPLanLocationImage = IncidentPlotPLanLocationImage,
        IncidentGeoLocationImage = IncidentGeoLocationImage, InsertEmf = includeEventDetails };
    }

    /// <summary>
    /// Common controls take precedence; only tags that TryFillCommonControl declines reach
    /// FillHandledControl.
    /// </summary>
    protected override void FillContentControl(DocxHelper docx, SdtElement control, string tag, string[] options)
    { if (TryFillCommonControl(docx, control, tag, options))
        return;
      FillHandledControl(docx, control, tag, options);
    }

    /// <summary>
    /// Runs after content controls are filled, so the Guids saved reflect the same diagrams used in
    /// the body.
    /// </summary>
    protected override void PostProcess()
    { BindDiagramData(); }

    /// <summary>
    /// The reset comes first so causes stored by an earlier run are not mixed with this one's.
    /// </summary>
    private void ProcessContentControls()
    { ResetCauseState();
      ExtractTaggedControls(); }

    /// <summary>
    /// Iterates over ContentControls while editing a copy, since the list being enumerated cannot
    /// be changed inside foreach. Controls with other tags stay in the list untouched.
    /// </summary>
    private void ExtractTaggedControls()
    { var remaining = new List<SdtElement>(); remaining.AddRange(ContentControls);
      sdtElementsByKey.Clear();
      SdtElement content1 /*People Involved SDT Block Content Control*/ = null;
      foreach (var control in ContentControls)
      { ReportTemplateBase.ParseTag(control, out var tag, out var options, out var value);
        if (tag != /*"IncidentXPPeopleInvolved"*/ "IncidentXPPeopleInvolved") continue;
        // For example, options containing "cutup=3" give text "3" after the prefix is cut off.
        var text = options.FirstOrDefault(o => o.StartsWith(/*"cutup="*/ "cutup="));
        // Without a cutup option only the first People Involved control is kept; any later ones
        // are removed from both the list and the document.
        if (text == null)
        { if (content1 == null)
          content1 = control;
          else
          { remaining.Remove(control);
            control.Remove();
          }
          continue;
        }
        if (string.IsNullOrEmpty(text))
        { remaining.Remove(control);
          control.Remove();
          continue;
        }
        text = text.Substring(/*"cutup="*/ "cutup=".Length);
        // Keyed controls leave ContentControls but stay in the document, so the normal fill pass
        // skips them. Add throws if the same control appears twice.
        sdtElementsByKey.Add(control, text);
        remaining.Remove(control);
      }
      // Replaces the list's contents in place rather than the list itself, keeping the base
      // class's reference valid.
      ContentControls.Clear();
      ContentControls.AddRange(remaining); }

    private void ResetCauseState()
    { pendingCauses.Clear();
      selectedCauses.Clear();
      if (!IsCauseLookupDisabled)
        selectedCauses.AddRange(ReportTemplateBase.ReadStoredValues(ReportDocument, /*"IncidentXPTreeCutUP"*/ "IncidentXPTreeCutUP")); }

    /// <summary>
    /// Stores the single incident diagram Guid, if any, and every timeline Guid. An empty or null
    /// timeline list leaves the Guid list empty.
    /// </summary>
    private void BindDiagramData()
    { var top = new DiagramGuidState();
      if (diagramContext.IncidentDiagram != null) top.IncidentDiagramGuid = diagramContext.IncidentDiagram.Guid;
      if (diagramContext.TimelineDiagrams?.Any() == true) top.TimelineDiagramGuids.AddRange(diagramContext.TimelineDiagrams.Select(d => d.Guid));
      top.SaveTo(ReportDocument);
      ReportTemplateBase.WriteStoredValues(ReportDocument,
        /*"IncidentXPTreeCutUP"*/ "IncidentXPTreeCutUP", pendingCauses, true); }

    /// <summary>
    /// Restricts the top-level tree view selection to IncidentContainer items.
    /// </summary>
    public TreeViewFilterTopLevelCrit TvwFilterTopLevelCrit
    {
        get {
            var ret = new TreeViewFilterTopLevelCrit();
            ret.Required = new[] { typeof(IncidentContainer) };
            return ret;
        }
    }
  }
}
