using System;
using System.Collections.Generic;
using System.Windows.Forms;

namespace ActionEnumeration
{
        // Base class for different kinds of animators.  Each uses its own singleton instance.
    /// <summary>
    /// The base class for an animation helper class.  Subclasses must provide a way to obtain
    /// the diagram form they will manipulate, and they must provide
    /// Singleton behavior in a derived class.
    /// </summary>
    /// <remarks>This class uses the Singleton pattern.</remarks>
    internal abstract class AnimationManager : IDisposable
    {
        /// <summary>
        /// Gets the diagram form whose updates will be managed by this instance.
        /// </summary>
        protected abstract BaseDiagramForm Host { get; }

        #region Event support
        /// <summary>
        /// Occurs when one or more animations started by a singleton instance are stopped.
        /// </summary>
        public event EventHandler AllCompleted;

        /// <summary>
        /// Raises the AllCompleted event.
        /// </summary>
        private void OnAllCompleted()
        {
            // With no subscribers the event is null, and invoking it would throw.
            if (AllCompleted != null)
            {
                AllCompleted(this, EventArgs.Empty);
            }
        }
        #endregion

        private Timer timer = null;

        private bool enabled = true;

        private List<AnimationStep> steps = new List<AnimationStep>();

        /// <summary>
        /// Initializes a new instance of the AnimationManager class.
        /// </summary>
        protected AnimationManager()
        {
            // Initialize the timer used to update animations.
            timer = new Timer();
            // A Windows Forms timer ticks on the UI thread, so Advance runs on the thread that
            // owns the diagram controls. At the default Duration of 10, each step takes 11 ticks,
            // so at least about 110 ms.
            timer.Interval = 10;
            timer.Tick += new EventHandler(OnTimerTick);
            timer.Enabled = false;
        }

        /// <summary>
        /// Gets whether this singleton animator is currently animating.
        /// </summary>
        public bool HasPendingSteps
        {
            get { return (steps.Count > 0); }
        }

        /// <summary>
        /// Gets or sets whether the singleton animator instance provides animated effects.
        /// </summary>
        public bool Enabled
        {
            get { return enabled; }
            set
            {
                if (value != enabled)
                {
                    // Turning animation off finishes running steps synchronously. Each step's
                    // Elapsed is set to Duration - 1 and ticks run until the list is empty, so
                    // AllCompleted is raised before this setter returns. The two ticks left per
                    // step include the last one, where IsFinished holds, so steps that act only
                    // then still apply their end state. Turning animation back on does nothing to
                    // steps.
                    enabled = value;

                    // If we have just been set to ignore animators, let us complete any underway.
                    if (!enabled)
                    {
                        // Shortcut any underway.
                        if (HasPendingSteps)
                            foreach (AnimationStep animator in steps)
                                animator.Elapsed = (animator.Duration - 1);

                        // Render the succeeding steps for the animation.
                        while (HasPendingSteps)
                            OnTimerTick(this, new EventArgs());
                    }
                }
            }
        }

        /// <summary>
        /// If animation are currently running, stops them.
        /// </summary>
        public void CancelAll()
        {
            // If animations are running, stop them at the current state.
            if ((Enabled) && (HasPendingSteps))
            {
                // Steps are dropped where they stand, which leaves items at intermediate values.
                // The timer keeps running, and its next tick finds the list empty, stops itself
                // and raises AllCompleted. While animation is disabled the list is already empty.
                steps.Clear();
            }
        }

        #region Time-related animation
        /// <summary>
        /// Starts the timer if it is not already running.
        /// </summary>
        private void StartTimer()
        {
            // Start the timer if it hasn't started.
            if (!timer.Enabled)
                RestartClock();
            // The clock is reset only when the timer was stopped. It therefore measures from the
            // first step of a batch, not from steps that join a batch already running.
            timer.Enabled = true;
        }

        /// <summary>
        /// Restarts the clock that measures the overall animation process.
        /// </summary>
        public void RestartClock()
        {
            ElapsedClock.Restart();
        }

        /// <summary>
        /// Advances every running animation step by one tick and removes those that have finished.
        /// </summary>
        private void OnTimerTick(object sender, EventArgs e)
        {
            // Mass changes in this batch together have better performance.
            Host.View.BeginUpdate();

            // Advance runs before Elapsed is incremented, and a step is dropped once Elapsed
            // passes Duration. Each step is thus advanced at Elapsed 0 through Duration, which is
            // Duration + 1 times. Steps advance in the order they were added. When two steps
            // target the same property, the later one's value is what stands after each tick.
            List<AnimationStep> completed = new List<AnimationStep>();

            // Create an intermediate state for each animator that is underway.
            foreach (AnimationStep animator in steps)
            {
                // Perform the next step of the animation.
                animator.Advance();

                // Iterate the counter.
                animator.Elapsed++;

                // If the count has exceeded the total number of counts, end the animation.
                if (animator.Elapsed > animator.Duration)
                {
                    // The list cannot change while it is enumerated,
                    // so finished steps are collected and removed afterward.
                    completed.Add(animator);
                }
            }

            // Restore updates.
            Host.View.EndUpdate();

            // Remove all completed animators.
            foreach (AnimationStep animator in completed)
                steps.Remove(animator);

            // Turn off the timer if we're all finished.
            if (steps.Count == 0)
            {
                // This runs only when every step has finished. Steps added while running extend
                // the batch, and AllCompleted fires once for all of them. Invalidate forces a
                // repaint of the final state.
                timer.Enabled = false;
                Host.View.Invalidate();
                OnAllCompleted();
            }
        }
        #endregion

