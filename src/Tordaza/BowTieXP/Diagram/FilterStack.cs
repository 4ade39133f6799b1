/*
 * Combines several IBowTieFilter objects into one IDiagramFilter that decides, for each diagram
 * entity, whether it is hidden or grayed under the current DiagramFilterMode. IsHiddenByFilter is
 * the basic test: does any member filter reject the entity? Actions and incident causation
 * entities get their own rules. IsHidden and IsGrayed build on it and walk to children, actions,
 * siblings and certain parents, so an entity stays visible when something related to it passes the
 * filters. Changing the mode, replacing the filters or a Changed event from any member filter
 * raises this stack's Changed event.
 */
namespace Tordaza.BowTieXP.Diagram
{
    using System;
    using System.Collections.Generic;
    using System.Collections.ObjectModel;
    using System.Linq;
    using System.Text;
    using Data;
    using Data.Incidents;
    using ActionEnumeration;
    using Action = Tordaza.BowTieXP.Data.Action;

    public class FilterStack : IDiagramFilter
    {
        readonly List<IBowTieFilter> filters = new List<IBowTieFilter>();

        DiagramFilterMode mode;

        /// <summary>
        /// HasVisibleParent climbs only through parents whose exact runtime type is in this list;
        /// subclasses do not match, because the check compares with GetType.
        /// </summary>
        Type[] visibleChildrenParentTypes = new[] { typeof(Consequence), typeof(EscalationFactor), typeof(Threat) };

        public FilterStack(DiagramFilterMode mode)
        {
            this.Mode = mode;
        }

        public FilterStack(DiagramFilterMode mode, params IBowTieFilter[] filters)
            : this(mode)
        {
            this.Set(filters);
        }

        /// <summary>
        /// Mode ShowAll with no filters, so IsHidden and IsGrayed return false for every entity.
        /// </summary>
        public static readonly FilterStack EmptyStack = new FilterStack(DiagramFilterMode.ShowAll);

        public DiagramFilterMode Mode
        {
            get { return this.mode; }
            set
            {
                // Changed is raised only when the mode actually differs.
                if (value != this.mode)
                {
                    this.mode = value;
                    this.OnChanged();
                }
            }
        }

        public bool Empty { get { return this.filters.Count == 0; } }

        public void Set(params IBowTieFilter[] filters)
        {
            this.SetFilters(filters);
        }

        public void Set(IEnumerable<IBowTieFilter> filters)
        {
            this.SetFilters(filters);
        }

        /// <summary>
        /// Old filters are unsubscribed before the list is cleared, so they stop triggering this
        /// stack. If Add throws part-way, the filters added so far stay in the list and Changed is
        /// not raised.
        /// </summary>
        void SetFilters(IEnumerable<IBowTieFilter> filters)
        {
            foreach (var oldFilter in this.filters)
                oldFilter.Changed -= this.filter_Changed;
            this.filters.Clear();

            foreach (IBowTieFilter filter in filters)
            {
                this.Add(filter);
                filter.Changed += this.filter_Changed;
            }

            this.OnChanged();
        }

        /// <summary>
        /// Passing the same instance twice keeps it once; two different instances of the same exact
        /// type throw. For example, two separate AuditFilter objects cannot both be in the stack.
        /// </summary>
        void Add(IBowTieFilter filter)
        {
            if (this.filters.Contains(filter))
                return;

            var fType = filter.GetType();

            if (this.filters.Any(f => f.GetType() == fType))
                throw new InvalidOperationException("You can only set one filter of each type");

            this.filters.Add(filter);
        }

        /// <summary>
        /// Matches on exact type, so a subclass of T is not found; gives null when no match, which
        /// Has&lt;T&gt; relies on.
        /// </summary>
        public T Get<T>() where T : IBowTieFilter
        {
            return (T)this.filters.FirstOrDefault(f => f.GetType() == typeof(T));
        }

