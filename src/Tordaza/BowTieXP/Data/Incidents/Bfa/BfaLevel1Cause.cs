/*
 * Defines a BFA primary cause: a code, a name held in Description, a long description and a list
 * of child primary causes, so causes can nest into a tree. Setters go through EnsureWritable, and
 * Validate insists on a non-empty Description. Text, the column headers and the list item all
 * present the code together with the name. Serialize and Deserialize handle the cause's own fields
 * first and then its child list, and LongDescription is read only from files at or after
 * LongDescriptionAdded.
 */
namespace Tordaza.BowTieXP.Data.Incidents.Bfa
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Windows.Forms;
    using Tordaza.BowTieXP.Notifications;

    [TypeDescription("BFA Primary Cause", "BFA Primary Causes", "BFA 1C")]
	public class BfaLevel1Cause : Level1Cause, IHasCode, IHasDescription, IHasLongDescription
    {
        public BfaLevel1Cause(BowTieCaseFile owningBowTieCaseFile)
            : base(owningBowTieCaseFile)
		{
			entityListLevel1Causes = new EntityList<BfaLevel1Cause>(this, false);
		}

		EntityList<BfaLevel1Cause> entityListLevel1Causes;

		/// <summary>
		/// These start as empty strings rather than null because Text calls Trim on Code.
		/// </summary>
		string codeNo = "";
		string description = "";
		string longDescription = "";

        #region Properties

		[PropertyDescription("Code", PropertyCategory.None)]
		[Searchable(
			UseAutoComplete = true ,
			UseInSpellCheck = false,
			UseInTextSearch = true)]
		public string Code
		{
			get { return codeNo; }
			set
			{
				// As in the other setters, EnsureWritable runs before the field changes.
				EnsureWritable(); 
				codeNo = value;
			}
		}

		[PropertyDescription("Name", PropertyCategory.None)]
		[Searchable(
			UseAutoComplete = true, 
			UseInSpellCheck = true, 
			UseInTextSearch = true)]
		public string Description
		{
			get { return description; }
			set
			{
				EnsureWritable(); 
				description = value;
			}
		}

		[PropertyDescription("Description", PropertyCategory.None)]
		[Searchable(
			UseAutoComplete = false,
			UseInSpellCheck = true,
			UseInTextSearch = true)]
		public string LongDescription
		{
			get { return longDescription; }
			set
			{
				EnsureWritable();
				longDescription = value;
			}
		}

		[PropertyDescription("#ItemType@m#", PropertyCategory.None)]
        [CollectionType(typeof(BfaLevel1Cause))]
        public EntityList<BfaLevel1Cause> BfaLevel1Causes { get { return entityListLevel1Causes; } }

        #endregion
        #region Validation

        public override ValidationError[] Validate()
        {
            List<ValidationError> validationErrorList = new List<ValidationError>();

            // A null or zero-length Description fails, but a string of spaces passes because it is
            // not trimmed.
            if (description == null || description.Length == 0)
                validationErrorList.Add(new ValidationError(this, "Description",
                    LocalizedStrings.Validation_CannotBeEmpty));
            
            return validationErrorList.ToArray();
        }

        #endregion

        #region IHasText Members

        public override string Text
		{
            // Code "1.2" with Description "Fatigue" gives "1.2 Fatigue"; a blank Code ("" or only
            // spaces) gives just "Fatigue".
            get { return Code.Trim().Length > 0 ? Code + " " + Description : Description; }
		}

		#endregion

		public override Entity.ImageIndex TreeViewImageIndex { get { return ImageIndex.BallGreen; } }

		public override AbstractListViewColumn[] CreateColumnHeaders()
        {
            return new AbstractListViewColumn[]{
				new AbstractListViewColumn() { Text = GetPropertyDescription("Code") },
                new AbstractListViewColumn() { Text = GetPropertyDescription("Description") }};
        }

        #region Appearance

		public override AbstractListViewItem CreateListViewItem()
		{
			// The cells follow CreateColumnHeaders: Code first, then Description.
			AbstractListViewItem listViewItem = new AbstractListViewItem(Code);
			listViewItem.SubItems.Add(new AbstractListViewSubItem(Description));
			listViewItem.Tag = this;
			return listViewItem;
		}

		#endregion

		#region XML Serialisation

		#region XmlWrite

		internal override void Serialize(BowTieXmlWriter w)
		{
			w.BeginElement("BfaLevel1Cause");
			base.Serialize(w);
			w.WriteValue("Code", Code);
			w.WriteValue("Description", Description);
			w.WriteValue("LongDescription", LongDescription);
			// Child causes are written inside this cause's element, after its own fields, which
			// keeps the nesting in the file.
			w.WriteEntityList(BfaLevel1Causes, "BfaLevel1Causes");
			w.EndElement();
		}
		#endregion

		#region XmlRead
        internal override void Deserialize(XmlCaseReader r)
		{
			r.BeginElement("BfaLevel1Cause");
			base.Deserialize(r);
			Code = r.ReadStringElement("Code");
			Description = r.ReadStringElement("Description"); 
			// Older files have no LongDescription element, so it stays empty.
			if (r.fileVersion >= FileVersion.LongDescriptionAdded)
				LongDescription = r.ReadStringElement("LongDescription");
			r.ReadEntityList(BfaLevel1Causes, "BfaLevel1Causes");
			r.EndElement();
		}
		#endregion

		#endregion

		#region Implementation of IHasLevNCauses

        /// <summary>
        /// Returns a copy of the direct children only, cast to Level1Cause; deeper levels stay
        /// nested inside them.
        /// </summary>
        public override ICollection<Level1Cause> Level1Causes { get { return entityListLevel1Causes.Cast<Level1Cause>().ToList(); } }
	
		#endregion
	}
}
