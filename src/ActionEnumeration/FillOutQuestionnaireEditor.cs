using System;
using System.Data;
using System.IO;
using System.Drawing;
using System.ComponentModel;
using System.Xml.Serialization;
using System.Windows.Forms;
using System.Collections.Generic;

using SpreadsheetGear;

using Tordaza.Windows.Forms;
using Tordaza.BowTieXP;
using Tordaza.BowTieXP.Data;
using Tordaza.BowTieXP.Data.UI;

namespace ActionEnumeration
{
    #region FillOutQuestionnaireEditor
	/// <summary>
	/// Provides a user interface for answering the questions of a single <b>FillOut</b>.
	/// </summary>
	public sealed class FillOutQuestionnaireEditor : UserControl
	{
        #region events

        /// <summary>
		/// Called whenever an answer or a remark changes
		/// </summary>
        public event EventHandler ContentChanged;
        #endregion
        #region FillOutQuestionnaireEditor			
        /// <summary>
        /// Creates an instance of the FillOutQuestionnaireEditor class.			
        /// </summary>
        public FillOutQuestionnaireEditor()
        {
            // This call is required by the Windows Forms Designer.
            InitializeComponent();

            //Initializing combobox programaticaly
            InitializeComboBox();

            //Initializing textbox programaticaly
            InitializeTextBox();

            // items are at least as high as the textbox editor
            _minimumItemHeight = _txtTextBoxHeight;
           
            // The same handler serves MouseLeave of the control and of the list as well as
            // LostFocus, so leaving by mouse or by focus both commit and close the editors.
            MouseLeave += new EventHandler(_FillOutQuestionnaireEditor_MouseLeave);
            _clvCompare.MouseLeave += new EventHandler(_FillOutQuestionnaireEditor_MouseLeave);
            LostFocus += new EventHandler(_FillOutQuestionnaireEditor_MouseLeave);

            // Loads the image list for the current DPI at construction, and later DPI changes
            // arrive through RescaleConstantsForDpi.
            _FillOutQuestionnaireEditor_Rescale(this.GetDeviceDpi(), this.GetDeviceDpi());
        }
        #endregion

        #region RescaleConstantsForDpi(int, int)
        /// <summary>
        /// <para>
        /// Called when User Interface's DPI (Dots Per Inch) is / may be changing.
        /// This may occur when the Form displaying the user interface moves from
        /// one screen (display) to another, the Form is being show for the first time,
        /// or the Windows or .NET Form magification / scalling factor is changed.
        /// </para>
        /// <para>
        /// We need to change all the images being used on this  user control.
        /// </para>
        /// </summary>
        /// <param name="deviceDpiOld">prior DPI</param>
        /// <param name="deviceDpiNew">new / current DPI</param>
        protected override void RescaleConstantsForDpi(int deviceDpiOld, int deviceDpiNew)
        {
            base.RescaleConstantsForDpi(deviceDpiOld, deviceDpiNew);
            _FillOutQuestionnaireEditor_Rescale(deviceDpiOld, deviceDpiNew);
        }
        #endregion
        #region _FillOutQuestionnaireEditor_Rescale(int, int)
        /// <summary>
        /// <para>
        /// Called when the user Interface's DPI (Dots Per Inch) is changing.
        /// This may occur when the Form displaying the user interface moves from
        /// one screen (display) to another, the Form is being show for the first time,
        /// or the Windows or .NET Form magification / scalling factor is changed.
        /// </para>
        /// <para>
        /// We need to change all the images being used on this  user control.
        /// Nothing is loaded while in the designer.
        /// </para>
        /// </summary>
        /// <param name="deviceDpiOld">prior DPI</param>
        /// <param name="deviceDpiNew">new / current DPI</param>
        private void _FillOutQuestionnaireEditor_Rescale(int deviceDpiOld, int deviceDpiNew)
        {
            if (!_isDesignTime)
                _clvCompare.SmallImageList = Icons.Inst.GetEntityTreeSmallImageList(this);
        }
        #endregion

