using Tordaza.BowTieXP.Data;
using Tordaza.BowTieXP.Notifications;
using System.Drawing;

namespace Tordaza.BowTieXP
{
    /// <summary>
    /// Command for changing the extra info font colour of the note displayed
    /// on the Bow Tie diagram, next to paths. Behaves in an intuitive/standard manner.
    /// </summary>
    public class ChangeExtraInfoFontColorCommand : Command
    {
        GraphableEntity graphableEntity = null;

        Color origExtraInfoFontColor = Color.Empty;
        Color newExtraInfoFontColor = Color.Empty;

        /// <summary>
        /// The parameter order is new colour first, then old, which is the reverse of the
        /// description commands' (original, new) order; swapping the arguments makes Undo apply the
        /// new colour.
        /// </summary>
        public ChangeExtraInfoFontColorCommand(GraphableEntity e, Color newExtraInfoFontColor, Color oldExtraInfoFontColor)
        {
            graphableEntity = e;
            origExtraInfoFontColor = oldExtraInfoFontColor;
            this.newExtraInfoFontColor = newExtraInfoFontColor;
        }

        /// <summary>
        /// Restores the colour captured at construction and always reports success; nothing checks
        /// the entity's current colour first.
        /// </summary>
        public override bool Undo()
        {
            graphableEntity.ExtraInfoFontColor = origExtraInfoFontColor;
            return true;
        }

        public override bool Redo()
        {
            graphableEntity.ExtraInfoFontColor = newExtraInfoFontColor;
            return true;
        }

        public override string Description
        {
            get 
            {
                // Built on every read, so the entity's current type description is appended after
                // a single space.
                return LocalizedStrings.Commands_DiagramExtraInfoColorChangedFor
                    + " " + graphableEntity.GetTypeDescription();
            }
        }
    }
}
