/*
 * Lets the user edit the translated terms of each licensed type (singular, plural, abbreviated)
 * and of its non-collection properties in a tree list, using one text box that moves from cell to
 * cell for in-place editing. FillList loads the list from the current file and stores each
 * TypeDescription or PropertyDescription in its row's Tag. Editing, import and marking change only
 * the cell texts. Export writes those texts to a four-column workbook, and import reads the same
 * layout back, matching rows by original term. Only OK compares the cells with the descriptions,
 * records each difference as part of one undoable command and writes the new values.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using System.Windows.Forms;
using SpreadsheetGear;
using Tordaza.BowTieXP;
using Tordaza.BowTieXP.Data;

namespace ActionEnumeration
{
	/// <summary>
	/// Dialog for editing the terms of types and properties.
	/// </summary>
	internal sealed class EditTermsForm : Form
	{
		private Tordaza.Windows.Forms.ClvColumnHeader columnHeaderDescription;
		private Tordaza.Windows.Forms.ClvColumnHeader columnHeaderAbbreviation;
		private Tordaza.Windows.Forms.ClvColumnHeader columnHeaderTerm;
		private Tordaza.Windows.Forms.ClvColumnHeader columnHeaderPlural;
		private Button buttonOk;
		private Button buttonCancel;
		private Button buttonMarkTerms;
		/// <summary>
		/// Single editor shared by all cells; its Tag holds the sub-item being edited, or null when
		/// no edit is open, and that Tag is the editing state checked by StartEditing, StopEditing
		/// and the click handler.
		/// </summary>
		private TextBox textBoxEdit = new TextBox();
		private Tordaza.Windows.Forms.ClvListView listViewTerms;
		private Label labelInfo;
		private Button buttonImport;
		private Button buttonExport;
		private Panel panelTop;
		private Panel panelButtons;
		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.IContainer components = null;

		public EditTermsForm()
		{
			Tordaza.Windows.Forms.DpiTools.PatchDpi(this);
			InitializeComponent();

			// Runs after InitializeComponent because it uses the buttons and list created there.
			InitializeForm();
		}

		protected override CreateParams CreateParams
		{
			get
			{
				CreateParams cp = base.CreateParams;
				// Adds a sizing border on top of the FixedDialog style set in InitializeComponent,
				// so the dialog can be resized while keeping its dialog frame.
				cp.Style |= 0x00040000; // CP_SIZEBOX
				cp.ExStyle |= 0x00000001; // CP_DLGMODALFRAME
				return cp;
			}
		}

		/// <summary>
		/// A null argument just ends any open edit; the same sub-item is a no-op so typed text and
		/// selection are kept; any other cell first commits the previous edit, then gets the text
		/// box docked into it.
		/// </summary>
		private void StartEditing(Tordaza.Windows.Forms.ClvSubItem subItem)
		{
			if (subItem == null)
			{
				StopEditing();
				return;
			}

			if (subItem == textBoxEdit.Tag)
			{
				// Already showing it. (Editing existing one).
				return;
			}

			StopEditing();

			textBoxEdit.BorderStyle = BorderStyle.FixedSingle;
			textBoxEdit.Text = subItem.Text;
			textBoxEdit.SelectAll();
			// StopEditing above has already unhooked any earlier subscription, so at most one
			// handler is attached and every keystroke is mirrored into the cell.
			textBoxEdit.TextChanged += textBoxEdit_TextChanged;
			textBoxEdit.Tag = subItem;
			subItem.ItemControl = textBoxEdit;
			subItem.ControlResizeBehavior = Tordaza.Windows.Forms.ControlResizeBehavior.BothFit;
			bool b = textBoxEdit.Focus();
		}

		private void textBoxEdit_TextChanged(object sender, EventArgs e)
		{
			// Relies on Tag being non-null whenever this handler is hooked, which StartEditing and
			// StopEditing keep in step.
			Tordaza.Windows.Forms.ClvSubItem v = (Tordaza.Windows.Forms.ClvSubItem) textBoxEdit.Tag;
			v.Text = textBoxEdit.Text;
		}

		private void StopEditing()
		{
			if (textBoxEdit.Tag == null)
				return;

			// Unhook event handler refore updateing the text.
			textBoxEdit.TextChanged -= textBoxEdit_TextChanged;

			Tordaza.Windows.Forms.ClvSubItem subItem = (Tordaza.Windows.Forms.ClvSubItem) textBoxEdit.Tag;
			// Copies the final text back and detaches the box from the cell; Tag is cleared last
			// so the next StartEditing sees no open edit.
			subItem.Text = textBoxEdit.Text;
			subItem.ItemControl = null;
			textBoxEdit.Tag = null;
		}

		private void listViewTerms_Click(object sender, EventArgs e)
		{
			// Null when the click is not over a cell; the current edit then stays open.
			Tordaza.Windows.Forms.ClvSubItem c = listViewTerms.GetItemUnderMouse();
			if (c == null)
				return;

			Tordaza.Windows.Forms.ClvItem ci = c.Item;

			// Column 0 holds the original term or property name and is never editable, so a click
			// there only ends the edit.
			if (ci.SubItems[0] == c)
			{
				// Clicked on the original term, which we never allow editing
				StopEditing();
				return;
			}

			if (c == textBoxEdit.Tag)
			{
				// Already editing it.
				return;
			}

			StartEditing(c);
		}

		/// <summary>
		/// Only logs Tab presses to the console; the key is not marked handled.
		/// </summary>
		private void listViewTerms_KeyDown(object sender, KeyEventArgs e)
		{
			// WHY isn't TAB, BACKTAB & Escape handled natively?
			if (e.KeyCode == Keys.Tab)
				Console.WriteLine($"Form_KeyDown: Keys.Tab");
		}

		private void EditTermsForm_KeyDown(object sender, KeyEventArgs e)
		{
			// WHY isn't TAB, BACKTAB & Escape handled natively?
			if (e.KeyCode == Keys.Tab)
				Console.WriteLine($"Form_KeyDown: Keys.Tab");
		}

		private void InitializeForm()
		{
			// The brace-marking button is shown and usable only when running under the developer
			// account flag.
			buttonMarkTerms.Visible = Config.RunningUnderDevAccount;
			buttonMarkTerms.Enabled = Config.RunningUnderDevAccount;

			FillList();
		}

		/// <summary>
		/// Each licensed type becomes a top-level row: column 0 the original description, columns 1
		/// to 3 the active singular, plural and abbreviated terms. Each kept property becomes a
		/// child row with its name in column 0 and its untranslated description in column 1. These
		/// column indices are what OK, marking, export and import read back.
		/// </summary>
		private void FillList()
		{
			listViewTerms.BeginUpdate();
			listViewTerms.Items.Clear();
			// Row height matches the text box so the editor fits inside a cell.
			listViewTerms.DefaultItemHeight = textBoxEdit.Height;

			foreach (TypeDescription td in Config.Inst.CurrentFile.TypeDescriptions)
			{
				// Unlicensed types get no row, so they are never shown, saved or exported.
				if (!Config.Inst.CurrentFile.IsLicensedType(td.Type))
					continue;

				Tordaza.Windows.Forms.ClvItem i = new Tordaza.Windows.Forms.ClvItem(td.OrigDescription);
				i.Tag = td;

				// Type Description
				Tordaza.Windows.Forms.ClvSubItem c = new Tordaza.Windows.Forms.ClvSubItem();
				c.Text = td.ActiveDescription;
				i.SubItems.Add(c);

				// Type Desc Plural
				c = new Tordaza.Windows.Forms.ClvSubItem();
				c.Text = td.ActivePluralDescription;
				i.SubItems.Add(c);

				//Type Desc Abbr
				c = new Tordaza.Windows.Forms.ClvSubItem();
				c.Text = td.ActiveAbbreviatedDescription;
				i.SubItems.Add(c);

				// Now add all the non-collection properties.
				bool b = false;
				foreach (PropertyDescription pd in td.PropertyDescriptions)
				{
					// With b false, any property whose CollectionItemType is set is skipped,
					// leaving only non-collection properties as child rows.
					if (!b
						&& pd.CollectionItemType != null
						)
						continue;


					c = new Tordaza.Windows.Forms.ClvSubItem();
					c.Text = pd.UntranslatedActiveDescription;

					Tordaza.Windows.Forms.ClvItem j = new Tordaza.Windows.Forms.ClvItem(pd.PropertyName);
					j.SubItems.Add(c);

					j.Tag = pd;

					i.Items.Add(j);
				}

				listViewTerms.Items.Add(i);

				// Re-sorts by column 0 ascending after each type row is added, so the final order
				// is by original description.
				listViewTerms.Sort(0, System.Windows.Forms.SortOrder.Ascending, true);
			}

			listViewTerms.EndUpdate();
		}

		/// <summary>
		/// For each cell whose text differs from the stored value, a sub-command holding old and
		/// new text is added before the value is assigned. Example: singular cell "Risk" against
		/// ActiveDescription "Hazard" adds EditTypeDescriptionCommand(td, "Hazard", "Risk") and
		/// sets "Risk"; clearing the cell instead stores null.
		/// </summary>
		private void buttonOk_Click(object sender, EventArgs e)
		{
			Cursor oldCursor = Cursor.Current;
			Cursor.Current = Cursors.WaitCursor;
			EditMultipleDescriptionsCommand command = new EditMultipleDescriptionsCommand(Config.Inst.CurrentFile);

			foreach (Tordaza.Windows.Forms.ClvItem typeItem in listViewTerms.Items)
			{
				TypeDescription typeDescription = (TypeDescription) typeItem.Tag;

				// Type Description
				string s = typeItem.SubItems[1].Text;
				if (s != typeDescription.ActiveDescription)
				{
					command.AddCommand(new EditTypeDescriptionCommand(typeDescription, typeDescription.ActiveDescription, s));
					// An empty cell is stored as null rather than as an empty string.
					typeDescription.ActiveDescription = s.Length > 0 ? s : null;
				}


				// Type Desc Plural
				s = typeItem.SubItems[2].Text;
				typeDescription = (TypeDescription) typeItem.Tag;
				if (s != typeDescription.ActivePluralDescription)
				{
					command.AddCommand(new EditPluralTypeDescriptionCommand(typeDescription, typeDescription.ActivePluralDescription, s));
					typeDescription.ActivePluralDescription = s.Length > 0 ? s : null;
				}

				//Type Desc Abbr
				s = typeItem.SubItems[3].Text;
				typeDescription = (TypeDescription) typeItem.Tag;
				if (s != typeDescription.ActiveAbbreviatedDescription)
				{
					command.AddCommand(new EditAbbreviatedTypeDescriptionCommand(typeDescription, typeDescription.ActiveAbbreviatedDescription, s));
					typeDescription.ActiveAbbreviatedDescription = s.Length > 0 ? s : null;
				}

				// Child rows carry the PropertyDescription tags set in FillList; column 1 is their
				// only editable cell.
				foreach (Tordaza.Windows.Forms.ClvItem propertyItem in typeItem.Items)
				{
					Tordaza.Windows.Forms.ClvItem item = propertyItem;
					s = item.SubItems[1].Text;
					PropertyDescription pd = (PropertyDescription) item.Tag;

					if (s != pd.UntranslatedActiveDescription)
					{
						command.AddCommand(new EditPropertyDescriptionCommand(pd, pd.UntranslatedActiveDescription, s));
						pd.UntranslatedActiveDescription = s.Length > 0 ? s : null;
					}
				}
			}

			// All changes go in as one command; the file is then told descriptions changed so
			// dependent views can refresh.
			CommandManager.Inst.AddCommand(command);
			Config.Inst.CurrentFile.OnTypeOrPropertyDescriptionChanged();

			Cursor.Current = oldCursor;
		}

		private void buttonCancel_Click(object sender, EventArgs e)
		{
			// buttonCancel has DialogResult Cancel and is the form's CancelButton, so Escape ends
			// up here too.
			Close();
		}

		/// <summary>
		/// Wraps every editable cell in braces in the list only; nothing is stored until OK.
		/// Pressing twice nests them: "x" becomes "{x}" then "{{x}}".
		/// </summary>
		private void buttonMarkTerms_Click(object sender, EventArgs e)
		{
			foreach (Tordaza.Windows.Forms.ClvItem typeItem in listViewTerms.Items)
			{
				// Type Description
				typeItem.SubItems[1].Text = "{" + typeItem.SubItems[1].Text + "}";

				// Type Desc Plural
				typeItem.SubItems[2].Text = "{" + typeItem.SubItems[2].Text + "}";

				//Type Desc Abbr
				typeItem.SubItems[3].Text = "{" + typeItem.SubItems[3].Text + "}";

				foreach (Tordaza.Windows.Forms.ClvItem propertyItem in typeItem.Items)
				{
					Tordaza.Windows.Forms.ClvItem item = propertyItem;
					item.SubItems[1].Text = "{" + item.SubItems[1].Text + "}";
				}
			}
		}

		private void buttonExport_Click(object sender, EventArgs e)
		{
			using (SaveFileDialog dialog = new SaveFileDialog())
			{
				string s = System.Environment.GetFolderPath(System.Environment.SpecialFolder.Desktop);
				// The desktop is used as the start folder only if it exists.
				if (Directory.Exists(s))
					dialog.InitialDirectory = s;

				dialog.Title = ReportListViewIds.FormEditPropertyDescriptions_SaveCurrentTerminologyAsExcel;
				dialog.Filter = string.Format("Excel Format (*.xlsx)|*.xlsx|{0} (*.*)|*.*", ReportListViewIds.FormMain_AllFiles);
				dialog.FilterIndex = 1;
				dialog.RestoreDirectory = false;
				dialog.ValidateNames = true;


				DialogResult result = dialog.ShowDialog(this);
				if (result == DialogResult.OK)
				{
					string f = dialog.FileName;
					try
					{
						// Any exception from writing or from opening the file is shown in the
						// message box below rather than propagated.
						WriteTermsWorkbook(f);
						// Opens the saved workbook with the application associated with its
						// extension.
						System.Diagnostics.Process.Start(f);
					}
					catch (System.Exception ex)
					{
						MessageBox.Show(string.Format(ReportListViewIds.FormEditPropertyDescriptions_AnErrorOccurredWhileAccessingTheFile0, ex.Message), ReportListViewIds.Error, MessageBoxButtons.OK, MessageBoxIcon.Hand);
					}
				}
			}
		}

		/// <summary>
		/// Writes a header row, then for each type a row (original description, singular, plural,
		/// abbreviated) followed by one row per child property. Example: type "Risk" with property
		/// "Name" gives ("Risk.Name", its translation, "{}", "{}"). Import checks the header
		/// case-insensitively and turns "{}" back into empty text.
		/// </summary>
		internal void WriteTermsWorkbook(string fileName)
		{
			List<(string Term, string Translated, string Plural, string Abbreviated)> rows = new List<(string Term, string Translated, string Plural, string Abbreviated)>();
			rows.Add(("English Term", "Translated Term", "Translated Plural Term", "Translated Abbreviated Term"));
			foreach (Tordaza.Windows.Forms.ClvItem typeItem in listViewTerms.Items)
			{
				TypeDescription td = (TypeDescription) typeItem.Tag;

				rows.Add((td.OrigDescription, typeItem.SubItems[1].Text, typeItem.SubItems[2].Text, typeItem.SubItems[3].Text));

				bool addAll = false;

				foreach (Tordaza.Windows.Forms.ClvItem item in typeItem.Items)
				{
					PropertyDescription pd = (PropertyDescription) item.Tag;

					// Same filter as FillList, so it matches the child rows the list already
					// holds.
					if (!addAll
						&& pd.CollectionItemType != null
						)
						continue;

					// The "Type.Property" form is what import splits on the dot to find the child
					// row again.
					string origDesc = td.OrigDescription + ".";
					origDesc += pd.PropertyName;

					rows.Add((origDesc, item.SubItems[1].Text, "{}", "{}"));
				}
			}

			using (Ralnono.XL.XLHelper helper = new Ralnono.XL.XLHelper())
			{
				helper.XLReportFormat = Ralnono.XL.XLHelper.XLReportFormatEnum.OpenXMLWorkbook;
				helper.OpenDocument();

				helper.SetFontBaseProperties(10);
				helper.FontFamily = "Segoe UI";

				helper.UseCellTextWrapping = false;

				// Four columns of width 35; this one cell array is reused for every row, with only
				// its values replaced before each WriteTableRow.
				Ralnono.Reporting.Cell[] cells = helper.GetNewCells(new int[] { 35, 35, 35, 35 });
				Ralnono.Reporting.Cell.SetVerticalAlign(cells, Ralnono.Reporting.VerticalAlignment.Middle);

				foreach ((string Term, string Translated, string Plural, string Abbreviated) row in rows)
				{
					cells[0].Value = row.Term;
					cells[1].Value = row.Translated;
					cells[2].Value = row.Plural;
					cells[3].Value = row.Abbreviated;
					helper.WriteTableRow(cells);
				}
				helper.SaveDocument(fileName);
			}
		}

		/// <summary>
		/// Reads the first worksheet's used range, checks the header, and applies each later row to
		/// the list cells only; descriptions change only when OK is pressed. Rows whose English
		/// term contains a dot are property rows; the rest are type rows. Row failures are
		/// collected with their row number and shown together as a text report at the end.
		/// </summary>
		private void buttonImport_Click(object sender, EventArgs e)
		{
			Cursor oldCursor = this.Cursor;
			Cursor.Current = Cursors.WaitCursor;

			List<string> errors = new List<string>();

			using (OpenFileDialog dialog = new OpenFileDialog())
			{
				string desktop = System.Environment.GetFolderPath(System.Environment.SpecialFolder.Desktop);
				if (Directory.Exists(desktop))
					dialog.InitialDirectory = desktop;

				dialog.Title = ReportListViewIds.FormEditPropertyDescriptions_LoadCurrentTerminologyFromExcel;
				dialog.Filter = "Excel Format (*.xlsx)|*.xlsx";
				dialog.FilterIndex = 1;
				dialog.RestoreDirectory = false;
				dialog.ValidateNames = true;
				dialog.Multiselect = false;


				DialogResult result = dialog.ShowDialog(this);
				if (result == DialogResult.OK)
				{
					string f = dialog.FileName;
					try
					{
						IWorkbook wb = Factory.GetWorkbook(f);
						IWorksheet ws = wb.Worksheets[0];

						int horizCells = ws.UsedRange.ColumnCount;
						int vertCells = ws.UsedRange.RowCount;
						IRange ra = ws.UsedRange;
						Console.WriteLine("Row {0}-{1}, Col {2}-{3}", ra.Row, ra.RowCount + ra.Row, ra.Column, ra.ColumnCount + ra.Column);

						// Header row check
						IRange headerRange = ra.Cells[0, 0, 0, horizCells - 1];
						string[] headerRow = getXlCellSetRowTexts(headerRange);
						if (headerRow[0].ToLower() != "english term") throw new ApplicationException("Column 1 must be 'English Term'");
						if (headerRow[1].ToLower() != "translated term") throw new ApplicationException("Column 2 must be 'Translated Term'");
						if (headerRow[2].ToLower() != "translated plural term") throw new ApplicationException("Column 3 must be 'Translated Plural Term'");
						if (headerRow[3].ToLower() != "translated abbreviated term") throw new ApplicationException("Column 4 must be 'Translated Abbreviated Term'");

						bool header = false;
						// Counts used-range rows from 1, so the first data row is reported as row
						// 2.
						int rowNumber = 1; // Header row is 1 because of the header row
						foreach (IRange rowRange in ra.Rows)
						{
							try
							{
								// Skips the first row, which the header check above already
								// handled.
								if (!header)
								{
									header = true;
									continue;
								}

								rowNumber++;

								string[] s2 = getXlCellSetRowTexts(rowRange);
								Console.WriteLine("{0}|{1}|{2}|{3}", s2.Length > 0 ? s2[0] : "", s2.Length > 1 ? s2[1] : "", s2.Length > 2 ? s2[2] : "", s2.Length > 3 ? s2[3] : "");

								string engTerm = s2.Length > 0 ? s2[0] : "";
								string transTerm = s2.Length > 1 ? s2[1] : "";
								// "{}" counts as empty, so export placeholders in property rows
								// are not taken as translations.
								if (transTerm == "{}") transTerm = "";
								string transPluralTerm = s2.Length > 2 ? s2[2] : "";
								if (transPluralTerm == "{}") transPluralTerm = "";
								string transAbbrTerm = s2.Length > 3 ? s2[3] : "";
								if (transAbbrTerm == "{}") transAbbrTerm = "";

								if (engTerm == null)
									throw new ApplicationException("English term cannot be null.");

								// Rows with a blank English term are skipped with no error.
								if (!string.IsNullOrWhiteSpace(engTerm))
								{
									if (engTerm.Contains("."))
									{
										// Type.PropertyName
										string[] parts = engTerm.Split('.');
										// Exactly one dot is required: "Risk.Name" gives type
										// "Risk" and property "Name"; "A.B.C" splits into three
										// parts and that row fails.
										if (parts.Length != 2)
											throw new ApplicationException("Did not recognize the following English term format: " + engTerm);
										string typeName = parts[0];
										string propertyName = parts[1];

										if (transTerm != "")
										{
											// Translatate term provided for a known type/property.
											transPluralTerm = "";
											transAbbrTerm = "";

											bool found = false;
											// Finds the type by original description, then the
											// property by name; the first match wins, and no match
											// only adds an error line.
											foreach (Tordaza.Windows.Forms.ClvItem item in listViewTerms.Items)
											{
												TypeDescription td = (TypeDescription) item.Tag;
												if (td.OrigDescription == typeName)
												{
													foreach (Tordaza.Windows.Forms.ClvItem clvItem in item.Items)
													{
														Tordaza.Windows.Forms.ClvItem subitem = clvItem;
														PropertyDescription pd = (PropertyDescription) subitem.Tag;
														if (pd.PropertyName == propertyName)
														{
															subitem.SubItems[1].Text = transTerm;
															found = true;
															break;
														}
													}
												}

												if (found)
													break;
											}

											if (!found)
												errors.Add(string.Format(ReportListViewIds.FormEditPropertyDescriptions_PropDescNotFoundFor0Row1, engTerm, rowNumber.ToString()));
										}
										else
										{
											throw new ApplicationException($"Property description provided '{engTerm}', but no translation for it was provided in row {rowNumber}.");
										}
									}
									else
									{
										// A type row needs all three translations; ("Risk", "X",
										// "", "Y") throws and is recorded as that row's error.
										if (transTerm != "" && transPluralTerm != "" && transAbbrTerm != "")
										{
											// TypeDesctiption only change.
											bool found = false;
											foreach (Tordaza.Windows.Forms.ClvItem item in listViewTerms.Items)
											{
												Tordaza.Windows.Forms.ClvItem i2 = item;
												TypeDescription td = (TypeDescription)i2.Tag;
												if (engTerm == td.OrigDescription)
												{
													item.SubItems[1].Text = transTerm;
													item.SubItems[2].Text = transPluralTerm;
													item.SubItems[3].Text = transAbbrTerm;
													found = true;
													break;
												}
											}

											if (!found)
												errors.Add(string.Format(ReportListViewIds.FormEditPropertyDescriptions_TypeDescNotFoundFor0Row1, engTerm, rowNumber.ToString()));
										}
										else
										{
											throw new ApplicationException($"Typetten provided '{engTerm}', but one or more translations missing for that term in row {rowNumber}.");
										}
									}
								}
							}
							catch (System.Exception ex)
							{
								// The row is skipped, and the loop goes on, so rows before and
								// after it are still applied.
								errors.Add($"Row {rowNumber}: {ex.Message}");
							}
						}

						if (errors.Count > 0)
						{
							Cursor = oldCursor;

							StringBuilder sb = new StringBuilder();
							sb.AppendLine(ReportListViewIds.FormEditPropertyDescriptions_SomeErrorsWereEncounteredDuringXL);
							sb.AppendLine("");
							foreach (string line in errors)
							{
								sb.AppendLine(line);
							}

							// Errors are shown as a text report titled with this form's caption.
							TextDocumentReport report = new TextDocumentReport(Config.Inst.CurrentFile);
							report.CaseFileTitle = Text;
							report.Text = sb.ToString();
							report.GenerateReport();
						}
					}
					catch (System.Exception ex)
					{
						// Failures outside the per-row catch, such as opening the file or a bad
						// header, end the import here with a message box.
						MessageBox.Show(string.Format(ReportListViewIds.FormEditPropertyDescriptions_AnErrorOccurredWhileAccessingTheFile0, ex.Message), ReportListViewIds.Error, MessageBoxButtons.OK, MessageBoxIcon.Hand);
					}

					Cursor = oldCursor;
				}
			}
		}

		/// <summary>
		/// Returns the displayed text of each cell of a one-row range, one entry per column from
		/// the range's first column; a range with any other row count throws.
		/// </summary>
		private string[] getXlCellSetRowTexts(IRange rnge)
		{
			if (rnge.RowCount != 1) throw new ApplicationException("Cell range must have one row.");
			int c = rnge.Column;
			int colCount = rnge.ColumnCount;
			string[] ret = new string[colCount];

			for (int i = 0; i < colCount; i++)
				ret[i] = rnge[0, i].Text;

			return ret;
		}

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			// Only a disposing call releases the designer components; the base class always runs.
			if (disposing)
			{
				if (components != null)
				{
					components.Dispose();
				}
			}
			base.Dispose(disposing);
		}

		#region Windows Form Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(EditTermsForm));
			buttonCancel = new System.Windows.Forms.Button();
			buttonOk = new System.Windows.Forms.Button();
			listViewTerms = new Tordaza.Windows.Forms.ClvListView();
			columnHeaderTerm = new Tordaza.Windows.Forms.ClvColumnHeader();
			columnHeaderDescription = new Tordaza.Windows.Forms.ClvColumnHeader();
			columnHeaderPlural = new Tordaza.Windows.Forms.ClvColumnHeader();
			columnHeaderAbbreviation = new Tordaza.Windows.Forms.ClvColumnHeader();
			labelInfo = new System.Windows.Forms.Label();
			buttonMarkTerms = new System.Windows.Forms.Button();
			buttonImport = new System.Windows.Forms.Button();
			buttonExport = new System.Windows.Forms.Button();
			panelTop = new System.Windows.Forms.Panel();
			panelButtons = new System.Windows.Forms.Panel();
			panelTop.SuspendLayout();
			panelButtons.SuspendLayout();
			this.SuspendLayout();
			// buttonCancel
			// 
			resources.ApplyResources(buttonCancel, "c8a1a275b4d38c0fe67a69b8df66849e5");
			buttonCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			buttonCancel.Name = "c8a1a275b4d38c0fe67a69b8df66849e5";
			buttonCancel.Click += new System.EventHandler(this.buttonCancel_Click);
			// 
			// buttonOk
			// 
			resources.ApplyResources(buttonOk, "cfa8fbdd2263c637c23eeb3c11013e192");
			buttonOk.DialogResult = System.Windows.Forms.DialogResult.OK;
			buttonOk.Name = "cfa8fbdd2263c637c23eeb3c11013e192";
			buttonOk.Click += new System.EventHandler(this.buttonOk_Click);
			// 
			// listViewTerms
			// 
			listViewTerms.Columns.AddRange(new Tordaza.Windows.Forms.ClvColumnHeader[] {
																			columnHeaderTerm,
																			columnHeaderDescription,
																			columnHeaderPlural,
																			columnHeaderAbbreviation});
			listViewTerms.ColumnSortColor = System.Drawing.SystemColors.Window;
			resources.ApplyResources(listViewTerms, "c5cf1c1daaa4243f56b339edcaa1d07fc");
			listViewTerms.HeaderStyle = System.Windows.Forms.ColumnHeaderStyle.Nonclickable;
			listViewTerms.Name = "c5cf1c1daaa4243f56b339edcaa1d07fc";
			listViewTerms.NonReorderableColumnsFromLeft = 1;
			listViewTerms.ShowPlusMinus = true;
			listViewTerms.ShowRootTreeLines = true;
			listViewTerms.ShowTreeLines = true;
			listViewTerms.VerticalScrollBarValue = 0;
			listViewTerms.Click += new System.EventHandler(this.listViewTerms_Click);
			listViewTerms.KeyDown += new System.Windows.Forms.KeyEventHandler(this.listViewTerms_KeyDown);
			// 
			// columnHeaderTerm
			// 
			columnHeaderTerm.BackColor = System.Drawing.SystemColors.Control;
			columnHeaderTerm.SortDataType = Tordaza.Windows.Forms.SortDataType.String;
			columnHeaderTerm.Tag = null;
			resources.ApplyResources(columnHeaderTerm, "c2d1952c7e4a06b863db74797b6148d9c");
			columnHeaderTerm.Width = 210;
			// 
			// columnHeaderDescription
			// 
			columnHeaderDescription.BackColor = System.Drawing.SystemColors.Control;
			columnHeaderDescription.DisplayIndex = 1;
			columnHeaderDescription.Tag = null;
			resources.ApplyResources(columnHeaderDescription, "cc3446275351fdc553e656fa491680b71");
			columnHeaderDescription.Width = 210;
			// 
			// columnHeaderPlural
			// 
			columnHeaderPlural.BackColor = System.Drawing.SystemColors.Control;
			columnHeaderPlural.DisplayIndex = 2;
			columnHeaderPlural.Tag = null;
			resources.ApplyResources(columnHeaderPlural, "c370302161fa950d973d97460ff76a8fa");
			columnHeaderPlural.Width = 210;
			// 
			// columnHeaderAbbreviation
			// 
			columnHeaderAbbreviation.BackColor = System.Drawing.SystemColors.Control;
			columnHeaderAbbreviation.DisplayIndex = 3;
			columnHeaderAbbreviation.Tag = null;
			resources.ApplyResources(columnHeaderAbbreviation, "c337eb526970c6367120e1f118af7411c");
			columnHeaderAbbreviation.Width = 210;
			// 
			// labelInfo
			// 
			resources.ApplyResources(labelInfo, "cbc79fe57b2d7d75b2bc3d7e5f60c32ca");
			labelInfo.Name = "cbc79fe57b2d7d75b2bc3d7e5f60c32ca";
			// 
			// buttonMarkTerms
			// 
			resources.ApplyResources(buttonMarkTerms, "c0f89cef29125ac079029640deb02fe11");
			buttonMarkTerms.Name = "c0f89cef29125ac079029640deb02fe11";
			buttonMarkTerms.Click += new System.EventHandler(this.buttonMarkTerms_Click);
			// 
			// buttonImport
			// 
			resources.ApplyResources(buttonImport, "c07d8bceb8656bb0326dc6c24b4dc3dd7");
			buttonImport.Name = "c07d8bceb8656bb0326dc6c24b4dc3dd7";
			buttonImport.Click += new System.EventHandler(this.buttonImport_Click);
			// 
			// buttonExport
			// 
			resources.ApplyResources(buttonExport, "c89a3dfad728affe23adffe4fd9a9c81d");
			buttonExport.Name = "c89a3dfad728affe23adffe4fd9a9c81d";
			buttonExport.Click += new System.EventHandler(this.buttonExport_Click);
			// 
			// panelTop
			// 
			panelTop.Controls.Add(labelInfo);
			resources.ApplyResources(panelTop, "cd8950f667c47f3c8b39c189ff177fb59");
			panelTop.Name = "cd8950f667c47f3c8b39c189ff177fb59";
			// 
			// panelButtons
			// 
			panelButtons.Controls.Add(buttonCancel);
			panelButtons.Controls.Add(buttonOk);
			panelButtons.Controls.Add(buttonMarkTerms);
			panelButtons.Controls.Add(buttonExport);
			panelButtons.Controls.Add(buttonImport);
			resources.ApplyResources(panelButtons, "c3696c7275d812e0411db6195eda926b6");
			panelButtons.Name = "c3696c7275d812e0411db6195eda926b6";
			// 
			// EditTermsForm
			// 
			this.AcceptButton = buttonOk;
			resources.ApplyResources(this, "$this");
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
			this.CancelButton = buttonCancel;
			this.Controls.Add(listViewTerms);
			this.Controls.Add(panelButtons);
			this.Controls.Add(panelTop);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "c443b52f5cd66ac55ba45d8128c51e199";
			this.ShowInTaskbar = false;
			this.KeyDown += new System.Windows.Forms.KeyEventHandler(this.EditTermsForm_KeyDown);
			panelTop.ResumeLayout(false);
			panelButtons.ResumeLayout(false);
			this.ResumeLayout(false);

		}
		#endregion
	}
}
