namespace Tordaza.BowTieXP.Data
{
    /// <summary>
    /// What a plugin's tools menu entry does when it is chosen, on the open case file.
    /// </summary>
    public delegate void PluginCallback(BowTieCaseFile caseFile);

    /// <summary>
    /// An editor control a plugin adds to the entity editor: on its own tab (TabName), or with
    /// the general controls when TabName is empty.
    /// </summary>
    public interface ICustomEditorControl
    {
        string TabName { get; }
    }
}
