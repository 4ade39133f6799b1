using System;
using System.Web;
using System.Windows.Forms;
using System.Drawing;
using System.Security.Cryptography;
using System.Collections.Generic;
using System.DirectoryServices;
using System.Xml.Serialization;
using System.Xml.Xsl;
using Newtonsoft.Json;
using System.Web.Script.Serialization;
using Tordaza;
namespace ActionEnumeration {
public sealed partial class CheckoutForm : Form 
{
//---------------------------------------------------------------------
void InitializeComponent(
) {components = new System.ComponentModel.Container();

System.ComponentModel.ComponentResourceManager resources = 
new System.ComponentModel.ComponentResourceManager(typeof(CheckoutForm));

itemListView = new Tordaza.Windows.Forms.ClvListView();

contextMenu = new System.Windows.Forms.ContextMenuStrip(components);
checkOutMenuItem = new System.Windows.Forms.ToolStripMenuItem();
secondToolSeparator = new System.Windows.Forms.ToolStripSeparator();
blankMenuItem = new System.Windows.Forms.ToolStripMenuItem();
addMenuItem = new System.Windows.Forms.ToolStripMenuItem();
editMenuItem = new System.Windows.Forms.ToolStripMenuItem();
deleteMenuItem = new System.Windows.Forms.ToolStripMenuItem();
thirdToolSeparator = new System.Windows.Forms.ToolStripSeparator();
renameMenuItem = new System.Windows.Forms.ToolStripMenuItem();
duplicateMenuItem = new System.Windows.Forms.ToolStripMenuItem();
sixthToolSeparator = new System.Windows.Forms.ToolStripSeparator();
checkoutGroupMenuItem = new System.Windows.Forms.ToolStripMenuItem();
collapseMenuItem = new System.Windows.Forms.ToolStripMenuItem();
seventhToolSeparator = new System.Windows.Forms.ToolStripSeparator();
clearSelectionMenuItem = new System.Windows.Forms.ToolStripMenuItem();
addNewMenuItem = new System.Windows.Forms.ToolStripMenuItem();
fourthToolSeparator = new System.Windows.Forms.ToolStripSeparator();
checkoutMenuItem = new System.Windows.Forms.ToolStripMenuItem();

acceptButton = new System.Windows.Forms.Button();
closeButton = new System.Windows.Forms.Button();
headerLabel = new System.Windows.Forms.Label();
titleLabel = new System.Windows.Forms.Label();
siteLink = new System.Windows.Forms.LinkLabel();
leftPanel = new System.Windows.Forms.Panel();
logOffPictureBox = new System.Windows.Forms.PictureBox();
logOffLink = new System.Windows.Forms.LinkLabel();
rightPanel = new System.Windows.Forms.Panel();
detailsPanel = new System.Windows.Forms.Panel();
partialCheckoutRadio = new System.Windows.Forms.RadioButton();
checkOutRadioButton = new System.Windows.Forms.RadioButton();
readWriteRadio = new System.Windows.Forms.RadioButton();
logOnStatusLabel = new System.Windows.Forms.Label();
logoPictureBox = new System.Windows.Forms.PictureBox();
filterTextBox = new System.Windows.Forms.TextBox();
toolStrip = new System.Windows.Forms.ToolStrip();
addToolButton = new System.Windows.Forms.ToolStripButton();
firstToolSeparator = new System.Windows.Forms.ToolStripSeparator();
checkOutButton = new System.Windows.Forms.ToolStripButton();
explorerMenuButton = new System.Windows.Forms.ToolStripDropDownButton();
fifthToolSeparator = new System.Windows.Forms.ToolStripSeparator();
helpToolButton = new System.Windows.Forms.ToolStripButton();
searchToolButton = new System.Windows.Forms.ToolStripButton();
eighthToolSeparator = new System.Windows.Forms.ToolStripSeparator();
reloadToolButton = new System.Windows.Forms.ToolStripButton();
filterDropDownButton = new System.Windows.Forms.ToolStripDropDownButton();
statusStrip = new System.Windows.Forms.StatusStrip();
statusImageLabel = new System.Windows.Forms.ToolStripStatusLabel();
statusText = new System.Windows.Forms.ToolStripStatusLabel();

toolTip = new System.Windows.Forms.ToolTip(components);



contextMenu.SuspendLayout();
leftPanel.SuspendLayout();
((System.ComponentModel.ISupportInitialize)logOffPictureBox).BeginInit();
rightPanel.SuspendLayout();
detailsPanel.SuspendLayout();
((System.ComponentModel.ISupportInitialize)logoPictureBox).BeginInit();
toolStrip.SuspendLayout();
statusStrip.SuspendLayout();
SuspendLayout();

itemListView.AllowDrop = true;
itemListView.AllowMultiSelect = true;
itemListView.BorderStyle = System.Windows.Forms.BorderStyle.None;
itemListView.ColumnSortColor = System.Drawing.Color.WhiteSmoke;
resources.ApplyResources(itemListView, (StringTable.GetResourceString(4285)));
itemListView.ExpandAndCollapseOnDoubleClick = false;
itemListView.HideSelection = false;
itemListView.ItemContextMenuStrip = contextMenu;
itemListView.Name = (StringTable.GetResourceString(4285));
itemListView.NonReorderableColumnsFromLeft = 1;
itemListView.ShowPlusMinus = true;
itemListView.ShowRootTreeLines = true;
itemListView.VerticalScrollBarValue = 0;
itemListView.SelectedItemsChanged += new System.EventHandler(OnSelectionChanged);
itemListView.Click += new System.EventHandler(OnListClick);
itemListView.MouseMove += new System.Windows.Forms.MouseEventHandler(UpdateItemTooltip);

contextMenu.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
checkOutMenuItem,
secondToolSeparator,
blankMenuItem,
addMenuItem,
editMenuItem,
deleteMenuItem,
thirdToolSeparator,
renameMenuItem,
duplicateMenuItem,
sixthToolSeparator,
checkoutGroupMenuItem,
collapseMenuItem,
seventhToolSeparator,
clearSelectionMenuItem,
addNewMenuItem,
fourthToolSeparator,
checkoutMenuItem});
contextMenu.Name = (StringTable.GetResourceString(7456));
resources.ApplyResources(contextMenu, (StringTable.GetResourceString(155421)));
contextMenu.Opening += new System.ComponentModel.CancelEventHandler(OnContextMenuOpening);

resources.ApplyResources(checkOutMenuItem, (StringTable.GetResourceString(155462)));
checkOutMenuItem.Name = (StringTable.GetResourceString(155462));
checkOutMenuItem.Tag = (StringTable.GetResourceString(38678));
checkOutMenuItem.Click += new System.EventHandler(OnCheckInButtonClick);

secondToolSeparator.Name = (StringTable.GetResourceString(52339));
resources.ApplyResources(secondToolSeparator, (StringTable.GetResourceString(52339)));

blankMenuItem.Name = (StringTable.GetResourceString(155499));
resources.ApplyResources(blankMenuItem, (StringTable.GetResourceString(155499)));
blankMenuItem.Click += new System.EventHandler(OnCheckOutClick);

resources.ApplyResources(addMenuItem, (StringTable.GetResourceString(155542)));
addMenuItem.Name = (StringTable.GetResourceString(155542));
addMenuItem.Tag = (StringTable.GetResourceString(155583));
addMenuItem.Click += new System.EventHandler(IncludeClicked);

resources.ApplyResources(editMenuItem, (StringTable.GetResourceString(155636)));
editMenuItem.Name = (StringTable.GetResourceString(155636));
editMenuItem.Tag = (StringTable.GetResourceString(155583));
editMenuItem.Click += new System.EventHandler(CheckOutClicked);

resources.ApplyResources(deleteMenuItem, (StringTable.GetResourceString(155677)));
deleteMenuItem.Name = (StringTable.GetResourceString(155677));
deleteMenuItem.Tag = (StringTable.GetResourceString(155718));
deleteMenuItem.Click += new System.EventHandler(ResetClicked);

thirdToolSeparator.Name = (StringTable.GetResourceString(155775));
resources.ApplyResources(thirdToolSeparator, (StringTable.GetResourceString(155775)));

resources.ApplyResources(renameMenuItem, (StringTable.GetResourceString(155814)));
renameMenuItem.Name = (StringTable.GetResourceString(155814));
renameMenuItem.Tag = (StringTable.GetResourceString(155583));
renameMenuItem.Click += new System.EventHandler(IncludeAllClicked);

resources.ApplyResources(duplicateMenuItem, (StringTable.GetResourceString(155871)));
duplicateMenuItem.Name = (StringTable.GetResourceString(155871));
duplicateMenuItem.Tag = (StringTable.GetResourceString(155583));
duplicateMenuItem.Click += new System.EventHandler(CheckOutAllClicked);

sixthToolSeparator.Name = (StringTable.GetResourceString(155934));
resources.ApplyResources(sixthToolSeparator, (StringTable.GetResourceString(155934)));

resources.ApplyResources(checkoutGroupMenuItem, (StringTable.GetResourceString(155973)));
checkoutGroupMenuItem.Name = (StringTable.GetResourceString(155973));
checkoutGroupMenuItem.Tag = (StringTable.GetResourceString(8610));
checkoutGroupMenuItem.Click += new System.EventHandler(CheckOutLinkedIncidentsButton_Click);

resources.ApplyResources(collapseMenuItem, (StringTable.GetResourceString(156072)));
collapseMenuItem.Name = (StringTable.GetResourceString(156072));
collapseMenuItem.Tag = (StringTable.GetResourceString(8610));
collapseMenuItem.Click += new System.EventHandler(CollapseAllButton_Click);

seventhToolSeparator.Name = (StringTable.GetResourceString(156171));
resources.ApplyResources(seventhToolSeparator, (StringTable.GetResourceString(156171)));

resources.ApplyResources(clearSelectionMenuItem, (StringTable.GetResourceString(156210)));
clearSelectionMenuItem.Name = (StringTable.GetResourceString(156210));
clearSelectionMenuItem.Tag = (StringTable.GetResourceString(155718));
clearSelectionMenuItem.Click += new System.EventHandler(ResetAllClicked);

resources.ApplyResources(addNewMenuItem, (StringTable.GetResourceString(156257)));
addNewMenuItem.Name = (StringTable.GetResourceString(156257));
addNewMenuItem.Tag = (StringTable.GetResourceString(42335));
addNewMenuItem.Click += new System.EventHandler(OnAddNewClick);

fourthToolSeparator.Name = (StringTable.GetResourceString(156296));
resources.ApplyResources(fourthToolSeparator, (StringTable.GetResourceString(156296)));

resources.ApplyResources(checkoutMenuItem, (StringTable.GetResourceString(156343)));
checkoutMenuItem.Name = (StringTable.GetResourceString(156343));
checkoutMenuItem.Tag = (StringTable.GetResourceString(156406));
checkoutMenuItem.Click += new System.EventHandler(OnOkClicked);

resources.ApplyResources(acceptButton, (StringTable.GetResourceString(156429)));
acceptButton.DialogResult = System.Windows.Forms.DialogResult.OK;
acceptButton.Name = (StringTable.GetResourceString(156429));
acceptButton.Tag = (StringTable.GetResourceString(156444));
acceptButton.UseVisualStyleBackColor = true;
acceptButton.Click += new System.EventHandler(OnOkClicked);

resources.ApplyResources(closeButton, (StringTable.GetResourceString(5232)));
closeButton.DialogResult = System.Windows.Forms.DialogResult.Cancel;
closeButton.Name = (StringTable.GetResourceString(5232));
closeButton.UseVisualStyleBackColor = true;
closeButton.Click += new System.EventHandler(OnCancelClicked);

resources.ApplyResources(headerLabel, (StringTable.GetResourceString(156487)));
headerLabel.Name = (StringTable.GetResourceString(156487));

resources.ApplyResources(titleLabel, (StringTable.GetResourceString(156516)));
titleLabel.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
titleLabel.ForeColor = System.Drawing.Color.Black;
titleLabel.Name = (StringTable.GetResourceString(156516));

resources.ApplyResources(siteLink, (StringTable.GetResourceString(156557)));
siteLink.LinkColor = System.Drawing.Color.FromArgb(((int)(((byte)(24)))), ((int)(((byte)(84)))), ((int)(((byte)(143)))));
siteLink.Name = (StringTable.GetResourceString(156557));
siteLink.TabStop = true;

siteLink.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(OnChangeServerLinkClicked);

leftPanel.Controls.Add(logOffPictureBox);
leftPanel.Controls.Add(logOffLink);
leftPanel.Controls.Add(titleLabel);
leftPanel.Controls.Add(siteLink);
leftPanel.Controls.Add(headerLabel);
resources.ApplyResources(leftPanel, (StringTable.GetResourceString(156578)));
leftPanel.Name = (StringTable.GetResourceString(156578));

resources.ApplyResources(logOffPictureBox, (StringTable.GetResourceString(156591)));
logOffPictureBox.BackColor = System.Drawing.SystemColors.Control;
logOffPictureBox.Name = (StringTable.GetResourceString(156591));
logOffPictureBox.TabStop = false;
logOffPictureBox.Tag = (StringTable.GetResourceString(156606));

resources.ApplyResources(logOffLink, (StringTable.GetResourceString(156623)));
logOffLink.LinkColor = System.Drawing.Color.FromArgb(((int)(((byte)(24)))), ((int)(((byte)(84)))), ((int)(((byte)(143)))));
logOffLink.Name = (StringTable.GetResourceString(156623));
logOffLink.TabStop = true;

logOffLink.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(OnLogonProfileLinkClicked);

rightPanel.Controls.Add(itemListView);
rightPanel.Controls.Add(detailsPanel);
rightPanel.Controls.Add(logOnStatusLabel);
rightPanel.Controls.Add(logoPictureBox);
rightPanel.Controls.Add(filterTextBox);
rightPanel.Controls.Add(toolStrip);
resources.ApplyResources(rightPanel, (StringTable.GetResourceString(90082)));
rightPanel.Name = (StringTable.GetResourceString(90082));

detailsPanel.Controls.Add(partialCheckoutRadio);
detailsPanel.Controls.Add(checkOutRadioButton);
detailsPanel.Controls.Add(readWriteRadio);
detailsPanel.Controls.Add(acceptButton);
detailsPanel.Controls.Add(closeButton);
resources.ApplyResources(detailsPanel, (StringTable.GetResourceString(1495)));
detailsPanel.Name = (StringTable.GetResourceString(1495));

resources.ApplyResources(partialCheckoutRadio, (StringTable.GetResourceString(156652)));
partialCheckoutRadio.Checked = true;
partialCheckoutRadio.Name = (StringTable.GetResourceString(156652));
partialCheckoutRadio.TabStop = true;
partialCheckoutRadio.UseVisualStyleBackColor = true;
partialCheckoutRadio.CheckedChanged += new System.EventHandler(OnEnableListChecked);

resources.ApplyResources(checkOutRadioButton, (StringTable.GetResourceString(156691)));
checkOutRadioButton.Name = (StringTable.GetResourceString(156691));
checkOutRadioButton.UseVisualStyleBackColor = true;
checkOutRadioButton.CheckedChanged += new System.EventHandler(OnDisableListChecked);

resources.ApplyResources(readWriteRadio, (StringTable.GetResourceString(156734)));
readWriteRadio.Name = (StringTable.GetResourceString(156734));
readWriteRadio.UseVisualStyleBackColor = true;
readWriteRadio.CheckedChanged += new System.EventHandler(OnNoneSelectedChecked);

resources.ApplyResources(logOnStatusLabel, (StringTable.GetResourceString(156779)));
logOnStatusLabel.ForeColor = System.Drawing.Color.ForestGreen;
logOnStatusLabel.Name = (StringTable.GetResourceString(156779));

logoPictureBox.BackColor = System.Drawing.SystemColors.Window;
resources.ApplyResources(logoPictureBox, (StringTable.GetResourceString(4000)));
logoPictureBox.Name = (StringTable.GetResourceString(4000));
logoPictureBox.TabStop = false;
logoPictureBox.Tag = (StringTable.GetResourceString(4027));

resources.ApplyResources(filterTextBox, (StringTable.GetResourceString(3454)));
filterTextBox.Name = (StringTable.GetResourceString(3454));
filterTextBox.LocationChanged += new System.EventHandler(AcceptedEmptyHandler);
filterTextBox.SizeChanged += new System.EventHandler(ClosingEmptyHandler);
filterTextBox.TextChanged += new System.EventHandler(FilterTextChanged);
filterTextBox.Enter += new System.EventHandler(TextBoxLeave);
filterTextBox.Leave += new System.EventHandler(TextBoxEnter);

toolStrip.ImageScalingSize = new System.Drawing.Size(24, 24);
toolStrip.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
addToolButton,
firstToolSeparator,
checkOutButton,
explorerMenuButton,
fifthToolSeparator,
helpToolButton,
searchToolButton,
eighthToolSeparator,
reloadToolButton,
filterDropDownButton});
resources.ApplyResources(toolStrip, (StringTable.GetResourceString(2978)));
toolStrip.Name = (StringTable.GetResourceString(2978));

