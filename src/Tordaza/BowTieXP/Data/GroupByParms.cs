using System;
using System.Collections;
using System.Globalization;

namespace Tordaza.BowTieXP.Data
{
    /// <summary>
    /// Groups objects of type T by the value a getter returns for them: by the value itself, or
    /// for a date by its year, quarter or month.
    /// </summary>
    public class GroupByParms<T, TValue> : IGroupByParms<T>
    {
        private readonly string propertyName;
        private readonly Func<T, TValue> getter;
        private readonly string displayName;
        private readonly GroupByDateOptions dateOptions;

        public GroupByParms(string propertyName, Func<T, TValue> getter, string displayName)
            : this(propertyName, getter, displayName, GroupByDateOptions.None)
        {
        }

        public GroupByParms(string propertyName, Func<T, TValue> getter, string displayName, GroupByDateOptions dateOptions)
        {
            this.propertyName = propertyName;
            this.getter = getter;
            this.displayName = displayName;
            this.dateOptions = dateOptions;
        }

        public Type ObjectType
        {
            get { return typeof(T); }
        }

        public Type PropertyType
        {
            get { return typeof(TValue); }
        }

        public string PropertyName
        {
            get { return propertyName; }
        }

        public string DisplayName
        {
            get { return displayName; }
        }

        public GroupByDateOptions DateOptions
        {
            get { return dateOptions; }
        }

        public bool IsGroupingDates
        {
            get { return dateOptions != GroupByDateOptions.None; }
        }

        /// <summary>
        /// True when the value is a list of entities, each of which makes a group.
        /// </summary>
        public bool IsGroupingListMultiple
        {
            get { return typeof(IBowTieList).IsAssignableFrom(typeof(TValue)); }
        }

        public Type ListMultipleCollectionItemType
        {
            get
            {
                // This is null when TValue is not a list type, or is not generic. Otherwise the
                // first generic argument is taken as the item type.
                if (!IsGroupingListMultiple || !typeof(TValue).IsGenericType)
                    return null;
                return typeof(TValue).GetGenericArguments()[0];
            }
        }

        public bool SortDescending { get; set; }

        public void GetData(T e, out string displayKey, out object key)
        {
            object value = getter(e);
            if (IsGroupingDates && value != null)
            {
                // A DateTimeOffset keeps only its clock time, and its offset is dropped. A value
                // that is neither a DateTime nor a DateTimeOffset makes the cast throw
                // InvalidCastException.
                DateTime date = value is DateTimeOffset offset ? offset.DateTime : (DateTime)value;
                switch (dateOptions)
                {
                    case GroupByDateOptions.Year:
                        key = new DateTime(date.Year, 1, 1);
                        displayKey = date.Year.ToString(CultureInfo.CurrentCulture);
                        return;
                    case GroupByDateOptions.Quarter:
                        // Months 1-3 give 0, 4-6 give 1, and so on. For example, month 8 gives (8
                        // - 1) / 3 = 2, so the key starts at month 7 and the display shows Q3.
                        int quarter = (date.Month - 1) / 3;
                        key = new DateTime(date.Year, quarter * 3 + 1, 1);
                        displayKey = string.Format(CultureInfo.CurrentCulture, "{0} Q{1}", date.Year, quarter + 1);
                        return;
                    // Month and any other option fall through to grouping by calendar month. The
                    // key is the first day of the month.
                    default:
                        key = new DateTime(date.Year, date.Month, 1);
                        displayKey = date.ToString("yyyy-MM", CultureInfo.CurrentCulture);
                        return;
                }
            }
            // The key stays the raw value, so Sorter orders by the value and not by its display
            // text.
            key = value;
            if (value is Entity entity)
                displayKey = entity.IsNullValue ? "" : entity.Text;
            else
                displayKey = value == null ? "" : Convert.ToString(value, CultureInfo.CurrentCulture);
        }

        /// <summary>
        /// Orders two group keys: no value first, then by the values themselves (entities by
        /// text); reversed when SortDescending.
        /// </summary>
        public int Sorter(object keyA, object keyB)
        {
            int result;
            if (keyA == null || keyB == null)
                result = (keyA == null ? 0 : 1) - (keyB == null ? 0 : 1);
            else if (keyA is Entity a && keyB is Entity b)
                result = a.CompareTo(b);
            else if (keyA is IComparable comparable && keyA.GetType() == keyB.GetType())
                result = comparable.CompareTo(keyB);
            else
                result = Comparer.Default.Compare(keyA.ToString(), keyB.ToString());
            // Descending order reverses every result, so null keys then come last.
            return SortDescending ? -result : result;
        }

        public bool IsEquivalent(object b)
        {
            // The getter, display name and sort direction are not compared. Two parms that differ
            // only in those count as equivalent.
            return b is GroupByParms<T, TValue> other && other.propertyName == propertyName
                && other.dateOptions == dateOptions && other.ObjectType == ObjectType;
        }

        public object Clone()
        {
            // The new copy shares the same getter delegate. SortDescending is copied separately,
            // because the constructor does not take it.
            GroupByParms<T, TValue> copy = new GroupByParms<T, TValue>(propertyName, getter, displayName, dateOptions);
            copy.SortDescending = SortDescending;
            return copy;
        }
    }
}
