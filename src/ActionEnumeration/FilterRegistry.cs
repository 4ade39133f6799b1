/*
 * Holds one shared set of diagram filters: one instance of each of five filter kinds, plus a
 * FilterStack that decides which of them apply right now. Callers reach it through the lazily
 * created Instance. They configure the individual filters through their properties and put the
 * chosen ones into CurrentFilter. HasActiveFilters reports whether CurrentFilter holds any filter
 * at all.
 */
namespace ActionEnumeration
{
    using System.Linq;
    using Tordaza.BowTieXP.Data;
    using Tordaza.BowTieXP.Diagram;

    public sealed class FilterRegistry
    {
        [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
        readonly FilterStack currentFilter = new FilterStack(DiagramFilterMode.HideNonSelected);
        public FilterStack CurrentFilter => this.currentFilter;

        public bool HasActiveFilters => CurrentFilter.ActiveFilters.Any();

        /// <summary>
        /// Builds a new array on every call, always in this order, with all five filters whether or
        /// not CurrentFilter uses them.
        /// </summary>
        public IBowTieFilter[] AllFilters
        {
            get
            {
                return new IBowTieFilter[]
                {
                    this.AdvancedFilter,
                    this.SelectiveVisibilityFilter,
                    this.IncidentFilter,
                    this.AuditFilter,
                    this.PerformanceFilter
                };
            }
        }

        [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
        readonly SelectiveVisibilityFilter selectiveVisibilityFilter = new SelectiveVisibilityFilter();

        public SelectiveVisibilityFilter SelectiveVisibilityFilter => this.selectiveVisibilityFilter;

        [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
        readonly TraversalState incidentFilter = new TraversalState();

        public TraversalState IncidentFilter => this.incidentFilter;

        [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
        readonly AdvancedDiagramFilter advancedFilter = new AdvancedDiagramFilter();

        public AdvancedDiagramFilter AdvancedFilter => this.advancedFilter;

        [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
        readonly AuditFilter auditFilter = new AuditFilter();

        public AuditFilter AuditFilter => this.auditFilter;

        [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
        readonly PerformanceFilter performanceFilter = new PerformanceFilter();

        public PerformanceFilter PerformanceFilter => this.performanceFilter;

        private static FilterRegistry instance;
        /// <summary>
        /// Created on first access; every later call returns that same object.
        /// </summary>
        public static FilterRegistry Instance
        {
            get
            {
                if (instance == null) instance = new FilterRegistry();
                return instance;
            }
        }
    }
}
