using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using Tordaza.BowTieXP.Controls;
using Tordaza.BowTieXP.Data;
using Tordaza.BowTieXP.Data.Incidents;

namespace ActionEnumeration
{
    /// <summary>
    /// One editing session over the selected entities: shows the editor for their type in the
    /// host panel, fills its bound controls with the values the entities have in common, and
    /// writes the values the user changes back to every selected entity.
    /// </summary>
    public class EditorHelper
    {
        /// <summary>
        /// A validation error shown at the control of the property it is about.
        /// </summary>
        public class ValidationMessage
        {
            public ValidationMessage(Control control, string message)
            {
                Control = control;
                Message = message;
            }

            public Control Control { get; private set; }

            public string Message { get; private set; }
        }

        private readonly Panel editorHost;
        private readonly IEntityEditor fixedEditor;
        private readonly Dictionary<Type, IEntityEditor> editors = new Dictionary<Type, IEntityEditor>();
        private readonly List<EditControlBase> handledControls = new List<EditControlBase>();
        private readonly List<EventHandler> changeHandlers = new List<EventHandler>();
        private readonly ErrorProvider errorProvider = new ErrorProvider();
        private bool isReadOnly;

        public event EventHandler ValueChanged;

        /// <summary>
        /// Raised before the values are saved, so that editors with pending values of their own
        /// write them to the entities.
        /// </summary>
        public event EventHandler CommitRequested;

        /// <summary>
        /// The editor is shown in editorHost. With a given editor, that editor is used for every
        /// selection; with null, the editor is chosen by the entity type.
        /// </summary>
        public EditorHelper(Panel editorHost, IEntityEditor editor, bool isReadOnly)
        {
            this.editorHost = editorHost;
            this.fixedEditor = editor;
            this.isReadOnly = isReadOnly;
            errorProvider.BlinkStyle = ErrorBlinkStyle.NeverBlink;
        }

        #region Selection

        public List<Entity> CurrentSelectedEntities { get; private set; }

        public IBowTieList List { get; private set; }

        public Type CurrentEntityType { get; private set; }

        public BowTieCaseFile CaseFile
        {
            get
            {
                if (CurrentSelectedEntities == null || CurrentSelectedEntities.Count == 0) return null;
                return CurrentSelectedEntities[0].OwningBowTieCaseFile;
            }
        }

        public IEntityEditor CurrentEditor { get; private set; }

        /// <summary>
        /// True when the entities' case file is checked out from the server.
        /// </summary>
        public bool IsServerLinked
        {
            get { return CaseFile != null && CaseFile.HasBowTieServerCheckout; }
        }

        public Control CurrentEditorPanel
        {
            get { return CurrentEditor as Control; }
        }

        #endregion

        #region State

        /// <summary>
        /// A read-only session shows the values but writes nothing back.
        /// </summary>
        public bool IsReadOnly
        {
            get { return isReadOnly; }
            set
            {
                isReadOnly = value;
                if (CurrentEditor != null) CurrentEditor.IsReadOnly = value;
            }
        }

        /// <summary>
        /// True while LoadEntities fills the controls; value changes then come from the load, not
        /// the user.
        /// </summary>
        public bool IsSettingInitialControlValues { get; private set; }

        /// <summary>
        /// Set by the host when changes outside the bound controls are pending.
        /// </summary>
        public bool HasOtherChanges { get; set; }

        #endregion

        #region Loading

        /// <summary>
        /// Shows the editor for the entities' type and fills it with their values.
        /// </summary>
        public void LoadEntities(List<Entity> entities, IBowTieList list)
        {
            CurrentSelectedEntities = entities;
            List = list;
            if (entities == null || entities.Count == 0) return;
            CurrentEntityType = entities[0].GetType();

            IEntityEditor editor = fixedEditor ?? GetEditor(CurrentEntityType);
            CurrentEditor = editor;
            if (editor == null) return;

            var panel = (Control)editor;
            if (editorHost != null && panel.Parent != editorHost)
            {
                panel.Dock = DockStyle.Fill;
                editorHost.Controls.Add(panel);
            }

            editor.EntityEditorHelper = this;
            editor.IsReadOnly = isReadOnly;

            IsSettingInitialControlValues = true;
            try
            {
                editor.Reset();
                foreach (PropertyBinding binding in editor.BindingManager.Bindings)
                    FillControl(binding);
                editor.LoadEntities(entities, list);
                AutoCompleteCache.Instance.ApplyAutoComplete(this, editor);
            }
            finally
            {
                IsSettingInitialControlValues = false;
            }
        }