addToolButton.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
resources.ApplyResources(addToolButton, (StringTable.GetResourceString(156840)));
addToolButton.Name = (StringTable.GetResourceString(156840));
addToolButton.Tag = (StringTable.GetResourceString(156406));
addToolButton.Click += new System.EventHandler(OnRefreshClicked);

firstToolSeparator.Name = (StringTable.GetResourceString(3171));
resources.ApplyResources(firstToolSeparator, (StringTable.GetResourceString(3171)));

checkOutButton.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
resources.ApplyResources(checkOutButton, (StringTable.GetResourceString(156893)));
checkOutButton.Name = (StringTable.GetResourceString(156893));
checkOutButton.Tag = (StringTable.GetResourceString(38678));
checkOutButton.Click += new System.EventHandler(OnCheckInMenuClick);

explorerMenuButton.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
resources.ApplyResources(explorerMenuButton, (StringTable.GetResourceString(156954)));
explorerMenuButton.Name = (StringTable.GetResourceString(156954));
explorerMenuButton.Tag = (StringTable.GetResourceString(157023));

fifthToolSeparator.Name = (StringTable.GetResourceString(157042));
resources.ApplyResources(fifthToolSeparator, (StringTable.GetResourceString(157042)));

helpToolButton.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
resources.ApplyResources(helpToolButton, (StringTable.GetResourceString(157081)));
helpToolButton.Name = (StringTable.GetResourceString(157081));
helpToolButton.Tag = (StringTable.GetResourceString(3070));
helpToolButton.Click += new System.EventHandler(OnHelpClick);

