/*
 * Declares a sealed Windows Forms label subclass that adds no members or behavior.
 */
namespace ActionEnumeration
{
    using System.Windows.Forms;
    
    internal sealed class PlainLabel : Label
    {
        
        public PlainLabel()
        {
        }
    }
}