        #region Public Methods to Start Animations

        /// <summary>
        /// Performs an animation operation on the location of the supplied diagram item.
        /// </summary>
        /// <param name="shape">The diagram item to animate.</param>
        /// <param name="location">The ending state for the location.</param>
        public void AnimateMove(DiagramItem shape, System.Drawing.PointF location)
        {
            // If animators are not in effect, just update the value immediately.
            if (enabled)
            {
                // The start point is the item's location when the move is queued, not when it
                // first advances.
                ShapeMoveAnimation animator = new ShapeMoveAnimation(shape, shape.Location, location);
                steps.Add(animator);
                StartTimer();
            }
            else
            {
                shape.Location = location;
            }
        }

        /// <summary>
        /// Performs an animation operation to set the Width property of a diagram item.
        /// </summary>
        /// <param name="shape">The shape.</param>
        /// <param name="width">The new width.</param>
        public void AnimateWidth(DiagramItem shape, float width)
        {
            // Negative widths are clamped to zero in both branches, so -5 becomes 0.
            if (width < 0) width = 0;
            // If animators are not in effect, just update the value immediately.
            if (enabled)
            {
                // FromWidth is captured now. A width step queued while another is running
                // therefore starts from that step's current intermediate width.
                ShapeWidthAnimation animator = new ShapeWidthAnimation(shape, shape.Width, width);
                steps.Add(animator);
                StartTimer();
            }
            else
            {
                shape.Width = width;
                shape.Relayout(); // relayout
            }
        }

        /// <summary>
        /// Performs an animation operation to set the Visible property of a diagram item.
        /// </summary>
        /// <param name="shape">The shape.</param>
        /// <param name="visible">Whether the shape should be made visible.</param>
        public void AnimateVisible(DiagramItem shape, bool visible)
        {
            // If animators are not in effect, just update the value immediately.
            if (enabled)
            {
                VisibilityAction animator = new VisibilityAction(shape, visible);
                steps.Add(animator);
                StartTimer();
            }
            else
            {
                shape.Visible = visible;
            }
        }

        /// <summary>
        /// Performs an animation operation to set the Visible property of a GoStroke.
        /// </summary>
        /// <param name="stroke">The stroke.</param>
        /// <param name="visible">Whether the stroke should be made visible.</param>
        public void AnimateVisible(Northwoods.Go.GoStroke stroke, bool visible)
        {
            // If animators are not in effect, just update the value immediately.
            if (enabled)
            {
                // The stroke keeps its current visibility until this step's last tick.
                StrokeVisibilityAnimation animator = new StrokeVisibilityAnimation(stroke, visible);
                steps.Add(animator);
                StartTimer();
            }
            else
            {
                stroke.Visible = visible;
            }
        }

        /// <summary>
        /// Animates the DocPosition on the GoView.
        /// </summary>
        public void AnimateCenterOnShape(Northwoods.Go.GoView view, Northwoods.Go.GoShape shape)
        {
            // If animators are not in effect, just update the value immediately.
            if (enabled)
            {
                CenterViewOnShapeAnimation animator = new CenterViewOnShapeAnimation(view, shape);
                steps.Add(animator);
                StartTimer();
            }
            else
            {
                // This is the same centring as CenterViewOnShapeAnimation: the shape's centre
                // minus half the visible extent. Example: a shape at X 200 and 40 wide in a view
                // 300 wide gives X 70.
                view.DocPosition = new System.Drawing.PointF(shape.Location.X + shape.Size.Width / 2 - view.DocExtentSize.Width / 2, shape.Location.Y + shape.Size.Height / 2 - view.DocExtentSize.Height / 2);
            }
        }

        /// <summary>
        /// Animates the DocPosition on the GoView.
        /// </summary>
        public void AnimateScrollToShape(Northwoods.Go.GoView view, Northwoods.Go.GoShape shape)
        {
            // If animators are not in effect, just update the value immediately.
            if (enabled)
            {
                ScrollToShapeAnimation animator = new ScrollToShapeAnimation(view, shape);
                steps.Add(animator);
                StartTimer();
            }
            else
            {
                // This scrolls only when the shape is not already wholly inside the host view's
                // extent. When it fits, the view stays put.
                if (!Host.View.DocExtent.Contains(shape.Bounds))
                {
                    System.Drawing.RectangleF extent = view.DocExtent;
                    System.Drawing.PointF location = shape.Location;
                    System.Drawing.PointF offset = ScrollToShapeAnimation.ComputeScrollOffset(shape, extent);
                    view.DocPosition = new System.Drawing.PointF
                    (
                        extent.Location.X + offset.X,
                        extent.Location.Y + offset.Y
                    );
                }
            }
        }

