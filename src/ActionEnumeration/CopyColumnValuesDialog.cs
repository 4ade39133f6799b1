/*
 * Lets the user copy a matrix's values from one operation column to another. Assigning Matrix
 * drives the setup: it renames the texts through the case file's terms, sets the copy-mode check
 * boxes from the matrix mode, fills both combo boxes and then validates. Every combo or check box
 * change goes through Input_Changed, which runs ValidateInput and enables Copy only when all rules
 * pass. The initialized flag from the designer half keeps validation quiet while the setter
 * rebuilds the controls. Copy turns the checked boxes into a flag set and passes it, with both
 * selected operations, to the matrix.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using Tordaza.BowTieXP.Data;

namespace ActionEnumeration
{
  public sealed partial class CopyColumnValuesDialog : Form
  {
    /// <summary>
    /// Taken from the matrix's owning case file, so it is null whenever the matrix is null;
    /// validation fails while either is null.
    /// </summary>
    private BowTieCaseFile caseFile;
    private SoobMatrix matrix;

    public CopyColumnValuesDialog()
    {
      Tordaza.Windows.Forms.DpiTools.PatchDpi(this);
      InitializeComponent();
    }

    public SoobMatrix Matrix
    {
      get => matrix;

      set
      {
        // Cleared first because changing Checked or clearing the combo items below raises the
        // handlers wired to Input_Changed, which must not validate half-filled controls.
        initialized = false;
        matrix = value;
        caseFile = (matrix == null)? null: matrix.OwningBowTieCaseFile;
        UpdateControlsForMatrix();
        FillOperationComboBoxes();
        initialized = true;
        // Validates once, explicitly, now that every control reflects the new matrix.
        Input_Changed(null, null);
      }
    }

    private void UpdateControlsForMatrix()
    {
      if (matrix != null)
      {
        if (matrix.OwningBowTieCaseFile != null)
        {
          BowTieCaseFile ctf = matrix.OwningBowTieCaseFile;
          // Each text is passed through the case file's terminology conversion, so the wording
          // follows the terms the case file uses.
          labelDescription.Text = ctf.ToTerm(labelDescription.Text);
          labelSource.Text = ctf.ToTerm(labelSource.Text);
          labelDestination.Text = ctf.ToTerm(labelDestination.Text);
          groupBoxCopyMode.Text = ctf.ToTerm(groupBoxCopyMode.Text);
          checkBoxBowTieElements.Text = ctf.ToTerm(checkBoxBowTieElements.Text);
          checkBoxOperationRiskFactors.Text = ctf.ToTerm(checkBoxOperationRiskFactors.Text);
          checkBoxOperations.Text = ctf.ToTerm(checkBoxOperations.Text);
        }        

        // Each copy-mode box mirrors one MatrixMode flag: if the flag is set the box is checked
        // and enabled, otherwise it is unchecked and disabled. For a mode holding only
        // OpsVsBowTie, only the bow-tie elements box stays usable.
        if ((matrix.MatrixMode & SoobMatrix.MatrixModeEnum.OpsVsOperations) == SoobMatrix.MatrixModeEnum.OpsVsOperations)
        {
          checkBoxOperations.Checked = true;
          checkBoxOperations.Enabled = true;
        }
        else
        {
          checkBoxOperations.Checked = false;
          checkBoxOperations.Enabled = false;
        }

        if ((matrix.MatrixMode & SoobMatrix.MatrixModeEnum.OpsVsBowTie) == SoobMatrix.MatrixModeEnum.OpsVsBowTie)
        {
          checkBoxBowTieElements.Checked = true;
          checkBoxBowTieElements.Enabled = true;
        }
        else
        {
          checkBoxBowTieElements.Checked = false;
          checkBoxBowTieElements.Enabled = false;
        }

        if ((matrix.MatrixMode & SoobMatrix.MatrixModeEnum.OpsVsORF) == SoobMatrix.MatrixModeEnum.OpsVsORF)
        {
          checkBoxOperationRiskFactors.Checked = true;
          checkBoxOperationRiskFactors.Enabled = true;
        }
        else
        {
          checkBoxOperationRiskFactors.Checked = false;
          checkBoxOperationRiskFactors.Enabled = false; 
        }

      }
    }

    private void FillOperationComboBoxes()
    {
      // Cleared even when there is no matrix, so a null matrix leaves both lists empty.
      comboBoxSource.Items.Clear();
      comboBoxDestination.Items.Clear();

      if (matrix != null && caseFile != null)
      {
        List<Operation> sourceOperations = new List<Operation>();
        List<Operation> destinationOperations = new List<Operation>();
        // Both combo boxes are filled from the sorted source list and share the same OperationItem
        // objects, so the two lists show the same operations in the same order.
        matrix.DetermineOperationCollections(sourceOperations, destinationOperations);
        sourceOperations.Sort();

        foreach (Operation op in sourceOperations)
        {
          OperationItem li = new OperationItem(op);
          int index = comboBoxSource.Items.Add(li);          
          comboBoxDestination.Items.Add(li);
        }
      }
    }

    private void ClearErrors()
    {
      errorProvider.SetError(comboBoxDestination, "");
      errorProvider.SetError(comboBoxSource, "");
      errorProvider.SetError(checkBoxBowTieElements, "");
      errorProvider.SetError(checkBoxOperationRiskFactors, "");
      errorProvider.SetError(checkBoxOperations, "");
    }

    public Operation DestinationOperation
    {
      get
      {
        Operation op = null;
        // Null when nothing is selected, which validation reports as a missing column.
        if (comboBoxDestination.SelectedIndex >= 0)
        {
          op = ((OperationItem)(comboBoxDestination.SelectedItem)).Operation;
        }
        return op;
      }
    }

    public Operation SourceOperation
    {
      get
      {
        Operation op = null;
        if (comboBoxSource.SelectedIndex >= 0)
        {
          op = ((OperationItem)(comboBoxSource.SelectedItem)).Operation;
        }
        return op;
      }
    }

    private bool ValidateInput()
    {
      // Old icons are removed first. Every rule is then checked on its own, so all failing
      // controls show an icon at once and any single failure makes the result false.
      ClearErrors();
      bool b = true;
      if (caseFile != null && matrix != null)
      {
        string s;
        if (checkBoxBowTieElements.Checked == false && checkBoxOperationRiskFactors.Checked == false && checkBoxOperations.Checked == false)
        {
          b = false;
          s = LocalizedStrings.FormCopyColumnValuesDialog_PleaseCheckAtLeastOneOfTheseCheckboxes;
          errorProvider.SetIconAlignment(checkBoxBowTieElements, ErrorIconAlignment.MiddleLeft);
          errorProvider.SetError(checkBoxBowTieElements, s);
          errorProvider.SetIconAlignment(checkBoxOperationRiskFactors, ErrorIconAlignment.MiddleLeft);
          errorProvider.SetError(checkBoxOperationRiskFactors, s);
          errorProvider.SetIconAlignment(checkBoxOperations, ErrorIconAlignment.MiddleLeft);
          errorProvider.SetError(checkBoxOperations, s);         
        }

        if (SourceOperation == null)
        {
          b = false;
          s = caseFile.ToTerm(LocalizedStrings.FormCopyColumnValuesDialog_PleaseSelectASourceOperationColumn);
          errorProvider.SetIconAlignment(comboBoxSource, ErrorIconAlignment.MiddleLeft);
          errorProvider.SetError(comboBoxSource, s);          
        }

        if (DestinationOperation == null)
        {
          b = false;
          s = caseFile.ToTerm(LocalizedStrings.FormCopyColumnValuesDialog_PleaseSelectADestinationOperationColumn);
          errorProvider.SetIconAlignment(comboBoxDestination, ErrorIconAlignment.MiddleLeft);
          errorProvider.SetError(comboBoxDestination, s);          
        }

        if (SourceOperation != null && DestinationOperation != null)
        {
          // Compared by reference through object, so only the very same operation in both lists
          // counts as a clash; the error goes on the destination box.
          if ((object)SourceOperation == (object)DestinationOperation)
          {
            b = false;
            s = caseFile.ToTerm(LocalizedStrings.FormCopyColumnValuesDialog_TheSourceOperationCanNotBeTheSameAsTheDestinationOperationColumn);
            errorProvider.SetIconAlignment(comboBoxDestination, ErrorIconAlignment.MiddleLeft);
            errorProvider.SetError(comboBoxDestination, s);
          }
        }      

      }
      else
      {
        // Without a matrix and case file the dialog is never valid, and no error icons are shown.
        b = false;
      }
      return b;
    }

    private void buttonCancel_Click(object sender, EventArgs e)
    {
      Close();
    }

    private void buttonCopy_Click(object sender, EventArgs e)
    {
      // Relies on the Copy button being enabled only after ValidateInput passed. The dialog stays
      // open after copying.
      if (matrix != null)
      {
        this.Cursor = Cursors.WaitCursor;
        bool overwriteValues = checkBoxOverwriteValues.Checked;
        // Starts at None and ORs in one flag per checked box; with bow-tie elements and operations
        // checked, cm is BowTieElements | Operations.
        SoobMatrix.SoobValuesCopyModeEnum cm = SoobMatrix.SoobValuesCopyModeEnum.None;
        if (checkBoxBowTieElements.Checked) cm |= SoobMatrix.SoobValuesCopyModeEnum.BowTieElements;
        if (checkBoxOperationRiskFactors.Checked) cm |= SoobMatrix.SoobValuesCopyModeEnum.OperationRiskFactors;
        if (checkBoxOperations.Checked) cm |= SoobMatrix.SoobValuesCopyModeEnum.Operations;
        matrix.CopyColumnValues(SourceOperation, DestinationOperation, cm, overwriteValues);
        this.Cursor = Cursors.Default;
      }
    }

    private void Input_Changed(object sender, EventArgs e)
    {
      // Skipped while the Matrix setter is rebuilding the controls.
      if (initialized)
      {
        buttonCopy.Enabled = ValidateInput();
      }
    }

    /// <summary>
    /// Wraps an operation so the combo boxes show its Text and selections can be mapped back to the
    /// operation.
    /// </summary>
    private sealed class OperationItem
    {
      public OperationItem(Operation operation)
      {
        Operation = operation;
      }

      public Operation Operation { get; private set; }

      public override string ToString()
      {
        if (Operation != null) return Operation.Text;
        // Falls back to the type name when no operation is wrapped.
        return base.ToString();
      }
    }
  }
}
