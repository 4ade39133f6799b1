/*
 * Groups incidents by calendar month. Each group is named in the current culture and ordered by
 * month number 1 to 12, so groups appear in calendar order. A dateless incident yields a null key,
 * and since this class has no null group, GetGroup throws for it.
 */
using System;
using Tordaza.BowTieXP.Data.Incidents;
using Tordaza.Windows.Forms;
using System.Globalization;

namespace Tordaza.BowTieXP.Data.UI
{
   public class MonthGrouping : IncidentGrouping
   {
      public MonthGrouping ( Func<IncidentGrouping> subgroupingConstructor ) : base ( subgroupingConstructor )
      {

      }

      protected override int GetOrder ( Incident i )
      {
         if ( i.DateAndTime == DateTimeOffset.MinValue ) return 0;
         return i.DateAndTime.Month ;
      }

      protected override string GetKey ( Incident i )
      {
         if ( i.DateAndTime == DateTimeOffset.MinValue ) return null;
         int month = i.DateAndTime.Month ;
         return CultureInfo.CurrentCulture.DateTimeFormat.GetMonthName ( month ) ;
      }

   }
}
