/*
 * Holds a matrix and a selected operation and redraws the diagram whenever either is replaced by a
 * different object. Fills the profile combo box from the current hazard's parent group and
 * releases the diagram before disposing.
 */
namespace ActionEnumeration 
{
    using System;
    using System.Collections.Generic;

    #region Using Directives
    using Tordaza.BowTieXP.Data;
    #endregion

    public sealed partial class BowTieDiagramView : 
        BaseDiagramForm
    {
        #region Public
        public SoobMatrix Matrix 
        {
            get { return matrix; }
            private set 
            {
                // Comparison is by reference, so assigning the same instance again skips the
                // redraw, while an equal but distinct instance still triggers one.
                if (ReferenceEquals(value, matrix))
                    return;
                matrix = value;
                RefreshDiagram();
            }
        }
        public Operation SelectedOperation
        {
            get { return currentOperation; }
            set
            {
                if (ReferenceEquals(value, currentOperation))
                    return;
                currentOperation = value;
                RefreshDiagram();
            }
        }
        #endregion

        #region Methodsoverride
        protected override void FillProfileList(System.Windows.Forms.ToolStripComboBox comboBox)
        {
            // With no current hazard the combo box is left as it is, not cleared.
            if (CurrentHazard == null)
                return;
            // The cast assumes the parent is a BowTieGroup; any other parent type throws
            // InvalidCastException.
            foreach (var profile in ((BowTieGroup)CurrentHazard.Parent).DisplayOptionsProfiles)
            {
                var item = new BaseDiagramForm.ProfileItem(profile);
                comboBox.Items.Add(item);
            }
        }
        #endregion
        #region Methods
        private void HandleRefreshClick(object sender, EventArgs e)
        {
            Presenter.HideAllControls();
        }
        private void HandleSaveClick(object sender, EventArgs e)
        {
            Presenter.ShowAllControls();
        }
        private void HandleEntitySelected(object sender, EventArgs e)
        {
            if (hazard == null)
                return;
            SelectEntities(new List<Entity> { hazard });
        }
        #endregion
        #region Disposing
        protected override void Dispose(bool disposing)
        {
            // Runs whether or not disposing is true, and before base disposal.
            ReleaseDiagram();
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }
        #endregion
    }
}
