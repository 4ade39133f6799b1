/*
 * Models a unit in a tree of organizational units. Each unit holds a code, a description, a type
 * link, text latitude and longitude, a plot-plan position and a list of child units. Type and
 * PlotPlan setters send before/after change notices and move the change subscription from the old
 * linked entity to the new one, while the plain fields only check writability. The GetNearest
 * methods climb through Parent while it is an OrgUnit until they reach a unit with its own
 * location. Serialize and Deserialize use the same element order, and plot-plan data is read only
 * from files at PositionsAdded or later.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using Tordaza.BowTieXP.Notifications;

namespace Tordaza.BowTieXP.Data
{
    [TypeDescription("Organizational Unit", "Organizational Units", "O.U.")]
    public class OrgUnit : Entity, IHasCode, IHasDescription, IHasPlotPlanLocation, IHasGeoLocation
    {
        #region Constructor

        /// <summary>
        /// The child list and both links start out set, the links to the case file's null-value
        /// objects rather than null. The Type and PlotPlan setters call notification methods on the
        /// old value, and GetNearestPlotPlanLocation reads IsNullValue on plotPlan, so a real null
        /// there would throw.
        /// </summary>
        public OrgUnit(BowTieCaseFile b)
            : base(b)
        {
            this.orgUnits = new EntityList<OrgUnit>(this, false);
            type = b.OrgUnitTypeNullValue;

            plotPlan = b.PlotPlanNullValue;
        }

        #endregion

        #region Properties

        /// <summary>
        /// Starts as an empty string so that Text can call Trim on the code of a freshly built
        /// unit.
        /// </summary>
        private string _code = "";
        /// <summary>
        /// Provides the code of this organization unit
        /// </summary>
        [PropertyDescription("Code", PropertyCategory.None)]
        [Searchable(UseAutoComplete = true, UseInSpellCheck = false, UseInTextSearch = true)]
        public string Code
        {
            get { return _code; }
            set { EnsureWritable(); _code = value; }
        }

        private string _description = "";
        /// <summary>
        /// Provides the description of this organization unit
        /// </summary>
        [PropertyDescription("Description", PropertyCategory.None)]
        [Searchable(UseAutoComplete = true, UseInSpellCheck = true, UseInTextSearch = true)]
        public string Description
        {
            get { return _description; }
            set { EnsureWritable(); _description = value; }
        }

        private OrgUnitType type;
        /// <summary>
        /// Provides the type of this organization unit
        /// </summary>
        [PropertyDescription("Type", PropertyCategory.None)]
        [Searchable(UseAutoComplete = false, UseInSpellCheck = false, UseInTextSearch = false)]
        public OrgUnitType Type
        {
            get { return type; }
            set
            {
                // The permission check runs before the equality test, so even setting the current
                // value again must be allowed. An unchanged value then returns without validation
                // or notices.
                AssertSetAllowed(GetType(), value);

                if (value == type)
                    return;

                ValidateNewPropertyValue(value);
                // The before notice goes to the old type and the after notice to the new one.
                // Between them the subscription is moved, so later property changes are heard only
                // from the linked entity that is current.
                type.NotifyBeforePropertyChanged(this, "Type");
                UnsubscribePropertiesChangedHandler(type);
                type = value;
                SubscribePropertiesChangedHandler(type);
                type.NotifyAfterPropertyChanged(this, "Type");
            }
        }

        /// <summary>
        /// Kept as text. Validate accepts only an empty value or an invariant-culture decimal.
        /// </summary>
        private string _latitude = "";
        /// <summary>
        /// Provides the latitude for the location of this organization unit according to
        /// the Global Coordinate System (GCS) in decimal degrees
        /// </summary>
        [PropertyDescription("Latitude", PropertyCategory.None)]
        [Searchable(UseAutoComplete = false, UseInSpellCheck = false, UseInTextSearch = false)]
        public string Latitude 
        {
            get { return _latitude; }
            set { EnsureWritable(); _latitude = value; }
        }

        private string _longitude = "";
        /// <summary>
        /// Provides the longitude for the location of this organization unit according to
        /// the Global Coordinate System (GCS) in decimal degrees
        /// </summary>
        [Searchable(UseAutoComplete = false, UseInSpellCheck = false, UseInTextSearch = false)]
        [PropertyDescription("Longitude", PropertyCategory.None)]
        public string Longitude 
        {
            get { return _longitude; }
            set { EnsureWritable(); _longitude = value; }
        }

        /// <summary>
        /// Own coordinates count only when both are non-empty. For example, a unit with latitude
        /// "52.1" and an empty longitude falls through to its parent, and if the parent holds
        /// "51.9" and "4.4" those are returned with true. If no ancestor has both, the outputs are
        /// "" and the result is false.
        /// </summary>
        public bool GetNearestGeoLocation(out string lat, out string lon)
        {
            lat = this.Latitude;
            lon = this.Longitude;

            if (!string.IsNullOrEmpty(lat) && !string.IsNullOrEmpty(lon))
                return true;

            // The climb stops at the first Parent that is not an OrgUnit, including a null Parent.
            OrgUnit orgunit = Parent as OrgUnit;
            if (orgunit == null)
            {
                // Clears the partial own values assigned above, so a half-filled pair never leaks
                // out on failure.
                lat = "";
                lon = "";
                return false;
            }
            else if (orgunit.GetNearestGeoLocation(out lat, out lon))
                return true;
            else
            {
                lat = "";
                lon = "";
                return false;
            }
        }

        private PlotPlan plotPlan;
        /// <summary>
        /// Provides the plot plan used to provide the location of this organization unit
        /// </summary>
        [PropertyDescription("Plot Plan", PropertyCategory.None)]
        [Searchable(UseAutoComplete = false, UseInSpellCheck = false, UseInTextSearch = false)]
        public PlotPlan PlotPlan
        {
            get { return plotPlan; }
            set
            {
                AssertSetAllowed(GetType(), value);

                if (plotPlan == value)
                    return;

                ValidateNewPropertyValue(value);
                plotPlan.NotifyBeforePropertyChanged(this, "PlotPlan");
                UnsubscribePropertiesChangedHandler(plotPlan);
                plotPlan = value;
                SubscribePropertiesChangedHandler(plotPlan);
                plotPlan.NotifyAfterPropertyChanged(this, "PlotPlan");
            }
        }

        private float _PlotplanX;
        /// <summary>
        /// Provides the x-coordinate of the location of this organization unit on the
        /// plot plan. The x-coordinate is in units specified by the selected PlotPlan.
        /// </summary>
        [PropertyDescription("Plot Plan X", PropertyCategory.None)]
        [Searchable(UseAutoComplete = false, UseInSpellCheck = false, UseInTextSearch = false)]
        public float PPL_X
        {
            get { return _PlotplanX; }
            set { EnsureWritable(); _PlotplanX = value; }
        }

        private float _PlotplanY;
        /// <summary>
        /// Provides the y-coordinate of the location of this organization unit on the
        /// plot plan. The y-coordinate is in units specified by the selected PlotPlan.
        /// </summary>
        [Searchable(UseAutoComplete = false, UseInSpellCheck = false, UseInTextSearch = false)]
        [PropertyDescription("Plot Plan Y", PropertyCategory.None)]
        public float PPL_Y
        {
            get { return _PlotplanY; }
            set { EnsureWritable(); _PlotplanY = value; }
        }


        /// <summary>
        /// A new unit has scale 0 until one is set.
        /// </summary>
        private float _PlotplanS = 0;
        /// <summary>
        /// Provides the scale to use for the plot of this organization unit
        /// on the PlotPlan.
        /// </summary>
        [Searchable(UseAutoComplete = false, UseInSpellCheck = false, UseInTextSearch = false)]
        [PropertyDescription("Plot Plan Scale", PropertyCategory.None)]
        public float PPL_S
        {
            get { return _PlotplanS; }
            set { EnsureWritable(); _PlotplanS = value; }
        }


        /// <summary>
        /// A unit counts as located as soon as its PlotPlan is not the null value, whatever its X,
        /// Y and scale are. Otherwise the parent's call overwrites all four outputs. If no ancestor
        /// has a plot plan, the caller gets the null plot plan and zeros set by the topmost unit
        /// reached.
        /// </summary>
        public bool GetNearestPlotPlanLocation(out PlotPlan plotplan, out float ppx, out float ppy, out float pps)
        {
            plotplan = this.OwningBowTieCaseFile.PlotPlanNullValue;
            pps = 0;
            ppx = 0;
            ppy = 0;
        
            if (!this.plotPlan.IsNullValue)
            {
                ppx = this._PlotplanX;
                ppy = this._PlotplanY;
                pps = this._PlotplanS;
                plotplan = this.plotPlan;
                return true;
            }

            OrgUnit orgunit = Parent as OrgUnit;
            if (orgunit == null)
                return false;
            else if (orgunit.GetNearestPlotPlanLocation(out plotplan, out ppx, out ppy, out pps))
                return true;
            else
                return false;
        }

        /// <summary>
        /// Child units of this unit. They are written and read under the "OrgUnits" element, which
        /// makes the hierarchy recursive in the file.
        /// </summary>
        private EntityList<OrgUnit> orgUnits;
        ///<summary>
        /// Provides a list of the children of this OrgUnit.
        ///</summary>
        [PropertyDescription("#ItemType@m#", PropertyCategory.None)]
        [CollectionType(typeof(OrgUnit))]
        public EntityList<OrgUnit> OrgUnits
        {
            get { return orgUnits; }
        }




        #endregion

        #region Methods

        /// <summary>
        /// Performances that point at this unit are removed from their parent collections instead
        /// of being redirected to the replacement. Back-links held on the clipboard are skipped.
        /// Only after that does the base class redirect the remaining back-links.
        /// </summary>
        protected override void ReplacePropertyBacklinksWithCore(Entity replacement)
        {
            // Delete all performance which point at this OrgUnit
            IEnumerable<Performance> perfs = PropertyBackLinks
                .Where( pbl => ! pbl.IsOnClipboard && pbl.PropertyOwner is Performance )
                .Select( pbl => (Performance) (pbl.PropertyOwner) );
            foreach (Performance p in perfs)
                p.ParentCollection.Remove(p);    
        
            base.ReplacePropertyBacklinksWithCore(replacement);
        }

        ///<summary>
        /// Validate this Entity
        ///</summary>
        public override ValidationError[] Validate()
        {
            // Collects every problem instead of stopping at the first one. An empty array means
            // the unit is valid.
            List<ValidationError> errors = new List<ValidationError>();

            /// Verify that description is not empty
            if (this._description == null || this._description.Length == 0)
                errors.Add(new ValidationError(this, "Description", LocalizedStrings.Validation_CannotBeEmpty));

            // The parsed value is discarded. TryParse is used only as a format test. With just a
            // leading sign and a decimal point allowed in invariant culture, "-4.5" passes, while
            // "4,5", " 4.5" and "1e3" fail.
            double v = 0;
            if( this.Latitude != "" &&
                !double.TryParse( this.Latitude, System.Globalization.NumberStyles.AllowLeadingSign | System.Globalization.NumberStyles.AllowDecimalPoint, 
                    System.Globalization.CultureInfo.InvariantCulture, out v))
                errors.Add(new ValidationError(this, "Latitude", "Must be empty or in decimal format (e.g. 52.1243)"));
            if (this.Longitude != "" &&
                !double.TryParse(this.Longitude, System.Globalization.NumberStyles.AllowLeadingSign | System.Globalization.NumberStyles.AllowDecimalPoint,
                    System.Globalization.CultureInfo.InvariantCulture, out v))
                errors.Add(new ValidationError(this, "Longitude", "Must be empty or in decimal format (e.g. 52.1243)")); 

            return errors.ToArray();
        }


        public override string Text
        {
            get
            {
                // The code is trimmed only for the test. Code "A1" with description "Plant" gives
                // "A1 Plant", while a code of "  " gives just "Plant".
                if( this._code.Trim().Length > 0 )
                    return this._code + " " + this._description;
                else
                    return this._description;
            }
        }

        public override Entity.ImageIndex TreeViewImageIndex
        {
            get { return ImageIndex.PlusSignYellow; }
        }

        /// <summary>
        /// The five headers must stay in the same order as the cells built in CreateListViewItem:
        /// code, description, type, latitude, longitude.
        /// </summary>
        public override AbstractListViewColumn[] CreateColumnHeaders()
        {
            AbstractListViewColumn[] r = new AbstractListViewColumn[5];
            r[0] = new AbstractListViewColumn();
            r[0].Text = this.GetPropertyDescription("Code");

            r[1] = new AbstractListViewColumn();
            r[1].Text = this.GetPropertyDescription("Description");

            r[2] = new AbstractListViewColumn();
            r[2].Text = this.GetPropertyDescription("Type");

            r[3] = new AbstractListViewColumn();
            r[3].Text = this.GetPropertyDescription("Latitude");

            r[4] = new AbstractListViewColumn();
            r[4].Text = this.GetPropertyDescription("Longitude");


            return r;
        }

        public override AbstractListViewItem CreateListViewItem()
        {
            AbstractListViewItem lvi = new AbstractListViewItem(this.Code);
            lvi.SubItems.Add(new AbstractListViewSubItem(this.Description));
            // A unit whose type is the null value shows an empty cell instead of the null value's
            // code.
            lvi.SubItems.Add(new AbstractListViewSubItem( this.Type.IsNullValue ? "" : this.Type.Code));
            lvi.SubItems.Add(new AbstractListViewSubItem(this._latitude.ToString()));
            lvi.SubItems.Add(new AbstractListViewSubItem(this.Longitude.ToString()));  
            // The row keeps a reference to this unit so a selected row can be mapped back to its
            // entity.
            lvi.Tag = this;
            return lvi;
        }

        #endregion

        #region XML Load and Save Methods

        /// <summary>
        /// The base entity data is written first inside the OrgUnit element. Deserialize reads in
        /// this exact order, so both methods must change together.
        /// </summary>
        internal override void Serialize(BowTieXmlWriter writer)
        {
            writer.BeginElement("OrgUnit");
            base.Serialize(writer);
            writer.WriteValue("Code", this.Code);
            writer.WriteValue("Description", this.Description);
            writer.WriteLink("Type", this.Type);
            writer.WriteValue("Latitude", this.Latitude);
            writer.WriteValue("Longitude", this.Longitude);
            // Always written, while Deserialize reads it only for newer file versions.
            writer.WritePlotPlanLocation(this);
            writer.WriteEntityList(OrgUnits, "OrgUnits");
            writer.EndElement();
        }

        internal override void Deserialize(XmlCaseReader reader)
        {
            reader.BeginElement("OrgUnit");
            base.Deserialize(reader);
            // Values are assigned through the public setters, so writability checks and the Type
            // notifications and subscriptions also run during loading.
            Code = reader.ReadStringElement("Code");
            Description = reader.ReadStringElement("Description");
            Type = (OrgUnitType) reader.ReadLinkedEntity("Type", typeof(OrgUnitType));
            this.Latitude = reader.ReadStringElement("Latitude");
            this.Longitude = reader.ReadStringElement("Longitude");

            // Files older than PositionsAdded have no plot-plan elements. Such units keep the null
            // plot plan and default coordinates set in the constructor.
            if (reader.fileVersion >= FileVersion.PositionsAdded)
                reader.ReadPlotPlanLocation(this);
            reader.ReadEntityList(OrgUnits, "OrgUnits");
            reader.EndElement();
        }

        #endregion
        #region Support Methods

        /// <summary>
        /// When no ancestor has a geo location, lat and lon stay null here, whereas
        /// GetNearestGeoLocation itself returns "". The plot-plan outputs are whatever
        /// GetNearestPlotPlanLocation produced, and its boolean result is ignored.
        /// </summary>
        public void GetNearestGeoAndPlotPlanLocation(out string lat, out string lon, out PlotPlan plotplan, out float ppx, out float ppy, out float pps)
        {
            lat = null;
            lon = null;

            string nearestLat, nearestLon;
            if (this.GetNearestGeoLocation(out nearestLat, out nearestLon))
            {
                lat = nearestLat;
                lon = nearestLon;
            }
            this.GetNearestPlotPlanLocation(out plotplan, out ppx, out ppy, out pps);
        }

        #endregion
    }

}
