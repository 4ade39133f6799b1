/*
 * A WinForms user control that offers to update the diagram's display options, filling its
 * explanation label from a localized template. A caller either passes suggestions to
 * SetSuggestions, which joins a display name for each one into the template, or passes a case file
 * to SetCaseFile, which clears the list and names the action type instead. OK applies the stored
 * suggestions through DisplayOptionsAutoAdapter, or sets the show-actions option when there are
 * none. OK, Cancel and the link all end by reapplying the provider on the parent HostDialog and
 * closing it. The name lookups read Config.Inst.CurrentFile and throw if it is null.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Text;
using System.Windows.Forms;
using Tordaza.BowTieXP;
using Tordaza.BowTieXP.Data;
using Tordaza.BowTieXP.Data.UI;
using Tordaza.Windows.Forms;
using Model = Tordaza.BowTieXP.Data;

namespace ActionEnumeration
{
    public sealed class SuggestionPanel : UserControl
    {
        /// <summary>
        /// Null until SetSuggestions is called, and again after SetCaseFile; the OK handler uses
        /// null to choose the show-actions path instead of applying suggestions.
        /// </summary>
        private IList<SuggestionForUpdatingDisplayOptions> _suggestions;

        private PictureBox pictureBox;
        private Panel panel;
        private Label label_title;
        private Label textbox_explanation;
        private Button cancelbutton;
        private Button okbutton;
        private LinkLabel linklabel_options_display;

        private IContainer components = null;

        public SuggestionPanel()
        {
            this.InitializeComponent();
            this.SetAutoScaleProps();
        }

        /// <summary>
        /// Fills the whole control with FormBackColor in place of the default background, creating
        /// and disposing a brush on each paint.
        /// </summary>
        protected override void OnPaintBackground(PaintEventArgs pevent)
        {
            Graphics g = pevent.Graphics;
            Rectangle r = new Rectangle(0, 0, this.Width, this.Height);
            using (Brush b = new System.Drawing.SolidBrush(FormBackColor))
                g.FillRectangle(b, r);
        }
        /// <summary>
        /// Fully opaque, since the alpha component is 0xff.
        /// </summary>
        readonly Color FormBackColor = Color.FromArgb(0xff, 0xcb, 0xd9, 0xf4);

        /// <summary>
        /// The list must not be null, because Init reads Count directly; an empty list formats the
        /// template with an empty string.
        /// </summary>
        public void SetSuggestions(IList<SuggestionForUpdatingDisplayOptions> suggestions)
        {
            this._suggestions = suggestions;
            this.Init();
        }

        /// <summary>
        /// currentFile is dereferenced without a check, so it must not be null.
        /// </summary>
        public void SetCaseFile(BowTieCaseFile currentFile)
        {
            this._suggestions = null;
            string template = ReportListViewIds.SuggestDisplayOptionsContentControl_Show0OnTheDiagram;
            this.textbox_explanation.Text = string.Format(template, currentFile.GetPluralTypeDescription(typeof(Model.Action)));
        }

        private void Init()
        {
            string template = ReportListViewIds.SuggestDisplayOptionsContentControl_Show0OnTheDiagram;
            StringBuilder b = new StringBuilder();
            for (int i = 0; i < this._suggestions.Count; ++i)
            {
                // A separator is written before each item after the first: "; " before middle
                // items and the localized "and" before the last. For items A, B and C this gives
                // "A; B and C", for two items "A and B", and for one item just "A".
                if (i > 0 && i < this._suggestions.Count-1)
                    b.Append("; "); 
                else if (i > 0 && i == this._suggestions.Count-1)
                    b.Append(" " + ReportListViewIds.SuggestDisplayOptionsContentControl_And + " ");
                var suggestion = this._suggestions[i];
                // The separator has already been written, so an item of any other kind adds a
                // separator with no text after it.
                if (suggestion.Kind == StylingPropertyInfo.PropertyKindEnum.LinkedChildCollection)
                {
                    b.Append(this.GetPluralTypeName(suggestion.LinkOrPropertyEntityType));
                }
                else
                if (suggestion.Kind == StylingPropertyInfo.PropertyKindEnum.PropertyLookUp)
                {
                    // PropertyLookUp and Simple items produce the same quoted property label.
                    b.Append("\"" + this.GetPropertyDisplayName(suggestion.TargetEntityType, suggestion.PropertyName) + "\"");
                }
                else
                if (suggestion.Kind == StylingPropertyInfo.PropertyKindEnum.Simple)
                {
                    b.Append("\"" + this.GetPropertyDisplayName(suggestion.TargetEntityType, suggestion.PropertyName) + "\"");
                }
                else
                if (suggestion.Kind == StylingPropertyInfo.PropertyKindEnum.UserDataKey)
                {
                    b.Append("\"" + this.GetUserDataDisplayName(suggestion.TargetEntityType, suggestion.PropertyName) + "\"");
                }
            }
            this.textbox_explanation.Text = string.Format(template, b.ToString());
        }

        /// <summary>
        /// Returns the raw propertyName when the lookup throws ApplicationException; any other
        /// exception propagates.
        /// </summary>
        private string GetPropertyDisplayName(Type targetEntityType, string propertyName)
        {
            if (Config.Inst.CurrentFile == null)
                throw new ApplicationException("Config.Inst.CurrentFile == null");
            var currentFile = Config.Inst.CurrentFile;
            string propertyLabel = propertyName;
            try
            {
                propertyLabel = currentFile.GetPropertyDescription(targetEntityType, propertyName);
            }
            catch (ApplicationException)
            {
            }
            return propertyLabel;
        }

        /// <summary>
        /// Like GetPropertyDisplayName, this falls back to the raw key only on
        /// ApplicationException.
        /// </summary>
        private string GetUserDataDisplayName(Type targetEntityType, string key)
        {
            if (Config.Inst.CurrentFile == null)
                throw new ApplicationException("Config.Inst.CurrentFile == null");
            var currentFile = Config.Inst.CurrentFile;
            string userDataLabel = key;
            try
            {
                userDataLabel = currentFile.GetUserDataDisplayNameFor(targetEntityType, key);
            }
            catch (ApplicationException)
            {
            }
            return userDataLabel;
        }

        /// <summary>
        /// There is no fallback here, so any exception from the lookup reaches Init's caller.
        /// </summary>
        private string GetPluralTypeName(Type pluralTypeToDisplay)
        {
            if (Config.Inst.CurrentFile == null)
                throw new ApplicationException("Config.Inst.CurrentFile == null");
            var currentFile = Config.Inst.CurrentFile;
            return currentFile.GetPluralTypeDescription(pluralTypeToDisplay);
        }

        private void linklabel_options_display_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            // Loads the adapter's current suggestions into DisplaySuggestions and then closes,
            // without calling UpdateDisplayOptions.
            var settings = DisplayOptionsAutoAdapter.Inst.GetSuggestionsForUpdatingDisplay();
            DisplaySuggestions.SuggestionActions.InitFrom(settings);
            this.okbutton_Click();
        }

        /// <summary>
        /// Cancel only closes the dialog, leaving the adapter's suggestions in place.
        /// </summary>
        private void cancelbutton_Click(object sender, EventArgs e)
        {
            this.okbutton_Click();
        }

        private void okbutton_Click(object sender, EventArgs e)
        {
            if (this._suggestions != null)
            {
                DisplayOptionsAutoAdapter.Inst.UpdateDisplayOptions(this._suggestions);
                // The adapter's suggestions are cleared only after they have been applied.
                DisplayOptionsAutoAdapter.Inst.ClearSuggestions();
            }
            else
            {
                DisplayOptionsAutoAdapter.Inst.SetShowActionsDisplayOption();
            }

            this.okbutton_Click();
        }

        /// <summary>
        /// The control's direct parent must be a HostDialog; otherwise nothing happens and the
        /// dialog stays open.
        /// </summary>
        private void okbutton_Click()
        {
            HostDialog calloutForm = this.Parent as HostDialog;
            if (calloutForm != null)
            {
                calloutForm.ReapplyProvider();
                calloutForm.Close();
            }

        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (this.components != null))
            {
                this.components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            ComponentResourceManager resources = new ComponentResourceManager(typeof(SuggestionPanel));
            this.pictureBox = new PictureBox();
            this.panel = new Panel();
            this.textbox_explanation = new Label();
            this.label_title = new Label();
            this.cancelbutton = new Button();
            this.okbutton = new Button();
            this.linklabel_options_display = new LinkLabel();
            ((ISupportInitialize)(this.pictureBox)).BeginInit();
            this.panel.SuspendLayout();
            this.SuspendLayout();
            // 
            // pictureBox
            // 
            resources.ApplyResources(this.pictureBox, "pictureBox");
            this.pictureBox.Name = "pictureBox";
            this.pictureBox.TabStop = false;
            // 
            // panel
            // 
            this.panel.BackColor = SystemColors.Window;
            this.panel.BorderStyle = BorderStyle.FixedSingle;
            this.panel.Controls.Add(this.textbox_explanation);
            this.panel.Controls.Add(this.label_title);
            this.panel.Controls.Add(this.pictureBox);
            resources.ApplyResources(this.panel, "panel");
            this.panel.Name = "panel";
            // 
            // textbox_explanation
            // 
            resources.ApplyResources(this.textbox_explanation, "textbox_explanation");
            this.textbox_explanation.Name = "textbox_explanation";
            // 
            // label_title
            // 
            resources.ApplyResources(this.label_title, "label_title");
            this.label_title.ForeColor = SystemColors.MenuHighlight;
            this.label_title.Name = "label_title";
            // 
            // cancelbutton
            // 
            resources.ApplyResources(this.cancelbutton, "cancelbutton");
            this.cancelbutton.Name = "cancelbutton";
            this.cancelbutton.UseVisualStyleBackColor = true;
            this.cancelbutton.Click += new EventHandler(this.cancelbutton_Click);
            // 
            // okbutton
            // 
            resources.ApplyResources(this.okbutton, "okbutton");
            this.okbutton.Name = "okbutton";
            this.okbutton.UseVisualStyleBackColor = true;
            this.okbutton.Click += new EventHandler(this.okbutton_Click);
            // 
            // linklabel_options_display
            // 
            this.linklabel_options_display.BackColor = Color.Transparent;
            this.linklabel_options_display.LinkColor = Color.MediumBlue;
            resources.ApplyResources(this.linklabel_options_display, "linklabel_options_display");
            this.linklabel_options_display.Name = "linklabel_options_display";
            this.linklabel_options_display.TabStop = true;
            this.linklabel_options_display.LinkClicked += new LinkLabelLinkClickedEventHandler(this.linklabel_options_display_LinkClicked);
            // 
            // SuggestionPanel
            // 
            this.AutoScaleMode = AutoScaleMode.Inherit;
            this.Controls.Add(this.linklabel_options_display);
            this.Controls.Add(this.okbutton);
            this.Controls.Add(this.cancelbutton);
            this.Controls.Add(this.panel);
            this.Name = "SuggestionPanel";
            resources.ApplyResources(this, "$this");
            ((ISupportInitialize)(this.pictureBox)).EndInit();
            this.panel.ResumeLayout(false);
            this.ResumeLayout(false);
        }

    }
}
