/*
 * Holds one level of an incident grouping: a key and sort order, with either a nested subgrouping
 * or a flat incident list.
 */
using System;
using System.Collections.Generic;
using Tordaza.BowTieXP.Data.Incidents;

namespace Tordaza.BowTieXP.Data.UI
{
    public class IncidentGroup
    {
        public string Key;
        public int Order;
        public IncidentGrouping Subgroup;
        public List<Incident> Incidents;

        public IncidentGroup(string key, int order, Func<IncidentGrouping> createSubGroupFunc)
        {
            this.Key = key;
            this.Order = order;
            if (createSubGroupFunc != null && key != null)
                this.Subgroup = createSubGroupFunc();
            // Incidents is created only when there is no subgroup, including when the factory
            // returns null.
            if (this.Subgroup == null)
                this.Incidents = new List<Incident>();
        }
    }
}
