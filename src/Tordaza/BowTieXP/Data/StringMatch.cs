/*
 * Describes one occurrence of a search pattern, with its start index and length in the text and
 * flags for whether it starts or ends a word.
 */
using System;
using System.Windows.Forms;

namespace Tordaza.BowTieXP.Data
{
   public class StringMatch
   {
      public StringMatch(int index, int length, string pattern, bool atWordStart, bool atWordEnd)
      {
         Index = index;
         Length = length;
         Pattern = pattern;
         AtWordStart = atWordStart;
         AtWordEnd = atWordEnd;
      }
      /// <summary>
      /// The constructor leaves this back-reference null.
      /// </summary>
      public PropertyMatch PropertyMatch { get; set; }
      public int Index { get; set; }
      public int Length { get; set; }
      public string Pattern { get; set; }
      public bool AtWordStart { get; set; }
      public bool AtWordEnd { get; set; }
   }
}