        public ReadOnlyCollection<IBowTieFilter> ActiveFilters { get { return this.filters.AsReadOnly(); } }

        public bool Has<T>() where T : IBowTieFilter
        {
            return this.Get<T>() != null;
        }

        public event EventHandler Changed;

        void OnChanged()
        {
            this.Changed?.Invoke(this, EventArgs.Empty);
        }

        void filter_Changed(object sender, EventArgs e)
        {
            this.OnChanged();
        }

        /// <summary>
        /// Hazards are never hidden. The two ShowAll-like modes hide nothing, the path modes hide
        /// only unrelated paths, and the NonSelected modes hide whatever neither passes the filters
        /// itself nor has a descendant or action that does.
        /// </summary>
        public bool IsHidden(Entity e)
        {
            if (e is Hazard)
                return false;

            switch (this.Mode)
            {
                case DiagramFilterMode.ShowAll:
                case DiagramFilterMode.GrayNonSelected:
                    return false;

                case DiagramFilterMode.HideUnrelatedPaths:
                case DiagramFilterMode.HideUnrelatedPathsGrayNonSelected:
                    return this.IsInUnrelatedPath(e);

                case DiagramFilterMode.HideNonSelected:
                case DiagramFilterMode.HideNonSelectedGrayIndirectSelected:
                    return !this.EntityOrChildIsSelected(e);

                default:
                    throw new InvalidOperationException(StringTable.GetResourceString(251813));
            }
        }

        /// <summary>
        /// False only when the entity fails the filters and has no child subtree and no action that
        /// passes them; this calls HasVisibleChild, which calls this again, so the whole subtree is
        /// searched.
        /// </summary>
        bool EntityOrChildIsSelected(Entity e)
        {
            return this.IsHiddenByFilter(e) && !this.HasVisibleChild(e) && !this.HasVisibleAction(e) ? false : true;
        }

        /// <summary>
        /// An entity that fails the filters still stays visible when a sibling or a qualifying
        /// ancestor passes them directly, so a path stays visible if any node on it is selected.
        /// </summary>
        bool IsInUnrelatedPath(Entity e)
        {
            return !this.EntityOrChildIsSelected(e) &&
                !this.HasVisibleSibling(e) &&
                !this.HasVisibleParent(e);
        }

        /// <summary>
        /// Three cases. An action is hidden only by filters that do not ignore actions. Any other
        /// non-causation entity is hidden if any filter rejects it. With an empty stack, only
        /// causation entities are hidden.
        /// </summary>
        bool IsHiddenByFilter(Entity e)
        {
            if (e is Action)
            {
                if (this.filters.Any(f => !f.IgnoreActions && f.IsHidden(e)))
                    return true;
            }
            else if (CausationQueries.IsCausationEntity(e))
            {
                // Without a TraversalState in the stack, incident causation entities are always
                // hidden.
                if (!this.Has<TraversalState>())
                    return true;

                foreach (var filter in this.filters)
                {
                    if (!filter.IgnoreIncidentCausations)
                    {
                        if (filter.IsHidden(e))
                            return true;
                        continue;
                    }

                    // A filter that ignores causations still hides the entity when it sits under
                    // an IncidentControl whose equivalent bow-tie controls all fail that filter.
                    IncidentControl ic = e.GetNearestParent<IncidentControl>();
                    if (ic != null && !HasVisibleEquivalentBowTieControls(ic, filter))
                        return true;
                }
            }
            else
            {
                if (this.filters.Any(f => f.IsHidden(e)))
                    return true;
            }

            return false;
        }

        /// <summary>
        /// Action collections are skipped here because HasVisibleAction handles them.
        /// </summary>
        bool HasVisibleChild(Entity e)
        {
            foreach (var children in e.GetNonLinkedChildCollections())
            {
                if (children.ItemType == typeof(Action))
                    continue;

                foreach (Entity child in children)
                {
                    if (this.EntityOrChildIsSelected(child))
                    {
                        return true;
                    }
                }
            }

            return false;
        }


