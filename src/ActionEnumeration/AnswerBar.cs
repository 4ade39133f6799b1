using System;
using System.Windows.Forms;
using System.Drawing;
using Tordaza.BowTieXP.Data;

namespace ActionEnumeration
{
    /// <summary>
    /// Similar to CountBar, except that the bar is shaded differently depending on whether the 
    /// associated answer value is associated with a positive or negative perception.
    /// </summary>
    public sealed class AnswerBar
    {

        // Available space on left of bar that is not used
        const int WEST_BORDER = 1;

        // Bar height
        const int BAR_HEIGHT = 9;

        // Colours of bar control
        Color m_Color1 = Color.FromArgb(0, 255, 0);  // Colours for Yes/No or PL scale bar
        /// <summary>
        /// Both default colours are replaced by the public constructor; they reach the question's
        /// colour choice in Paint.
        /// </summary>
        Color m_Color2 = Color.FromArgb(255, 0, 0);  // Colours for Yes/No or PL scale bar

        Tordaza.BowTieXP.Data.QuestionAnswerProfileData m_QuestionAnswerProfileData = null;

        /// <summary>
        /// -1 until SetAnswer; an index outside the question's ordinal answer values counts as zero
        /// answers.
        /// </summary>
        int m_AnswerIndexAssociatedWithBar = -1;

        /// <summary>
        /// Share of all answers, from 0 to 1 when counts do not exceed N, e.g. 12 of 48 answers
        /// gives 0.25.
        /// </summary>
        float m_PercentOfMaxBar = 0;


        /// <summary>
        /// Private so that every instance is given both colours.
        /// </summary>
        private AnswerBar()
        {
            // Default constructor not used
        }

        public AnswerBar(Color Color1, Color Color2)
        {
            m_Color1 = Color1;
            m_Color2 = Color2;
        }

        /// <summary>
        /// Initialize answer bar with the answer profile of a question and the answer the bar represents
        /// </summary>
        /// <param name="questionAnswerProfileData">The answer profile of the question being represented</param>
        /// <param name="iAnswerIndexAssociatedWithBar">Index of the answer represented by the bar</param>
        public void SetAnswer(QuestionAnswerProfileData questionAnswerProfileData, int iAnswerIndexAssociatedWithBar)
        {

            m_QuestionAnswerProfileData = questionAnswerProfileData;
            m_AnswerIndexAssociatedWithBar = iAnswerIndexAssociatedWithBar;

            int N = 0;
            int AnswerCountForBar = 0;

            if (m_AnswerIndexAssociatedWithBar >= 0 && m_AnswerIndexAssociatedWithBar < m_QuestionAnswerProfileData.Question.OrdinalAnswerValuesArray.Length)
            {
                N = m_QuestionAnswerProfileData.N;
                AnswerCountForBar = m_QuestionAnswerProfileData.AnswerCounts[m_AnswerIndexAssociatedWithBar];
            }

            // Skipping N == 0 avoids dividing by zero when nobody answered.
            if (N != 0) m_PercentOfMaxBar = (AnswerCountForBar) / ((float)N);

        }

 
        /// <summary>
        /// Draws the bar part of the control but does not draw any background
        /// </summary>
        /// <param name="DC">Graphic DC into which to draw the glyph</param>
        /// <param name="rect">Rectangle available for this glyph</param>
        public void Paint(Graphics DC, RectangleF rect)
        {

            // Nothing is drawn until SetAnswer has been called.
            if (m_QuestionAnswerProfileData == null)
            {
                return; // Blank control - so just quit
            }

            // Get location and dimensions of our client area
            float X = rect.Location.X;
            float Y = rect.Location.Y;
            float Height = rect.Height;

            // If not enough vertical space to draw control at all, quit.
            if (Height < AnswerBar.BAR_HEIGHT) return;

 
            // Calc dimensions of bar part allowing for border margins we dont need
            float BarWidthAvai = (float)(Math.Round(rect.Width - (2 * WEST_BORDER)));

            // Check width available is still ok to draw
            if (BarWidthAvai < 2 * WEST_BORDER) return;

            // Bar part of control, centred vertically in the client area
            int BarX = (int)Math.Round(X + WEST_BORDER);
            // Centres the 9-pixel bar, e.g. a height of 15 gives BarY = Y + 3.
            int BarY = (int)Math.Round(Y + (Height - AnswerBar.BAR_HEIGHT) / 2);

            // The full-width outline is drawn first so the filled share lies on top of it.
            Rectangle FullBar = new Rectangle(BarX, BarY, (int)Math.Round(BarWidthAvai), AnswerBar.BAR_HEIGHT);

            GraphicsHelpers.DrawSelectableRectangle(DC, FullBar, false);

            // Calculate the width of the bar proportional to the share of this answer
            if ((int)Math.Round(BarWidthAvai * m_PercentOfMaxBar)> 0)
            {
                // The question chooses this answer's colour from the two configured ones.
                Color BarColor = this.m_QuestionAnswerProfileData.Question.GetAnswerColorValue(m_AnswerIndexAssociatedWithBar, m_Color1, m_Color2);
                // E.g. 98 pixels at 0.25 is 24.5, which Math.Round makes 24 because midpoints go
                // to even. A share that rounds to 0 pixels draws no fill, as tested above.
                float BarWidthPixle = BarWidthAvai * m_PercentOfMaxBar;
                DrawBar(DC, new Point(BarX, BarY), (int)Math.Round(BarWidthPixle), BarColor);
            }
           
        }

        /// <summary>
        /// Draw filled bar of given width
        /// </summary>
        /// <param name="DC"></param>
        /// <param name="Location"></param>
        /// <param name="Width"></param>
        /// <param name="Color"></param>
        private void DrawBar(Graphics DC,Point Location, int Width, Color Color)
        {
            Rectangle TheRect = new Rectangle(Location, new Size(Width, AnswerBar.BAR_HEIGHT));
            using (SolidBrush TheBrush = new SolidBrush(Color))
            {
                DC.FillRectangle(TheBrush, TheRect);
            }
        }
    }
}
