using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using Tordaza.BowTieXP.Data;

namespace ActionEnumeration
{
    /// <summary>
    /// The entity editor as a dialog: shows the editor for the entities' type with OK and
    /// Cancel. OK ends the edits in one undoable transaction (running the pending action first,
    /// e.g. adding a new entity to its list); Cancel drops them.
    /// </summary>
    internal sealed class EntityEditorForm : Form
    {
        public delegate bool ItemActionHandler(Entity entity, IBowTieList list, int index, bool flag);

        /// <summary>
        /// What OK does before the edits are ended, e.g. add the new entity to its list;
        /// IsItemAdded tells afterwards whether it ran and succeeded.
        /// </summary>
        public class PendingAction
        {
            private readonly ItemActionHandler handler;
            private readonly Entity entity;
            private readonly IBowTieList list;
            private readonly int index;
            private readonly bool flag;

            public PendingAction(ItemActionHandler handler, Entity entity, IBowTieList list, int index, bool flag)
            {
                this.handler = handler;
                this.entity = entity;
                this.list = list;
                this.index = index;
                this.flag = flag;
            }

            public bool IsItemAdded { get; private set; }

            internal void Run()
            {
                IsItemAdded = handler(entity, list, index, flag);
            }
        }

        public static event RequestGoToDefinitionEventHandler RequestGoToDefinition;

        private readonly Panel editorPanel = new Panel();
        private readonly Button okButton = new Button();
        private readonly Button cancelButton = new Button();
        private readonly EditorHelper helper;
        private readonly List<Entity> entities;
        private readonly PendingAction pendingAction;

        private EntityEditorForm(List<Entity> entities, IBowTieList list, PendingAction pendingAction, bool readOnly)
        {
            this.entities = entities;
            this.pendingAction = pendingAction;
            Text = entities.Count == 1 ? entities[0].GetTypeDescription() + " " + entities[0].Text
                : entities.Count + " " + entities[0].GetPluralTypeDescription();
            StartPosition = FormStartPosition.CenterParent;
            ShowInTaskbar = false;
            MinimizeBox = false;
            ClientSize = new System.Drawing.Size(640, 520);

            editorPanel.SetBounds(0, 0, 640, 480);
            editorPanel.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
            okButton.Text = "OK";
            okButton.SetBounds(472, 488, 76, 26);
            okButton.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
            okButton.Enabled = !readOnly;
            okButton.Click += OkButton_Click;
            cancelButton.Text = "Cancel";
            cancelButton.SetBounds(556, 488, 76, 26);
            cancelButton.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
            cancelButton.DialogResult = DialogResult.Cancel;
            Controls.AddRange(new Control[] { editorPanel, okButton, cancelButton });
            AcceptButton = okButton;
            CancelButton = cancelButton;

            bool anyReadOnly = readOnly || entities.Any(e => e.IsReadOnly);
            helper = new EditorHelper(editorPanel, null, anyReadOnly);
            foreach (Entity entity in entities)
                if (!entity.InEdit) entity.BeginEdit();
            helper.LoadEntities(entities, list);
            if (helper.CurrentEditorPanel != null)
                helper.AttachChangeHandlers(helper.CurrentEditorPanel, new EventHandler(OnEditorValueChanged));
        }

        private void OnEditorValueChanged(object sender, EventArgs e)
        {
            helper.SaveEditorValues(sender, e);
        }

        private void OkButton_Click(object sender, EventArgs e)
        {
            var errors = ValidationError.Merge(entities.Select(en => en.Validate()).ToList());
            var messages = new List<EditorHelper.ValidationMessage>();
            helper.ShowValidationMessages(messages, helper.CurrentEditor, errors);
            if (messages.Count > 0) return;

            Tordaza.BowTieXP.CommandManager.Inst.BeginTransaction(LocalizedStrings.Commands_Edit + " " + entities[0].GetTypeDescription());
            try
            {
                helper.ApplyChanges();
                if (pendingAction != null) pendingAction.Run();
                foreach (Entity entity in entities)
                    entity.EndEdit();
            }
            finally
            {
                Tordaza.BowTieXP.CommandManager.Inst.EndTransaction();
            }
            DialogResult = DialogResult.OK;
        }

        protected override void OnFormClosed(FormClosedEventArgs e)
        {
            if (DialogResult != DialogResult.OK)
                foreach (Entity entity in entities)
                    entity.CancelEdit();
            if (helper.CurrentEditorPanel != null)
            {
                helper.DetachChangeHandlers(new EventHandler(OnEditorValueChanged));
                editorPanel.Controls.Remove(helper.CurrentEditorPanel);
            }
            helper.Clear();
            base.OnFormClosed(e);
        }

        public static DialogResult ShowEditor(Form owner, Entity entity, IBowTieList list)
        {
            return ShowEditor(owner, new List<Entity> { entity }, list);
        }

        public static DialogResult ShowEditor(Form owner, List<Entity> entities, IBowTieList list)
        {
            if (entities == null || entities.Count == 0 || !CanEditAll(entities.ToArray())) return DialogResult.Cancel;
            using (var form = new EntityEditorForm(entities, list, null, false))
                return form.ShowDialog(owner);
        }

        /// <summary>
        /// Edits the entity; OK runs the pending action (e.g. adds the new entity to the list)
        /// in the same undoable transaction.
        /// </summary>
        public static DialogResult ShowEditorWithCallback(Form owner, Entity entity, IBowTieList list, PendingAction pendingAction, bool readOnly)
        {
            if (!CanEditAll(new[] { entity })) return DialogResult.Cancel;
            using (var form = new EntityEditorForm(new List<Entity> { entity }, list, pendingAction, readOnly))
                return form.ShowDialog(owner);
        }

        /// <summary>
        /// True when the entities are of one type that has an editor.
        /// </summary>
        public static bool CanEditAll(Entity[] entities)
        {
            return entities.Length > 0 && Entity.AreOfSameEntityType(entities) && EditorHelper.HasEditor(entities[0].GetType());
        }

        public static void RaiseRequestGoToDefinition(object sender, List<Entity> entities)
        {
            RaiseRequestGoToDefinition(sender, new RequestGoToDefinitionEventArgs(entities));
        }

        public static void RaiseRequestGoToDefinition(object sender, RequestGoToDefinitionEventArgs e)
        {
            RequestGoToDefinition?.Invoke(sender, e);
        }
    }
}
