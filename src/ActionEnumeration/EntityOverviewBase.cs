using System;
using System.Collections.Generic;
using System.Windows.Forms;
using Tordaza.BowTieXP.Data;
using Tordaza.Windows.Forms;

namespace ActionEnumeration
{
    /// <summary>
    /// A tab of the case overview: a tree list of the case file's entities. The host lists the
    /// tabs by DisplayOrder, shows those the licence allows (RequiredLicense) and the tree filter
    /// keeps (TvwFilterTopLevelCrit), with Title as caption. Setting the case file builds the
    /// columns, their terms, the rows and the column widths; the case file's changes rebuild the
    /// rows. A clicked entity becomes the main selection.
    /// </summary>
    public abstract partial class EntityOverviewBase : UserControl, IHasTreeViewFilterTopLevelCriteria
    {
        private readonly ClvListView listView;
        private BowTieCaseFile caseFile;
        private Entity clickedEntity;

        protected EntityOverviewBase()
        {
            listView = new ClvListView { Dock = DockStyle.Fill };
            Controls.Add(listView);
        }

        /// <summary>The tree list the overview shows its entities in.</summary>
        public ClvListView ListView
        {
            get { return listView; }
        }

        /// <summary>Raised when an entity of the overview was clicked.</summary>
        public event EventHandler SelectionChanged;

        public abstract int DisplayOrder { get; }

        public abstract string Title { get; }

        public abstract BowTieCaseFile.LicenseEnum RequiredLicense { get; }

        public abstract TreeViewFilterTopLevelCrit TvwFilterTopLevelCrit { get; }

        /// <summary>The case file shown; setting it builds the overview again.</summary>
        public BowTieCaseFile CaseFile
        {
            get { return caseFile; }
            set
            {
                if (caseFile == value) return;
                if (caseFile != null)
                {
                    caseFile.EntityAdded -= OnEntityAdded;
                    caseFile.EntityDeleted -= OnEntityDeleted;
                    caseFile.EntityPropertiesChanged -= OnEntityChanged;
                }
                caseFile = value;
                if (caseFile != null)
                {
                    caseFile.EntityAdded += OnEntityAdded;
                    caseFile.EntityDeleted += OnEntityDeleted;
                    caseFile.EntityPropertiesChanged += OnEntityChanged;
                }
                InitializeColumns();
                ApplyColumnTerms();
                if (caseFile != null) PopulateTree();
                ResizeColumns();
            }
        }

        /// <summary>The font of the list's ordinary items; bold and italic items derive from it.</summary>
        protected System.Drawing.Font StandardFont
        {
            get { return listView.Font; }
        }

        /// <summary>The entities selected in the overview (the last clicked one by default).</summary>
        public List<Entity> SelectedEntities
        {
            get { return GetSelectedEntities(); }
        }

        /// <summary>Builds the columns of the list.</summary>
        protected virtual void InitializeColumns()
        {
        }

        /// <summary>Puts the case file's terms in the column captions.</summary>
        protected virtual void ApplyColumnTerms()
        {
        }

        /// <summary>Fills the list from the case file.</summary>
        protected virtual void PopulateTree()
        {
        }

        /// <summary>Fits the columns to their contents.</summary>
        protected virtual void ResizeColumns()
        {
        }

        /// <summary>Brings the tree back to its first expansion.</summary>
        public virtual void CollapseAll()
        {
        }

        protected virtual void OnEntityChanged(object entity, EventArgs args)
        {
            if (IsListedType(entity)) PopulateTree();
        }

        protected virtual void OnEntityAdded(object sender, EntityAddedEventArgs args)
        {
            PopulateTree();
        }

        protected virtual void OnEntityDeleted(object sender, EntityDeletedEventArgs args)
        {
            if (args.DeletedEntity == clickedEntity) clickedEntity = null;
            PopulateTree();
        }

        /// <summary>The clicked entity (the sender) becomes the overview's selection.</summary>
        protected virtual void OnEntityClicked(object sender, EventArgs e)
        {
            clickedEntity = sender as Entity;
            SelectionChanged?.Invoke(this, EventArgs.Empty);
        }

        protected virtual List<Entity> GetSelectedEntities()
        {
            List<Entity> selection = new List<Entity>();
            if (clickedEntity != null) selection.Add(clickedEntity);
            return selection;
        }

        /// <summary>The entities the overview's commands act on: the selected ones by default.</summary>
        protected virtual List<Entity> GetEntitiesForActions()
        {
            return GetSelectedEntities();
        }
    }
}
