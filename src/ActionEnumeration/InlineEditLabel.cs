/*
 * A user control that paints two texts in separate areas and lets both be edited in place through
 * two hidden text boxes. BeginEdit sets the editing flag, positions the boxes with GetCoordinates
 * and shows them. CommitEdit copies their text back into Value and Text, while CancelEdit only
 * hides them; each then raises its event. OnPaint draws the strings only when not editing and
 * frames the control in red during an edit.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;

namespace ActionEnumeration
{
	/* Control InlineEditLabel showing a title and a text,
	 * both of which can be edited in place
	 */
	public class InlineEditLabel : UserControl
	{
		/// <summary>
		/// Shared by every instance and set only by the right-click path in OnMouseDown, so a
		/// pending edit in another control can be committed.
		/// </summary>
		public static InlineEditLabel activeControl = null;
        private const int borderWidth = 2;
		public event EventHandler TextCommitted;
        public event EventHandler EditCancelled;

        #region контроль полей
        private System.Drawing.Font nodeFont;
		private TextBox textBox = null;
		private TextBox textBoxTooltip = null;
		public ContextMenuStrip RightClickMenu = null;
		public bool ShowMenuOnRightClick = false;

		// layout orientation
		private bool horizontal = true;

		// true iff highlighted
		private bool selected = false;

		// text
		protected string labelText = "";
		protected string valueText = "";
		
		// true while editing
		bool editing = false;
		private System.ComponentModel.IContainer components = null;
        #endregion

        public InlineEditLabel()
		{
			InitializeComponent();
			this.Text = "";
			this.TabStop = false;
            
            // This must run after InitializeComponent, because the TitleFont setter also assigns
            // the font to textBox.
            TitleFont = new Font(this.Font, FontStyle.Bold);
			textBox.Visible = false;
			textBoxTooltip.Visible = false;
		}


		public System.Drawing.Font TitleFont
		{
			get { return nodeFont; }
			set 
			{ 
				// Assigning the same font instance does nothing; a new one also goes to the edit
				// box and triggers a repaint.
				if(value != nodeFont)
				{
					nodeFont = value; 
					textBox.Font = nodeFont;
					Invalidate();
				}
			}
		}

		public bool Horizontal
		{
			get { return horizontal; }
			set 
			{ 
				if(value != horizontal)
				{
					horizontal = value; 
					Invalidate();
				}
			}
		}

		public bool Selected
		{
			get { return selected; }
			set 
			{ 
				if(value != selected)
				{
					selected = value; 
					Invalidate();
				}
			}
		}

		public string LabelText
		{
			get { return labelText; }
            set 
			{ 
				if(value != labelText)
				{
                    labelText = value; 
					Invalidate();
				}
			}
		}

        public string Value {
			get 
			{
				// Reading Value clears the field when it equals LabelText, so a value that only
				// repeats the label reads as empty.
				if(valueText == labelText)
				{
					valueText = "";
				}
				return valueText; 
			}
			set 
			{ 
				if(value != valueText)
				{
					valueText = value; 
					Invalidate();
				}
			}
		}

		protected override void OnMouseDown(System.Windows.Forms.MouseEventArgs e)
		{
			// Before this control takes over, any open edit in the previously right-clicked
			// control is committed and its highlight cleared.
			if(ShowMenuOnRightClick && e.Button == MouseButtons.Right)
			{
				// if currently being edited in another control, stop that edit
				if(activeControl != null)
				{
					activeControl.Selected = false;
					if(activeControl.editing) activeControl.CommitEdit();
				}

				// if right mouse button, show contect menu
				activeControl = this;
				// The highlight is switched on around the menu call and off again right after it.
				Selected = true;
				if(RightClickMenu != null) RightClickMenu.Show(this, new Point(e.X, e.Y));
				Selected = false;
			}
			base.OnMouseDown (e);
		}

		protected override void OnPaint(PaintEventArgs e)
		{
			Graphics g = e.Graphics;
			Rectangle r = this.ClientRectangle;
			Rectangle r2, r3;
			r2 = new Rectangle();
			r3 = new Rectangle();
			// While editing, the text boxes cover both areas, so no text is drawn underneath them.
			if(!editing)
			{
				GetCoordinates(out r2, out r3);

                StringFormat drawFormat = new StringFormat
                {
                    Alignment = StringAlignment.Center,
                    LineAlignment = StringAlignment.Center,
                    Trimming = StringTrimming.EllipsisCharacter
                };

                // An empty value falls back to the label, e.g. LabelText "Cause" with Value ""
                // paints "Cause" in the bold font.
                string t = valueText;
				if(t == "")
				{
					t = labelText;
				}
				g.DrawString(t,nodeFont,Brushes.Black,r2, drawFormat);

				g.DrawString(this.Text, Font,Brushes.Black,r3, drawFormat);
			}

			if(Selected || editing)
			{
				int w = borderWidth;
				Color c = this.BackColor;
				// A selected control gets a 2-pixel inset frame in its back color; editing
				// switches the frame to red.
				if(editing) c = Color.Red;
				ButtonBorderStyle iStyle = ButtonBorderStyle.Inset;
				ControlPaint.DrawBorder(e.Graphics, r,c,w,iStyle,c,w,iStyle,c ,w,iStyle,c,w,iStyle);
			}
			base.OnPaint (e);
        }

		/// <summary>
		/// Splits the client area into r2 for the value or label and r3 for Text. For a 200×100
		/// horizontal control, r2 is (0,2,196,20) and r3 is (0,22,196,78), with r3.X = 2 while
		/// editing. A vertical control gives r2 = (2,2,30,98) and r3 = (32,2,166,98), or
		/// (4,2,26,96) and (34,3,166,94) while editing.
		/// </summary>
		private void GetCoordinates(out Rectangle r2, out Rectangle r3)
		{
			Rectangle r = this.ClientRectangle;
			r2 = new Rectangle();
			r3 = new Rectangle();
			if(Horizontal)
			{
				// title on top, text below
				const int buttonHeight = 20;
				if(editing)
				{
					r2.Height = buttonHeight;
					r2.Width = r.Width-4;
					r2.X = r.Location.X;
					r2.Y = r.Location.Y + 2;

					r3.Height = r.Height - buttonHeight - 2;
					r3.Width = r.Width - 4;
					r3.X = r.Location.X + 2;
					r3.Y = r.Location.Y + buttonHeight + 2;
				}
				else
				{
					r2.Height = buttonHeight;
					r2.Width = r.Width - 4;
					r2.X = r.Location.X;
					r2.Y = r.Location.Y + 2;

					r3.Height = r.Height - buttonHeight - 2;
					r3.Width = r.Width - 4;
					r3.X = r.Location.X;
					r3.Y = r.Location.Y + buttonHeight + 2;
				}
			}
			else
			{
				// title on left, text on right
				const int tooltipWidth = 30; // width of title
				if(editing)
				{
					r2.Height = r.Height;
					r2.Width = tooltipWidth;
					r2.Location = r.Location;
					r2.Inflate(-borderWidth,-borderWidth);
					r2.Offset(borderWidth,0);

					r3.Height = r.Height;
					r3.Width = r.Width - tooltipWidth;
					r3.X = r.Location.X + tooltipWidth;
					r3.Y = r.Location.Y;
					r3.Inflate(-borderWidth,-3);
					r3.Offset(borderWidth,0);
				}
				else
				{
					r2.Height = r.Height - 2;
					r2.Width = tooltipWidth;
					r2.X = r.Location.X + borderWidth;
					r2.Y = r.Location.Y + borderWidth;

					r3.Height = r.Height - borderWidth;
					r3.Width = r.Width - tooltipWidth - 2*borderWidth;
					r3.X = r.Location.X + tooltipWidth + borderWidth;
					r3.Y = r.Location.Y + borderWidth;
				}
			}
		}
        #region обработчики событий
        protected override void OnKeyDown(KeyEventArgs e)
		{
			if(e.KeyData == Keys.F2) BeginEdit();
            base.OnKeyDown(e);
		}
		private void OnTextCommitted()
		{
			System.EventArgs ea = new System.EventArgs();
			if(TextCommitted != null) TextCommitted(this, ea);
		}
		private void OnEditCancelled()
		{
			System.EventArgs ea = new System.EventArgs();
			if(EditCancelled != null) EditCancelled(this, ea);
		}
		#endregion
		#region editable
		public void BeginEdit()
		{
			Rectangle r = ClientRectangle;
			editing = true;
			Invalidate();
			
			Rectangle boxTooltip;
			boxTooltip = new Rectangle();
			Rectangle box;
			box = new Rectangle();
			// The names are crossed: the first area goes to boxTooltip and sizes textBox, and the
			// second goes to box and places textBoxTooltip.
			GetCoordinates(out boxTooltip, out box);
			
			textBoxTooltip.Location = box.Location;
			textBoxTooltip.Size = box.Size;
			textBoxTooltip.Text = this.Text;
			textBoxTooltip.Visible = true;

			string t = Value;
			if(t == "") t = LabelText;
				
			// Only the size is taken here, because the box's actual width or height is then used
			// to centre it.
			textBox.Size = boxTooltip.Size;
			textBox.Text = t;
			textBox.SelectAll();
			textBox.Visible = true;

			// Vertical layout centres the box top to bottom, and horizontal layout centres it
			// across the width, e.g. Width 200 and a 196-wide box shift X by (200-196)/2 = 2.
			if(!Horizontal)
			{
				boxTooltip.Y = boxTooltip.Location.Y + System.Convert.ToInt32((this.Height - textBox.Height) / 2);
			}
			else
			{
				boxTooltip.X = boxTooltip.Location.X + System.Convert.ToInt32((this.Width - textBox.Width) / 2);
			}

			textBox.Location = boxTooltip.Location;
			textBox.Show();
			textBox.Focus();
		}
		public void CommitEdit()
		{
			// The edited texts are copied back only while an edit is open, but TextCommitted fires
			// on every call.
			if(editing == true)
			{
				editing = false;
				textBox.Visible = false;
				textBoxTooltip.Visible = false;
				this.Text = textBoxTooltip.Text;
				Value = textBox.Text;
				this.Invalidate();
			}

			OnTextCommitted();

		}
		public void CancelEdit()
		{
			// The boxes' contents are discarded, so Text and Value keep their earlier values.
			editing = false;
			textBox.Visible = false;
			textBoxTooltip.Visible = false;
			this.Invalidate();
			OnEditCancelled();
		}
		private void InlineEditLabel_Leave(object sender, EventArgs e)
		{
			if(editing) CommitEdit();
		}
		/// <summary>
		/// Attached to both text boxes, so Enter or Escape in either one ends the edit.
		/// </summary>
		private void InlineEditLabel_KeyDown(object sender, System.Windows.Forms.KeyEventArgs e)
		{
			if(editing)
			{
				if(e.KeyCode == Keys.Return)
				{
					CommitEdit();
				}
				if(e.KeyCode == Keys.Escape)
				{
					CancelEdit();
				}
			}
		}

		#endregion

		#region Form Assembly Generated Code
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if( components != null )
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}


		/// <summary>
		/// Creates both borderless boxes, which the constructor then hides. It wires Enter/Escape
		/// handling on each box and commit on Leave, and scales the control by DPI.
		/// </summary>
		private void InitializeComponent()
		{
            textBox = new System.Windows.Forms.TextBox();
            textBoxTooltip = new System.Windows.Forms.TextBox();
            SuspendLayout();
            // 
            // textBox
            // 
            textBox.BorderStyle = System.Windows.Forms.BorderStyle.None;
            textBox.Location = new System.Drawing.Point(17, 23);
            textBox.Name = "textBox";
            textBox.Size = new System.Drawing.Size(100, 13);
            textBox.TabIndex = 0;
            textBox.TextAlign = System.Windows.Forms.HorizontalAlignment.Center;
            textBox.KeyDown += new System.Windows.Forms.KeyEventHandler(InlineEditLabel_KeyDown);
            // 
            // textBoxTooltip
            // 
            textBoxTooltip.BorderStyle = System.Windows.Forms.BorderStyle.None;
            textBoxTooltip.Location = new System.Drawing.Point(17, 60);
            textBoxTooltip.Multiline = true;
            textBoxTooltip.Name = "textBoxTooltip";
            textBoxTooltip.Size = new System.Drawing.Size(100, 72);
            textBoxTooltip.TabIndex = 1;
            textBoxTooltip.TextAlign = System.Windows.Forms.HorizontalAlignment.Center;
            textBoxTooltip.KeyDown += new System.Windows.Forms.KeyEventHandler(InlineEditLabel_KeyDown);
            // 
            // InlineEditLabel
            // 
            AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            Controls.Add(textBoxTooltip);
            Controls.Add(textBox);
            Name = "NodeControl";
            Leave += new System.EventHandler(InlineEditLabel_Leave);
            ResumeLayout(false);
            PerformLayout();
        }
		#endregion
    }
}