        /// <summary>
        /// The editor for the type: one already built for it, else a new one of FindEditorType.
        /// </summary>
        private IEntityEditor GetEditor(Type entityType)
        {
            IEntityEditor editor;
            if (editors.TryGetValue(entityType, out editor)) return editor;
            Type editorType = FindEditorType(entityType);
            editor = EditorRegistry.GetFreeEditor(editorType) as IEntityEditor
                     ?? (IEntityEditor)Activator.CreateInstance(editorType, true);
            editors[entityType] = editor;
            return editor;
        }

        /// <summary>
        /// True when there is an editor for entities of the type.
        /// </summary>
        public static bool HasEditor(Type entityType)
        {
            return FindEditorType(entityType) != null;
        }

        /// <summary>
        /// Editors whose names do not name the type they edit: the type their LoadEntities takes.
        /// </summary>
        private static readonly Dictionary<Type, Type> editorsByEditedType = new Dictionary<Type, Type>
        {
            { typeof(SirQuestionAnswer), typeof(IncidentEditor) },
            { typeof(Incident), typeof(PlotPlanEditor) },
            { typeof(PlotPlan), typeof(PlotPlanEditorControl) },
            { typeof(OrgUnit), typeof(PlotPlanEditor2) },
            { typeof(BbmEvent), typeof(AppearanceEditor) },
        };

        /// <summary>
        /// The editor of the type or of its nearest base type: the one that edits it, else the one
        /// named after it (HazardEditor, ThreatEditorControl ...); for a type with none of its own
        /// the generic editor of code, name and description.
        /// </summary>
        private static Type FindEditorType(Type entityType)
        {
            for (Type t = entityType; t != null && t != typeof(Entity); t = t.BaseType)
            {
                Type editorType;
                if (editorsByEditedType.TryGetValue(t, out editorType)) return editorType;
                foreach (string suffix in new[] { "Editor", "EditorControl" })
                {
                    editorType = typeof(EditorHelper).Assembly.GetType(typeof(EditorHelper).Namespace + "." + t.Name + suffix, false);
                    if (editorType != null && typeof(IEntityEditor).IsAssignableFrom(editorType) && typeof(Control).IsAssignableFrom(editorType)) return editorType;
                }
            }
            return typeof(SummaryEntityEditor);
        }

        private PropertyInfo GetProperty(PropertyBinding binding)
        {
            if (string.IsNullOrEmpty(binding.EntityPropertyName)) return null;
            return CurrentEntityType.GetProperty(binding.EntityPropertyName, BindingFlags.Instance | BindingFlags.Public);
        }

        /// <summary>
        /// Gives the control its choices and the value the entities have in common (none when
        /// they differ).
        /// </summary>
        private void FillControl(PropertyBinding binding)
        {
            var control = binding.BoundControl as EditControlBase;
            PropertyInfo property = GetProperty(binding);
            if (control == null || property == null) return;

            var dropDown = control as DropDownEdit;
            if (dropDown != null)
            {
                if (dropDown.CustomFillAction != null) dropDown.CustomFillAction(CaseFile, dropDown);
                else if (property.PropertyType.IsEnum || typeof(Entity).IsAssignableFrom(property.PropertyType))
                    dropDown.Fill(CaseFile, property.PropertyType);
            }
            var treeDropDown = control as DropDownTreeEdit;
            if (treeDropDown != null)
            {
                if (treeDropDown.CustomFillAction != null) treeDropDown.CustomFillAction(CaseFile, treeDropDown);
                else if (property.PropertyType.IsSubclassOf(typeof(Entity))) treeDropDown.Fill(CaseFile, property.PropertyType);
            }
            var listEdit = control as ListEdit;
            if (listEdit != null && listEdit.CustomFillAction != null) listEdit.CustomFillAction(CaseFile, listEdit);

            control.Value = GetCommonValue(property);
            control.Touched = false;
        }

