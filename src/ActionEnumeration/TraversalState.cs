/*
 * Filter that shows only content reachable from a chosen set of incident diagrams. SetDiagrams
 * replaces that set and, unless told otherwise, subscribes to each diagram's Deleted event so a
 * deleted diagram leaves the set. IsHidden shows incident-type entities only inside an included
 * diagram, lets actions follow their parent, and shows other graphable entities only when a
 * backlink outside the clipboard lies in an included diagram. The display flags raise Changed only
 * when their value actually changes, and CopySettingsTo transfers eight of them to another
 * instance.
 */
namespace ActionEnumeration {
using Tordaza.BowTieXP.Data;
using Tordaza.BowTieXP.Data.Incidents;
using Tordaza.BowTieXP.Data.Incidents.Bfa;
using Tordaza.BowTieXP.Data.Incidents.Bscat;
using Tordaza.BowTieXP.Data.Incidents.Tripod;
using Tordaza.BowTieXP.Diagram;
using System;
using System.Collections.Generic;
using System.Linq;
    
public sealed class TraversalState : IBowTieFilter, IDiagramFilter
{


    
[System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
private System.EventHandler changed;



    /// <summary>
    /// Included diagrams; changed only by SetDiagrams and by the deletion handler.
    /// </summary>
    private readonly List<IncidentDiagram> diagrams = new List<IncidentDiagram>();
    
    private bool showIncidentDetails = false;
    
    private bool showCausations = true;
    
    private bool showActions = false;
    
    private bool showLatentFailures = false;
    
    private bool includeDraftDiagrams = true;
    
    private bool showControls = false;
    
    private bool showTimeline = true;
    
    private bool showBarriers = true;
    
    private bool showEvents = false;
    
    private bool showTripodCausations = false;
    
    private bool showTripodFailures = true;

    public TraversalState()
    {
    }

    /// <summary>
    /// An entity counts as incident content when its type equals or derives from any of these
    /// types.
    /// </summary>
    private static readonly Type[] incidentTypes = new Type[]
    {
        typeof(BscatCausation),
        typeof(BfaCausation),
        typeof(IncidentControl),
        typeof(BaseIncidentEdge),
        typeof(BaseIncidentEvent),
        typeof(TimelineEvent),
        typeof(ActiveFailure),
        typeof(Precondition),
        typeof(LatentFailure)
    };

    /// <summary>
    /// A null sequence empties the set; with listenForDeletion false, deleted diagrams stay in the
    /// set until the next call. Changed is raised on every call.
    /// </summary>
    public void SetDiagrams(IEnumerable<IncidentDiagram> diagrams, bool listenForDeletion = true)
    {
        this.ReplaceItems(this.diagrams, diagrams, listenForDeletion);
        this.RaiseChanged();
    }

    /// <summary>
    /// Old items are unsubscribed before the clear so they no longer call back; removing a handler
    /// that was never added is harmless, so items stored without listening can be replaced too.
    /// </summary>
    private void ReplaceItems<TEntity>(ICollection<TEntity> target, IEnumerable<TEntity> source, bool listenForDeletion) where TEntity : Entity
    {
        foreach (TEntity item in target)
            this.Unsubscribe(item);
        target.Clear();
        if (source != null)
        {
            foreach (TEntity item in source) target.Add(item);
            if (listenForDeletion)
            {
                foreach (TEntity item in target) 
                this.Subscribe(item);
            }
        }
    }

    /// <summary>
    /// Here only Draft status excludes a diagram, and only while drafts are not included; otherwise
    /// membership in the set decides.
    /// </summary>
    public bool IsDiagramIncluded(IncidentDiagram diagram)
    {
        if (diagram.DiagramStatus == IncidentDiagram.DiagramStatuses.Draft && !this.IncludeDraftDiagrams) return false;
        return this.diagrams.Contains(diagram);
    }

    private void Subscribe(Entity entity)
    {
        entity.Deleted += new EntityDeletedEventHandler(this.OnEntityDeleted);
    }

    private void Unsubscribe(Entity entity)
    {
        entity.Deleted -= new EntityDeletedEventHandler(this.OnEntityDeleted);
    }

    /// <summary>
    /// Only deletions of diagrams in the set matter; the handler is also detached so the removed
    /// diagram holds no reference to this filter.
    /// </summary>
    private void OnEntityDeleted(Object sender, EventArgs e)
    {
        IncidentDiagram diagram = sender as IncidentDiagram;
        if (diagram != null && this.diagrams.Contains(diagram))
        {
            this.diagrams.Remove(diagram);
            this.Unsubscribe(diagram);
        }
    }

    
public event System.EventHandler Changed
{
    
add
    {
        System.EventHandler previous;
        System.EventHandler current = this.changed;
        do
        {
            previous = current;
            System.EventHandler combined = (System.EventHandler)System.Delegate.Combine(previous, value);
            current = System.Threading.Interlocked.CompareExchange(ref this.changed, combined, previous);
        }
        while ((object) current != (object) previous);
    }
    

remove
    {
        System.EventHandler previous;
        System.EventHandler current = this.changed;
        do
        {
            previous = current;
            System.EventHandler combined = (System.EventHandler)System.Delegate.Remove(previous, value);
            current = System.Threading.Interlocked.CompareExchange(ref this.changed, combined, previous);
        }
        while ((object) current != (object) previous);
    }
}


    private void RaiseChanged()
    {
        if ((object) this.changed != null) this.changed((object)this, EventArgs.Empty);
    }

    /// <summary>
    /// Passed by ref so one helper serves every flag; for example, setting ShowActions to false
    /// when it is already false raises nothing.
    /// </summary>
    private void SetFlag(ref bool field, bool value)
    {
        if (value != field)
        {
            field = value;
            this.RaiseChanged();
        }
    }

    public bool ShowIncidentDetails
    {
        get
        {
            return this.showIncidentDetails;
        }
        set 
        {
            this.SetFlag(ref this.showIncidentDetails, value);
        }
    }

    public bool ShowCausations
    {
        get
        {
            return this.showCausations;
        }
        set 
        {
            this.SetFlag(ref this.showCausations, value);
        }
    }

    public bool ShowActions
    {
        get
        {
            return this.showActions;
        }
        set 
        {
            this.SetFlag(ref this.showActions, value);
        }
    }

    public bool ShowLatentFailures
    {
        get
        {
            return this.showLatentFailures;
        }
        set 
        {
            this.SetFlag(ref this.showLatentFailures, value);
        }
    }

    public bool IncludeDraftDiagrams
    {
        get
        {
            return this.includeDraftDiagrams;
        }
        set 
        {
            this.SetFlag(ref this.includeDraftDiagrams, value);
        }
    }

    public bool ShowControls
    {
        get
        {
            return this.showControls;
        }
        set 
        {
            this.SetFlag(ref this.showControls, value);
        }
    }

    public bool ShowTimeline
    {
        get
        {
            return this.showTimeline;
        }
        set 
        {
            this.SetFlag(ref this.showTimeline, value);
        }
    }

    public bool ShowBarriers
    {
        get
        {
            return this.showBarriers;
        }
        set 
        {
            this.SetFlag(ref this.showBarriers, value);
        }
    }

    public bool ShowEvents
    {
        get
        {
            return this.showEvents;
        }
        set 
        {
            this.SetFlag(ref this.showEvents, value);
        }
    }

    public bool ShowTripodCausations
    {
        get
        {
            return this.showTripodCausations;
        }
        set 
        {
            this.SetFlag(ref this.showTripodCausations, value);
        }
    }

    public bool ShowTripodFailures
    {
        get
        {
            return this.showTripodFailures;
        }
        set 
        {
            this.SetFlag(ref this.showTripodFailures, value);
        }
    }

    /// <summary>
    /// Example: a BfaCausation in an included Completed diagram is shown; an action takes its
    /// parent's result; a graphable entity without backlinks is hidden; anything else is hidden.
    /// </summary>
    public bool IsHidden(Entity e)
    {
        if(IsIncidentType(e.GetType())) {
            return !this.IsInIncludedDiagram(e);
        } else if (e is Tordaza.BowTieXP.Data.Action) return this.IsHidden(e.Parent);
        GraphableEntity c = e as GraphableEntity; if (c != null) return !this.HasIncludedBackLink(c);
        return true;
    }

    private static bool IsIncidentType(Type targetType)
    {
return incidentTypes.Any(candidate => candidate.IsAssignableFrom(targetType));
    }

    private bool IsInIncludedDiagram(Entity entity)
    {
        var diagram = entity.GetNearestParent<IncidentDiagram>();
        if (diagram == null) return false;
        // Stricter than IsDiagramIncluded: with drafts off, every status other than Completed is
        // excluded, not just Draft.
        if (!this.IncludeDraftDiagrams && diagram.DiagramStatus != IncidentDiagram.DiagramStatuses.Completed) return false;
        return this.IsDiagramIncluded(diagram);
    }

    private bool HasIncludedBackLink(GraphableEntity graphable)
    {
        // Backlinks on the clipboard are ignored, so a copied but unpasted element does not make
        // the entity visible.
        return graphable.BackLinks.Any(backLink => !backLink.IsOnClipboard && this.IsInIncludedDiagram(backLink.Parent));
    }

    /// <summary>
    /// Actions are always ignored; incident causations never are, and tripod causations are ignored
    /// unless ShowTripodCausations is on.
    /// </summary>
    public bool IgnoreActions
    {
        get
        {
            return true;
        }
    }

    public bool IgnoreIncidentCausations
    {
        get
        {
            return false;
        }
    }

    public bool IgnoreIncidentTripodCausations
    {
        get
        {
            return !this.ShowTripodCausations;
        }
    }

    public bool IsLicensed()
    {
        // The filter is available only when FeatureFlags.Options.IsRuntime is true.
        return FeatureFlags.Options.IsRuntime;
    }

    public bool ShowWarning
    {
        get
        {
            // A warning is shown whenever this filter is in use.
            return true;
        }
    }

    public String FilterName
    {
        get
        {
            return DiagramStrings.DiagramFilter_IncidentFilter_FilterName;
        }
    }

    public override string ToString()
    {
        return this.FilterName;
    }

    public void CopySettingsTo(TraversalState target)
    {
        // Copying to itself is skipped; each assignment goes through the setter, so the target
        // raises Changed once per flag that differs. The diagram set, IncludeDraftDiagrams and the
        // two tripod flags are not copied.
        if (target == this) return;
        target.ShowActions = this.ShowActions;
        target.ShowLatentFailures = this.ShowLatentFailures;
        target.ShowBarriers = this.ShowBarriers;
        target.ShowEvents = this.ShowEvents;
        target.ShowControls = this.ShowControls;
        target.ShowTimeline = this.ShowTimeline;
        target.ShowIncidentDetails = this.ShowIncidentDetails;
        target.ShowCausations = this.ShowCausations;
    }
}
}