searchToolButton.Alignment = System.Windows.Forms.ToolStripItemAlignment.Right;
searchToolButton.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
resources.ApplyResources(searchToolButton, (StringTable.GetResourceString(157102)));
searchToolButton.Name = (StringTable.GetResourceString(157102));
searchToolButton.Tag = (StringTable.GetResourceString(157143));
searchToolButton.Click += new System.EventHandler(OptionsButton_Click);

eighthToolSeparator.Name = (StringTable.GetResourceString(157143));
resources.ApplyResources(eighthToolSeparator, (StringTable.GetResourceString(157143)));

reloadToolButton.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
resources.ApplyResources(reloadToolButton, (StringTable.GetResourceString(157182)));
reloadToolButton.Name = (StringTable.GetResourceString(157182));
reloadToolButton.Tag = (StringTable.GetResourceString(157211));
reloadToolButton.Click += new System.EventHandler(ReloadToolButton_Click);

filterDropDownButton.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Text;
resources.ApplyResources(filterDropDownButton, (StringTable.GetResourceString(3210)));
filterDropDownButton.Name = (StringTable.GetResourceString(3210));

statusStrip.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
statusImageLabel,
statusText});
resources.ApplyResources(statusStrip, (StringTable.GetResourceString(157242)));
statusStrip.Name = (StringTable.GetResourceString(157242));

