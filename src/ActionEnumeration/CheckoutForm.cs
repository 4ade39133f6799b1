using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.Drawing;
using System.Runtime.InteropServices;
using System.Windows.Forms;

using Tordaza;
using Tordaza.BowTieXP;
using Tordaza.BowTieXP.Data.UI;
using Tordaza.Windows.Forms;

using BowTieDb;
using Tordaza.BowTieXP.Data;
using BowTieServer.Shared;
using BowTieServer;
using BowTieServer.Shared.Cfe;
using SpreadsheetGear.Windows.Forms;

namespace ActionEnumeration {
        public sealed partial class CheckoutForm : System.Windows.Forms.Form {
		//
		// These are the registry keys which hold the user settings.
		//
		private const string sysGroupsExpandedKey = "BTSEXPL_SysGroupsExpanded";
		private const string docLinksExpandedKey = "BTSEXPL_DocLinksExpanded";
		private const string manSysExpandedKey = "BTSEXPL_ManSysExpanded";
		private const string complianceExpandedKey = "BTSEXPL_ComplianceExpanded";
		private const string wikiExpandedKey = "BTSEXPL_WikiExpanded";
		private const string auditsExpandedKey = "BTSEXPL_AuditsExpanded";
		private const string incidentsExpandedKey = "BTSEXPL_IncidentsExpanded";
		private const string bowTiesExpandedKey = "BTSEXPL_BowTiesExpanded";
		private const string incidentLabelTemplate = "#Incident@s# #Incident@p:DateAndTime#";
		private const int expansionGroupOne = 1;
		private const int expansionGroupTwo = 2;
		private const int expansionGroupThree = 3;
		private const int expansionGroupFour = 4;

        private static readonly Color accentColor = Color.FromArgb(42, 129, 218);
		private static CheckoutForm instance = null;
		private Tordaza.Windows.Forms.ClvItem lookupRow;
		private Tordaza.Windows.Forms.ClvItem bowTieSystemGroupItem;
		private Tordaza.Windows.Forms.ClvItem documentLinkGroupItem;
		private Tordaza.Windows.Forms.ClvItem complianceItem;
		private Tordaza.Windows.Forms.ClvItem auditNode;
		private Tordaza.Windows.Forms.ClvItem auditItem;
		private Tordaza.Windows.Forms.ClvItem consequencesRow;
		private Tordaza.Windows.Forms.ClvItem bowTieGroupNode;
		private Tordaza.Windows.Forms.ClvItem auditsNode;

		private readonly TreeSelectorControl selectionNotifier;
		private readonly TreeNode2<OrgUnitItem> orgUnitHolder;

		#region Windows Form Designer generated controls

		private Tordaza.Windows.Forms.ClvListView itemListView;
		private System.Windows.Forms.Button acceptButton;
		private System.Windows.Forms.Button closeButton;
		private System.Windows.Forms.Label headerLabel;
		private System.Windows.Forms.Label titleLabel;
		private System.Windows.Forms.LinkLabel siteLink;
		private System.Windows.Forms.Panel leftPanel;
		private System.Windows.Forms.Panel rightPanel;
		private System.Windows.Forms.RadioButton readWriteRadio;
		private System.Windows.Forms.RadioButton checkOutRadioButton;
		private System.Windows.Forms.RadioButton partialCheckoutRadio;
		private System.Windows.Forms.StatusStrip statusStrip;
		private System.Windows.Forms.ToolStripStatusLabel statusText;
		private System.Windows.Forms.ToolTip toolTip;
		private System.Windows.Forms.ContextMenuStrip contextMenu;
		private System.Windows.Forms.ToolStripMenuItem checkOutMenuItem;
		private System.Windows.Forms.ToolStripMenuItem addNewMenuItem;
		private System.Windows.Forms.ToolStrip toolStrip;
		private System.Windows.Forms.ToolStripButton addToolButton;
		private System.Windows.Forms.ToolStripSeparator firstToolSeparator;
		private System.Windows.Forms.ToolStripButton checkOutButton;
		private System.Windows.Forms.ToolStripDropDownButton explorerMenuButton;
		private System.Windows.Forms.ToolStripMenuItem blankMenuItem;
		private System.Windows.Forms.LinkLabel logOffLink;
		private System.Windows.Forms.ToolStripStatusLabel statusImageLabel;
		private System.Windows.Forms.PictureBox logoPictureBox;
		private System.Windows.Forms.TextBox filterTextBox;
		private System.Windows.Forms.ToolStripMenuItem addMenuItem;
		private System.Windows.Forms.ToolStripMenuItem editMenuItem;
		private System.Windows.Forms.ToolStripMenuItem deleteMenuItem;
		private System.Windows.Forms.ToolStripSeparator secondToolSeparator;
		private System.Windows.Forms.ToolStripSeparator thirdToolSeparator;
		private System.Windows.Forms.ToolStripMenuItem renameMenuItem;
		private System.Windows.Forms.ToolStripMenuItem duplicateMenuItem;
		private System.Windows.Forms.ToolStripMenuItem clearSelectionMenuItem;
		private System.Windows.Forms.PictureBox logOffPictureBox;
		private System.Windows.Forms.ToolStripSeparator fourthToolSeparator;
                private System.Windows.Forms.ToolStripMenuItem checkoutMenuItem;
                private System.Windows.Forms.ToolStripSeparator fifthToolSeparator;
                private System.Windows.Forms.ToolStripButton helpToolButton;
                private System.Windows.Forms.ToolStripButton searchToolButton;
                private System.Windows.Forms.ToolStripMenuItem checkoutGroupMenuItem;
                private System.Windows.Forms.ToolStripMenuItem collapseMenuItem;
                private System.Windows.Forms.ToolStripSeparator sixthToolSeparator;
                private System.Windows.Forms.ToolStripSeparator seventhToolSeparator;
                private System.Windows.Forms.Label logOnStatusLabel;
                private System.Windows.Forms.Panel detailsPanel;
                private System.Windows.Forms.ToolStripDropDownButton filterDropDownButton;
                private System.Windows.Forms.ToolStripSeparator eighthToolSeparator;
		private System.Windows.Forms.ToolStripButton reloadToolButton;

