namespace Tordaza.Windows.Forms
{
    /// <summary>
    /// The splitter between the two lists of a link editor; its add and remove buttons are its
    /// child controls.
    /// </summary>
    public class Splitter : System.Windows.Forms.Splitter
    {
    }
}
