using System.Collections.Generic;
using System.Windows.Forms;
using Tordaza.BowTieXP.Data;

namespace ActionEnumeration
{
    /// <summary>
    /// An editor panel for the entities of one type. EditorHelper gives it the entities and
    /// loads and saves the values of the controls in its BindingManager.
    /// </summary>
    public interface IEntityEditor
    {
        /// <summary>
        /// Set: the editor's controls are made read-only (true) or editable (false).
        /// </summary>
        bool IsReadOnly { get; set; }

        EditorHelper EntityEditorHelper { get; set; }

        /// <summary>
        /// The editor's tab pages, or null when it has none.
        /// </summary>
        TabControl Tabs { get; }

        ControlCaptionMap BindingManager { get; }

        /// <summary>
        /// Called before the controls are filled for a new selection.
        /// </summary>
        void Reset();

        /// <summary>
        /// Called with the selection after the bound controls are filled, for what the editor
        /// shows beyond them.
        /// </summary>
        void LoadEntities(List<Entity> entities, IBowTieList list);
    }
}