        #region _FillOutQuestionnaireEditor_MouseLeave, ...
        /// <summary>
        /// If the mouse leaves the control (not including child controls),
        /// commit (save) any changes currently being made and hide the editors.
        /// </summary>
        /// <param name="sender">not used</param>
        /// <param name="e">not used</param>
        private void _FillOutQuestionnaireEditor_MouseLeave(object sender, EventArgs e)
        {
            // Commit before hide: hiding clears the editors' contents and Tag, after which a
            // commit finds nothing to save.
            _CommitTextBox();
            _CommitComboBox();
            _HideComboBox();
            _HideTextBox();
        }
        #endregion
        #region Dispose(bool)
        /// <summary>
        /// Cleans up any resources being used.	
        /// </summary>	
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>	
        protected override void Dispose(bool disposing)
		{
			if(disposing) 
			{
                // Detaching from the edit session and the case file stops them from calling into a
                // disposed control and from keeping it referenced through their handler lists.
                UnInstrumentEditSession();
                UnInstrumentBowTieCaseFile();
                UnInstrumentFillOut();

                if (components != null)
                    components.Dispose();
			}
			base.Dispose(disposing);
		}
		#endregion
		#region Fields
        /// <summary>
        /// Read Only mode.
        /// </summary>
        private bool _readOnly;
        /// <summary>
        /// Case File the FillOut belongs to.
        /// </summary>
        private BowTieCaseFile _bowTieCaseFile;
        /// <summary>
        /// FillOut assigned to this control.
        /// </summary>
        private FillOut _fillOut;
        /// <summary>
        /// Questionnaire of the assigned FillOut.
        /// </summary>
        private Questionnaire _questionnaire;
        /// <summary>
        /// Editor for the answer of a question.
        /// </summary>
        private ComboBox _cboComboBox;
        /// <summary>
        /// Editor for the remarks of a question.
        /// </summary>
        private TextBox _txtTextBox;
        /// <summary>
        /// Edit session this editor reports to.
        /// </summary>
        private EditorHelper _editSession;
        /// <summary>
        /// True while hosted in the designer.
        /// </summary>
        private readonly bool _isDesignTime = LicenseManager.UsageMode == LicenseUsageMode.Designtime;
        /// <summary>
        /// True once any answer or remark has been changed since the FillOut was loaded or the
        /// answers were last committed.
        /// </summary>
        private bool _isDirty = false;
        /// <summary>
        /// Item the tool tip currently belongs to.
        /// </summary>
        private ClvItem _toolTipItem = null;
        /// <summary>
        /// Minimum height of a question item.
        /// </summary>
        private readonly int _minimumItemHeight = -1;
        /// <summary>
        /// Height of the combobox editor.
        /// </summary>
        private int _cboComboBoxHeight = -1;
        /// <summary>
        /// Height of the textbox editor.
        /// </summary>
        private int _txtTextBoxHeight = -1;
        /// <summary>
        /// Remarks at the moment the textbox editor was shown, restored on Escape.
        /// </summary>
        private string _originalRemarks = "";
        /// <summary>
        /// Mouse position at the last key press in the textbox editor.
        /// </summary>
        private Point _lastKeyMousePosition = Point.Empty;
		#endregion
        #region Visual Properties
        /// <summary>
        /// Read Only mode 
        /// </summary>
        public bool ReadOnly
        {
            get { return _readOnly;}
            set { _readOnly = value; }
        }
        #endregion
        #region IsDirty()
        /// <summary>
        /// Returns true if any answer or remark has been changed.
        /// </summary>
        public bool IsDirty()
        {
            return _isDirty;
        }
        #endregion
        #region OnContentChanged
        /// <summary>
        /// Marks the editor as changed and raises the ContentChanged event.
        /// </summary>	
        private void OnContentChanged()
        {
            // The flag is set before the session and listeners are told, so IsDirty already
            // returns true inside their handlers.
            _isDirty = true;
            if (EditSession != null)
                EditSession.EditValueChanged();
            if (ContentChanged != null)
                ContentChanged(this, new EventArgs());
        }
        #endregion

        #region AuditContext
        /// <summary>
        /// Case File the Questionnaire belongs to..	
        /// Produces undefined behavior if assigned before the FillOut.
        /// </summary>
        private BowTieCaseFile AuditContext
        {
            get { return _bowTieCaseFile; }
            set
            {
                // The same value is ignored, so the handler is never attached twice. The old case
                // file is detached before the new one is attached, and null leaves the control
                // unsubscribed.
                if (_bowTieCaseFile != value)
                {
                    UnInstrumentBowTieCaseFile();
                    _bowTieCaseFile = value;
                    InstrumentBowTieCaseFile();
                    // Headers follow the terms of the case file and are refreshed whenever its
                    // type or property descriptions change.
                    SetImportanceTermsText();
                }
            }
        }
        #endregion

        #region SetImportanceTermsText
        /// <summary>
        /// Sets the column header texts from the terms of the Case File.
        /// </summary>
        private void SetImportanceTermsText()
        {
            // Does nothing until a case file is assigned, leaving the texts set in
            // InitializeComponent.
            if (_bowTieCaseFile == null)
                return;

            this._clvChangeColumnHeader.Text = _bowTieCaseFile.GetTypeDescription(typeof(QuestionAnswer));
            this._clvQuestionColumnHeader.Text = _bowTieCaseFile.GetTypeDescription(typeof(Question));
            this._clvAnswerColumnHeader.Text = _bowTieCaseFile.ToTerm(StringTable.GetResourceString(338707));
        }
        #endregion

        #region InstrumentBowTieCaseFile
        /// <summary>
        /// Associates the control with a Case File.		
        /// Produces undefined behavior if assigned before the FillOut.
        /// </summary>
        private void InstrumentBowTieCaseFile()
        {
            if (_bowTieCaseFile == null)
                return;

            _bowTieCaseFile.TypeOrPropertyDescriptionChanged += new EventHandler(_bowTieCaseFile_TypeOrPropertyDescriptionChanged);
        }
        #endregion
        #region UnInstrumentBowTieCaseFile
        /// <summary>
        /// Disassociates the control with a Case File.	
        /// </summary>
        private void UnInstrumentBowTieCaseFile()
        {
            if (_bowTieCaseFile == null)
                return;

            _bowTieCaseFile.TypeOrPropertyDescriptionChanged -= new EventHandler(_bowTieCaseFile_TypeOrPropertyDescriptionChanged);
        }
        #endregion
        #region _bowTieCaseFile_TypeOrPropertyDescriptionChanged
        /// <summary>
        /// The type or property description has changed, so
        /// display the changes.
        /// </summary>
        /// <param name="sender">not used</param>
        /// <param name="e">not used</param>
        private void _bowTieCaseFile_TypeOrPropertyDescriptionChanged(object sender, EventArgs e)
        {
            SetImportanceTermsText();
        }
        #endregion
        #region LoadFillOut(List, IBowTieList)
        /// <summary>
        /// Shows the single FillOut in the entities list.
        /// </summary>
        /// <param name="entities">list holding the FillOut</param>
        /// <param name="fillOuts">list the FillOut belongs to</param>
        public void LoadFillOut(List<Entity> entities, IBowTieList fillOuts)
        {
            Reset();
            if (entities == null)
                return;

            FillOut fillOut = (FillOut)entities[0];

            if (entities.Count > 1)
                throw new ApplicationException(StringTable.GetResourceString(348637));
            if (fillOuts == null)
                throw new ApplicationException(StringTable.GetResourceString(348692));

            AuditContext = fillOut.OwningBowTieCaseFile;

            // Reset has already released the previous FillOut, so this branch runs for any
            // non-null FillOut and the tree is always rebuilt.
            if (_fillOut != fillOut)
            {
                // Must run before _fillOut and _questionnaire are replaced, since it detaches from
                // the lists of the current ones.
                UnInstrumentFillOut();
                _fillOut = fillOut;
                if (_fillOut != null)
                    _questionnaire = (Questionnaire)fillOuts.Owner;
                else
                    _questionnaire = null;
                InstrumentFillOut();
                _InitTreeView();
            }
        }
        #endregion
        #region GetFillOut()
        /// <summary>
        /// Gets the assigned FillOut.
        /// </summary>
        /// <returns></returns>
        public FillOut GetFillOut()
        {
            return _fillOut;
        }
        #endregion

