using System;
using System.Windows.Forms;

namespace Tordaza.BowTieXP.Reporting
{
    /// <summary>
    /// Holds the window link lookups of a report run are shown over, for the length of the run.
    /// </summary>
    public sealed class LinkResolverContainer : IDisposable
    {
        private Form owner;

        public LinkResolverContainer(Form owner)
        {
            this.owner = owner;
        }

        public void Dispose()
        {
            owner = null;
        }
    }
}
