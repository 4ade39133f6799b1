/*
 * Two animation steps: one shows or hides a diagram item, and the other refits its owning form to
 * the content every time it advances.
 */
namespace ActionEnumeration
{
    internal sealed class VisibilityAction : AnimationStep
    {
        public bool visible = false;
        public DiagramItem target = null;

        public VisibilityAction(DiagramItem target, bool visible)
        {
            this.target = target;
            this.visible = visible;
        }

        public override void Advance()
        {
            // The visibility change waits until the step reports finished, and is skipped for an
            // item that is no longer in the document.
            if (IsFinished && target.IsInDocument)
                target.Visible = visible;
        }
    }

    internal sealed class CommandAction : AnimationStep
    {
        public BaseDiagramForm owner = null;

        public CommandAction(BaseDiagramForm owner)
        {
            this.owner = owner;
        }

        public override void Advance()
        {
            owner.FitToContent();
        }
    }
}
