/*
 * Builds an editor from three text fields, three boolean fields and an answers list. The
 * constructor creates the controls, maps each editable one to a caption in display order, and
 * registers the editor. IsReadOnly hands the current EntityEditorHelper to the state helper, and
 * that helper stays null until assigned. LoadEntities fills the answers list.
 */
using System.Collections.Generic;
using System.Windows.Forms;
using Tordaza.BowTieXP.Controls;
using Tordaza.BowTieXP.Data;
using Tordaza.Windows.Forms;

namespace ActionEnumeration
{
	internal sealed partial class EntityEditorControl6 : UserControl, IEntityEditor
	{
		private EditorHelper entityEditorHelper;
		/// <summary>
		/// Holds the read-only state that IsReadOnly returns and sets.
		/// </summary>
		private bool editingFlag = false;
		
		private ControlCaptionMap controlTags = new ControlCaptionMap ();

		public EntityEditorControl6()
		{
			InitializeComponent (); 
			// Must follow InitializeComponent, since before it the mapped control fields are still
			// null.
			InitializeControlTags (); 
			EditorRegistry.Register (this);
		}

        public bool IsReadOnly
		{
			get
			{
				return editingFlag;
			}
            set
			{
                if (value) {
					editingFlag = true;
					ControlStateHelper.SetReadOnly ( this, EntityEditorHelper);
                }
				else
				{
					editingFlag = false;
					ControlStateHelper.ClearReadOnly ( this,  EntityEditorHelper);
                }
            }
        }

		public void Reset ()
		{
			
		}

		public TabControl Tabs
		{
			get
			{
				// This editor has no tabs.
				return null;
			}
		}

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

		
		public ControlCaptionMap BindingManager
		{
			get
			{
				return controlTags;
			}
		}

		private void InitializeControlTags ()
		{
			// IMPORTANT: Add the form controls in the same order as displayed!
			controlTags.Add (textEdit1, StringTable.GetResourceString(332379));
			controlTags.Add (textEdit2, StringTable.GetResourceString(332414));
			controlTags.Add (textEdit3, StringTable.GetResourceString(332449));
			controlTags.Add (boolEdit1, StringTable.GetResourceString(335724));
			controlTags.Add (boolEdit2, StringTable.GetResourceString(335757));
			controlTags.Add (boolEdit3, StringTable.GetResourceString(335794));
		}

		public void LoadEntities ( List<Entity>  entities, IBowTieList  bowTieList)
		{
			if ( entities.Count > 0 )
			{
				// Only the first entity's case file sets the label; with an empty list the
				// designer text stays.
				this.answersLabel.Text = entities[0].OwningBowTieCaseFile.ToTerm(StringTable.GetResourceString(332484));
			}

 			SirUtil.FillAnswersListView ( this.answersListView,  this.answersLabel, entities); 
		}
	}
}
