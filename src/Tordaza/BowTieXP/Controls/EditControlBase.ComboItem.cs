using System;
using System.Collections.Generic;
using System.Linq;

namespace Tordaza.BowTieXP.Controls
{
    public abstract partial class EditControlBase
    {
        /// <summary>
        /// An item of a drop-down list: the object it stands for and the text shown.
        /// </summary>
        public class ComboItem
        {
            private readonly string text;

            public ComboItem(object obj, string text)
            {
                Object = obj;
                this.text = text;
            }

            public object Object { get; private set; }

            public override string ToString()
            {
                return text ?? "";
            }

            /// <summary>
            /// One item per object, shown by its text; the first entity among them is returned
            /// (null if none).
            /// </summary>
            public static ComboItem[] FromObjects(IEnumerable<object> objects, out Tordaza.BowTieXP.Data.Entity firstEntity)
            {
                firstEntity = null;
                var items = new List<ComboItem>();
                foreach (var o in objects)
                {
                    var ent = o as Tordaza.BowTieXP.Data.Entity;
                    if (ent != null && firstEntity == null) firstEntity = ent;
                    items.Add(new ComboItem(o, o == null ? "" : o.ToString()));
                }
                return items.ToArray();
            }

            public static ComboItem[] JustValues(IEnumerable<(Enum, string)> values)
            {
                return values.Select(v => new ComboItem(v.Item1, v.Item2)).ToArray();
            }

            public static ComboItem[] JustValues(IEnumerable<Enum> values)
            {
                return values.Select(v => new ComboItem(v, v.ToString())).ToArray();
            }

            /// <summary>
            /// One item per tuple; a tuple without text is shown by its object's text.
            /// </summary>
            public static ComboItem[] TryFromTuples(IEnumerable<(object, string)> tuples)
            {
                return tuples.Select(t => new ComboItem(t.Item1, t.Item2 ?? (t.Item1 == null ? "" : t.Item1.ToString()))).ToArray();
            }
        }
    }
}
