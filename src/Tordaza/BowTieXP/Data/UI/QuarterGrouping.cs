/*
 * Groups incidents into quarters labelled Q1 to Q4 and ordered by quarter number. A dateless
 * incident yields a null key, and this class has no null group to take it.
 */
using System;
using Tordaza.BowTieXP.Data.Incidents;

namespace Tordaza.BowTieXP.Data.UI
{
   public class QuarterGrouping : IncidentGrouping
   {
      public QuarterGrouping ( Func<IncidentGrouping> subgroupingConstructor ) : base ( subgroupingConstructor )
      {
      }

      protected override int GetOrder ( Incident i )
      {
         if ( i.DateAndTime == DateTimeOffset.MinValue ) return 0;
         return GetQuarter ( i ) ;
      }

      protected override string GetKey ( Incident i )
      {
         if ( i.DateAndTime == DateTimeOffset.MinValue ) return null;
         return "Q" + GetQuarter ( i ) ;
      }

      /// <summary>
      /// Months 1-3 map to 1 and months 4-6 to 2; for example, August gives (8-1)/3+1 = 3.
      /// </summary>
      static int GetQuarter ( Incident i ) => (i.DateAndTime.Month - 1) / 3 + 1;
   }
}
