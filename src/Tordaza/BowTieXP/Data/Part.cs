using System;
using System.Collections.Generic;
using Tordaza.BowTieXP.Notifications;

namespace Tordaza.BowTieXP.Data
{
    [TypeDescription("Part", "Parts", "Prt.")]
    public class Part : Entity, ISystemGroupMember, IHasCode, IHasDescription
    {
        #region Constructor

        public Part(BowTieCaseFile b)
            : base(b)
        {
        }

        #endregion

        #region Properties

        private string _code = "";
        /// <summary>
        /// Provides or sets the code of this <see cref="Part"/>.
        /// </summary>
        [PropertyDescription("Code", PropertyCategory.None)]
        [Searchable(UseAutoComplete = true, UseInSpellCheck = false, UseInTextSearch = true)]
        public string Code
        {
            get { return this._code; }
            set {this.EnsureWritable(); this._code = value; }
        }

        private string _description = "";
        ///<summary>
        /// Provides or sets the name of this <see cref="Part"/>
        ///</summary>
        [Searchable(UseAutoComplete = true, UseInSpellCheck = true, UseInTextSearch = true)]
        [PropertyDescription("Name", PropertyCategory.None)]
        public string Description
        {
            get { return this._description; }
            set { this.EnsureWritable();  this._description = value; }
        }

        private OnlineStatus _status = OnlineStatus.Unknown;
        ///<summary>
        /// Provides or sets whether this <see cref="Part"/> is online
        ///</summary>
        [PropertyDescription("Online status", PropertyCategory.None)]
        [Searchable(UseAutoComplete = true, UseInSpellCheck = false, UseInTextSearch = false)]
        public OnlineStatus Status
        {
            get { return this._status; }
            // The timestamp is set on every assignment, even when the status does not change, so
            // assigning the same value again still moves OnlineLastModified.
            set 
            { 
                this.EnsureWritable();
                if (value != this._status)
                    this._status = value;
                this.OnlineLastModified = DateTimeOffset.Now; 
            }
        }

        /// <summary>
        /// A new part starts with its creation time.
        /// </summary>
        private DateTimeOffset onlineLastModified = DateTimeOffset.Now;
        /// <summary>
        /// Provides the last time the online status of this part was modified.
        /// 
        /// This property is automatically set when the online status is modified.
        /// </summary>
        [PropertyDescription("Online Status Last Modified", PropertyCategory.None)]
        public DateTimeOffset OnlineLastModified
        {
            get { return this.onlineLastModified; }
            private set { this.onlineLastModified = value; }
        }


        /// <summary>
        /// Provides the OnlineLastModified date time as a string (used in the list view for this entity).
        /// 
        /// This property is not part af the Xml save/load logic.
        /// </summary>
        public string OnlineLastModifiedText
        {
            get {
                // Month names follow the current culture. Date and time are separated by two
                // spaces, and the time is converted to UTC before formatting.
                return String.Format("{0:yyyy MMM dd  HH:mm:ss} UTC", onlineLastModified.UtcDateTime); }
        }

        /// <summary>
        /// The copy keeps the source's status time rather than the moment of cloning.
        /// </summary>
        protected override void ClonePropertiesAndUserData(Entity copy, System.Collections.Generic.Dictionary<Entity, Entity> map, Entity rootdest)
        {
            base.ClonePropertiesAndUserData(copy, map, rootdest);
            ((Part)copy).onlineLastModified = this.onlineLastModified;
        }

        ///<summary>
        /// Validate this Entity
        ///</summary>
        public override ValidationError[] Validate()
        {
            // Both description and code are required. Each missing one adds its own error.
            List<ValidationError> errors = new List<ValidationError>();

            /// Check that Description is not empty
            if (this.Description == null || this.Description.Length == 0)
                errors.Add(new ValidationError(this, "Description", LocalizedStrings.Validation_CannotBeEmpty));
            
            /// Check that Code is not empty
            if (this.Code == null || this.Code.Length == 0)
                errors.Add(new ValidationError(this, "Code", LocalizedStrings.Validation_CannotBeEmpty));
            
            return errors.ToArray();
        }

