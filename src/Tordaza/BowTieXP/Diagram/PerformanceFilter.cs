/*
 * Carries the chosen org units for whatever reads the performance data, while as a diagram filter
 * it lets every entity through and reports no warning.
 */
using System;
using System.Collections.Generic;
using ActionEnumeration;
using Tordaza.BowTieXP.Data;

namespace Tordaza.BowTieXP.Diagram
{
    /// <summary>
    /// Limits the performance data shown on controls to the chosen org units. It hides no entity.
    /// </summary>
    public class PerformanceFilter : IBowTieFilter
    {
        /// <summary>
        /// Callers edit this list in place through OrgUnits, and Changed is never raised when they
        /// do.
        /// </summary>
        private readonly List<OrgUnit> orgUnits = new List<OrgUnit>();

#pragma warning disable 67 // the org units are chosen before the filter goes on the stack
        public event EventHandler Changed;
#pragma warning restore 67

        public List<OrgUnit> OrgUnits
        {
            get { return orgUnits; }
        }

        public bool IsHidden(Entity e)
        {
            // Always false, so putting this filter on a stack never removes a shape.
            return false;
        }

        public bool IgnoreActions
        {
            get { return true; }
        }

        public bool IgnoreIncidentCausations
        {
            get { return true; }
        }

        public string FilterName
        {
            get { return DiagramStrings.PerformanceFilter_FilterName; }
        }

        public bool ShowWarning
        {
            get { return false; }
        }
    }
}
