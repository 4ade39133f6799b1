/*
 * Carries one back-link change as an add-or-remove flag plus the two entities involved; Removed is
 * just the negation of Added, so exactly one of them is true.
 */
namespace Tordaza.BowTieXP.Data
{
    public class BackLinksChangedEventArgs
    {
        private bool added;
        private Entity backLinkOwner = null;
        private Entity linkOwner = null;

        public BackLinksChangedEventArgs(bool added, Entity backLinkOwner, Entity linkOwner)
        {
            this.added = added;
            this.backLinkOwner = backLinkOwner;
            this.linkOwner = linkOwner;
        }

        public bool Added { get => added;}
        public bool Removed { get => !added;}
        public Entity BackLinkOwner { get => backLinkOwner; }
        public Entity LinkOwner { get => linkOwner; }
    }
}