        ///<summary>
        /// Provides a <see cref="string"/> equal to this <see cref="Part"/> name
        /// </summary>
        public override string Text
        {
            get 
            {
                // Code "P1" with name "Pump" gives "P1 Pump". A blank code gives just "Pump".
                return (this.Code.Trim().Length > 0 ? this.Code + " " + this.Description : this.Description); }
        }

        public override AbstractListViewColumn[] CreateColumnHeaders()
        {
            // The column order must match the sub-item order in CreateListViewItem.
            AbstractListViewColumn[] r = new AbstractListViewColumn[4];

            r[0] = new AbstractListViewColumn();
            r[0].Text = this.GetPropertyDescription("Code");

            r[1] = new AbstractListViewColumn();
            r[1].Text = this.GetPropertyDescription("Description");

            r[2] = new AbstractListViewColumn();
            r[2].Text = this.GetPropertyDescription("Status");

            r[3] = new AbstractListViewColumn();
            r[3].Text = this.GetPropertyDescription("OnlineLastModified");

            return r;
        }

        public override AbstractListViewItem CreateListViewItem()
        {
            AbstractListViewItem lvi = new AbstractListViewItem(this.Code);
            lvi.SubItems.Add(new AbstractListViewSubItem(this.Description));
            lvi.SubItems.Add(new AbstractListViewSubItem(this.Status.Abbr()));
            lvi.SubItems.Add(new AbstractListViewSubItem(this.OnlineLastModifiedText));

            // Online rows use black text. Every other status colours all sub-items with that
            // status's colour.
            foreach (AbstractListViewSubItem lvsi in lvi.SubItems)
            {
                if (this.Status == OnlineStatus.Online)
                    lvsi.ForeColor = System.Drawing.Color.Black;
                else
                    lvsi.ForeColor = this.Status.Color();
            }
            
            lvi.Tag = this;
            
            return lvi;
        }

        ///<summary>
        /// Gets a <see cref="ImageIndex"/> value which is the recommended image to use
        /// for this <see cref="Entity"/> in a tree view
        ///</summary>
        public override Entity.ImageIndex TreeViewImageIndex
        {
            get { return ImageIndex.TriangleDownBlue; }
        }

        #endregion

        #region XML Load and Save Methods

        internal override void Serialize(BowTieXmlWriter writer)
        {
            // The element order here must match the order ReadProperties consumes.
            writer.BeginElement("Part");
            base.Serialize(writer);
            writer.WriteValue("Description", this.Description);
            writer.WriteValue("Code", this.Code);
            writer.WriteValue("Status", this.Status.ToString());
            writer.WriteValue("OnlineLastModified", this.OnlineLastModified);
            writer.EndElement();
        }


        internal override void Deserialize(XmlCaseReader reader)
        {
            reader.BeginElement("Part");
            base.Deserialize(reader);
            this.Description = reader.ReadStringElement("Description");
            this.Code = reader.ReadStringElement("Code");
            // Files older than LongDescriptionAdded store only a bool IsOnline. So a part read
            // from them is always Online or Offline, never Unknown.
            if (reader.fileVersion < FileVersion.LongDescriptionAdded)
            {
                bool b = reader.ReadBoolElement("IsOnline");
                if (b)
                    this.Status = OnlineStatus.Online;
                else
                    this.Status = OnlineStatus.Offline;
            }
            else
            {
                // The name written by Status.ToString() is parsed back. Enum.Parse is
                // case-sensitive and throws on a name that is not in the enum.
                this.Status = (OnlineStatus)Enum.Parse(typeof(OnlineStatus), reader.ReadStringElement("Status"));
            }

            // This must come after Status is set, because the Status setter stamps the current
            // time. Reading it first would replace the saved time with the load time.
            onlineLastModified = reader.ReadDateTimeOffsetElement("OnlineLastModified");
            reader.EndElement();

        }
        #endregion

        #region Support methods

        /// <summary>
        /// Gets the system group from a part
        /// </summary>
        /// <returns>
        /// The System group from which this part is available
        /// </returns>
        public BowTieSystemGroup SystemGroup
        {
            get
            {
                // Null when the parent is not a BowTieSystemGroup.
                return this.Parent as BowTieSystemGroup;
            }
        }
        #endregion
    }
}