        /// <summary>
        /// All() is true on an empty list, so with no filters, or only filters that ignore actions,
        /// actions never keep their parent visible.
        /// </summary>
        bool HasVisibleAction(Entity e)
        {
            if (e is GraphableEntity ge && !this.AllFiltersIgnoreActions())
                return ge.Actions.Any(a => !this.IsHiddenByFilter(a));

            return false;
        }

        /// <summary>
        /// Siblings are tested only against the filters, not against their own descendants.
        /// </summary>
        bool HasVisibleSibling(Entity e)
        {
            if (!(e.Parent is GraphableEntity ge))
                return false;

            foreach (GraphableEntity sibling in ge.Children)
            {
                if (!this.IsHiddenByFilter(sibling))
                    return true;
            }

            return false;
        }

        bool HasVisibleParent(Entity e)
        {
            for (GraphableEntity p = e.Parent as GraphableEntity; p != null && Array.Exists(this.visibleChildrenParentTypes, t => t == p.GetType()); p = p.Parent as GraphableEntity)
            {
                if (!this.IsHiddenByFilter(p))
                    return true;
            }

            return false;
        }

        static bool HasVisibleEquivalentBowTieControls(IncidentControl ic, IDiagramFilter filter)
        {
            return ic.EquivalentBowTieControls.Any(c => !filter.IsHidden(c));
        }

        bool AllFiltersIgnoreActions()
        {
            return this.filters.All(f => f.IgnoreActions);
        }

        /// <summary>
        /// Hazards are never grayed. In GrayNonSelected modes, an entity that fails the filters is
        /// grayed unless a child subtree passes them. HideNonSelectedGrayIndirectSelected grays
        /// every entity that fails the filters itself.
        /// </summary>
        public bool IsGrayed(Entity e)
        {
            if (e is Hazard)
                return false;

            switch (this.Mode)
            {
                case DiagramFilterMode.ShowAll:
                case DiagramFilterMode.HideUnrelatedPaths:
                case DiagramFilterMode.HideNonSelected:
                    return false;

                case DiagramFilterMode.GrayNonSelected:
                case DiagramFilterMode.HideUnrelatedPathsGrayNonSelected:
                    return this.IsGrayedActionFollowingParent(e) ||
                        this.IsHiddenByFilter(e) && !this.HasVisibleChild(e);

                case DiagramFilterMode.HideNonSelectedGrayIndirectSelected:
                    return this.IsGrayedActionFollowingParent(e) ||
                        this.IsHiddenByFilter(e);

                default:
                    throw new InvalidOperationException(StringTable.GetResourceString(251387));
            }
        }

        /// <summary>
        /// When all filters ignore actions, an action takes its parent's gray state by calling
        /// IsGrayed on the parent.
        /// </summary>
        bool IsGrayedActionFollowingParent(Entity e)
        {
            return e is Action && this.AllFiltersIgnoreActions() && this.IsGrayed(e.Parent);
        }

        /// <summary>
        /// Joins the member filter names with " - "; filters named A and B give "A - B", and an
        /// empty stack gives an empty string.
        /// </summary>
        public string FilterName
        {
            get
            {
                var result = new StringBuilder();

                for (int i = 0; i < this.filters.Count; i++)
                {
                    if (i > 0)
                        result.Append(" - ");

                    result.Append(this.filters[i].FilterName);
                }

                return result.ToString();
            }
        }

        public override string ToString() { return this.FilterName; }

        public bool IsLicensed()
        {
            return true;
        }

        /// <summary>
        /// True as soon as any member filter asks for a warning; false for an empty stack.
        /// </summary>
        public bool ShowWarning
        {
            get
            {
                foreach (var filter in this.filters)
                {
                    if (filter.ShowWarning)
                        return true;
                }

                return false;
            }
        }
    }
}