		#endregion
		#region Fields

		private CheckoutSpec checkoutSpec = null;
		private readonly bool isDesignTime = LicenseManager.UsageMode == LicenseUsageMode.Designtime;
		private bool bowTieSystemGroupExpanded = false;
		private bool documentLinkGroupExpanded = false;
		private bool managementSystemExpanded = false;
		private bool complianceFrameworkExpanded = false;
		private bool showWiki = false;
		private bool auditExpanded = false;
		/// <summary>
		/// Incidents and bow-tie groups default to expanded and the other groups to collapsed.
		/// LoadConfigFlags passes these values as defaults when reading saved settings.
		/// </summary>
		private bool incidentExpanded = true;
		private bool bowTieGroupExpanded = true;
		private ClvColumnHeader nameColumn = null;
		private ClvColumnHeader typeColumn = null;
		private ClvColumnHeader statusColumn = null;
		private ClvColumnHeader ownerColumn = null;
		private ClvColumnHeader dateColumn = null;
		private ClvColumnHeader levelColumn = null;
		private ClvColumnHeader codeColumn = null;
		private ClvColumnHeader descriptionColumn = null;
		private ClvColumnHeader riskColumn = null;
		private int selectedIndex = -1;
		private Image entityIconImage = null;
		private Image availableIcon = null;
		private Image blockedIcon = null;
		private Image lockedImage = null;
		private Image overlayImage = null;
		private Image alternateOverlayImage = null;
		private SelectableItemList selectableItems = null;
		private bool fullRepoReadOnly = false;
		private readonly List<Guid> checkedOutItemIds = new List<Guid>();
		private readonly List<Guid> docLinkIds = new List<Guid>();
		private readonly List<Guid> complianceIds = new List<Guid>();
		private bool isAdministrator = false;
		private readonly ExpansionState rowRegistry = new ExpansionState();
		private readonly EnumConverter hazardPurposeConverter = new EnumConverter(typeof(Hazard.IntendedPurposes));
		private readonly List<CheckoutReference> explorerNodes = new List<CheckoutReference>();
		private bool isDirty = false;
		private bool autoExpand = true;
		private int lastMouseX = 0;
		private int lastMouseY = 0;

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private bool reCheckingOutItems = false;
		
		private ClvItem contextItem = null;
		private ClvItem checkOutTargetNode = null;
		private ClvItem addParentNode = null;
		private Type entityType = null;
		private Guid pendingItemId = Guid.Empty;
		private ClvItem lastSelectedItem = null;
		private List<WeakLinkMatrixRow> weakLinkMatrixRows = null;
		private readonly List<Guid> lockedItemIds = new List<Guid>();
		private readonly CaseFilter expansionState = new CaseFilter();
		private bool isInitialized = false;

        private IContainer components = null;

        #endregion

