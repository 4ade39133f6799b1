/*
 * Groups incidents by their IncidentType lookup, with key and order supplied by LookupGrouping.
 */
using System;
using Tordaza.BowTieXP.Data.Incidents;

namespace Tordaza.BowTieXP.Data.UI
{
   public class TypeGrouping : LookupGrouping
   {
      public TypeGrouping ( Func<IncidentGrouping> subgroupingConstructor ) : base ( subgroupingConstructor )
      {
      }

      protected override Entity GetLookup ( Incident i )
      {
         return i.IncidentType;
      }
   }
}