        private object GetCommonValue(PropertyInfo property)
        {
            object value = property.GetValue(CurrentSelectedEntities[0], null);
            foreach (Entity entity in CurrentSelectedEntities.Skip(1))
                if (!Equals(value, property.GetValue(entity, null))) return null;
            return value;
        }

        /// <summary>
        /// Ends the session: the editor is emptied and nothing is selected.
        /// </summary>
        public void Clear()
        {
            if (CurrentEditor != null) CurrentEditor.Reset();
            errorProvider.Clear();
            CurrentSelectedEntities = null;
            List = null;
        }

        #endregion

        #region Saving

        /// <summary>
        /// Writes the values the user changed to every selected entity; with a bound control as
        /// sender only that control's value. A value an entity refuses (read-only entity, a value
        /// of the wrong type) is not written: the control shows the entity's value again.
        /// </summary>
        public void SaveEditorValues(object sender, EventArgs e)
        {
            if (isReadOnly || IsSettingInitialControlValues || CurrentEditor == null) return;
            if (CurrentSelectedEntities == null || CurrentSelectedEntities.Count == 0) return;

            foreach (PropertyBinding binding in CurrentEditor.BindingManager.Bindings.ToList())
            {
                var control = binding.BoundControl as EditControlBase;
                if (control == null || !control.Touched || control.DisplayOnly) continue;
                if (sender is EditControlBase && sender != control) continue;
                PropertyInfo property = GetProperty(binding);
                if (property == null || !property.CanWrite || property.GetSetMethod() == null) continue;

                try
                {
                    object value = ToPropertyType(control.Value, property.PropertyType);
                    foreach (Entity entity in CurrentSelectedEntities)
                        if (!Equals(property.GetValue(entity, null), value))
                            property.SetValue(entity, value, null);
                }
                catch (Exception ex) when (IsRefusal(ex))
                {
                    IsSettingInitialControlValues = true;
                    control.Value = GetCommonValue(property);
                    IsSettingInitialControlValues = false;
                }
                control.Touched = false;
            }
        }

        private static bool IsRefusal(Exception ex)
        {
            if (ex is TargetInvocationException && ex.InnerException != null) ex = ex.InnerException;
            return ex is EntityReadOnlyException || ex is ArgumentException || ex is InvalidCastException
                   || ex is FormatException || ex is OverflowException;
        }

        /// <summary>
        /// The control's value as a value of the property's type: no value is the case file's
        /// null value for an entity property and an empty text for a text property.
        /// </summary>
        private object ToPropertyType(object value, Type type)
        {
            Type underlying = Nullable.GetUnderlyingType(type) ?? type;
            if (value == null)
            {
                if (typeof(Entity).IsAssignableFrom(type)) return CaseFile.GetNullValueForType(type);
                if (type == typeof(string)) return "";
                if (type.IsValueType && underlying == type) throw new InvalidCastException("No value for " + type.Name);
                return null;
            }
            if (type.IsInstanceOfType(value)) return value;
            if (underlying.IsEnum)
                return value is string ? Enum.Parse(underlying, (string)value) : Enum.ToObject(underlying, value);
            if (value is IConvertible && typeof(IConvertible).IsAssignableFrom(underlying))
                return Convert.ChangeType(value, underlying, CultureInfo.CurrentCulture);
            throw new InvalidCastException(string.Format("{0} is no {1}", value.GetType().Name, type.Name));
        }

        /// <summary>
        /// Saves the pending control values (the host commits the edits).
        /// </summary>
        public void ApplyChanges()
        {
            CommitRequested?.Invoke(this, EventArgs.Empty);
            SaveEditorValues(this, EventArgs.Empty);
            HasOtherChanges = false;
        }

