using System;
using ActionEnumeration;
using Tordaza.BowTieXP.Data;

namespace Tordaza.BowTieXP.Diagram
{
    /// <summary>
    /// Shows only one entity and what lies below it, so a report image of the whole hazard
    /// diagram shows just that branch.
    /// </summary>
    public class DescendantFilter : IBowTieFilter
    {
        private readonly Entity root;

        public DescendantFilter(Entity root)
        {
            this.root = root;
        }

#pragma warning disable 67 // the root never changes
        public event EventHandler Changed;
#pragma warning restore 67

        public bool IsHidden(Entity e)
        {
            for (Entity current = e; current != null; current = current.Parent)
                if (current == root)
                    return false;
            return true;
        }

        public bool IgnoreActions
        {
            get { return false; }
        }

        public bool IgnoreIncidentCausations
        {
            get { return true; }
        }

        public string FilterName
        {
            get { return DiagramStrings.DiagramFilter_DescendantFilter; }
        }

        public bool ShowWarning
        {
            get { return false; }
        }
    }
}
