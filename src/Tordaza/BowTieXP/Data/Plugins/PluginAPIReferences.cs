using System;
using System.Collections.Generic;

namespace Tordaza.BowTieXP.Data.Plugins
{
    // this class serves as base class for plugin-alike classes like QualityCheck and ValidationCallBack
    public abstract class PluginBase
    {
        // called right after construction
        public abstract void Initialize();

        // called when a file is opened or closed
        // may return false to indicate the picked file is not the right type for this plugin
        public abstract bool Enable(BowTieCaseFile file);

        // counterpart to Enable (plugin can drop references to the file here)
        public abstract void Disable();

		/// <summary>
		/// These defaults return null rather than empty arrays, so code reading them must treat
		/// null as nothing contributed.
		/// </summary>
		public virtual ToolsMenuEntry[] GetToolsMenuEntries() { return null; }

        public virtual CustomEditorPage[] GetCustomEditorPages() { return null; }

        public virtual IQualityCheck[] GetQualityChecks() { return null; }

		// may return
		// - types that derive from BowTieReport to register this plugin class as a report provider
		// - type that derives from DocumentGenerator to register this plugin class as an export document provider
		public virtual Type[] GetReports() { return null; }

        /// <summary>
        /// Checks one entity against the collection it targets, while the array overload covers
        /// several entities at once. Both default to null.
        /// </summary>
        public virtual ValidationError[] Validate(Entity entity, IBowTieList targetCollection) { return null; }

        public virtual ValidationError[] Validate(Entity[] entities) { return null; }

        /// <summary>
        /// Does nothing by default. Override it only to act before a transaction ends.
        /// </summary>
        public virtual void BeforeTransactionEnded() { }

        // check state of this menu entry... call currentfile.GetActivationPluginId 
        // and compare with this return value
        // return 0 if this plugin shall be allowed to do anything
        public virtual uint ActivationPluginId { get { return 0; } }
    }

    // add this class to the Tools menu
    public class ToolsMenuEntry
    {
        public string Name;
        public PluginCallback Callback;
    }

    /// <summary>
    /// Subclasses must supply the control, the applicable type and the hidden keys. The two edit
    /// hooks default to false.
    /// </summary>
    public abstract class CustomEditorPage
    {
        /// <summary>
        /// Receives the same selection and target collection that PreventEdit and
        /// HaveReplacementEditor receive.
        /// </summary>
        public abstract ICustomEditorControl GetCustomEditorControl(List<Entity> newobjs, IBowTieList targetCollection);

        // return a type here to fire this custom editor
        public abstract Type ApplicableType { get; }

        // the EditorHelpers with these keys will be hidden 
        // whenever this page is hooked in
        public abstract string[] HidesKeys { get; }
        // return true to prevent edit of the entity in the PropertyGrid
        public virtual bool PreventEdit(List<Entity> newobjs, IBowTieList targetCollection){ return false; }
        // returns true if either preventedit is true or you have a custom control to return
        public virtual bool HaveReplacementEditor(List<Entity> newobjs, IBowTieList targetCollection){ return false; }
    }
}
