/*
 * Provides a button that shows the current colour as a swatch with a drop arrow, and a popup
 * palette for choosing a new one. Clicking the button sets isPopupOpen, which keeps the button
 * drawn pushed, and opens a ColorPopup below it; the popup's OnClosed clears the flag and repaints
 * the button. The popup lays out an optional Automatic item, a 40-swatch grid and an optional More
 * Colors item, using the same layout for painting, mouse hit-testing and arrow-key movement. A
 * pick writes back into SelectedColor (and CustomColors for the dialog), closes the popup and
 * raises ColorChanged.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;
using Tordaza.Windows.Forms;

namespace ActionEnumeration
{
	public sealed class ColorPickerButton: System.Windows.Forms.Button
	{
		private System.ComponentModel.Container components = null;
		/// <summary>
		/// Transparent is the value the Automatic item stands for, so the button starts on
		/// Automatic.
		/// </summary>
		private System.Drawing.Color selectedColor = System.Drawing.Color.Transparent;
		private string automaticText = StringResources4.ColorButton_Automatic;
		private string moreColorsText = StringResources4.ColorButton_MoreColors;
		private bool showAutomaticColor = true;
		private bool showMoreColors = true;
		/// <summary>
		/// Tracks the pressed state between OnMouseDown and OnMouseUp so OnPaint can draw the
		/// button pushed only while the cursor is still over it.
		/// </summary>
		private bool isMouseDown = false;
		/// <summary>
		/// Shared with ColorPopup: set by OnClick, cleared by the popup's OnClosed, and while true
		/// OnPaint draws the button pushed.
		/// </summary>
		private bool isPopupOpen = false;
		/// <summary>
		/// Colour values handed to and taken back from ColorDialog.CustomColors, so custom colours
		/// survive from one dialog to the next.
		/// </summary>
		private int[] customColors = new int[]{};

		public ColorPickerButton()
		{
			InitializeComponent();
		}

		public event System.EventHandler ColorChanged;

		public System.Drawing.Color SelectedColor
		{
			get { return selectedColor; }
			// Only stores the value; it neither repaints nor raises ColorChanged, which the popup
			// raises itself after a pick.
			set { selectedColor = value; }
		}

		public bool ShowAutomaticColor
		{
			get { return showAutomaticColor; }
			set { showAutomaticColor = value; }
		}

		public bool ShowMoreColors
		{
			get { return showMoreColors; }
			set { showMoreColors = value; }
		}

		public string AutomaticText
		{
			get { return automaticText; }
			set { automaticText = value; }
		}

		public string MoreColorsText
		{
			get { return moreColorsText; }
			set { moreColorsText = value; }
		}

		protected void OnColorChanged(System.EventArgs e)
		{
			if (ColorChanged != null) ColorChanged(this, e);
		}

		protected override void Dispose(bool disposing)
		{
			if (disposing)
			{
				if (components != null)
				{
					components.Dispose();
				}
			}
			base.Dispose(disposing);
		}

		private void InitializeComponent()
		{
			components = new System.ComponentModel.Container();
		}

		public event System.EventHandler CustomColorsChanged;

		private void OnCustomColorsChanged()
		{
			if (CustomColorsChanged != null) CustomColorsChanged(this, new System.EventArgs());
		}

		public int[] CustomColors
		{
			get { return customColors; }
			set { customColors = value; }
		}

		/// <summary>
		/// Replaces CustomColors and raises CustomColorsChanged only when the contents differ: a
		/// different length counts at once, otherwise the first unequal element does, e.g. {1,2}
		/// against {1,3} differs at index 1.
		/// </summary>
		public void SetCustomColors(int[] colors)
		{
			bool changed = false;
			if (CustomColors.Length != colors.Length)
			{
				changed = true;
			}
			else
			{
				for (int i = 0; i < CustomColors.Length; ++i)
				{
					if (CustomColors[i] != colors[i])
					{
						changed = true;
						break;
					}
				}
			}
			if (changed)
			{
				CustomColors = colors;
				OnCustomColorsChanged();
			}
		}

		protected override void OnPaint(System.Windows.Forms.PaintEventArgs e)
		{
			base.OnPaint(e);

			int offset = 0;
			bool pressed;

			// Pressed when the popup is open, or when the mouse is held down and the cursor is
			// still inside the button on screen; dragging off the button while held shows it
			// raised.
			if (!isPopupOpen)
				if (isMouseDown)
				{
					System.Drawing.Rectangle screenRect = RectangleToScreen(ClientRectangle);
					pressed = screenRect.Contains(System.Windows.Forms.Cursor.Position);
				}
				else pressed = false;
			else pressed = true;
			if (pressed)
			{
				System.Windows.Forms.ControlPaint.DrawButton(e.Graphics, ClientRectangle, System.Windows.Forms.ButtonState.Pushed);
				// Shifting the swatch and arrow by one scaled unit makes the content appear to
				// sink with the pushed face.
				offset = this.From96Dpi(1);
			}

			int x = ClientRectangle.Left + this.From96Dpi(5) + offset;
			int y = ClientRectangle.Top + this.From96Dpi(5) + offset;
			int width = ClientRectangle.Width - this.From96Dpi(24);
			// Swatch inset 5 from the top-left and leaving 24 on the right for the separator and
			// arrow; if From96Dpi returned its argument, a 75×23 client area would give a 51×12
			// swatch at (5,5).
			System.Drawing.Rectangle colorRect = new Rectangle(x, y, width, ClientRectangle.Height - this.From96Dpi(11));
			System.Drawing.Pen darkPen = new Pen(SystemColors.ControlDark);
			// When disabled the swatch is skipped entirely and only the separator and a grey arrow
			// are drawn.
			if (Enabled)
			{
				e.Graphics.FillRectangle(new SolidBrush(selectedColor), colorRect);
				e.Graphics.DrawRectangle(darkPen, colorRect);
			}
			// A dark line then a light line one unit to its right form an etched separator between
			// swatch and arrow.
			e.Graphics.DrawLine(darkPen, colorRect.Right + this.From96Dpi(4), colorRect.Top, colorRect.Right + this.From96Dpi(4), colorRect.Bottom);
			e.Graphics.DrawLine(new Pen(SystemColors.ControlLightLight), colorRect.Right + this.From96Dpi(5), colorRect.Top, colorRect.Right + this.From96Dpi(5), colorRect.Bottom);
			// Arrow vertex offsets are taken from the swatch's right edge and the vertical middle,
			// the middle moved by half the pressed offset.
			System.Drawing.Point arrowOrigin = new Point(colorRect.Right, (ClientRectangle.Height + offset) / 2);
			System.Drawing.Point[] arrow = new System.Drawing.Point[] {
				new System.Drawing.Point(arrowOrigin.X + this.From96Dpi(9), arrowOrigin.Y - this.From96Dpi(1)),
				new System.Drawing.Point(arrowOrigin.X + this.From96Dpi(13), arrowOrigin.Y - this.From96Dpi(1)),
				new System.Drawing.Point(arrowOrigin.X + this.From96Dpi(11), arrowOrigin.Y + this.From96Dpi(2)) };
			using (System.Drawing.SolidBrush arrowBrush = new System.Drawing.SolidBrush(Enabled ? SystemColors.ControlText : SystemColors.GrayText))
			{
				e.Graphics.FillPolygon(arrowBrush, arrow);
			}
		}

		protected override void OnMouseDown(System.Windows.Forms.MouseEventArgs e)
		{
			isMouseDown = true;
			base.OnMouseDown(e);
		}

		protected override void OnMouseUp(System.Windows.Forms.MouseEventArgs e)
		{
			isMouseDown = false;
			base.OnMouseUp(e);
		}

		protected override void OnClick(System.EventArgs e)
		{
			// Refresh paints the pushed look at once, before the popup form is created and shown.
			isPopupOpen = true;
			Refresh();
			// Left/Bottom are in the parent's coordinates, so converting through Parent places the
			// popup directly under the button on screen.
			System.Drawing.Point location = Parent.PointToScreen(new System.Drawing.Point(Left, Bottom));
			ColorPopup form = new ColorPopup(location, this);
			form.Show();
		}

		protected sealed class ColorPopup: System.Windows.Forms.Form
		{
			private ColorPickerButton owner;
			/// <summary>
			/// -1 means nothing hovered, 0..39 a palette cell, 100 the Automatic item and 101 the
			/// More Colors item; painting and OnClick both read it.
			/// </summary>
			private int hoverIndex = -1;
			/// <summary>
			/// -50 marks "not yet set"; otherwise -8..-1 is the Automatic row, 0..39 the grid and
			/// 40..47 the More Colors row, as used by MoveSelection.
			/// </summary>
			private int keyboardIndex = -50;
			/// <summary>
			/// Exactly 40 entries, drawn in five rows of eight; the loops in OnPaint and
			/// OnMouseMove hard-code that count.
			/// </summary>
			private System.Drawing.Color[] colors = new System.Drawing.Color[]
			{
				System.Drawing.Color.FromArgb(0x00,0x00,0x00),
				System.Drawing.Color.FromArgb(0x99,0x33,0x00),
				System.Drawing.Color.FromArgb(0x33,0x33,0x00),
				System.Drawing.Color.FromArgb(0x00,0x33,0x00),
				System.Drawing.Color.FromArgb(0x00,0x33,0x66),
				System.Drawing.Color.FromArgb(0x00,0x00,0x80),
				System.Drawing.Color.FromArgb(0x33,0x33,0x99),
				System.Drawing.Color.FromArgb(0x33,0x33,0x33),
				System.Drawing.Color.FromArgb(0x80,0x00,0x00),
				System.Drawing.Color.FromArgb(0xff,0x66,0x00),
				System.Drawing.Color.FromArgb(0x80,0x80,0x00),
				System.Drawing.Color.FromArgb(0x00,0x80,0x00),
				System.Drawing.Color.FromArgb(0x00,0x80,0x80),
				System.Drawing.Color.FromArgb(0x00,0x00,0xff),
				System.Drawing.Color.FromArgb(0x66,0x66,0x99),
				System.Drawing.Color.FromArgb(0x80,0x80,0x80),
				System.Drawing.Color.FromArgb(0xff,0x00,0x00),
				System.Drawing.Color.FromArgb(0xff,0x99,0x00),
				System.Drawing.Color.FromArgb(0x99,0xcc,0x00),
				System.Drawing.Color.FromArgb(0x33,0x99,0x66),
				System.Drawing.Color.FromArgb(0x33,0xcc,0xcc),
				System.Drawing.Color.FromArgb(0x33,0x66,0xff),
				System.Drawing.Color.FromArgb(0x80,0x00,0x80),
				System.Drawing.Color.FromArgb(0x99,0x99,0x99),
				System.Drawing.Color.FromArgb(0xff,0x00,0xff),
				System.Drawing.Color.FromArgb(0xff,0xcc,0x00),
				System.Drawing.Color.FromArgb(0xff,0xff,0x00),
				System.Drawing.Color.FromArgb(0x00,0xff,0x00),
				System.Drawing.Color.FromArgb(0x00,0xff,0xff),
				System.Drawing.Color.FromArgb(0x00,0xcc,0xff),
				System.Drawing.Color.FromArgb(0x99,0x33,0x66),
				System.Drawing.Color.FromArgb(0xc0,0xc0,0xc0),
				System.Drawing.Color.FromArgb(0xff,0x99,0xcc),
				System.Drawing.Color.FromArgb(0xff,0xcc,0x99),
				System.Drawing.Color.FromArgb(0xff,0xff,0x99),
				System.Drawing.Color.FromArgb(0xcc,0xff,0xcc),
				System.Drawing.Color.FromArgb(0xcc,0xff,0xff),
				System.Drawing.Color.FromArgb(0x99,0xcc,0xff),
				System.Drawing.Color.FromArgb(0xcc,0x99,0xff),
				System.Drawing.Color.FromArgb(0xff,0xff,0xff),
			};

			public ColorPopup(System.Drawing.Point location, ColorPickerButton button)
			{
				owner = button;

				this.AutoScaleMode = AutoScaleMode.Dpi;

				this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
				this.MinimizeBox = false;
				this.MaximizeBox = false;
				this.ControlBox = false;
				this.ShowInTaskbar = false;
				this.TopMost = true;

				this.SetStyle(ControlStyles.DoubleBuffer, true);
				this.SetStyle(ControlStyles.UserPaint, true);
				this.SetStyle(ControlStyles.AllPaintingInWmPaint, true);

				// 100 units covers the five grid rows; each optional text item adds 23, matching
				// the y advance in OnPaint.
				int width = this.From96Dpi(156);
				int height = this.From96Dpi(100);

				if (owner.showAutomaticColor) height += this.From96Dpi(23);
				if (owner.showMoreColors) height += this.From96Dpi(23);

				CenterToScreen();
				// Location is assigned after CenterToScreen, so the popup ends up at the position
				// passed in.
				Location = location;
				Size = new System.Drawing.Size(width, height);
				// With mouse capture the popup still gets mouse-down outside its bounds, which
				// OnMouseDown uses to close it.
				Capture = true;
			}			

			protected override void OnClosed(System.EventArgs e)
			{
				base.OnClosed(e);
				owner.isPopupOpen = false;
				owner.Refresh();
			}

			protected override void OnPaint(System.Windows.Forms.PaintEventArgs e)
			{
				base.OnPaint(e);
				System.Drawing.Pen pen1 = new Pen(SystemColors.ControlDark);
				System.Drawing.Pen pen2 = new Pen(SystemColors.ControlLightLight);
				System.Drawing.SolidBrush lightBrush = new SolidBrush(SystemColors.ControlLightLight);

				// Becomes true once the selected colour matches Automatic or a palette entry; More
				// Colors is shown selected only when nothing else matched.
				bool flag = false;

				int x = this.From96Dpi(6);
				int y = this.From96Dpi(5);
				
				if (owner.showAutomaticColor)
				{
					flag = (owner.SelectedColor == System.Drawing.Color.Transparent);
					DrawTextItem(e, x, y, owner.automaticText, 100, flag);
					y += this.From96Dpi(23);
				}
				for (int i = 0; i < 40; i++)
				{
					// Palette matches compare ToArgb values, so a named colour with the same ARGB
					// as an entry still matches.
					if (owner.SelectedColor.ToArgb() == colors[i].ToArgb()) flag = true;

					// Hover draws a raised frame (light outline, dark bottom and right edges); the
					// selected cell below gets a sunken look instead, and hover wins when both
					// apply.
					if (hoverIndex == i)
					{
						e.Graphics.DrawRectangle(pen2, x - this.From96Dpi(3), y - this.From96Dpi(3), this.From96Dpi(17), this.From96Dpi(17));
						e.Graphics.DrawLine(pen1, x - this.From96Dpi(2), y + this.From96Dpi(14), x + this.From96Dpi(14), y + this.From96Dpi(14));
						e.Graphics.DrawLine(pen1, x + this.From96Dpi(14), y - this.From96Dpi(2), x + this.From96Dpi(14), y + this.From96Dpi(14));
					}
					else if (owner.SelectedColor.ToArgb() == colors[i].ToArgb())
					{
						// The first paint seeds keyboard navigation from the currently selected
						// cell, so arrow keys start there.
						if (keyboardIndex == -50) keyboardIndex = i;
						e.Graphics.FillRectangle(lightBrush, x - this.From96Dpi(3), y - this.From96Dpi(3), this.From96Dpi(18), this.From96Dpi(18));
						e.Graphics.DrawLine(pen1, x - this.From96Dpi(3), y - this.From96Dpi(3), x + this.From96Dpi(13), y - this.From96Dpi(3));
						e.Graphics.DrawLine(pen1, x - this.From96Dpi(3), y - this.From96Dpi(3), x - this.From96Dpi(3), y + this.From96Dpi(13));
					}

					e.Graphics.FillRectangle(new SolidBrush(colors[i]), x, y, this.From96Dpi(11), this.From96Dpi(11));

					e.Graphics.DrawRectangle(pen1, x, y, this.From96Dpi(11), this.From96Dpi(11));

					// Every eighth cell starts a new row; after cell 39 x and y already point one
					// row below the grid, where More Colors is drawn.
					if ((i + 1) % 8 == 0)
					{
						x = this.From96Dpi(6);
						y += this.From96Dpi(18);
					}
					else x += this.From96Dpi(18);
				}

				if (owner.showMoreColors) DrawTextItem(e, x, y,
					owner.moreColorsText, 101, !flag);
			}

			protected override void OnKeyDown(System.Windows.Forms.KeyEventArgs e)
			{
				if (e.KeyCode == System.Windows.Forms.Keys.Escape) Close();
				else if (e.KeyCode == System.Windows.Forms.Keys.Left) MoveSelection(-1);
				else if (e.KeyCode == System.Windows.Forms.Keys.Up) MoveSelection(-8);
				else if (e.KeyCode == System.Windows.Forms.Keys.Down) MoveSelection(8);
				else if (e.KeyCode == System.Windows.Forms.Keys.Right) MoveSelection(1);
				else if (e.KeyCode == System.Windows.Forms.Keys.Enter || e.KeyCode == System.Windows.Forms.Keys.Space) OnClick(System.EventArgs.Empty);
				else base.OnKeyDown(e);
			}

			private void MoveSelection(int step)
			{
				// Automatic and More Colors each occupy a virtual row of eight indices, so Up from
				// cell 3 with Automatic shown lands on -5 (Automatic) and Down from 36 lands on 44
				// (More Colors).
				int first = (owner.showAutomaticColor ? -8 : 0);
				int last = 39 + ((owner.showMoreColors ? 8 : 0));
				int count = last - first + 1;
				// Left/Right step off a text item to the far end or into the grid: Left from
				// Automatic goes to More Colors (or cell 39 if hidden), Right from More Colors
				// goes to Automatic (or cell 0).
				if (step == -1 && keyboardIndex < 0) keyboardIndex = last;
				else if (step == 1 && keyboardIndex > 39) keyboardIndex = first;
				else if (step == 1 && keyboardIndex < 0) keyboardIndex = 0;
				else if (step == -1 && keyboardIndex > 39) keyboardIndex = 39;
				else keyboardIndex += step;
				// One wrap by the total count; with neither item shown, Down from 36 gives 44,
				// then 44-40 = 4.
				if (keyboardIndex < first) keyboardIndex += count;
				if (keyboardIndex > last) keyboardIndex -= count;
				// Maps the virtual rows back to the item indices that painting and OnClick
				// understand.
				if (keyboardIndex < 0) hoverIndex = 100;
				else if (keyboardIndex > 39) hoverIndex = 101;
				else hoverIndex = keyboardIndex;
				Refresh();
			}

			protected override void OnMouseDown(System.Windows.Forms.MouseEventArgs e)
			{
				// Because of capture, a press outside the popup arrives here and closes it without
				// a pick.
				if (RectangleToScreen(ClientRectangle).Contains(System.Windows.Forms.Cursor.Position)) base.OnMouseDown(e);
				else Close();
			}

			protected override void OnMouseMove(System.Windows.Forms.MouseEventArgs e)
			{
				base.OnMouseMove(e);

				System.Drawing.Rectangle rect = RectangleToScreen(ClientRectangle);

				if (rect.Contains(System.Windows.Forms.Cursor.Position))
				{
					System.Drawing.Point point = PointToClient(System.Windows.Forms.Cursor.Position);
					int x = this.From96Dpi(6);
					int y = this.From96Dpi(5);

					if (owner.showAutomaticColor)
					{
						// Hit areas reuse the painted frame rectangles; the first match sets the
						// hover and ends the search.
						if (TrySelectItem(new System.Drawing.Rectangle(x - this.From96Dpi(3), y - this.From96Dpi(3), this.From96Dpi(143), this.From96Dpi(22)), point, 100)) return;
						y += this.From96Dpi(23);
					}

					for (int i = 0; i < 40; i++)
					{
						// Cells hit-test 17 units wide on an 18-unit stride, so the gap between
						// cells falls through and clears the hover.
						if (TrySelectItem(new System.Drawing.Rectangle(
							x - this.From96Dpi(3), y - this.From96Dpi(3), this.From96Dpi(17), this.From96Dpi(17)), point, i)) return;

						if ((i + 1) % 8 == 0)
						{
							x = this.From96Dpi(6);
							y += this.From96Dpi(18);
						}
						else x += this.From96Dpi(18);
					}

					if (owner.showMoreColors)
					{
						if (TrySelectItem(new System.Drawing.Rectangle(x - this.From96Dpi(3),
							y - this.From96Dpi(3), this.From96Dpi(143), this.From96Dpi(22)), point, 101)) return;
					}
				}

				if (hoverIndex != -1)
				{
					hoverIndex = -1;
					Invalidate();
				}
			}

			protected override void OnClick(System.EventArgs e)
			{
				// Also reached from Enter/Space, so keyboard selection relies on MoveSelection
				// having set hoverIndex.
				if (hoverIndex < 0) return;
				if (hoverIndex < 40) owner.SelectedColor = colors[hoverIndex];
				else if (hoverIndex == 100) owner.SelectedColor = System.Drawing.Color.Transparent;
				else
				{
					using (System.Windows.Forms.ColorDialog cd = new System.Windows.Forms.ColorDialog())
					{
						// The dialog starts from the owner's stored custom colours and current
						// colour, with the custom-colour section opened.
						cd.CustomColors = owner.customColors;
						cd.Color = owner.SelectedColor;
						cd.FullOpen = true;

						// On cancel the custom colours edited in the dialog are still kept, but
						// the colour is unchanged and ColorChanged is not raised.
						if (cd.ShowDialog(this) != System.Windows.Forms.DialogResult.OK)
						{
							owner.SetCustomColors(cd.CustomColors);
							Close();
							return;
						}

						owner.SelectedColor = cd.Color;
						owner.SetCustomColors(cd.CustomColors);
					}
				}
				// The popup is closed before ColorChanged is raised; the event fires on every
				// pick, even when the same colour is chosen again.
				Close();
				owner.OnColorChanged(System.EventArgs.Empty);
			}

			/// <summary>
			/// Draws a full-width text item; index is compared against hoverIndex (100 or 101) for
			/// the raised hover frame, and selected gives the sunken look.
			/// </summary>
			protected void DrawTextItem(System.Windows.Forms.PaintEventArgs e,
				int x, int y, string text,
				int index, bool selected)
			{
				System.Drawing.Pen darkPen = new Pen(System.Drawing.SystemColors.ControlDark);
				System.Drawing.Pen lightPen = new Pen(System.Drawing.SystemColors.ControlLightLight);
				System.Drawing.SolidBrush lightBrush = new System.Drawing.SolidBrush(System.Drawing.SystemColors.ControlLightLight);

				if (hoverIndex == index)
				{
					e.Graphics.DrawRectangle(lightPen,
						x - this.From96Dpi(3), y - this.From96Dpi(3), this.From96Dpi(143), this.From96Dpi(22));
					e.Graphics.DrawLine(darkPen,
						x - this.From96Dpi(2), y + this.From96Dpi(19), x + this.From96Dpi(140), y + this.From96Dpi(19));
					e.Graphics.DrawLine(darkPen,
						x + this.From96Dpi(140), y - this.From96Dpi(2), x + this.From96Dpi(140), y + this.From96Dpi(19));
				}
				else if (selected)
				{
					e.Graphics.FillRectangle(lightBrush,
						x - this.From96Dpi(3), y - this.From96Dpi(3), this.From96Dpi(144), this.From96Dpi(23));
					e.Graphics.DrawLine(darkPen,
						x - this.From96Dpi(3), y - this.From96Dpi(3), x + this.From96Dpi(139), y - this.From96Dpi(3));
					e.Graphics.DrawLine(darkPen,
						x - this.From96Dpi(3), y - this.From96Dpi(3), x - this.From96Dpi(3), y + this.From96Dpi(18));
				}

				System.Drawing.Rectangle rect = new System.Drawing.Rectangle(x, y,
					this.From96Dpi(137), this.From96Dpi(16));
				System.Drawing.SolidBrush textBrush = new System.Drawing.SolidBrush(System.Drawing.SystemColors.ControlText);
				System.Drawing.StringFormat format = new System.Drawing.StringFormat();

				format.Alignment = System.Drawing.StringAlignment.Center;
				format.LineAlignment = System.Drawing.StringAlignment.Center;
				e.Graphics.DrawRectangle(darkPen, rect);
				// Text is centred in a framed 137×16 box using the button's font rather than the
				// popup's.
				e.Graphics.DrawString(text, owner.Font, textBrush, rect, format);
			}

			/// <summary>
			/// Returns true when point lies in rect, making index the hover target; it invalidates
			/// only when the hover actually changes, so moving within one item does not repaint.
			/// </summary>
			protected bool TrySelectItem(System.Drawing.Rectangle rect,
				System.Drawing.Point point, int index)
			{
				if (rect.Contains(point))
				{
					if (hoverIndex != index)
					{
						hoverIndex = index;
						Invalidate();
					}
					return true;
				}
				else return false;
			}
		}
	}
}
