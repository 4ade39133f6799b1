/*
 * Groups incidents by their IncidentCategory lookup; LookupGrouping supplies the key text and the
 * order within the category collection.
 */
using System;
using Tordaza.BowTieXP.Data.Incidents;

namespace Tordaza.BowTieXP.Data.UI
{
   public class CategoryGrouping : LookupGrouping
   {
      public CategoryGrouping ( Func<IncidentGrouping> subgroupingConstructor ) : base ( subgroupingConstructor )
      {
      }

      protected override Entity GetLookup ( Incident i )
      {
         return i.IncidentCategory;
      }
   }
}