        #region InstrumentFillOut
        /// <summary>
        /// Listens to changes of the FillOut, its answers and the questions of its Questionnaire.
        /// </summary>
        private void InstrumentFillOut()
        {
            if (_fillOut == null)
                return;

            _fillOut.PropertiesChanged += new EventHandler(_fillOut_PropertiesChanged);
            _fillOut.Answers.ItemAdded += new EntityList<QuestionAnswer>.ItemAddedEventHandler(_Answers_ItemAdded);
            _fillOut.Answers.ItemRemoved += new EntityList<QuestionAnswer>.ItemRemovedEventHandler(_Answers_ItemRemoved);
            _questionnaire.Questions.ItemAdded += new EntityList<Question>.ItemAddedEventHandler(_Questions_ItemAdded);
            _questionnaire.Questions.ItemRemoved += new EntityList<Question>.ItemRemovedEventHandler(_Questions_ItemRemoved);
            foreach (Question question in _questionnaire.Questions)
                InstrumentQuestion(question);
        }
        #endregion
        #region UnInstrumentFillOut
        /// <summary>
        /// Stops listening to changes of the FillOut, its answers and the questions of its Questionnaire.
        /// </summary>
        private void UnInstrumentFillOut()
        {
            if (_fillOut == null)
                return;

            // A new delegate for the same method on this instance equals the one added, so -=
            // removes that subscription. The other -= lines rely on the same rule.
            _fillOut.PropertiesChanged -= new EventHandler(_fillOut_PropertiesChanged);
            _fillOut.Answers.ItemAdded -= new EntityList<QuestionAnswer>.ItemAddedEventHandler(_Answers_ItemAdded);
            _fillOut.Answers.ItemRemoved -= new EntityList<QuestionAnswer>.ItemRemovedEventHandler(_Answers_ItemRemoved);
            _questionnaire.Questions.ItemAdded -= new EntityList<Question>.ItemAddedEventHandler(_Questions_ItemAdded);
            _questionnaire.Questions.ItemRemoved -= new EntityList<Question>.ItemRemovedEventHandler(_Questions_ItemRemoved);
            foreach (Question question in _questionnaire.Questions)
                UnInstrumentQuestion(question);
        }
        #endregion
        #region _Answers_ItemAdded, _Answers_ItemRemoved
        private void _Answers_ItemRemoved(object sender, CollectionModifiedEventArgs e)
        {
        }

        private void _Answers_ItemAdded(object sender, CollectionModifiedEventArgs e)
        {
        }
        #endregion
        #region _Questions_ItemAdded, _Questions_ItemRemoved
        /// <summary>
        /// A question was removed: save the answers and rebuild the tree.
        /// </summary>
        private void _Questions_ItemRemoved(object sender, CollectionModifiedEventArgs e)
        {
            // The rebuild creates fresh rows from the stored answers, so pending edits are written
            // to the FillOut first or they would be lost.
            CommitAnswers();
            Question question = (Question)e.Item;
            // UnInstrumentFillOut only walks the questions still in the questionnaire, so the
            // removed question has to be released here.
            UnInstrumentQuestion(question);
            _InitTreeView();
        }

        /// <summary>
        /// A question was added: save the answers and rebuild the tree.
        /// </summary>
        private void _Questions_ItemAdded(object sender, CollectionModifiedEventArgs e)
        {
            CommitAnswers();
            Question question = (Question)e.Item;
            InstrumentQuestion(question);
            _InitTreeView();
        }
        #endregion
        #region InstrumentQuestion, UnInstrumentQuestion
        private void InstrumentQuestion(Question question)
        {
            question.PropertiesChanged += new EventHandler(_question_PropertiesChanged);
        }

        private void UnInstrumentQuestion(Question question)
        {
            question.PropertiesChanged -= new EventHandler(_question_PropertiesChanged);
        }

        private void _question_PropertiesChanged(object sender, EventArgs e)
        {
            CommitAnswers();
            _InitTreeView();
        }
        #endregion

        #region Reset()
        /// <summary>
        /// Hides the editors, clears the view and releases the FillOut.
        /// </summary>
        public void Reset()
        {
            _HideComboBox();
            _HideTextBox();
            _ClearToolTip();
            _ClearItems();
            AuditContext = null;
            UnInstrumentFillOut();
            _fillOut = null;
            _isDirty = false;
        }
        #endregion
        #region _ClearToolTip, _ClearItems
        private void _ClearToolTip()
        {
            _toolTipItem = null;
            _questionnaireToolTip.RemoveAll();
        }

        private void _ClearItems()
        {
            _clvCompare.Items.Clear();
        }
        #endregion

