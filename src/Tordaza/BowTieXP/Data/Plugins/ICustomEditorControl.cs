using System.Collections.Generic;

namespace Tordaza.BowTieXP.Data.Plugins
{
    /// <summary>
    /// A control a plug-in's CustomEditorPage adds to the entity editor: on a tab of its own
    /// (TabName) or, without a tab name, beside the general controls.
    /// </summary>
    public interface ICustomEditorControl
    {
        string TabName { get; }
    }

    /// <summary>
    /// A plug-in control that takes the place of the program's editor for the entity type.
    /// </summary>
    public interface IReplacementEditorControl : ICustomEditorControl
    {
        void SetObjects(List<Entity> entities, IBowTieList list);

        /// <summary>
        /// Adds the control's edit controls, each with the property it edits, to the map.
        /// </summary>
        void FillBindingMap(ActionEnumeration.ControlCaptionMap map);
    }
}
