/*
 * Adapts a plug-in replacement editor to the IEntityEditor interface by hosting it as a child
 * control that fills this panel. The wrapped editor fills the caption map during construction and
 * receives each loaded selection through SetObjects. It also supplies the tab control when its
 * first child is one. The read-only state is stored here and passed to ControlStateHelper.
 */
using Tordaza.BowTieXP.Controls;
using Tordaza.BowTieXP.Data.Plugins;
using System.Collections.Generic;
using System.Windows.Forms;

namespace ActionEnumeration
{
	internal sealed class ReplacementEditorHost
		: UserControl
		, IEntityEditor
	{
		/// <summary>
		/// Set once in the constructor; every forwarded call depends on it.
		/// </summary>
		private IReplacementEditorControl editor = null;

        private bool editingFlag = false;

        ControlCaptionMap controlTags = new ControlCaptionMap();

        private System.ComponentModel.IContainer components = null;

        public ReplacementEditorHost(IReplacementEditorControl editor)
        {
            this.InitializeComponent();

            this.editor = editor;
            // The editor must also be a Control, otherwise this cast throws InvalidCastException.
            Control control = (Control)editor;

            Controls.Add(control);
            control.Dock = DockStyle.Fill;

            // Must come after editor is assigned, because FillBindingMap calls into it.
            Ctr();
        }
        public Tordaza.BowTieXP.Data.Plugins.IReplacementEditorControl ReplacementEditor
        {
            get { return editor; }
        }

        void Ctr()
        {
            this.FillBindingMap();
            EditorRegistry.Register(this);
        }

        public bool IsReadOnly
        {
            get { return editingFlag; }
            set
            {
                if (value)
                {
                    editingFlag = true;
                    ControlStateHelper.SetReadOnly(this, EntityEditorHelper);
                }
                else
                {
                    editingFlag = false;
                    ControlStateHelper.ClearReadOnly(this, EntityEditorHelper);
                }
            }
        }

        public void Reset()
        {
        }

        public TabControl Tabs
        {
            get
            {
                Control control = (Control)editor;

                // Only the editor's first child is checked. If that child is not a TabControl, the
                // as cast yields null, which is the same result as having no children.
                if (control.Controls.Count > 0)
                {
                    // We have a subtab control
                    TabControl subtab = control.Controls[0] as TabControl;
                    return subtab;
                }
                return null;
            }
        }

        public EditorHelper EntityEditorHelper { get; set; }

        public ControlCaptionMap BindingManager
        {
            get { return controlTags; }
        }

        private void FillBindingMap()
        {
            editor.FillBindingMap(controlTags);
        }

        public void LoadEntities(List<Tordaza.BowTieXP.Data.Entity> selectedEntitys, Tordaza.BowTieXP.Data.IBowTieList parentEntity)
        {
            // The selection and its parent are passed through unchanged, and this host keeps no
            // copy of them.
            editor.SetObjects(selectedEntitys, parentEntity);
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                if (components != null)
                {
                    components.Dispose();
                }
            }
            base.Dispose(disposing);
        }

		/// <summary>
		/// Only sets scrolling, name and size; the constructor adds the hosted editor afterwards.
		/// </summary>
		private void InitializeComponent() {
            this.SuspendLayout();
            this.AutoScroll = true;
            this.Name = "ReplacementEditorControl";
            this.Size = new System.Drawing.Size(400, 320);
            this.ResumeLayout(false);

        }
	}
}