        #region _InitTreeView
        /// <summary>
        /// Rebuilds the tree of questions, keeping the selected question selected.
        /// </summary>
        private void _InitTreeView()
        {
            // The list's mouse handlers are detached here and attached again at the end of each
            // rebuild, so they are never attached twice. On the early return they stay detached
            // while no FillOut is shown.
            UnInstrumentListView();
            _clvCompare.AutoSizeLastColumn = false;
            _clvCompare.BeginUpdate();
            _clvCompare.AutoSizeLastColumn = false;

            if (_questionnaire == null || _fillOut == null)
            {
                _ClearItems();
                _clvCompare.EndUpdate();
                return;
            }

            // Rows are recreated on every rebuild, so the selection is carried over by comparing
            // questions, not rows.
            AnswerRow selectedRow = null;
            if (_clvCompare.SelectedItems.Count > 0)
                selectedRow = _clvCompare.SelectedItems[0].Tag as AnswerRow;

            _ClearItems();

            List<Question> questions = new List<Question>();
            foreach (Question question in _questionnaire.Questions)
                questions.Add(question);

            int groupCount = 0;
            if (questions.Count > 0)
                groupCount++;

            if (questions.Count > 0)
            {
                ClvItem groupItem = null;
                if (groupCount > 1)
                {
                    groupItem = CreateGroupItem(QuestionKind.Generic);
                    _clvCompare.Items.Add(groupItem);
                }

                List<Entity> entities = new List<Entity>();
                foreach (Question question in questions)
                    entities.Add(question);

                List<EntityUtility.EntityItem> excerptTree = EntityUtility.Inst.BuildExcerptTree(entities);
                ClvItemCollection items = _clvCompare.Items;
                if (groupItem != null)
                    items = groupItem.Items;
                AddExcerptItems(items, excerptTree, entities);
            }

            if (selectedRow != null)
            {
                foreach (ClvItem item in _clvCompare.Items)
                {
                    AnswerRow row = item.Tag as AnswerRow;
                    if (row != null && row.Question == selectedRow.Question)
                    {
                        item.Selected = true;
                        break;
                    }
                }
            }

            _clvCompare.EndUpdate();
            _clvCompare.Columns[0].AutoSizeWidth(true);
            // Caps the question column relative to the list width. For example, a list 367 pixels
            // wide limits the first column to ceil(367 / 1.2) = 306 pixels.
            int maximumWidth = (int)Math.Ceiling(_clvCompare.Width / 1.2);
            if (_clvCompare.Columns[0].Width > maximumWidth)
                _clvCompare.Columns[0].Width = maximumWidth;
            _clvCompare.AutoSizeLastColumn = true;
            InstrumentListView();
        }
        #endregion
        #region CreateGroupItem(QuestionKind)
        /// <summary>
        /// Creates a header item for a kind of questions.
        /// </summary>
        private ClvItem CreateGroupItem(QuestionKind kind)
        {
            BowTieCaseFile caseFile = null;
            if (_fillOut != null)
                caseFile = _fillOut.OwningBowTieCaseFile;

            ClvItem item = new ClvItem();
            AddSubItems(item);
            item.SetItemRowColors(Color.White, Color.FromArgb(113, 191, 144));
            item.Font = new Font(item.Font, FontStyle.Bold);
            item.Expanded = true;
            item.Tag = kind;

            string text = "";
            switch (kind)
            {
                case QuestionKind.Generic:
                    text = caseFile != null ? caseFile.ToTerm(UiText.FillOutQuestionnaireControl_GenericQuestionM) : "";
                    break;
                case QuestionKind.SpecificBowTieControl:
                    text = caseFile != null ? caseFile.ToTerm(UiText.FillOutQuestionnaireControl_QuestionMAboutSpecificBowTieControlM) : "";
                    break;
                case QuestionKind.SpecificActivity:
                    text = caseFile != null ? caseFile.ToTerm(UiText.FillOutQuestionnaireControl_QuestionMAboutSpecificActivtityM) : "";
                    break;
            }
            item.Text = text;
            return item;
        }
        #endregion
        #region AddSubItems(ClvItem)
        /// <summary>
        /// Adds empty sub items until the item has one for each column.
        /// </summary>
        private void AddSubItems(ClvItem item)
        {
            while (item.SubItems.Count < _clvCompare.Columns.Count)
                item.SubItems.Add("");
        }
        #endregion
        #region CreateQuestionItem(Question)
        /// <summary>
        /// Creates the item showing a question with its answer and remarks.
        /// </summary>
        private ClvItem CreateQuestionItem(Question question)
        {
            ClvItem item = new ClvItem(question.Text);
            item.Expanded = true;
            AddSubItems(item);

            AnswerRow row = new AnswerRow();
            row.Question = question;
            row.AnswerValue = "";
            row.Remarks = "";
            QuestionAnswer answer = FindAnswer(question);
            if (answer != null)
            {
                row.AnswerValue = answer.AnswerValue;
                row.Remarks = answer.Remarks;
            }
            // Changed marks only edits made in this editor. Loading the stored answer does not
            // count, so CommitItems leaves untouched rows alone.
            row.Changed = false;

            // Sub item 1 holds the answer and sub item 2 the remarks. AddSubItems has made one sub
            // item per column, so these indexes exist.
            item.SubItems[1].Text = question.GetAnswerDisplayText(row.AnswerValue);
            item.SubItems[2].Text = row.Remarks;
            // Items are at least as tall as the textbox, so the remarks editor fits when placed
            // over the row.
            if (item.Height < _minimumItemHeight)
                item.Height = _minimumItemHeight;
            item.ImageIndex = (int)question.TreeViewImageIndex;
            item.SelectedImageIndex = item.ImageIndex;
            // An AnswerRow in Tag is what marks an item as answerable. Group items hold a
            // QuestionKind and context items hold the entity, so every "as AnswerRow" check skips
            // them.
            item.Tag = row;
            item.SetItemRowColors(Color.DarkBlue, Color.White);
            item.SubItems[1].Font = new Font(item.Font, FontStyle.Bold);
            return item;
        }
        #endregion
        #region AddExcerptItems(ClvItemCollection, List, List)
        /// <summary>
        /// Adds the items of the excerpt tree; questions of the questionnaire can be
        /// answered, the others are shown as context.
        /// </summary>
        private void AddExcerptItems(ClvItemCollection items, List<EntityUtility.EntityItem> excerptTree, List<Entity> entities)
        {
            foreach (EntityUtility.EntityItem entityItem in excerptTree)
            {
                Question question = entityItem.Tag as Question;
                ClvItemCollection childItems = items;
                // An excerpt entry that is not a question adds no item, and its children are added
                // at the current level.
                if (question != null)
                {
                    ClvItem item = null;
                    // Questions of the questionnaire become editable rows, while other questions
                    // in the excerpt tree are shown greyed as context.
                    if (entities.Contains(question))
                        item = CreateQuestionItem(question);
                    else
                        item = CreateContextItem(question);
                    items.Add(item);
                    childItems = item.Items;
                }
                AddExcerptItems(childItems, entityItem.Items, entities);
            }
        }
        #endregion
        #region CreateContextItem(Entity)
        /// <summary>
        /// Creates a greyed item showing an entity that cannot be answered.
        /// </summary>
        private ClvItem CreateContextItem(Entity entity)
        {
            ClvItem item = new ClvItem();
            AddSubItems(item);
            item.SetItemRowColors(Color.FromArgb(125, 125, 125), Color.FromArgb(250, 250, 250));
            item.Expanded = true;
            item.Tag = entity;
            // Non-question entities get their abbreviated type in front of the text, joined by a
            // separator from the string table.
            if (!(entity is Question))
                item.Text = entity.GetAbbreviatedTypeDescription() + StringTable.GetResourceString(3451) + entity.Text;
            else
                item.Text = entity.Text;
            item.ImageIndex = (int)entity.TreeViewImageIndex;
            item.SelectedImageIndex = item.ImageIndex;
            item.DrawImageDisabled = true;
            return item;
        }
        #endregion
        #region FindAnswer(Question)
        /// <summary>
        /// Returns the answer of the FillOut to the question, or null.
        /// </summary>
        private QuestionAnswer FindAnswer(Question question)
        {
            // Returns the first answer for the question and needs a loaded FillOut.
            foreach (QuestionAnswer answer in _fillOut.Answers)
            {
                if (answer.Question == question)
                    return answer;
            }
            return null;
        }
        #endregion

