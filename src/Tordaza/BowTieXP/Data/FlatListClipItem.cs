/*
 * Holds one row of a flat list: a ClipEntity together with its id, parent id, code, name,
 * description and row number. All values are fixed at construction and exposed through read-only
 * properties, and nothing here checks them or links rows by their ids.
 */
using System.Collections.Generic;
using System.Diagnostics;

namespace Tordaza.BowTieXP.Data
{
#region FlatListClipItem class

    public class FlatListClipItem
    {
        /// <summary>
        /// The single constructor always replaces these field initializers, so the defaults are
        /// never observed. Null arguments are stored as null.
        /// </summary>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private readonly string    _idValue       = "";

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private readonly string    _parentIdValue = "";

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private readonly string    _code          = "";

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private readonly string    _name          = "";

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private readonly string    _description   = "";

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private readonly int       _rowNumber     = -1;

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private readonly ClipEntity _ce            = null;

        /// <summary>
        /// No argument is validated; each value is stored exactly as given, including a row number
        /// of any sign.
        /// </summary>
        public FlatListClipItem(string idValue, string parentIdValue, string code, string name, string description, ClipEntity ce, int rowNumber)
        {
            _idValue       = idValue;
            _parentIdValue = parentIdValue;
            _code          = code;
            _name          = name;
            _description   = description;
            _ce            = ce;
            _rowNumber     = rowNumber;
        }

        public string IdValue
        {
            get { return _idValue; }
        }

        public string ParentIdValue
        {
            get { return _parentIdValue; }
        }

        public string Code
        {
            get { return _code; }
        }

        public string Name
        {
            get { return _name; }
        }

        public string Description
        {
            get { return _description; }
        }

        public int RowNumber
        {
            get { return _rowNumber; }
        }

        /// <summary>
        /// Returns the same ClipEntity reference that was passed to the constructor.
        /// </summary>
        public ClipEntity ClipEntity
        {
            get { return _ce; }
        }
    }

#endregion Flat List ClipItem class
}