        /// <summary>
        /// Animates the rescaling of the GoView to fit its contents.
        /// </summary>
        public void AnimateRescale(Northwoods.Go.GoView view)
        {
            // If animators are not in effect, just update the value immediately.
            if (enabled)
            {
                ViewRescaleAnimation animator = new ViewRescaleAnimation(view);
                steps.Add(animator);
                StartTimer();
            }
            else
            {
                view.RescaleToFit();
            }
        }

        /// <summary>
        /// Performs an animation operation that fits the supplied diagram form to its content.
        /// </summary>
        /// <param name="form">The diagram form to update.</param>
        public void AnimateAction(BaseDiagramForm form)
        {
            // If animators are not in effect, just update the value immediately.
            if (enabled)
            {
                CommandAction animator = new CommandAction(form);
                steps.Add(animator);
                StartTimer();
            }
            else
            {
                form.FitToContent();
            }
        }

        /// <summary>
        /// Lays the host's diagram out again after its items were expanded or collapsed, and fits
        /// the view to it (animated while animations are on).
        /// </summary>
        public void Apply(Northwoods.Go.GoView view)
        {
            Host.RefreshLayout();
            AnimateRescale(view);
        }
        #endregion

        #region IDisposable Members

        /// <summary>
        /// Ensures that the timer is disposed.
        /// </summary>
        public void Dispose()
        {
            // Only the timer is released. Queued steps stay in the list.
            if (timer != null) timer.Dispose();
        }

        #endregion
    }

    #region Animator Singletons

    /// <summary>
    /// Provides the shared animation helper used by the incident diagram.
    /// </summary>
    internal sealed class PrimaryAnimationManager : AnimationManager
    {
        private static PrimaryAnimationManager instance;

        /// <summary>
        /// Initializes a new instance of the PrimaryAnimationManager class.
        /// </summary>
        public PrimaryAnimationManager()
            : base()
        {
        }

        /// <summary>
        /// Gets the diagram form whose updates will be managed by this instance.
        /// </summary>
        protected override BaseDiagramForm Host
        {
            // The host is read on every tick and when animation is turned off, so this form's
            // Instance must exist whenever steps run.
            get { return IncidentDiagramEvents.Instance; }
        }

        /// <summary>
        /// Yields the singleton animator used by the incident diagram.
        /// </summary>
        public static PrimaryAnimationManager Instance
        {
            get
            {
                // The manager, and its timer with it, is created on first access and kept in the
                // static field from then on.
                if (instance == null) instance = new PrimaryAnimationManager();
                return instance;
            }
        }
    }

    /// <summary>
    /// Provides the shared animation helper used by the timeline diagram.
    /// </summary>
    internal sealed class SecondaryAnimationManager : AnimationManager
    {
        private static SecondaryAnimationManager instance;

        /// <summary>
        /// Initializes a new instance of the SecondaryAnimationManager class.
        /// </summary>
        public SecondaryAnimationManager()
            : base()
        {
        }

        /// <summary>
        /// Gets the diagram form whose updates will be managed by this instance.
        /// </summary>
        protected override BaseDiagramForm Host
        {
            get { return TimelineDiagramControl.Instance; }
        }

        /// <summary>
        /// Yields the singleton animator used by the timeline diagram.
        /// </summary>
        public static SecondaryAnimationManager Instance
        {
            get
            {
                // The manager is created on first access and kept in the static field from then
                // on.
                if (instance == null) instance = new SecondaryAnimationManager();
                return instance;
            }
        }
    }

    /// <summary>
    /// Provides the shared animation helper used by the diagram view.
    /// </summary>
    internal sealed class TertiaryAnimationManager : AnimationManager
    {
        private static TertiaryAnimationManager instance;

        /// <summary>
        /// Initializes a new instance of the TertiaryAnimationManager class.
        /// </summary>
        public TertiaryAnimationManager()
            : base()
        {
        }

        /// <summary>
        /// Gets the diagram form whose updates will be managed by this instance.
        /// </summary>
        protected override BaseDiagramForm Host
        {
            get { return BowTieDiagramView.Instance; }
        }

        /// <summary>
        /// Yields the singleton animator used by the diagram view.
        /// </summary>
        public static TertiaryAnimationManager Instance
        {
            get
            {
                // The manager is created on first access and kept in the static field from then
                // on.
                if (instance == null) instance = new TertiaryAnimationManager();
                return instance;
            }
        }
    }
    #endregion
}
