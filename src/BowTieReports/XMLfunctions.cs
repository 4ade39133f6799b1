/*
 * Defines two small data holders: event arguments carrying a label, an index and a count, and an
 * item whose sort order depends only on its rank. Strings in the item start empty and numbers
 * start at zero, so each constructor leaves the fields it does not fill at those defaults. Sorting
 * items orders them by ascending rank, and printing one shows its name.
 */
using System.Web.UI.WebControls;
using Northwoods.Go;
using SpreadsheetGear;
using System.Windows.Forms;
using System;
using Newtonsoft.Json.Linq;
using Newtonsoft.Json;

namespace BowTieReports
{
    /// <summary>
    /// Once built, these values cannot change, because they are set only in the constructor and
    /// exposed read-only.
    /// </summary>
    public class ItemEventArgs : EventArgs
    {
        private string _label;
        private int _index, _count;
        public ItemEventArgs(string label, int index, int count)
        {
            _label = label;
            _index = index;
            _count = count;
        }
        public int Count { get { return _count; } }
        public string Label { get { return _label; } }
        public int Index { get { return _index; } }
    }
    public sealed class RankedItem : IComparable
    {
        private string _title = "";
        private int _rank = 0;
        private int _weight = 0;
        private int _width = 0;
        private string _description = "";
        private string _name = "";
        public RankedItem() { }
        public RankedItem(string name, string title, string description)
        {
            _name = name;
            _title = title;
            _description = description;
        }
        public RankedItem(string name, string title)
        {
            _name = name;
            _title = title;
        }
        public RankedItem(string name)
        {
            _name = name;
        }
        /// <summary>
        /// Only code in this assembly can call this constructor; afterwards Width is publicly
        /// settable while Weight stays internal.
        /// </summary>
        internal RankedItem(string name, int width, int weight)
        {
            _name = name;
            _width = width;
            _weight = weight;
        }
        internal RankedItem(string name, int rank)
        {
            _name = name;
            _rank = rank;
        }
        /// <summary>
        /// Items with equal rank compare as 0 whatever their names; obj is cast directly, so null
        /// or a non-RankedItem throws.
        /// </summary>
        public int CompareTo(object obj)
        {
            var result = this.Rank.CompareTo(((RankedItem)obj).Rank);
            return result;
        }
        public string Title
        {
            get { return this._title; }
            set { this._title = value; }
        }
        public int Width
        {
            get { return this._width; }
            set { this._width = value; }
        }
        public string Description
        {
            get { return this._description; }
            set { this._description = value; }
        }
        public string Name
        {
            get { return this._name; }
            set { this._name = value; }
        }
        internal int Rank
        {
            get { return this._rank; }
            set { this._rank = value; }
        }
        internal int Weight
        {
            get { return this._weight; }
            set { this._weight = value; }
        }
        /// <summary>
        /// Returns an empty string for an item made with the parameterless constructor.
        /// </summary>
        override public string ToString() { return this._name; }
    }

}
