/*
 * Shows one attachment in an editor panel and lets the user replace its file, view its content or
 * copy a link to it. LoadEntities sets the current attachment and refreshes the file name,
 * tooltips and button states. Browse opens a file dialog limited to the case file's extension list
 * and hands the chosen path to AssignFile, which loads the data and may rename the description.
 * The read-only flag, the attachment and its report status together decide whether Browse is
 * enabled.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Text;
using System.Windows.Forms;
using Tordaza.BowTieXP.Controls;
using Tordaza.BowTieXP.Data;
using Tordaza.Windows.Forms;

namespace ActionEnumeration
{
  
  /// <summary>
  /// Serves as the entity editor for a single Attachment and plugs into the host through
  /// IEntityEditor.
  /// </summary>
  internal sealed class AttachmentEditor : UserControl, IEntityEditor
  {
    /// <summary>
    /// Stays null until LoadEntities receives exactly one entity; every button state depends on it.
    /// </summary>
    private Attachment attachment = null;
    private EditorHelper entityEditorHelper;
    private TxtEdit descriptionBox;
    private Button browseButton;
    private Label fileNameLabel;
    private Button viewContentButton;
    private ToolTip toolTip;
    private Button copyLinkButton;
    /// <summary>
    /// Pairs the description box with its caption and is exposed to the host as BindingManager.
    /// </summary>
    private ControlCaptionMap controlTags = new ControlCaptionMap();
    /// <summary>
    /// Backs IsReadOnly.
    /// </summary>
    private bool editingFlag = false;
    private IContainer components = null;
    
    
    public AttachmentEditor()
    {
      InitializeComponent();
      controlTags.Add(descriptionBox, StringTable.GetResourceString(14444));
      // Controls exist only after InitializeComponent, so button images can first be drawn here at
      // the current DPI.
      UpdateDpiImages(this.GetDeviceDpi(), this.GetDeviceDpi());
    }
    
    
    /// <summary>
    /// Returns null because the editor has no tab pages.
    /// </summary>
    public TabControl Tabs => null;
    
    
    public EditorHelper EntityEditorHelper
    {
      get
      {
        return entityEditorHelper;
      }
      set
      {
        entityEditorHelper = value;
      }
    }
    
    
    public ControlCaptionMap BindingManager => controlTags;
    
    
    public bool IsReadOnly
    {
      get
      {
        return editingFlag;
      }
      set
      {
        // The flag is set before UpdateBrowseEnabled runs, because that method reads IsReadOnly.
        // While the flag is true the panel is read-only and Browse is disabled.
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
        UpdateBrowseEnabled();
      }
    }
    
    #region DpiControlExtensions
    
    protected override void RescaleConstantsForDpi(int deviceDpiOld, int deviceDpiNew)
    {
      base.RescaleConstantsForDpi(deviceDpiOld, deviceDpiNew);
      
      UpdateDpiImages(deviceDpiOld, deviceDpiNew);
    }
    
    /// <summary>
    /// Redraws the images of the three icon buttons each time the DPI changes.
    /// </summary>
    private void UpdateDpiImages(int oldDpi, int newDpi)
    {
      DpiControlExtensions.UpdateOptionalImageFromSvg(browseButton, 16);
      DpiControlExtensions.UpdateOptionalImageFromSvg(copyLinkButton, 16);
      DpiControlExtensions.UpdateOptionalImageFromSvg(viewContentButton, 16);
    }
    #endregion
    
    
    /// <summary>
    /// Only the attachment is cleared; the label and button states remain until the next
    /// LoadEntities call.
    /// </summary>
    public void Reset()
    {
      attachment = null;
    }
    
    
    /// <summary>
    /// A null list clears the editor and one entity is cast to Attachment. Any other count,
    /// including an empty list, throws NotSupportedException.
    /// </summary>
    public void LoadEntities(List<Entity> entities, IBowTieList list)
    {
      if (entities == null)
      {
        attachment = null;
      }
      else if (entities.Count == 1)
      {
        attachment = (Attachment)entities[0];
      }
      else
      {
        throw new NotSupportedException(StringTable.GetResourceString(324727));
      }
      fileNameLabel.Text = attachment == null ? "" : attachment.FileName;
      UpdateTexts();
      UpdateButtons();
    }
    
    /// <summary>
    /// The Browse caption is always set, but tooltips need the attachment's case file, so they are
    /// skipped when nothing is loaded.
    /// </summary>
    private void UpdateTexts()
    {
      browseButton.Text = UiText.AttachmentEditor_Browse;
      if (attachment == null)
      {
        return;
      }
      BowTieCaseFile bowTieCaseFile = attachment.OwningBowTieCaseFile;
      toolTip.SetToolTip(viewContentButton, bowTieCaseFile.ToTerm(UiText.AttachmentEditor_ViewAttachmentSContent));
      toolTip.SetToolTip(copyLinkButton, UiText.AttachmentEditor_CopyMarkdownLinkText);
    }
    
    private void UpdateBrowseEnabled()
    {
      // Browse is enabled only when the panel is editable, an attachment is loaded and it is not a
      // report; any one of these failing disables it.
      browseButton.Enabled = !IsReadOnly && attachment != null && !attachment.IsReport;
    }
    
    private void BrowseButton_Click(object sender, EventArgs e)
    {
      if (attachment == null) throw new InvalidOperationException();
      using (OpenFileDialog openFileDialog = new OpenFileDialog())
      {
        openFileDialog.Title = UiText.DocumentLinkEditor_SelectAFileToAssign;
        openFileDialog.Multiselect = false;
        openFileDialog.CheckFileExists = true;
        BowTieCaseFile bowTieCaseFile = attachment.OwningBowTieCaseFile;
        // The dialog accepts only the extensions on the case file's whitelist.
        openFileDialog.Filter = BuildFileFilter(bowTieCaseFile.FileExtensionWhiteList);
        DialogResult dialogResult = openFileDialog.ShowDialog(this);
        if (dialogResult == DialogResult.OK)
        {
          AssignFile(openFileDialog.FileName);
        }
      }
    }
    
    /// <summary>
    /// Requires a loaded attachment and an existing file. The success flag is set only after the
    /// type check passes and the data loads.
    /// </summary>
    private void AssignFile(string filePath)
    {
      if (filePath == null) throw new ArgumentNullException();
      if (attachment == null) throw new InvalidOperationException();
      if (File.Exists(filePath) == false) throw new InvalidOperationException();
      bool flag = false;
      string text = "";
      try
      {
        // A disallowed type throws nothing, so the error box shows the plain message with no
        // detail appended.
        if (Attachment.IsAllowedAttachmentFileType(filePath, attachment.OwningBowTieCaseFile.FileExtensionWhiteList))
        {
          Attachment.LoadAttachmentDataFromLocalPath(attachment, filePath);
          flag = true;
        }
      }
      catch (Exception ex)
      {
        text = ex.Message;
      }
      if (flag == false)
      {
        string text2 = UiText.AttachmentEditor_FileCanNotBeAttached;
        if (string.IsNullOrEmpty(text) == false)
        {
          // An exception's message is appended after a separator so the user sees why the load
          // failed.
          text2 = text2 + StringTable.GetResourceString(17936) + text;
        }
        MessageBox.Show(this, text2, UiText.EntityEditorl_Error, MessageBoxButtons.OK, MessageBoxIcon.Hand);
      }
      else
      {
        fileNameLabel.Text = attachment.FileName;
        UpdateButtons();
        // An empty description is filled in without asking; otherwise the user confirms. For
        // example, choosing "site plan.pdf" with an empty description sets it to "site plan".
        bool flag2 = string.IsNullOrEmpty(descriptionBox.Text);
        if (flag2 == false)
        {
          BowTieCaseFile bowTieCaseFile = attachment.OwningBowTieCaseFile;
          string text3 = bowTieCaseFile.ToTerm(UiText.AttachmentEditor_AdjustAttachmentSAttachmentPDescription);
          string text4 = bowTieCaseFile.ToTerm(StringTable.GetResourceString(324816));
          DialogResult dialogResult = MessageBox.Show(this, text3, text4, MessageBoxButtons.YesNo, MessageBoxIcon.Question, MessageBoxDefaultButton.Button1);
          if (dialogResult == DialogResult.Yes)
          {
            flag2 = true;
          }
        }
        if (flag2)
        {
          descriptionBox.Text = Path.GetFileNameWithoutExtension(filePath);
        }
      }
    }
    
    private void UpdateButtons()
    {
      // The view button appears only once the attachment has a non-empty hash, and link copying
      // needs a file name.
      viewContentButton.Visible = (attachment != null && attachment.Hash.Length > 0);
      copyLinkButton.Enabled = (attachment != null && !string.IsNullOrEmpty(attachment.FileName));
      UpdateBrowseEnabled();
    }
    
    private void ViewContentButton_Click(object sender, EventArgs e)
    {
      attachment.OnRequestContent();
    }
    
    private void CopyLinkButton_Click(object sender, EventArgs e)
    {
      Clipboard.SetText(attachment.GetMarkdownLink(true));
    }
    
    /// <summary>
    /// A null or empty list gives an empty filter string. Each extension adds one entry made of
    /// resource text around the extension, and a separator goes between entries, so two extensions
    /// give two entries and one separator.
    /// </summary>
    public static string BuildFileFilter(string[] extensions)
    {
      if (extensions == null || extensions.Any() == false)
      {
        return "";
      }
      StringBuilder stringBuilder = new StringBuilder("");
      for (int i = 0; i < extensions.Length; i++)
      {
        if (i > 0)
        {
          stringBuilder.Append(StringTable.GetResourceString(242383));
        }
        stringBuilder.Append(StringTable.GetResourceString(33921) + extensions[i] + StringTable.GetResourceString(324869) + extensions[i]);
      }
      return stringBuilder.ToString();
    }
    
    protected override void Dispose(bool disposing)
    {
      // The components container owns the tooltip, so disposing it releases the tooltip as well.
      if (disposing && components != null)
      {
        components.Dispose();
      }
      base.Dispose(disposing);
    }
    
    /// <summary>
    /// Layout is suspended while the controls are built and the click handlers are wired, then
    /// resumed once the controls are added.
    /// </summary>
    private void InitializeComponent()
    {
      components = new Container();
      ComponentResourceManager resources = new ComponentResourceManager(typeof(AttachmentEditor));
      descriptionBox = new TxtEdit();
      browseButton = new Button();
      fileNameLabel = new Label();
      viewContentButton = new Button();
      toolTip = new ToolTip(components);
      copyLinkButton = new Button();
      SuspendLayout();
      
      descriptionBox.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
      descriptionBox.Caption = StringTable.GetResourceString(5162);
      descriptionBox.CaptionAlign = ContentAlignment.MiddleLeft;
      descriptionBox.CaptionClickEnabled = false;
      descriptionBox.CaptionColor = SystemColors.ControlText;
      descriptionBox.CaptionFont = new Font(StringTable.GetResourceString(7415), 8.25f, FontStyle.Regular, GraphicsUnit.Point, 0);
      descriptionBox.CaptionVisible = true;
      descriptionBox.CaptionWidth = 120;
      descriptionBox.CaptionWidthMode = EditControlBase.CaptionWidthModes.Absolute;
      descriptionBox.Location = new Point(6, 8);
      descriptionBox.MinimumSize = new Size(0, 24);
      descriptionBox.MultiLine = false;
      descriptionBox.Name = StringTable.GetResourceString(234076);
      descriptionBox.Padding = new Padding(2);
      descriptionBox.ReadOnly = false;
      descriptionBox.Size = new Size(464, 24);
      descriptionBox.TabIndex = 2;
      descriptionBox.Touched = false;
      descriptionBox.Value = null;
      
      browseButton.Image = (Image)resources.GetObject(StringTable.GetResourceString(323803));
      browseButton.ImageAlign = ContentAlignment.MiddleLeft;
      browseButton.Location = new Point(129, 37);
      browseButton.Name = StringTable.GetResourceString(2473);
      browseButton.Size = new Size(125, 23);
      browseButton.TabIndex = 4;
      browseButton.Tag = StringTable.GetResourceString(7113);
      browseButton.Text = StringTable.GetResourceString(324874);
      browseButton.UseVisualStyleBackColor = true;
      browseButton.Click += BrowseButton_Click;
      
      fileNameLabel.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
      fileNameLabel.AutoEllipsis = true;
      fileNameLabel.Location = new Point(260, 37);
      fileNameLabel.Name = StringTable.GetResourceString(324893);
      fileNameLabel.Size = new Size(210, 20);
      fileNameLabel.TabIndex = 5;
      fileNameLabel.TextAlign = ContentAlignment.MiddleLeft;
      
      viewContentButton.Anchor = AnchorStyles.Top | AnchorStyles.Right;
      viewContentButton.FlatAppearance.BorderSize = 0;
      viewContentButton.FlatStyle = FlatStyle.Flat;
      viewContentButton.Image = (Image)resources.GetObject(StringTable.GetResourceString(324916));
      viewContentButton.Location = new Point(476, 11);
      viewContentButton.Name = StringTable.GetResourceString(324957);
      viewContentButton.Size = new Size(18, 18);
      viewContentButton.TabIndex = 3;
      viewContentButton.Tag = StringTable.GetResourceString(54173);
      viewContentButton.UseVisualStyleBackColor = true;
      viewContentButton.Click += ViewContentButton_Click;
      
      copyLinkButton.FlatAppearance.BorderSize = 0;
      copyLinkButton.FlatStyle = FlatStyle.Flat;
      copyLinkButton.Image = (Image)resources.GetObject(StringTable.GetResourceString(324986));
      copyLinkButton.Location = new Point(6, 37);
      copyLinkButton.Name = StringTable.GetResourceString(325029);
      copyLinkButton.Size = new Size(18, 18);
      copyLinkButton.TabIndex = 1;
      copyLinkButton.Tag = StringTable.GetResourceString(44753);
      copyLinkButton.UseVisualStyleBackColor = true;
      copyLinkButton.Click += CopyLinkButton_Click;
      
      AutoScroll = true;
      AutoScrollMinSize = new Size(500, 70);
      AutoSize = true;
      Controls.Add(copyLinkButton);
      Controls.Add(viewContentButton);
      Controls.Add(fileNameLabel);
      Controls.Add(browseButton);
      Controls.Add(descriptionBox);
      Name = StringTable.GetResourceString(325060);
      Size = new Size(500, 70);
      ResumeLayout(false);
    }
  }
}
