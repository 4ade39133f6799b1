/*
 * Holds one entity's search hit: which properties and links matched, and whether its type or GUID
 * matched.
 */
using System.Windows.Forms;

namespace Tordaza.BowTieXP.Data
{
   public class EntityMatch
   {
      public EntityMatch(Entity entity, PropertyMatch[] propertyMatches, LinkMatch[] linkMatches, bool matchesType, bool matchesGuid)
      {
         this.Entity = entity;
         PropertyMatches = propertyMatches;
         LinkMatches = linkMatches;
         MatchesType = matchesType;
         MatchesGuid = matchesGuid;
      }
      /// <summary>
      /// The constructor does not set this, so it stays null until assigned.
      /// </summary>
      public SearchResult Result { get; set; }
      public Entity Entity { get; set; }
      public PropertyMatch[] PropertyMatches { get; set; }
      public LinkMatch[] LinkMatches { get; set; }
      public bool MatchesType { get; set; }
      public bool MatchesGuid { get; set; }
      /// <summary>
      /// Starts at 0 until assigned; nothing here computes it.
      /// </summary>
      public double Score { get; set; }
   }
}
