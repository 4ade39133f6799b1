/*
 * Defines a GoDocument subclass whose IsAvoidable override returns true for every object passed
 * in, whatever it is.
 */
using System.Drawing.Imaging;
using System.Drawing.Printing;
using System.Windows.Forms;
using Northwoods.Go;

namespace ActionEnumeration
{
    public sealed class BowTieDocument : GoDocument
    {
        public BowTieDocument() { }
        public override bool IsAvoidable(GoObject obj) { return true; }
    }

}
