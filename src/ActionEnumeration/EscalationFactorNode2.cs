/*
 * Draws an escalation-factor diagram node that carries an add-control button and, when edit groups
 * are enabled, an edit-group indicator. CreateAdornments builds these adornments, LayoutAdornments
 * places them relative to the text frame and the node location, and UpdateAdornmentVisibility
 * shows or hides them. Pressing the button adds a control to the entity through the shared editor,
 * selects it and, if configured, starts in-place editing.
 */
using System.Drawing.Drawing2D;
using Tordaza.BowTieXP;
using Northwoods.Go;
using Data = Tordaza.BowTieXP.Data;

namespace ActionEnumeration
{
	internal sealed class EscalationFactorNode2 : DiagramItem
	{
		#region Fields

		/// <summary>
		/// Created in CreateAdornments; LayoutAdornments and UpdateAdornmentVisibility dereference
		/// it without a null check, so they rely on CreateAdornments having run first.
		/// </summary>
		protected ActionHandle controlButton;
		/// <summary>
		/// Only created when EditGroupsEnabled is set, and every use below sits behind the same
		/// flag check.
		/// </summary>
		protected EditGroupIndicator expandButton;

		#endregion Fields

		#region Constructors

		public EscalationFactorNode2(string text)
			: base(text)
		{
		}

		public EscalationFactorNode2(Data.GraphableEntity nodeObject, Data.IBowTieList parentList, ICollapsibleDiagramView parentNode)
			: base(nodeObject, parentList, parentNode)
		{
		}

		#endregion Constructors

		#region Methods

		protected override void CreateAdornments()
		{
			base.CreateAdornments();

			// The button is tied to the BowTieControl type and calls AddControlClicked when
			// pressed.
			controlButton = new ActionHandle(this.DiagramView, Entity, new System.Action(AddControlClicked), typeof(Tordaza.BowTieXP.Data.BowTieControl));
			this.adornments.Add(controlButton);

			if (FeatureFlags.Options.EditGroupsEnabled)
			{
				expandButton = new EditGroupIndicator(this.DiagramView, this);
				expandButton.IsInteractive = false;
				this.adornments.Add(expandButton);
			}
		}

		protected override void LayoutAdornments()
		{
			if (Entity == null)
				return;

			if (FeatureFlags.Options.EditGroupsEnabled)
			{
				float x = TextFrame.Position.X + 4;
				// Puts the indicator 4 units in from the frame's left edge, with its bottom 1 unit
				// above the frame's bottom: y = Y + Height - 1 - indicator height.
				float y = TextFrame.Position.Y + TextFrame.Height - 1 - expandButton.Height;
				expandButton.Location = new System.Drawing.PointF(x, y);

				expandButton.RefreshVisibility();
			}

			base.LayoutAdornments();

			// The button is centred 26 units beyond the right edge when drawn left to right, or 26
			// units left of the left inset otherwise, and 26 units below the top; e.g. Location.X
			// 100, Width 80 and a 10-wide button give x = 100 + 80 + 26 - 5 = 201.
			if (GraphableEntity.LeftToRight)
				controlButton.Location =
				new System.Drawing.PointF(this.Location.X + this.Width + 26 - controlButton.Width / 2,
				   Location.Y + 26 - controlButton.Height / 2);
			else
				controlButton.Location =
				new System.Drawing.PointF(this.Location.X - LeftInset - 26 - controlButton.Width / 2,
					Location.Y + 26 - controlButton.Height / 2);
		}

		protected override void UpdateAdornmentVisibility()
		{
			if (Entity == null)
				return;

			// The add button only shows while the probe point is near it.
			controlButton.Visible = IsNearProbePoint(controlButton);

			if (FeatureFlags.Options.EditGroupsEnabled)
				expandButton.RefreshVisibility();

			base.UpdateAdornmentVisibility();
		}

		private void AddControlClicked()
		{
			// Assumes Entity is an EscalationFactor; the "as" cast turns a result that is not a
			// GraphableEntity into null.
			Data.GraphableEntity control = EntityEditor2.Instance.AddBowTieControl((Data.EscalationFactor)Entity, Config.Inst.UseInPlaceEditing)
						as Data.GraphableEntity;

			if (control != null)
				control.ExpandParents();

			BowTieDiagramView.Instance.SelectEntity(control);

			// Uses the same config option that was passed to AddBowTieControl.
			if (Config.Inst.UseInPlaceEditing)
				BowTieDiagramView.Instance.BeginInPlaceEditing(control, true);
		}

		#endregion Methods

		protected override Tordaza.BowTieXP.Data.ColorsAndPattern DefaultColors
		{
			get
			{
				return new Data.ColorsAndPattern(System.Drawing.Color.Yellow, (HatchStyle)(-1), System.Drawing.Color.White);
			}
		}
	}
}
