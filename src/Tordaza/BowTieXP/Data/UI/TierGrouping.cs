/*
 * Groups incidents by their IncidentTier lookup, with key and order supplied by LookupGrouping.
 */
using System;
using Tordaza.BowTieXP.Data.Incidents;

namespace Tordaza.BowTieXP.Data.UI
{
   public class TierGrouping : LookupGrouping
   {
      public TierGrouping ( Func<IncidentGrouping> subgroupingConstructor ) : base ( subgroupingConstructor )
      {
      }

      protected override Entity GetLookup ( Incident i )
      {
         return i.IncidentTier;
      }
   }
}