        #region ComboBox editor
        /// <summary>
        /// Creates the combobox used to edit answers.
        /// </summary>
        private void InitializeComboBox()
        {
            _cboComboBox = new ComboBox();
            _cboComboBox.DropDownStyle = ComboBoxStyle.DropDownList;
            _cboComboBoxHeight = _cboComboBox.Height;
        }

        /// <summary>
        /// Shows the combobox on the answer of a question.
        /// </summary>
        private void _ShowComboBox(ClvSubItem subItem)
        {
            if (ReadOnly)
            {
                _HideComboBox();
                return;
            }
            if (subItem == null)
            {
                _HideComboBox();
                return;
            }

            AnswerRow row = subItem.Item.Tag as AnswerRow;
            if (row == null)
            {
                _HideComboBox();
                return;
            }
            // Showing the editor on the sub item it already occupies closes it instead.
            if (subItem == _cboComboBox.Tag)
            {
                _HideComboBox();
                return;
            }

            Select();
            Focus();
            _HideComboBox();

            Question question = row.Question;
            // Index 0 is an empty entry meaning no answer, and the ordinal values follow it. That
            // is why the matched index is shifted by one: a value at position 2 of
            // OrdinalAnswerValuesArray is selected as index 3. A value that is not found leaves
            // nothing selected.
            _cboComboBox.Items.Add("");
            for (int i = 0; i < question.OrdinalAnswerValuesArray.Length; i++)
                _cboComboBox.Items.Add(question.OrdinalAnswerValuesArray[i]);

            int index = row.Question.IndexOfOrdinalAnswerValue(subItem.Text);
            if (index >= 0)
                _cboComboBox.SelectedIndex = index + 1;

            // Subscribed only after the current answer has been selected, so showing the editor
            // does not count as a change. Only a later pick by the user commits.
            _cboComboBox.SelectedIndexChanged += new EventHandler(_cboComboBox_SelectedIndexChanged);
            _cboComboBox.Tag = subItem;
            subItem.ItemControl = _cboComboBox;
            subItem.ControlResizeBehavior = ControlResizeBehavior.BothFit;
            _cboComboBox.Focus();
            _cboComboBox.Select();
        }

        private void _cboComboBox_SelectedIndexChanged(object sender, EventArgs e)
        {
            _CommitComboBox();
        }

        /// <summary>
        /// Copies the selected answer to the item.
        /// </summary>
        private void _CommitComboBox()
        {
            if (_cboComboBox == null)
                return;
            if (_cboComboBox.Tag == null)
                return;

            ClvSubItem subItem = (ClvSubItem)_cboComboBox.Tag;
            subItem.Text = _cboComboBox.Text;
            AnswerRow row = (AnswerRow)subItem.Item.Tag;
            // Picking the empty entry sets a blank answer, and CommitItems then removes the stored
            // answer.
            if (row.AnswerValue != subItem.Text)
            {
                row.AnswerValue = subItem.Text;
                row.Changed = true;
                OnContentChanged();
            }
        }

        /// <summary>
        /// Removes the combobox from the item it is shown on.
        /// </summary>
        private void _HideComboBox()
        {
            if (_cboComboBox == null)
                return;
            if (_cboComboBox.Tag == null)
                return;

            if (EditSession != null)
                EditSession.SetShortcutsEnabled(this, true);
            // Unsubscribed before Items.Clear and SelectedIndex = -1, so resetting the list does
            // not reach _CommitComboBox and overwrite the row's answer with an empty value.
            _cboComboBox.SelectedIndexChanged -= new EventHandler(_cboComboBox_SelectedIndexChanged);
            ClvSubItem subItem = (ClvSubItem)_cboComboBox.Tag;
            _cboComboBox.Items.Clear();
            _cboComboBox.SelectedIndex = -1;
            subItem.ItemControl = null;
            _cboComboBox.Tag = null;
            _clvCompare.Focus();
        }
        #endregion

