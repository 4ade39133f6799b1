using System;
using System.Collections.Generic;
using System.Windows.Forms;

using BowTieServer.Web.Shared.Wiki;
using Tordaza.BowTieXP.Data;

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

        public IWikiLinkResolver GetLinkResolver(IEnumerable<Entity> entities)
        {
            return LinkResolverFactory.GetLinkResolver(entities);
        }

        public void Dispose()
        {
            owner = null;
        }
    }
}
