using Tordaza.BowTieXP.Data.UI;

namespace ActionEnumeration
{
    public abstract partial class EntityOverviewBase
    {

        /// <summary>Gives the list the entity tree images the rows' ImageIndex values point into.</summary>
        protected void InitializeClvViewIcons()
        {
            ListView.SmallImageList = Icons.Inst.GetEntityTreeSmallImageList(this);
        }
    }
}