        #region TextBox editor
        /// <summary>
        /// Creates the textbox used to edit remarks.
        /// </summary>
        private void InitializeTextBox()
        {
            _txtTextBox = new TextBox();
            _txtTextBox.AcceptsReturn = true;
            _txtTextBox.AcceptsTab = true;
            _txtTextBoxHeight = _txtTextBox.Height;
        }

        /// <summary>
        /// Shows the textbox on the remarks of an answered question.
        /// </summary>
        private void _ShowTextBox(ClvSubItem subItem)
        {
            if (ReadOnly)
                return;
            if (subItem == null)
            {
                _HideTextBox();
                return;
            }

            AnswerRow row = subItem.Item.Tag as AnswerRow;
            if (row == null)
            {
                _HideTextBox();
                return;
            }
            if (subItem == _txtTextBox.Tag)
            {
                _HideTextBox();
                return;
            }

            Select();
            Focus();
            _HideTextBox();
            // Remarks are only editable once the question has an answer. A row with a blank answer
            // is never stored by CommitItems, so remarks typed there would have nowhere to go.
            if (row.AnswerValue == "")
                return;

            // Session shortcuts stay disabled while the textbox is shown, and _HideTextBox enables
            // them again.
            if (EditSession != null)
                EditSession.SetShortcutsEnabled(this, false);
            _txtTextBox.Text = row.Remarks;
            _originalRemarks = _txtTextBox.Text;
            _txtTextBox.Tag = subItem;
            _txtTextBox.TextChanged += new EventHandler(_txtTextBox_TextChanged);
            _txtTextBox.KeyDown += new KeyEventHandler(_txtTextBox_KeyDown);
            subItem.ItemControl = _txtTextBox;
            subItem.ControlResizeBehavior = ControlResizeBehavior.BothFit;
            _txtTextBox.Focus();
            _txtTextBox.Select();
            // The caret goes to the end of the existing remarks and the box scrolls to it.
            _txtTextBox.SelectionStart = _txtTextBox.Text.Length;
            _txtTextBox.ScrollToCaret();
        }

        /// <summary>
        /// Enter keeps the remarks, Escape restores the remarks the editor started with.
        /// </summary>
        private void _txtTextBox_KeyDown(object sender, KeyEventArgs e)
        {
            // Remembered so that a mouse move reported without the pointer moving does not reopen
            // the textbox right after Enter or Escape closed it.
            _lastKeyMousePosition = MousePosition;
            if (e.KeyCode == Keys.Return)
            {
                e.Handled = true;
                _CommitTextBox();
                _HideTextBox();
            }
            else if (e.KeyCode == Keys.Escape)
            {
                // Every keystroke has already reached the row through TextChanged. Escape
                // therefore writes the starting remarks back, marks the row changed and reports
                // the change again.
                e.Handled = true;
                ClvSubItem subItem = _txtTextBox.Tag as ClvSubItem;
                if (subItem != null)
                {
                    AnswerRow row = subItem.Item.Tag as AnswerRow;
                    if (row != null && row.Remarks != _originalRemarks)
                    {
                        row.Remarks = _originalRemarks;
                        row.Changed = true;
                        subItem.Text = _originalRemarks;
                        OnContentChanged();
                    }
                }
                _HideTextBox();
            }
        }

        /// <summary>
        /// Removes the textbox from the item it is shown on.
        /// </summary>
        private void _HideTextBox()
        {
            if (_txtTextBox == null)
                return;
            if (_txtTextBox.Tag == null)
                return;

            if (EditSession != null)
                EditSession.SetShortcutsEnabled(this, true);
            // Unsubscribed before Text is cleared, so emptying the box does not commit empty
            // remarks to the row it was editing.
            _txtTextBox.TextChanged -= new EventHandler(_txtTextBox_TextChanged);
            _txtTextBox.KeyDown -= new KeyEventHandler(_txtTextBox_KeyDown);
            ClvSubItem subItem = (ClvSubItem)_txtTextBox.Tag;
            _txtTextBox.Text = "";
            subItem.ItemControl = null;
            _txtTextBox.Tag = null;
            _clvCompare.Focus();
        }

        private void _txtTextBox_TextChanged(object sender, EventArgs e)
        {
            _CommitTextBox();
        }

        /// <summary>
        /// Copies the typed remarks to the item.
        /// </summary>
        private void _CommitTextBox()
        {
            if (_txtTextBox == null)
                return;
            if (_txtTextBox.Tag == null)
                return;

            ClvSubItem subItem = (ClvSubItem)_txtTextBox.Tag;
            subItem.Text = _txtTextBox.Text;
            AnswerRow row = (AnswerRow)subItem.Item.Tag;
            // subItem.Text was just set from the box, so this compares the row with the typed
            // text. Unchanged text raises no event.
            if (row.Remarks != subItem.Text)
            {
                row.Remarks = _txtTextBox.Text;
                row.Changed = true;
                OnContentChanged();
            }
        }
        #endregion

        #region List view events
        private void InstrumentListView()
        {
            _clvCompare.MouseMove += new MouseEventHandler(_clvCompare_MouseMove);
            _clvCompare.Leave += new EventHandler(_clvCompare_Leave);
        }

        private void UnInstrumentListView()
        {
            _clvCompare.MouseMove -= new MouseEventHandler(_clvCompare_MouseMove);
            _clvCompare.Leave -= new EventHandler(_clvCompare_Leave);
        }

