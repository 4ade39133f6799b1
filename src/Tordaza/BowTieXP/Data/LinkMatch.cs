/*
 * Records the string matches found through one linked entity, kept in an entity match's link list.
 */
using System.Windows.Forms;

namespace Tordaza.BowTieXP.Data
{
   public class LinkMatch
   {
      public LinkMatch(Entity linkedEntity, StringMatch[] matches)
      {
         LinkedEntity = linkedEntity;
         Matches = matches;
      }
      public Entity LinkedEntity { get; set; }
      public StringMatch[] Matches { get; set; }
   }
}
