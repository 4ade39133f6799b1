using System.Windows.Forms;

namespace ActionEnumeration
{
    /// <summary>
    /// The text box at the top of the unplaced items pad.
    /// </summary>
    public class PadSearchBox : TextBox
    {
    }
}