        /// <summary>
        /// Shows the tool tip of the question under the mouse and the editor
        /// of the column under the mouse.
        /// </summary>
        private void _clvCompare_MouseMove(object sender, MouseEventArgs e)
        {
            ClvSubItem subItem = _clvCompare.GetItemUnderMouse();
            if (subItem == null)
            {
                // Both editors commit on every change, so hiding them here without an extra commit
                // loses nothing.
                _ClearToolTip();
                _HideComboBox();
                _HideTextBox();
                return;
            }

            if (subItem != subItem.Item.SubItems[0])
                _ClearToolTip();

            // The tooltip is set again only when the pointer reaches another item. Questions with
            // a blank long description get no tooltip.
            if (subItem.Item != _toolTipItem)
            {
                _ClearToolTip();
                _toolTipItem = subItem.Item;
                AnswerRow row = subItem.Item.Tag as AnswerRow;
                if (row != null)
                {
                    if (row.Question.LongDescription.Trim() != "")
                        _questionnaireToolTip.SetToolTip(_clvCompare, row.Question.LongDescription);
                }
            }

            ClvItem item = subItem.Item;
            // Hovering the answer column shows the dropdown and hovering the remarks column shows
            // the textbox. Any other column closes that editor.
            if (item.SubItems[1] != subItem)
                _HideComboBox();
            else if (subItem != _cboComboBox.Tag)
                _ShowComboBox(subItem);

            if (item.SubItems[2] != subItem)
                _HideTextBox();
            else if (subItem != _txtTextBox.Tag)
            {
                // The pointer has not moved since the last key press in the textbox, so an editor
                // closed by Enter or Escape stays closed until the mouse really moves.
                Point position = MousePosition;
                if (position.X == _lastKeyMousePosition.X && position.Y == _lastKeyMousePosition.Y)
                    return;
                _ShowTextBox(subItem);
            }
        }

        private void _clvCompare_Leave(object sender, EventArgs e)
        {
            _CommitComboBox();
            _HideComboBox();
            _CommitTextBox();
            _HideTextBox();
        }
        #endregion

        #region _fillOut_PropertiesChanged
        private void _fillOut_PropertiesChanged(object sender, EventArgs e)
        {
            // Only the assigned FillOut is subscribed, so an event from any other sender throws.
            if (_fillOut != sender)
                throw new ApplicationException(StringTable.GetResourceString(348757));
        }
        #endregion

        #region CommitAnswers()
        /// <summary>
        /// Writes the changed answers and remarks to the FillOut in one transaction.
        /// </summary>
        public void CommitAnswers()
        {
            // Editors are committed before they are hidden, because hiding clears their contents
            // and Tag and would drop the last edit.
            _CommitComboBox();
            _CommitTextBox();
            _HideComboBox();
            _HideTextBox();

            // Nothing is written while disabled, read-only or unchanged, but the editors are still
            // committed to their rows and closed.
            if (!Enabled)
                return;
            if (ReadOnly)
                return;
            if (!_isDirty)
                return;

            // All writes happen between BeginTransaction and EndTransaction, so the whole commit
            // is one undoable step. AuditContext must be set here, which holds once a FillOut is
            // loaded.
            CommandManager.Inst.BeginTransaction(AuditContext.ToTerm(UiText.FillOutQuestionnaireControl_EditQuestionAnswerM));
            CommitItems(_clvCompare.Items);
            CommandManager.Inst.EndTransaction();
            _isDirty = false;
        }

        /// <summary>
        /// Updates, adds or removes the answers of the changed items.
        /// </summary>
        private void CommitItems(ClvItemCollection items)
        {
            foreach (ClvItem item in items)
            {
                AnswerRow row = item.Tag as AnswerRow;
                if (row != null)
                {
                    if (row.Changed)
                    {
                        // A changed row falls into one of four cases. A stored answer with a
                        // non-blank value is updated. A stored answer whose value is now blank, or
                        // whose question has left the questionnaire, is removed together with its
                        // remarks. A non-blank value without a stored answer creates one. A blank
                        // value without a stored answer needs nothing.
                        QuestionAnswer answer = FindAnswer(row.Question);
                        if (answer != null)
                        {
                            if (_questionnaire.Questions.Contains(row.Question) && row.HasAnswer)
                            {
                                answer.BeginEdit();
                                answer.AnswerValue = row.AnswerValue;
                                answer.Remarks = row.Remarks;
                                answer.EndEdit();
                            }
                            else
                            {
                                _fillOut.Answers.Remove(answer);
                            }
                        }
                        else
                        {
                            if (_questionnaire.Questions.Contains(row.Question) && row.HasAnswer)
                            {
                                answer = (QuestionAnswer)Activator.CreateInstance(typeof(QuestionAnswer), new object[] { _fillOut.OwningBowTieCaseFile });
                                answer.Question = row.Question;
                                answer.AnswerValue = row.AnswerValue;
                                answer.Remarks = row.Remarks;
                                _fillOut.Answers.Add(answer);
                            }
                        }
                    }
                }
                // Children are walked whether or not this item is a question row, since answerable
                // questions can sit under context items.
                CommitItems(item.Items);
            }
        }
        #endregion

        #region EditSession
        /// <summary>
        /// Edit session that is notified of changes and asks for the answers to be saved.
        /// </summary>
        internal EditorHelper EditSession
        {
            get { return _editSession; }
            set
            {
                // The old session is detached before the new one is attached, and the same value
                // is ignored, so CommitRequested is never handled twice.
                if (_editSession != value)
                {
                    UnInstrumentEditSession();
                    _editSession = value;
                    InstrumentEditSession();
                }
            }
        }

        private void InstrumentEditSession()
        {
            if (EditSession == null)
                return;

            // Lets the session make this editor write its pending answers to the FillOut.
            EditSession.CommitRequested += new EventHandler(_editSession_CommitRequested);
        }

