/*
 * Shows a question's text and, under each of its ordinal answer values, the answers given for that
 * value, in a read-only text box. The caller fills the box through DisplayQuestionAnswers, which
 * builds the text in one pass.
 */
using System.Collections.Generic;
using System.ComponentModel;
using System.Text;
using System.Windows.Forms;
using Tordaza.BowTieXP.Data;

namespace ActionEnumeration
{
	public sealed class QuestionAnswersDialog : Form
	{
		public QuestionAnswersDialog()
		{
			Tordaza.Windows.Forms.DpiTools.PatchDpi(this);
			InitializeComponent();
		}

		/// <summary>
		/// answersPerValue is indexed in step with OrdinalAnswerValuesArray, so it needs at least
		/// as many entries, none of them null.
		/// </summary>
		public void DisplayQuestionAnswers(Question question, List<string>[] answersPerValue)
		{
			Text = question.OwningBowTieCaseFile.ToTerm(StringTable.GetResourceString(338707));
			var utb = new StringBuilder();
			utb.Append(question.Text);
			for (var i = 0; i < question.OrdinalAnswerValuesArray.Length; i++)
			{
				var text = question.OrdinalAnswerValuesArray[i];
				var stringList = answersPerValue[i];
				// A value with no answers is left out entirely, label included, so only answered
				// values appear after the question text.
				if (stringList.Count > 0)
				{
					utb.Append(System.Environment.NewLine);
					utb.Append(System.Environment.NewLine);
					utb.Append(text + StringTable.GetResourceString(83244));
					foreach (var text2 in stringList)
					{
						utb.Append(System.Environment.NewLine);
						utb.Append(StringTable.GetResourceString(380910));
						utb.Append(text2);
					}
				}
			}
			textBox.Text = utb.ToString();
		}

		/// <summary>
		/// Contained components are released only on an explicit dispose, not during finalization.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			if (disposing && components != null)
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		private void InitializeComponent()
		{
			components = new Container();
			var componentResourceManager = new ComponentResourceManager(typeof(QuestionAnswersDialog));
			btnDialogCancel = new Button();
			toolTip = new ToolTip(components);
			textBox = new TextBox();
			SuspendLayout();
			componentResourceManager.ApplyResources(btnDialogCancel, StringTable.GetResourceString(5232));
			btnDialogCancel.DialogResult = DialogResult.Cancel;
			btnDialogCancel.Name = StringTable.GetResourceString(5232);
			btnDialogCancel.UseVisualStyleBackColor = true;
			componentResourceManager.ApplyResources(textBox, StringTable.GetResourceString(1420));
			textBox.BackColor = System.Drawing.SystemColors.ControlLightLight;
			textBox.Name = StringTable.GetResourceString(1420);
			textBox.ReadOnly = true;
			componentResourceManager.ApplyResources(this, StringTable.GetResourceString(1508));
			AutoScaleMode = AutoScaleMode.Dpi;
			CancelButton = btnDialogCancel;
			Controls.Add(textBox);
			Controls.Add(btnDialogCancel);
			FormBorderStyle = FormBorderStyle.SizableToolWindow;
			Name = StringTable.GetResourceString(380915);
			ShowInTaskbar = false;
			ResumeLayout(false);
			PerformLayout();
		}

		private Button btnDialogCancel;
		private ToolTip toolTip;
		private TextBox textBox;
		private IContainer components = null;
	}
}
