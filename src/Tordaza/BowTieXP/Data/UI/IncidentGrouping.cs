/*
 * Sorts incidents into a tree of groups and turns that tree into list-view items. Create chains
 * the chosen groupings. Each level builds its own groups and passes a subgroup constructor to each
 * one. Add routes an incident by key into one group per level down the chain. Derived classes
 * supply only the key and sort order for an incident, and a null key can go to an optional null
 * group. Remove depends on the incident's key being the same as at Add, while RemoveForced
 * searches every group.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Tordaza.BowTieXP.Data.Incidents;
using Tordaza.BowTieXP.Notifications;
using Tordaza.Windows.Forms;

namespace Tordaza.BowTieXP.Data.UI
{
   public abstract class IncidentGrouping 
   {
      protected abstract string GetKey ( Incident i ) ;

      protected abstract int GetOrder ( Incident i ) ;

#pragma warning disable IDE1006 // Naming Styles
        /// <summary>
        /// Holds incidents whose key is null. When this stays null, GetGroup throws for such
        /// incidents.
        /// </summary>
        IncidentGroup nullgroup = null ;

        /// <summary>
        /// Handed to each new group so it can build the next level down. It is null at the
        /// innermost level.
        /// </summary>
        Func<IncidentGrouping> createSubGroupFunc ;
#pragma warning restore IDE1006 // Naming Styles

        public IncidentGrouping ( Func<IncidentGrouping> createSubGroupFunc ) : this ( false , createSubGroupFunc ) { }

      /// <summary>
      /// Maps each key string to its group. A group's order is taken from the first incident added
      /// with that key.
      /// </summary>
      Dictionary<string , IncidentGroup> dic = new Dictionary<string , IncidentGroup> ( ) ;
      public IncidentGrouping ( bool hasnullgroup , Func<IncidentGrouping> createSubGroupFunc )
      {
         // The null group gets no subgroup constructor and order -1, so it sorts before any group
         // whose order is 0 or more.
         if ( hasnullgroup ) nullgroup = new IncidentGroup ( null , -1 , null ) ;
         this.createSubGroupFunc = createSubGroupFunc ;
      }
      public static IncidentGrouping Create ( bool byYear , bool byMonth , bool byQuarter , bool byTier , bool byCategory , bool byType )
      {
         // Groupings are pushed innermost first, and each factory captures the one below it, so
         // the last one pushed becomes the outermost level. For example, byYear, byMonth and
         // byCategory give Category, then Year, then Month.
         Stack<Func<IncidentGrouping>> ds = new Stack<Func<IncidentGrouping>> ( ) ;

         // Month and quarter levels are added only when byYear is also set, so they always sit
         // beneath a YearGrouping.
         if ( byYear & byMonth )
         {
            // The top is read before pushing, so this level wraps the one pushed before it. A null
            // here makes it the innermost level.
            Func<IncidentGrouping> sub = ds.Count == 0 ? null : ds.Peek ( ) ;
            ds.Push ( ( ) => new MonthGrouping (
               subgroupingConstructor: sub ) ) ;
         }

         if ( byYear & byQuarter )
         {
            Func<IncidentGrouping> sub = ds.Count == 0 ? null : ds.Peek ( ) ;
            ds.Push ( ( ) => new QuarterGrouping ( subgroupingConstructor: sub ) ) ;
         }

         if ( byYear )
         {
            Func<IncidentGrouping> sub = ds.Count == 0 ? null : ds.Peek ( ) ;
            ds.Push ( ( ) => new YearGrouping ( subgroupingConstructor: sub ) ) ;
         }

         if ( byTier )
         {
            Func<IncidentGrouping> sub = ds.Count == 0 ? null : ds.Peek ( ) ;
            ds.Push ( ( ) => new TierGrouping ( subgroupingConstructor: sub ) ) ;
         }

         if ( byCategory )
         {
            Func<IncidentGrouping> sub = ds.Count == 0 ? null : ds.Peek ( ) ;
            ds.Push ( ( ) => new CategoryGrouping (
               subgroupingConstructor: sub ) ) ;
         }

         if ( byType )
         {
            Func<IncidentGrouping> sub = ds.Count == 0 ? null : ds.Peek ( ) ;
            ds.Push ( ( ) => new TypeGrouping ( subgroupingConstructor: sub ) ) ;
         }

         // With every flag false there is nothing to build, so the call throws.
         if ( ds.Count == 0 ) throw new ApplicationException (
            "Treeview grouping is enabled but no grouping criteria found!" ) ;

         // Only the outermost grouping is built here. Inner levels are created through the
         // factories handed to groups.
         Func<IncidentGrouping> func = ds.Peek ( ) ;
         return func ( ) ;
      }

      /// <summary>
      /// Adds the incident to its group at this level, then hands it to that group's subgrouping,
      /// if any, which repeats the same step.
      /// </summary>
      public void Add ( Incident i )
      {
         IncidentGroup ig = GetGroup ( i ) ;

         ig.Incidents?.Add ( i ) ;

         ig.Subgroup?.Add ( i ) ;
      }
      IncidentGroup GetGroup ( Incident inc )
      {
         string group = GetKey ( inc ) ;
         int order = GetOrder ( inc ) ;

         // MonthGrouping and QuarterGrouping return null for dateless incidents and have no null
         // group. Create places them under YearGrouping, whose null group receives such incidents
         // first.
         if ( group == null && nullgroup != null ) return nullgroup;

         if ( group == null ) throw new ApplicationException ( "Key is null and grouping does not support null keys" ) ;

         IncidentGroup ig = null ;
         if ( !dic.TryGetValue ( group , out ig ) )
         {
            ig = new IncidentGroup ( group , order , createSubGroupFunc ) ;

            dic.Add ( group , ig ) ;
         }

         return ig;
      }

      /// <summary>
      /// The key is recomputed here, so this finds the right group only if the incident's key
      /// fields have not changed since Add.
      /// </summary>
      IncidentGroup FindGroup ( Incident inc )
      {
         string group = GetKey ( inc ) ;

         if ( group == null && nullgroup != null ) return nullgroup;

         IncidentGroup ig = dic [ group ] ;
         return ig;
      }

      IEnumerable<IncidentGroup> AllGroups ( )
      {
         if ( nullgroup != null )
         {
            yield return nullgroup;
         }

         foreach (var item in dic)
         {
            yield return item.Value;
         }
      }
      /// <summary>
      /// Follows the path given by the incident's current key. Use RemoveForced when the key may
      /// have changed since Add.
      /// </summary>
      public void Remove ( Incident i )
      {
         IncidentGroup ig = FindGroup ( i ) ;
         ig?.Incidents?.Remove ( i ) ;
         ig?.Subgroup?.Remove ( i ) ;
      }

      /// <summary>
      /// Searches depth-first and stops at the first group or subgroup that held the incident. It
      /// returns false when none did.
      /// </summary>
      public bool RemoveForced ( Incident i )
      {
         foreach ( IncidentGroup ig in AllGroups ( ) )
         {
            if ( ig.Incidents != null && ig.Incidents.Contains ( i ) )
            {
               ig.Incidents.Remove ( i ) ;
               return true;
            }

            if ( ig.Subgroup != null && ig.Subgroup.RemoveForced ( i ) ) return true;
         }

         return false;
      }
      public ClvItem [ ] CreateItems ( Func<Incident , ClvItem> createItemFromIncidentDelegate , Func<string , ClvItem> createItemFromGroupTextDelegate )
      {
         List<ClvItem> list = new List<ClvItem> ( ) ;
         // The null group is yielded first, and OrderBy is stable, so groups with equal Order keep
         // that sequence.
         foreach ( IncidentGroup ig in this.AllGroups ( )
            .OrderBy ( c => c.Order ) )
         {
            // Only the null group has a null key.
            string key = ig.Key ?? NullKeyDisplayString;
            ClvItem grp = createItemFromGroupTextDelegate ( key ) ;

            ClvItemCollection children = grp.Items ;

            // When there is a subgrouping, the children are its nested group items; otherwise they
            // are this group's incidents, newest first.
            if ( ig.Subgroup != null )
            {
               foreach ( ClvItem item in ig.Subgroup
                  .CreateItems ( createItemFromIncidentDelegate , createItemFromGroupTextDelegate ) )
               {
                  children.Add ( item ) ;
               }
            }
            else
            {
               foreach ( Incident inc in ig.Incidents
                  .OrderByDescending ( c => c.DateAndTime ) )
               {
                  ClvItem childitem = createItemFromIncidentDelegate ( inc ) ;

                  children.Add ( childitem ) ;
               }
            }
            // A group with no children is dropped unless a subclass overrides ShowEmptyGroups.
            if ( children.Count > 0 || ShowEmptyGroups )
               list.Add ( grp ) ;
         }

         return list.ToArray ( ) ;
      }

      protected virtual string NullKeyDisplayString => LocalizedStrings.IncidentGroupingcs_NoDateAssigned ;

      protected virtual bool ShowEmptyGroups => false;
   }
}
