/*
 * Records the string matches found in one named property, and whether that property is flagged as
 * user data.
 */
using System.Windows.Forms;

namespace Tordaza.BowTieXP.Data
{
   public class PropertyMatch
   {
      public PropertyMatch(string propName, StringMatch[] matches, bool userdata)
      {
         PropertyName = propName;
         Matches = matches;
         MatchesUserData = userdata;
      }
      /// <summary>
      /// The constructor leaves this back-reference null, so it must be set separately.
      /// </summary>
      public EntityMatch EntityMatch { get; set; }
      public string PropertyName { get; set; }
      public StringMatch[] Matches { get; set; }
      public bool MatchesUserData { get; set; }
   }
}