        /// <summary>
        /// Starts the edit of every selected entity that the editor changed itself, and tells the
        /// host about the change.
        /// </summary>
        public void BeginEditNow()
        {
            if (CurrentSelectedEntities == null) return;
            foreach (Entity entity in CurrentSelectedEntities)
                if (!entity.InEdit) entity.BeginEdit();
            EditValueChanged();
        }

        /// <summary>
        /// Called by an editor after it changed the entity itself.
        /// </summary>
        public void SaveActiveEntity()
        {
            BeginEditNow();
        }

        /// <summary>
        /// Tells the host that a value changed outside the bound controls.
        /// </summary>
        public void EditValueChanged()
        {
            if (IsSettingInitialControlValues) return;
            ValueChanged?.Invoke(this, EventArgs.Empty);
        }

        /// <summary>
        /// Switches the text editing shortcuts (copy, paste, undo ...) of the text boxes in the
        /// control on or off, e.g. while another control in it takes the keys.
        /// </summary>
        public void SetShortcutsEnabled(Control control, bool enabled)
        {
            var textBox = control as TextBoxBase;
            if (textBox != null) textBox.ShortcutsEnabled = enabled;
            foreach (Control child in control.Controls)
                SetShortcutsEnabled(child, enabled);
        }

        #endregion

        #region Change handlers

        /// <summary>
        /// Subscribes the handler to ValueChanged of every edit control in the panel.
        /// </summary>
        public void AttachChangeHandlers(Control panel, EventHandler handler)
        {
            foreach (EditControlBase control in GetEditControls(panel))
            {
                control.ValueChanged += handler;
                if (!handledControls.Contains(control)) handledControls.Add(control);
            }
            changeHandlers.Add(handler);
        }

        public void DetachChangeHandlers(EventHandler handler)
        {
            foreach (EditControlBase control in handledControls)
                control.ValueChanged -= handler;
            changeHandlers.Remove(handler);
            if (changeHandlers.Count == 0) handledControls.Clear();
        }

        private static IEnumerable<EditControlBase> GetEditControls(Control parent)
        {
            foreach (Control child in parent.Controls)
            {
                var edit = child as EditControlBase;
                if (edit != null) yield return edit;
                else
                    foreach (EditControlBase inner in GetEditControls(child))
                        yield return inner;
            }
        }

        #endregion

        #region Validation and navigation

        /// <summary>
        /// Shows each error at the control bound to its property and adds it to messages.
        /// </summary>
        public void ShowValidationMessages(List<ValidationMessage> messages, IEntityEditor editor, ValidationError[] errors)
        {
            if (editor == null || errors == null) return;
            foreach (ValidationError error in errors)
            {
                Control control = editor.BindingManager.GetControl(error.PropertyName);
                if (control == null) control = editor as Control;
                if (control == null) continue;
                var message = new ValidationMessage(control, error.ErrorMessage);
                errorProvider.SetError(control, string.IsNullOrEmpty(errorProvider.GetError(control))
                    ? message.Message : errorProvider.GetError(control) + Environment.NewLine + message.Message);
                messages.Add(message);
            }
        }

        public void ClearValidationMessages(List<ValidationMessage> messages)
        {
            foreach (ValidationMessage message in messages)
                errorProvider.SetError(message.Control, "");
            messages.Clear();
        }

        /// <summary>
        /// Brings the control of the property into view and selects the given part of its text.
        /// </summary>
        public void SelectValueText(string propertyName, int selectionStart, int selectionLength)
        {
            if (CurrentEditor == null) return;
            Control control = CurrentEditor.BindingManager.GetControl(propertyName);
            if (control == null) return;
            for (Control c = control.Parent; c != null; c = c.Parent)
            {
                var page = c as TabPage;
                var tabs = page?.Parent as TabControl;
                if (tabs != null) tabs.SelectedTab = page;
            }
            var textBox = (control as TxtEdit)?.ValueControl as TextBox ?? control as TextBox;
            if (textBox != null)
            {
                textBox.Focus();
                textBox.Select(selectionStart, selectionLength);
            }
            else control.Focus();
        }

        #endregion
    }
}
