using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows.Forms;
using Tordaza.BowTieXP;
using Tordaza.BowTieXP.Controls;
using Tordaza.BowTieXP.Data;
using Tordaza.BowTieXP.Data.Incidents;
using Northwoods.Go;
using SpreadsheetGear;

namespace ActionEnumeration
{
	internal sealed partial class EntityEditorPanel : UserControl, IEntityEditor
	{
		private EditorHelper entityEditorHelper = null;
		private TxtEdit txtResultCode;
		private TxtEdit txtName;
		private TxtEdit txtExternalID;
		private ColorAndPatternEdit cbxActorFilter;
		private bool editingFlag = false;
		private ControlCaptionMap controlTags = new ControlCaptionMap();
		#region Windows Form Designer generated fields
		/// <summary> 
		///  Required designer variable.
		/// </summary>
		System.ComponentModel.IContainer
			components = null;
		#endregion

		/// <summary>
		///  Creates a new instance of the EntityEditorPanel class.
		/// </summary>
		public EntityEditorPanel()
		{
			// This call is required by the Windows Form Designer.
			InitializeComponent();
			// Must follow InitializeComponent, because caption registration uses the field
			// controls created there, which would still be null before it.
			FinishInitializingControls();
		}

		#region Managed methods
		private void FinishInitializingControls()
		{
			Register_EditorResources_();
			EditorRegistry.Register(this);
		}

		/// <summary>
		///  IsReadOnly
		/// </summary>
		public bool IsReadOnly
		{
			get
			{
				return editingFlag;
			}
			set
			{
				// True makes the fields read-only through the helper, and false makes them
				// editable again. The flag is stored before the helper call in both cases.
				if (value)
				{
					editingFlag = true;
					ControlStateHelper.SetReadOnly(this, EntityEditorHelper);
					return;
				}
				else
				{
					editingFlag = false;
					ControlStateHelper.ClearReadOnly(this, EntityEditorHelper);
				}
			}
		}

		/// <summary>
		///  Reset
		/// </summary>
		public void Reset()
		{
		}

		/// <summary>
		///  Tabs
		/// </summary>
		public TabControl Tabs
		{
			get
			{
				// This panel has no tab control, so callers must accept null.
				return null;
			}
		}
		/// <summary>
		///  EntityEditorHelper
		/// </summary>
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
		/// <summary>
		///  BindingManager
		/// </summary>
		public ControlCaptionMap BindingManager
		{
			get
			{
				return controlTags;
			}
		}

		private void Register_EditorResources_()
		{
			controlTags.Add(txtResultCode, StringTable.GetResourceString(93651));
			controlTags.Add(txtName, StringTable.GetResourceString(14444));
			controlTags.Add(txtExternalID, StringTable.GetResourceString(94005));
			// Registered with an empty caption so the colour and pattern field still has an entry
			// in BindingManager.
			controlTags.Add(cbxActorFilter, "");
		}
		#endregion

		/// <summary>
		///  LoadEntities
		/// </summary>
		public void LoadEntities(List<Entity> _lstEntities, IBowTieList _blstMultiSelection)
		{
			EntityPropertyInfo[] _EntityPropertyValues = Entity.GetCommonEntityPropertyValues(_lstEntities);
		}

		protected override void OnLoad(EventArgs e)
		{
			base.OnLoad(e);

			// EntityEditorHelper must be set before the panel loads, since it is read here without
			// a null check. The name field takes focus only when the config flag is on and the
			// helper's type is TimelineActor.
			if (Config.Inst.DoNotCodeFocusIfNotMandatory && this.EntityEditorHelper.CurrentEntityType == typeof(Tordaza.BowTieXP.Data.Incidents.TimelineActor))
			{
				txtName.Select();
			}
		}
	}
}
