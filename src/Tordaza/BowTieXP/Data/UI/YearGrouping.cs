/*
 * Groups incidents by year, newest first, and keeps a null group for dateless incidents.
 */
using System;
using Tordaza.BowTieXP.Data.Incidents;

namespace Tordaza.BowTieXP.Data.UI
{
   public class YearGrouping : IncidentGrouping
   {
      public YearGrouping ( Func<IncidentGrouping> subgroupingConstructor ) : base ( true , subgroupingConstructor )
      {
      }

      protected override int GetOrder ( Incident i )
      {
         // For dateless incidents this result is not used, because GetGroup returns the null
         // group, whose order is fixed at -1.
         if ( i.DateAndTime == DateTimeOffset.MinValue ) return 0;
         // Negating the year sorts later years first: 2024 gives -2024, which comes before -2023.
         // The null group's -1 places it after both.
         return i.DateAndTime.Year * -1;
      }

      protected override string GetKey ( Incident i )
      {
         if ( i.DateAndTime == DateTimeOffset.MinValue ) return null;
         return i.DateAndTime.Year.ToString ( ) ;
      }
   }
}