statusImageLabel.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
resources.ApplyResources(statusImageLabel, (StringTable.GetResourceString(90571)));
statusImageLabel.Name = (StringTable.GetResourceString(90571));
statusImageLabel.Tag = (StringTable.GetResourceString(157267));
statusImageLabel.Click += new System.EventHandler(ShowDatabaseInfo);

resources.ApplyResources(statusText, (StringTable.GetResourceString(52787)));
statusText.ForeColor = System.Drawing.Color.Maroon;
statusText.Name = (StringTable.GetResourceString(52787));

AcceptButton = acceptButton;
resources.ApplyResources(this, (StringTable.GetResourceString(1508)));
AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
CancelButton = closeButton;
Controls.Add(rightPanel);
Controls.Add(leftPanel);
Controls.Add(statusStrip);
MaximizeBox = false;
MinimizeBox = false;
Name = (StringTable.GetResourceString(17692));
ShowInTaskbar = false;
Tag = (StringTable.GetResourceString(38602));
FormClosing += new System.Windows.Forms.FormClosingEventHandler(CheckoutForm_FormClosing);
this.VisibleChanged += new System.EventHandler(CheckoutForm_VisibleChanged);
contextMenu.ResumeLayout(false);
leftPanel.ResumeLayout(false);
leftPanel.PerformLayout();
((System.ComponentModel.ISupportInitialize)logOffPictureBox).EndInit();
rightPanel.ResumeLayout(false);
rightPanel.PerformLayout();
detailsPanel.ResumeLayout(false);
((System.ComponentModel.ISupportInitialize)logoPictureBox).EndInit();
toolStrip.ResumeLayout(false);
toolStrip.PerformLayout();
statusStrip.ResumeLayout(false);
statusStrip.PerformLayout();
ResumeLayout(false);
PerformLayout();



}//InitializeComponent

}
}
