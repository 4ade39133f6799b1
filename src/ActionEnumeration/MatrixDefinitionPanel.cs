namespace ActionEnumeration
{
    using Tordaza.BowTieXP.Controls;
    using Tordaza.BowTieXP.Data;
    using System.Collections.Generic;
    using System.Windows.Forms;

    /// <summary>
    ///	Member Entity Editor for SoobMatrix object (Soob Matrix Definition)
    /// </summary>
    sealed partial class MatrixDefinitionPanel : UserControl, IEntityEditor
    {
        /// <summary>
        /// Holds the last value given to IsReadOnly; it is never read back from the controls.
        /// </summary>
        bool editingFlag = false;
        ControlCaptionMap controlTags = new ControlCaptionMap();

        /// <summary>
        ///	Initializes the instance
        /// </summary>
        public MatrixDefinitionPanel() 
        {
            // InitializeComponent must run first, because the bindings add the edit controls to
            // the caption map and those fields stay null until it creates them.
            InitializeComponent();
            InitializeEditor();
        }

        void InitializeEditor()
        {
            InitializeBindings();
            // Runs only after the caption map is filled and the fill action is set.
            EditorRegistry.Register(this);
        }

        /// <summary>
        ///	Gets or sets whether the controls of the editor are locked against editing
        /// </summary>
        public bool IsReadOnly
        {
            get { return editingFlag; }

            set
            {
                if (value)
                {
                    editingFlag = true;
                    ControlStateHelper.SetReadOnly(this, this.EntityEditorHelper);
                }
                else
                {
                    editingFlag = false;
                    ControlStateHelper.ClearReadOnly(this, this.EntityEditorHelper);
                }
            }
        }

        public void Reset()
        {
        }

        /// <summary>
        /// Gets the tab control containing this editor, or null if none
        /// </summary>
        public TabControl Tabs { get { return null; } }

        /// <summary>
        ///	Gets or sets the helper for editing the entity
        /// </summary>
        public EditorHelper EntityEditorHelper { get; set; }

        /// <summary>
        ///	Returns the map of the editor's controls to their captions
        /// </summary>
        public ControlCaptionMap BindingManager { get { return controlTags; } }

        void InitializeBindings()
        {
            controlTags.Add(edName, StringTable.GetResourceString(93651));
            controlTags.Add(ListOwnerType, StringTable.GetResourceString(5162));
            controlTags.Add(edComments, StringTable.GetResourceString(14444));
            controlTags.Add(listMatrixType, StringTable.GetResourceString(345251));

            // The list is filled later through this action, so the display texts come from the
            // case file supplied at that time, not from construction.
            listMatrixType.CustomFillAction = (BowTieCaseFile dataSource, ListEdit listControl) =>
                {
                    // Each entry pairs the stored mode value with its display text; this order is
                    // the order passed to Fill.
                    var properties = new (object matrixModeEnum, string displayValue)[]{
                            (SoobMatrix.MatrixModeEnum.OpsVsOperations, dataSource.ToTerm(UiText.SoobMatrixDefinitionEditor_OperationsVsOperations)),
                            (SoobMatrix.MatrixModeEnum.OpsVsBowTie, dataSource.ToTerm(UiText.SoobMatrixDefinitionEditor_OperationVsControlsUnderReducedEffectiveness)),
                            (SoobMatrix.MatrixModeEnum.OpsVsORF, dataSource.ToTerm(UiText.SoobMatrixDefinitionEditor_OperationsVsOperationalRiskFactors))
                        };
                    
                    listControl.Fill(properties, true);
                };
        }

        public void LoadEntities(List<Entity> inEnvList, IBowTieList inListStorage) { }
    }
}
