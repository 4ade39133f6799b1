using System;
using System.Collections.Generic;
using Tordaza.BowTieXP.Data;

namespace Tordaza.BowTieXP.Diagram
{
    /// <summary>
    /// Shows only the entities put in Visibles; used for report images of part of a diagram.
    /// Actions follow the shape they belong to.
    /// </summary>
    public class AdHocFilter : IBowTieFilter
    {
        private readonly List<Entity> visibles = new List<Entity>();

#pragma warning disable 67 // the set of visible entities is filled before the filter is used
        public event EventHandler Changed;
#pragma warning restore 67

        public List<Entity> Visibles
        {
            get { return visibles; }
        }

        public bool IsHidden(Entity e)
        {
            return !visibles.Contains(e);
        }

        public bool IgnoreActions
        {
            get { return true; }
        }

        public bool IgnoreIncidentCausations
        {
            get { return false; }
        }

        public string FilterName
        {
            get { return ""; }
        }

        public bool ShowWarning
        {
            get { return false; }
        }
    }
}