		private CheckoutForm() {
                        Tordaza.Windows.Forms.DpiTools.PatchDpi(this);

			InitializeComponent();

			selectionNotifier = new TreeSelectorControl();
			selectionNotifier.SelectionChanged += new EventHandler(OrgUnitSelector_SelectionChanged);

			// InitializeTree configures itemListView, so it has to run after InitializeComponent.
			InitializeTree();

			orgUnitHolder = new TreeNode2<OrgUnitItem>(new OrgUnitItem(), Guid.Empty, "");
			
			// The log-off controls and checkout modes start hidden or disabled. LoadConfigFlags
			// below may show the log-off link again if a display name is already known.
			logOffLink.Visible = false;
			logOffPictureBox.Visible = false;
			checkOutRadioButton.Enabled = false;
			readWriteRadio.Enabled = false;
			partialCheckoutRadio.Enabled = false;

			BowTieServerCaseFileExchange.Inst.LogonProfile.LogonSucceeded += new EventHandler(OnLogonProfileChanged);

			LoadConfigFlags();

			// The tree selector is created after InitializeComponent and then hosted inside the
			// filter drop-down button.
			ControlTools.CreateDropDownHost(filterDropDownButton, selectionNotifier, false);
			// This also runs once at construction, with the current DPI as both old and new. It
			// builds the initial icons, menu images and status image, so it must follow
			// InitializeComponent.
			ApplyDpiScaling(this.GetDeviceDpi(), this.GetDeviceDpi());
		}

		public CheckoutSpec CurrentCheckout {
			// This is read-only from outside and stays null until a checkout spec is assigned
			// inside the form.
			get => checkoutSpec;
		}

		public static CheckoutForm Instance {
			get {
				// The form is created on first access and the same instance is returned on every
				// later call. The constructor is private, so this is the only way to obtain it.
				if (instance == null) instance = new CheckoutForm();
				return instance;
			}
		}

#if !MONO
        protected override void OnDpiChanged(DpiChangedEventArgs e) {
            base.OnDpiChanged(e);
            ApplyDpiScaling(e.DeviceDpiOld, e.DeviceDpiNew);
        }
#endif
        private void ApplyDpiScaling(int oldDpi, int newDpi)
        {
                // The entity image list is fetched only at run time, never in the designer.
                if (!this.isDesignTime)
                {
                        itemListView.SmallImageList = Tordaza.BowTieXP.Data.UI.Icons.Inst.GetEntityTreeSmallImageList(this);
                }

                int size = Tordaza.Windows.Forms.DpiControlExtensions.From96Dpi(this, 16);
                // These icons start as null, so on the first call from the constructor the
                // null-conditional disposes nothing. On later DPI changes each old bitmap is
                // released before its replacement is built.
                entityIconImage?.Dispose();
                availableIcon?.Dispose();
                lockedImage?.Dispose();
                blockedIcon?.Dispose();
                entityIconImage = DpiTools.ImageFromSvg(StringTable.GetResourceString(153700), size);
                availableIcon = DpiTools.ImageFromSvg(StringTable.GetResourceString(153745), size);
                lockedImage = DpiTools.ImageFromSvg(StringTable.GetResourceString(153794), size);
                blockedIcon = DpiTools.ImageFromSvg(StringTable.GetResourceString(153841), size);
                ApplyMenuIcons();
                // The form icon uses a base size of 32, while the picture boxes use 16.
                DpiTools.FixFormIcon(this, 32);
                logOffPictureBox.UpdateOptionalImageFromSvg(16);
                logoPictureBox.UpdateOptionalImageFromSvg(16);
                DpiTools.RenderToolStripIcons(toolStrip);
                acceptButton.UpdateOptionalImageFromSvg(32);
                statusImageLabel.Image = DpiTools.ImageFromSvg(StringTable.GetResourceString(153854), size);
                // The overlays use a base size of 24 instead of 16, so they are larger than the
                // list icons at every DPI.
                int size24 = Tordaza.Windows.Forms.DpiControlExtensions.From96Dpi(this, 24);
                // The previous overlays are captured first and disposed only after the new ones
                // are assigned and UpdateStatusIcon has run. This way the status icon never points
                // at a disposed image while it is being refreshed.
                var oldImages = new List<Image> { overlayImage, alternateOverlayImage };
                this.overlayImage = DpiTools.ImageFromSvg(StringTable.GetResourceString(3653), size24);
                this.alternateOverlayImage = DpiTools.ImageFromSvg(StringTable.GetResourceString(153877), size24);
                UpdateStatusIcon(false);
                oldImages[0]?.Dispose();
                oldImages[1]?.Dispose();
        }

