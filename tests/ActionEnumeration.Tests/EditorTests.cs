/*
 * Tests EditorHelper, which binds an entity editor's boxes to entity properties through the
 * editor's ControlCaptionMap, writes typed values into the selected entities and commits them as
 * an undoable command. A small nested editor maps a name box to Name and a second box to
 * Effectiveness, and TypeAndCommit repeats the commit order of the editor pane. The tests check
 * that a commit can be undone, that text for a linked value or a change to a read-only entity is
 * not written, and that the timeline event editor keeps its chosen actor after the actor reorder
 * dialog is accepted.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using Tordaza.BowTieXP;
using Tordaza.BowTieXP.Controls;
using Tordaza.BowTieXP.Data;
using Tordaza.BowTieXP.Data.Incidents;
using Xunit;

namespace ActionEnumeration.Tests
{
    public class EditorTests
    {
        /// <summary>
        /// An editor with a name box and an effectiveness box (a text box for a linked value).
        /// </summary>
        private sealed class ControlEditor : UserControl, IEntityEditor
        {
            /// <summary>
            /// These boxes are public so the tests can reach each one's ValueControl and Value.
            /// </summary>
            public readonly TxtEdit NameEdit = new TxtEdit();
            public readonly TxtEdit EffectivenessEdit = new TxtEdit();
            private readonly ControlCaptionMap map = new ControlCaptionMap();

            public ControlEditor()
            {
                Controls.Add(NameEdit);
                Controls.Add(EffectivenessEdit);
                // The caption map ties each box to the property named by its caption, which is how
                // loading shows Name in NameEdit.
                map.Add(NameEdit, "Name");
                map.Add(EffectivenessEdit, "Effectiveness");
            }

            public bool IsReadOnly { get; set; }
            public EditorHelper EntityEditorHelper { get; set; }
            /// <summary>
            /// Tabs is null and Reset and LoadEntities are empty, because the helper, not the
            /// editor, loads the values.
            /// </summary>
            public TabControl Tabs => null;
            public ControlCaptionMap BindingManager => map;
            public void Reset() { }
            public void LoadEntities(List<Entity> entities, IBowTieList list) { }
        }

        /// <summary>
        /// Types into the text box of the edit control, as the user does, then ends the edit the
        /// way the editor pane does: values saved, edits ended, all in one transaction.
        /// </summary>
        private static void TypeAndCommit(EditorHelper helper, TxtEdit edit, string text)
        {
            // Entities not yet in edit begin one, so the save has an open edit to write into.
            foreach (Entity entity in helper.CurrentSelectedEntities)
                if (!entity.InEdit) entity.BeginEdit();
            ((TextBox)edit.ValueControl).Text = text;
            // The save is called as the box's event handler would be, with the box as sender.
            helper.SaveEditorValues(edit, EventArgs.Empty);
            // EndEdit and ApplyChanges run inside one named transaction, so the whole edit becomes
            // one undo step.
            CommandManager.Inst.BeginTransaction("Edit");
            foreach (Entity entity in helper.CurrentSelectedEntities)
                entity.EndEdit();
            helper.ApplyChanges();
            CommandManager.Inst.EndTransaction();
        }

        [Fact]
        public void ControlEditedThroughTheEditorKeepsTheValueAndUndoRestoresIt()
        {
            BowTieCaseFile file = new BowTieCaseFile();
            Hazard hazard = new Hazard(file) { Name = "Gas under pressure", TopEvent = "Loss of containment" };
            Threat threat = new Threat(file) { Name = "Corrosion" };
            hazard.Threats.Add(threat);
            BowTieControl control = new BowTieControl(file) { Name = "Inspection" };
            threat.BowTieControls.Add(control);

            // The hazard gets the program's hazard editor; its first text box bound to a text
            // property is edited.
            var controlEditor = new ControlEditor();
            var controlHelper = new EditorHelper(new Panel(), controlEditor, false);
            // Loading takes the selected entities together with the list they belong to.
            controlHelper.LoadEntities(new List<Entity> { control }, threat.BowTieControls);
            Assert.Equal("Inspection", controlEditor.NameEdit.Value);
            TypeAndCommit(controlHelper, controlEditor.NameEdit, "Wall thickness inspection");
            Assert.Equal("Wall thickness inspection", control.Name);

            // Undo returns true and restores the old name.
            Assert.True(CommandManager.Inst.Undo());
            Assert.Equal("Inspection", control.Name);
        }

        [Fact]
        public void ValueTheEntityRefusesIsNotWritten()
        {
            BowTieCaseFile file = new BowTieCaseFile();
            Hazard hazard = new Hazard(file) { Name = "Gas under pressure" };
            Threat threat = new Threat(file) { Name = "Corrosion" };
            hazard.Threats.Add(threat);
            BowTieControl control = new BowTieControl(file) { Name = "Inspection" };
            threat.BowTieControls.Add(control);
            // The current value is kept so its identity can be checked after the refused write.
            Effectiveness effectiveness = control.Effectiveness;

            var editor = new ControlEditor();
            var helper = new EditorHelper(new Panel(), editor, false);
            helper.LoadEntities(new List<Entity> { control }, threat.BowTieControls);

            // Text for a linked value: the wrong type.
            ((TextBox)editor.EffectivenessEdit.ValueControl).Text = "Very good";
            helper.SaveEditorValues(editor.EffectivenessEdit, EventArgs.Empty);
            // Text cannot become an Effectiveness entity, so the link stays as it was.
            Assert.Same(effectiveness, control.Effectiveness);

            // A read-only entity.
            hazard.SetReadOnly(true);
            ((TextBox)editor.NameEdit.ValueControl).Text = "Renamed";
            // The control is read-only through its hazard: the save leaves the name unchanged and
            // the box shows the entity's value again.
            helper.SaveEditorValues(editor.NameEdit, EventArgs.Empty);
            Assert.Equal("Inspection", control.Name);
            Assert.Equal("Inspection", editor.NameEdit.Value);
            // Null clears the read-only flag set above.
            hazard.SetReadOnly(null);
        }

        [Fact]
        public void ReorderingTheActorsKeepsTheActorChosenInTheTimelineEventEditor()
        {
            BowTieCaseFile file = new BowTieCaseFile();
            IncidentDiagram diagram = new IncidentDiagram(file) { Name = "Timeline", MethodologyType = IncidentDiagram.MethodologyTypes.Timeline };
            TimelineActor operatorActor = new TimelineActor(file) { Code = "Operator" };
            TimelineActor alarm = new TimelineActor(file) { Code = "Alarm" };
            diagram.TimelineActors.Add(operatorActor);
            diagram.TimelineActors.Add(alarm);
            TimelineColumn column = new TimelineColumn(file) { Description = "08:00" };
            diagram.TimelineColumns.Add(column);
            TimelineEvent sounded = new TimelineEvent(file) { Name = "Alarm sounds" };
            column.TimelineEvents.Add(sounded);

            var editor = new IncidentTimelineEditor();
            var helper = new EditorHelper(new Panel(), editor, false);
            helper.LoadEntities(new List<Entity> { sounded }, column.TimelineEvents);
            // The actor drop-down is a private field of the timeline editor, reached by
            // reflection.
            var actorEdit = (DropDownEdit)typeof(IncidentTimelineEditor).GetField("actorEdit", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(editor);
            // The user picks the alarm, then opens the actors' reorder dialog and clicks OK.
            ComboBox actors = (ComboBox)actorEdit.ValueControl;
            // The alarm's index among the drop-down items is selected, as a user's pick would do.
            actors.SelectedIndex = actorEdit.DropDownItems.ToList().IndexOf(alarm);
            // The second button opens the reorder dialog, which is accepted unchanged.
            StartTests.Answering(actorEdit.OnButton2Click, dialog => dialog.AcceptButton.PerformClick());

            // After the dialog the actor edit must still hold the same alarm object.
            Assert.Same(alarm, actorEdit.Value);
        }
    }
}
