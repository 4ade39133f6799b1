using System;
using System.Collections.Generic;
using System.Linq;
using System.Drawing;
using Tordaza.BowTieXP.Notifications;


namespace Tordaza.BowTieXP.Data
{
    [TypeDescription("Performance", "Performances", "Perf.")]
    public class Performance : Entity
    {
        private OrgUnit _OrgUnit;
        private Effectiveness _Effectiveness;

        /// <summary>
        /// Both links start on the case file's null-value objects. This lets the setters call
        /// members on the old value without null checks and lets Validate test IsNullValue.
        /// </summary>
        public Performance(BowTieCaseFile b) : base(b)
        {
            _OrgUnit = b.OrgUnitNullValue;
            _Effectiveness = b.EffectivenessNullValue;
        }

        #region Properties

        [PropertyDescription("OrgUnit", PropertyCategory.None)]
        [Searchable(UseAutoComplete = false, UseInSpellCheck = false, UseInTextSearch = false)]
        public OrgUnit OrgUnit
        {
            get { return _OrgUnit; }
            set
            {
                this.AssertSetAllowed(this.GetType(), value);
                if (value != _OrgUnit)
                {
                    this.ValidateNewPropertyValue(value);
                    _OrgUnit.NotifyBeforePropertyChanged(this, "OrgUnit");
                    this.UnsubscribePropertiesChangedHandler(_OrgUnit);
                    _OrgUnit = value;
                    _OrgUnit.NotifyAfterPropertyChanged(this, "OrgUnit");
                }
            }
        }

        [PropertyDescription("Effectiveness", PropertyCategory.None)]
        [Searchable(UseAutoComplete = false, UseInSpellCheck = false, UseInTextSearch = false)]
        public Effectiveness Effectiveness
        {
            get { return _Effectiveness; }
            set
            {
                this.AssertSetAllowed(this.GetType(), value);
                if (value != _Effectiveness)
                {
                    // The old effectiveness is detached and unsubscribed before the field changes,
                    // and the new one is subscribed and attached afterwards. A null value throws
                    // at the attach call, so to clear it pass the case file's null-value
                    // effectiveness.
                    this.ValidateNewPropertyValue(value);
                    _Effectiveness.NotifyBeforePropertyChanged(this, "Effectiveness");
                    this.UnsubscribePropertiesChangedHandler(_Effectiveness);
                    _Effectiveness = value;
                    this.SubscribePropertiesChangedHandler(_Effectiveness);
                    _Effectiveness.NotifyAfterPropertyChanged(this, "Effectiveness");
                }
            }
        }
        #endregion


        /// <summary>
        /// Internal method to validate a <code>Performance</code> object on some internal rules
        /// </summary>
        /// <remarks>
        /// validation of overlapping <code>Performance</code> objects is done in <code>ValidateContext</code>
        /// this as validation of overlapping objects is dependend on the scope of the object on which validation is done.
        /// </remarks>
        /// <returns><code>ValidationError</code>array</returns>
        public override ValidationError[] Validate()
        {
            List<ValidationError> errors = new List<ValidationError>();

            // Both checks run independently, so a performance with neither link set gets two
            // errors.
            if (_OrgUnit.IsNullValue)
                errors.Add(new ValidationError(this, "OrgUnit", LocalizedStrings.Validation_CannotBeEmpty));
            if (_Effectiveness.IsNullValue) 
                errors.Add(new ValidationError(this, "Effectiveness", LocalizedStrings.Validation_CannotBeEmpty));

            return errors.ToArray();
        }

