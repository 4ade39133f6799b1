/*
 * Groups incidents by a lookup entity that each subclass picks. The key is the entity's text, or a
 * formatted placeholder when it holds no value. The order is the entity's index in its parent
 * collection.
 */
using System;
using Tordaza.BowTieXP.Data.Incidents;
using Tordaza.BowTieXP.Notifications;

namespace Tordaza.BowTieXP.Data.UI
{
   public abstract class LookupGrouping : IncidentGrouping
   {
      public LookupGrouping ( Func<IncidentGrouping> subgroupingConstructor ) : base ( subgroupingConstructor ) { }

      protected abstract Entity GetLookup ( Incident i ) ;

      protected override string GetKey ( Incident i )
      {
         Entity type = GetLookup ( i ) ;

         // Entities that share the same Text fall into one group.
         return type.IsNullValue ? string.Format ( LocalizedStrings.IncidentGroupingcs_No0Assigned , type.GetTypeDescription ( ) ) : type.Text;
      }

      protected override int GetOrder ( Incident i )
      {
         Entity type = GetLookup ( i ) ;

         // Unset values get order -1, so they sort first.
         return type.IsNullValue ? -1 : type.ParentCollection.IndexOf ( type ) ;
      }

   }
}