        private void ApplyMenuIcons()
        {
            SetMenuItemIcon(checkOutMenuItem, StringTable.GetResourceString(153902));
            SetMenuItemIcon(blankMenuItem, "");
            SetMenuItemIcon(addMenuItem, StringTable.GetResourceString(153700));
            SetMenuItemIcon(editMenuItem, StringTable.GetResourceString(153700));
            SetMenuItemIcon(deleteMenuItem, StringTable.GetResourceString(153745));
            SetMenuItemIcon(renameMenuItem, StringTable.GetResourceString(153700));
            SetMenuItemIcon(duplicateMenuItem, StringTable.GetResourceString(153700));
            SetMenuItemIcon(checkoutGroupMenuItem, StringTable.GetResourceString(8520));
            SetMenuItemIcon(collapseMenuItem, StringTable.GetResourceString(8520));
            SetMenuItemIcon(clearSelectionMenuItem, StringTable.GetResourceString(153745));
            SetMenuItemIcon(addNewMenuItem, StringTable.GetResourceString(85263));
            SetMenuItemIcon(checkoutMenuItem, StringTable.GetResourceString(153941));
        }
        private void SetMenuItemIcon(ToolStripMenuItem menuItem, string svg)
        {
            // An empty string leaves any existing image in place but still applies the scaled
            // height. blankMenuItem relies on this.
            if (svg != "")
            {
                menuItem.Image = DpiTools.ImageFromSvg(svg, Tordaza.Windows.Forms.DpiControlExtensions.From96Dpi(this, 16));
            }
            menuItem.Height = Tordaza.Windows.Forms.DpiControlExtensions.From96Dpi(this, 22);
        }

        private void OnLogonProfileChanged(object o, EventArgs e) {

			// The form is reset before the logon result is read, so both success and failure start
			// from a cleared state.
			ResetForm();

            // On failure the status label is hidden and an empty name is passed, which hides the
            // log-off link and picture.
            if (!BowTieServerCaseFileExchange.Inst.LogonProfile.IsLogonSuccess) {
                logOnStatusLabel.Visible = false;
                UpdateLogOffLink("");
            } else
            {
                // A null LogonUser gives a null name, which UpdateLogOffLink treats like an empty
                // one and hides the link.
                string name = BowTieServerCaseFileExchange.Inst.LogonProfile.LogonUser?.FullName;
                UpdateLogOffLink(name);
                // The site is remembered only after a successful logon.
                BowTieServerCaseFileExchange.Inst.RememberSite(BowTieServerCaseFileExchange.Inst.LogonProfile.SiteUnderFocus);
            }
		}

		private void UpdateLogOffLink(string value)
        {
            // Null and empty are treated the same. The link and its picture are always shown or
            // hidden together.
            if (!string.IsNullOrEmpty(value))
            {
                logOffLink.Text = string.Format(StringResources3.BowTieServerExplorerForm_LogOff0, value);
                logOffLink.Visible = true;
                logOffPictureBox.Visible = true;                
            }
            else
            {
                logOffLink.Visible = false;
                logOffPictureBox.Visible = false;
            }
        }

        private void LoadConfigFlags() {

			UpdateLogOffLink(BowTieServerCaseFileExchange.Inst.LogonProfile.UserDisplayName);
			// Each flag becomes true only when the stored text equals resource string 101904. The
			// field's current value, as text, is passed as the default for a setting that is
			// absent.
			bowTieSystemGroupExpanded = Config.Inst.GetValue(StringTable.GetResourceString(153956), bowTieSystemGroupExpanded.ToString()) == StringTable.GetResourceString(101904);
			documentLinkGroupExpanded = Config.Inst.GetValue(StringTable.GetResourceString(154007), documentLinkGroupExpanded.ToString()) == StringTable.GetResourceString(101904);
			managementSystemExpanded = Config.Inst.GetValue(StringTable.GetResourceString(154056), managementSystemExpanded.ToString()) == StringTable.GetResourceString(101904);
			complianceFrameworkExpanded = Config.Inst.GetValue(StringTable.GetResourceString(154101), complianceFrameworkExpanded.ToString()) == StringTable.GetResourceString(101904);
			showWiki = Config.Inst.GetValue(StringTable.GetResourceString(154154), showWiki.ToString()) == StringTable.GetResourceString(101904);
			auditExpanded = Config.Inst.GetValue(StringTable.GetResourceString(154195), auditExpanded.ToString()) == StringTable.GetResourceString(101904);
			incidentExpanded = Config.Inst.GetValue(StringTable.GetResourceString(154240), incidentExpanded.ToString()) == StringTable.GetResourceString(101904);
			bowTieGroupExpanded = Config.Inst.GetValue(StringTable.GetResourceString(154291), bowTieGroupExpanded.ToString()) == StringTable.GetResourceString(101904);
		}

		private void InitializeTree() {

			// Only one row can be selected at a time.
			itemListView.AllowMultiSelect = false;
			InitializeColumns();
        }
    }
}