        /// <summary>
        /// Performs a context specific validation of a specified <code>Performance</code> object.
        /// </summary>
        /// <remarks>
        /// This method checks a specified <code>Performance</code> object for overlapping <code>OrgUnit</code>
        /// (S-Domain) values and returns an array of <code>ValidateError</code> objects.
        /// </remarks>
        /// <param name="p"><code>Performance</code> object to validate</param>
        /// <param name="targetGroup"><code>BowTieGroup</code> object where the target <code>BowTie</code> object 
        /// is part of. It is used to compare the object to validate with
        /// the list of S-domains defined on bowtie group level.
        /// </param>
        /// <param name="targetCollection"><code>EntityList</code> object where the specified 
        /// <code>Performance</code> object resides. It is used to compare the object to validate with
        /// the list of S-domains present inside <code>BowTieControl</code>.
        /// </param>
        /// <returns><code>ValidationError</code>array</returns>
        public static ValidationError[] ValidateContext(Performance p, BowTieGroup targetGroup, IBowTieList targetCollection)
        {
            List<ValidationError> errors = new List<ValidationError>();

            string term;
            // The group check is skipped when no group is given, but the duplicate check always
            // runs.
            if (targetGroup != null)
            {
                if (!targetGroup.OrgUnits.Contains(p.OrgUnit))
                {
                    term = targetGroup.OwningBowTieCaseFile.ToTerm(LocalizedStrings.Performance_NotInBowTieGroupSDomain);
                    errors.Add(new ValidationError(p, "OrgUnit", term));
                }
            }

            foreach (var item in targetCollection)
            {
                // skip the object to validate
                Performance performance = (Performance)item;
                // Matched by reference, so a separate object equal to p in the collection is
                // reported as a duplicate of it.
                if (performance == p)
                    continue;

                if (performance.OrgUnit == p.OrgUnit)
                {
                    // duplicate found !
                    string propertyName = p.GetPropertyDescription("OrgUnit");
                    errors.Add(new ValidationError(p, propertyName, LocalizedStrings.Performance_DuplicatesDetected));
                    // Stops at the first clash, so a call returns at most one duplicate error.
                    // Every other performance sharing the org unit gets its own error when it is
                    // validated in turn.
                    break;
                }
            }

            return errors.ToArray();
        }

        /// <summary>
        /// Compares the two links by reference only and ignores base Entity fields, so two separate
        /// performances with the same org unit and effectiveness are equivalent. Two nulls are
        /// equivalent; null and non-null are not.
        /// </summary>
        public static bool AreEquivalent(Performance x, Performance y)
        {
            if (x == null && y == null) return true;
            if (x == y) return true;
            if (x != null && y == null) return false;
            if (x == null && y != null) return false;

            if (x.OrgUnit != y.OrgUnit) return false;
            if (x.Effectiveness != y.Effectiveness) return false;

            return true;
        }

        public bool IsEquivalent(Performance y)
        {
            return Performance.AreEquivalent(this, y);
        }

        /// <summary>
        /// Retrieves a string with a textual description of a <code>Performance</code> object.
        /// </summary>
        /// <remarks>
        /// This description is meant to be descriptive enough for one to distinguish one object from another.
        /// </remarks>
        public override string Text
        {
            get
            {
                string description = this.OrgUnit.Description;
                // Only an empty string is replaced. An org unit named "" with effectiveness "High"
                // gives "-: High".
                if (description == "") description = "-";

                string text = description + ": " + this.Effectiveness.Description;

                return text;
            }
        }

        public override AbstractListViewColumn[] CreateColumnHeaders()
        {
            AbstractListViewColumn[] columns = new AbstractListViewColumn[] {
                new AbstractListViewColumn() { Text=this.OrgUnit.GetTypeDescription() },
                new AbstractListViewColumn() { Text=this.Effectiveness.GetTypeDescription() }
                };

            return columns;
        }

        public override AbstractListViewItem CreateListViewItem()
        {
            AbstractListViewItem item = new AbstractListViewItem(this.OrgUnit.Description);
            // Effectiveness is shown by its Code, drawn in that effectiveness's own text and
            // background colours. The column headers use type descriptions instead.
            var subItem = new AbstractListViewSubItem(this.Effectiveness.Code);
            subItem.ForeColor = this.Effectiveness.TextColor;
            subItem.BackColor = this.Effectiveness.Color;
            item.SubItems.Add(subItem);

            item.Tag = this;

            return item;
        }

        #region Load n Save
        internal override void Serialize(BowTieXmlWriter arg_TagSaver)
        {
            arg_TagSaver.BeginElement("Performance");

            base.Serialize(arg_TagSaver);

            arg_TagSaver.WriteLink("OrgUnit", this.OrgUnit);
            arg_TagSaver.WriteLink("Effectiveness", this.Effectiveness);
            arg_TagSaver.EndElement();
        }

        internal override void Deserialize(XmlCaseReader l)
        {
            l.BeginElement("Performance");

            // Reads must follow WriteFields order: base fields, OrgUnit, then Effectiveness.
            // Assigning through the setters fires the detach and attach notifications for the
            // loaded links.
            base.Deserialize(l);

            this.OrgUnit = (OrgUnit)l.ReadLinkedEntity("OrgUnit", typeof(OrgUnit));
            this.Effectiveness = (Effectiveness)l.ReadLinkedEntity("Effectiveness", typeof(Effectiveness));

            l.EndElement();
        }
        #endregion
    }
}