        private void _editSession_CommitRequested(object sender, EventArgs e)
        {
            CommitAnswers();
        }

        private void UnInstrumentEditSession()
        {
            if (EditSession == null)
                return;

            EditSession.CommitRequested -= new EventHandler(_editSession_CommitRequested);
        }
        #endregion

		#region Design Form

		#region InitializeComponent()
		private void InitializeComponent()
		{
            this.components = new System.ComponentModel.Container();
            this._clvCompare = new Tordaza.Windows.Forms.ClvListView();
            this._clvQuestionColumnHeader = new Tordaza.Windows.Forms.ClvColumnHeader();
            this._clvChangeColumnHeader = new Tordaza.Windows.Forms.ClvColumnHeader();
            this._clvAnswerColumnHeader = new Tordaza.Windows.Forms.ClvColumnHeader();
            this._questionnaireToolTip = new System.Windows.Forms.ToolTip(this.components);
            this.SuspendLayout();
            // 
            // _clvCompare
            // 
            this._clvCompare.AllowMultiColumnSort = true;
            this._clvCompare.Columns.AddRange(new ClvColumnHeader[] {this._clvQuestionColumnHeader,
            this._clvChangeColumnHeader,
            this._clvAnswerColumnHeader});
            this._clvCompare.ColumnSortColor = System.Drawing.SystemColors.Window;
            this._clvCompare.Dock = System.Windows.Forms.DockStyle.Fill;

            this._clvCompare.HideSelection = false;
            this._clvCompare.Location = new System.Drawing.Point(0, 0);
            this._clvCompare.Name = StringTable.GetResourceString(4285);
            this._clvCompare.NonReorderableColumnsFromLeft = 1;
            this._clvCompare.ShowPlusMinus = true;
            this._clvCompare.Size = new System.Drawing.Size(367, 256);
            this._clvCompare.TabIndex = 1;
            this._clvCompare.VerticalScrollBarValue = 0;
            // 
            // _clvQuestionColumnHeader
            // 
            this._clvQuestionColumnHeader.BackColor = System.Drawing.SystemColors.Control;
            this._clvQuestionColumnHeader.DefaultSortOrder = System.Windows.Forms.SortOrder.None;
            this._clvQuestionColumnHeader.MinimumWidth = 100;
            this._clvQuestionColumnHeader.SortDataType = Tordaza.Windows.Forms.SortDataType.String;
            this._clvQuestionColumnHeader.Tag = null;
            this._clvQuestionColumnHeader.Text = StringTable.GetResourceString(338602);
            this._clvQuestionColumnHeader.Width = 150;
            // 
            // _clvChangeColumnHeader
            // 
            this._clvChangeColumnHeader.BackColor = System.Drawing.SystemColors.Control;
            this._clvChangeColumnHeader.DefaultSortOrder = System.Windows.Forms.SortOrder.None;
            this._clvChangeColumnHeader.DisplayIndex = 1;
            this._clvChangeColumnHeader.SortDataType = Tordaza.Windows.Forms.SortDataType.String;
            this._clvChangeColumnHeader.Tag = null;
            this._clvChangeColumnHeader.Text = StringTable.GetResourceString(322144);
            this._clvChangeColumnHeader.Width = 121;
            // 
            // _clvAnswerColumnHeader
            // 
            this._clvAnswerColumnHeader.BackColor = System.Drawing.SystemColors.Control;
            this._clvAnswerColumnHeader.DisplayIndex = 2;
            this._clvAnswerColumnHeader.SortDataType = Tordaza.Windows.Forms.SortDataType.String;
            this._clvAnswerColumnHeader.Tag = null;
            this._clvAnswerColumnHeader.Text = StringTable.GetResourceString(338619);
            // 
            // FillOutQuestionnaireEditor
            // 
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Inherit;
            this.Controls.Add(this._clvCompare);
            this.Name = StringTable.GetResourceString(348854);
            this.Size = new System.Drawing.Size(367, 256);
            this.ResumeLayout(false);

		}
		#endregion

		#region _clvCompare, ...
		/// <summary>
		/// Provides a tree view of the Questions and Answers.
		/// </summary>
        private ClvListView _clvCompare;
        /// <summary>
        /// Container of the tool tip component.
        /// </summary>
        private System.ComponentModel.IContainer components = null;
        /// <summary>
        /// 
        /// </summary>
        private ClvColumnHeader _clvChangeColumnHeader;
        /// <summary>
        /// 
        /// </summary>
        private ClvColumnHeader _clvQuestionColumnHeader;
        /// <summary>
        /// 
        /// </summary>
        private ClvColumnHeader _clvAnswerColumnHeader;
        /// <summary>
        /// Shows the long description of the question under the mouse.
        /// </summary>
        private ToolTip _questionnaireToolTip;
		#endregion

		#endregion

        #region AnswerRow
        /// <summary>
        /// Answer and remarks being edited for a question.
        /// </summary>
        private sealed class AnswerRow
        {
            private Question _question;
            private string _answerValue;
            private string _remarks;
            private bool _changed;

            public AnswerRow()
            {
            }

            public Question Question
            {
                get { return _question; }
                set { _question = value; }
            }

            public string AnswerValue
            {
                get { return _answerValue; }
                set { _answerValue = value; }
            }

            public string Remarks
            {
                get { return _remarks; }
                set { _remarks = value; }
            }

            public bool Changed
            {
                get { return _changed; }
                set { _changed = value; }
            }

            public bool HasAnswer
            {
                // An answer of only whitespace counts as no answer.
                get { return AnswerValue.Trim() != ""; }
            }
        }
        #endregion
        #region QuestionKind
        private enum QuestionKind
        {
            Generic = 0,
            SpecificBowTieControl = 1,
            SpecificActivity = 2,
        }
        #endregion
	}
    #endregion
}
