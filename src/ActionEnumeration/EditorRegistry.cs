using System;
using System.Collections.Generic;
using System.Windows.Forms;

namespace ActionEnumeration
{
    /// <summary>
    /// The entity editors that have been built, by type: each editor registers itself when it is
    /// built, and EditorHelper reuses a registered editor that is not in use instead of building
    /// a new one.
    /// </summary>
    internal static class EditorRegistry
    {
        private static readonly Dictionary<Type, List<WeakReference>> editors = new Dictionary<Type, List<WeakReference>>();

        public static void Register(Control editor)
        {
            List<WeakReference> list;
            if (!editors.TryGetValue(editor.GetType(), out list))
                editors[editor.GetType()] = list = new List<WeakReference>();
            list.RemoveAll(w => !w.IsAlive);
            list.Add(new WeakReference(editor));
            editor.Disposed += (s, e) => list.RemoveAll(w => w.Target == s || !w.IsAlive);
        }

        /// <summary>
        /// A registered editor of the type that has no parent (not shown anywhere), or null.
        /// </summary>
        public static Control GetFreeEditor(Type editorType)
        {
            List<WeakReference> list;
            if (!editors.TryGetValue(editorType, out list)) return null;
            foreach (WeakReference w in list)
            {
                var c = w.Target as Control;
                if (c != null && !c.IsDisposed && c.Parent == null) return c;
            }
            return null;
        }
    }
}
