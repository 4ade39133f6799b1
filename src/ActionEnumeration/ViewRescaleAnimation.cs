/*
 * Animation step that refits the view's scale to its contents on every tick until the step ends.
 */
namespace ActionEnumeration
{
    internal sealed class ViewRescaleAnimation : AnimationStep
    {
        public ViewRescaleAnimation(Northwoods.Go.GoView view)
        {
            this.view = view;
        }

        public override void Advance()
        {
            view.RescaleToFit();
        }

        private Northwoods.Go.GoView view;
    }
}
