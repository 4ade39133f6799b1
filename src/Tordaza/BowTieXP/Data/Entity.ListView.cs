namespace Tordaza.BowTieXP.Data
{
    /// <summary>
    /// The rows entity lists show: the column headers of a type and the row of one entity.
    /// </summary>
    public abstract partial class Entity
    {
        public virtual AbstractListViewColumn[] CreateColumnHeaders()
        {
            AbstractListViewColumn column = new AbstractListViewColumn();
            column.Text = "Name";
            return new AbstractListViewColumn[] { column };
        }

        public virtual AbstractListViewItem CreateListViewItem()
        {
            AbstractListViewItem item = new AbstractListViewItem(Text);
            item.Tag = this;
            return item;
        }
    }
}
