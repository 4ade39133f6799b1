using System;
using System.Collections.Generic;

using BowTieServer.Web.Shared.Wiki;
using Tordaza.BowTieXP.Data;

namespace Tordaza.BowTieXP.Reporting
{
    /// <summary>
    /// Makes the resolver for the links in the notes of some entities.
    /// </summary>
    public static class LinkResolverFactory
    {
        public static IWikiLinkResolver GetLinkResolver(IEnumerable<Entity> entities)
        {
            return new EntityLinkResolver();
        }

        /// <summary>
        /// A link written as a full address resolves to that address; a link to something of the
        /// case file has no address outside the program and stays text.
        /// </summary>
        private sealed class EntityLinkResolver : IWikiLinkResolver
        {
            public bool TryResolve(string link, out Uri uri)
            {
                return Uri.TryCreate(link, UriKind.Absolute, out uri);
            }
        }
    }
}
