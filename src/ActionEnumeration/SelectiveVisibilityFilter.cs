/*
 * Diagram filter that hides entities only in SelectiveOnly mode; in Off and Standard nothing is
 * hidden. While active it hides graphable entities whose type is not a bow-tie type, graphable
 * entities marked SelectiveVisibility or lying under a marked ancestor, and Performance items
 * whose graphable parent is hidden by that marking. Every assignment to Mode raises Changed, and
 * ShowWarning reports whether the filter is active.
 */
using Tordaza.BowTieXP.Data;
using Tordaza.BowTieXP.Data.Incidents;
using Tordaza.BowTieXP.Data.Incidents.Bfa;
using Tordaza.BowTieXP.Data.Incidents.Tripod;
using Tordaza.BowTieXP.Diagram;
using System;
using System.Collections.Generic;
using System.Linq;

namespace ActionEnumeration {
    
public sealed class SelectiveVisibilityFilter : IBowTieFilter, IDiagramFilter
{

    
[System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
private System.EventHandler changed;


    
    /// <summary>
    /// Starts in Standard, so a new filter hides nothing until set to SelectiveOnly.
    /// </summary>
    private SelectiveVisibilityMode mode = SelectiveVisibilityMode.Standard;

    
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

        changed?.Invoke((object)this, EventArgs.Empty);
    }

    public bool IsHidden(Entity e)
    {
        // Any mode other than SelectiveOnly shows everything.
        if (this.Mode != SelectiveVisibilityMode.SelectiveOnly) return false;
        GraphableEntity c = e as GraphableEntity;
        if (c != null)
        {
            // A graphable entity whose exact runtime type is not in AllBowTieTypes is always
            // hidden in this mode.
            if(!IsBowTieType(e)) return true;
            // Example: a bow-tie entity that is not marked itself but whose grandparent is marked
            // is hidden through HasSelectiveAncestor.
            return c.SelectiveVisibility || HasSelectiveAncestor(c);
        }
        // A Performance takes its visibility from its parent's marking; if the parent is not
        // graphable it stays visible.
        Performance performance = e as Performance;
        if (performance != null)
        {
            GraphableEntity parent = e.Parent as GraphableEntity;
            if (parent != null)
                return parent.SelectiveVisibility || HasSelectiveAncestor(parent);
        }
        return false;
    }

    private static bool IsBowTieType(Entity entity)
    {
        return BowTieCaseFile.AllBowTieTypes.Contains(entity.GetType());
    }

    /// <summary>
    /// Checks only ancestors, not the entity itself, and stops at the first parent that is not a
    /// GraphableEntity.
    /// </summary>
    private static bool HasSelectiveAncestor(GraphableEntity graphable)
    {
        for (GraphableEntity parent = (graphable.Parent as GraphableEntity); parent != null; parent = (parent.Parent as GraphableEntity))
            if (parent.SelectiveVisibility) return true;
        return false;
    }

    /// <summary>
    /// Fixed answers: actions and both kinds of incident causation are ignored whatever the mode.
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
            return true;
        }
    }

    public bool IgnoreIncidentTripodCausations
    {
        get
        {
            return true;
        }
    }

    /// <summary>
    /// The filter is usable without any license check.
    /// </summary>
    public bool IsLicensed()
    {
        return true;
    }

    public bool ShowWarning
    {
        get
        {
            return this.Mode == SelectiveVisibilityMode.SelectiveOnly;
        }
    }

    public String FilterName
    {
        get { return DiagramStrings.DiagramFilter_SelectiveVisibilityFilter_FilterName; }
    }

    public override string ToString()
    {
        return this.FilterName;
    }

    public SelectiveVisibilityMode Mode
    {
        get
        {
            return this.mode;
        }

        set
        {
            // Changed is raised on every assignment, even when the mode does not change.
            this.mode = value;
            this.RaiseChanged();
        }
    }

    public enum SelectiveVisibilityMode
    {
        Off,
        Standard,
        SelectiveOnly
    }
}
}
