/*
 * Models one operational risk factor inside a bow-tie case file: a code, a description, a linked
 * criticality and a list of child factors of the same type. Setters check writability first, and
 * changing the criticality sends before and after notifications while moving the change
 * subscription from the old value to the new one. Validation only requires a description. The list
 * view columns and row cells share the order Code, Description, Criticality. Serialize and
 * Deserialize handle fields in the same order, and files older than version 300 are read from an
 * "Equipment" element.
 */
using System.ComponentModel;
using System.Collections.Generic;

using Tordaza.BowTieXP.Notifications;

namespace Tordaza.BowTieXP.Data
{
	/// <summary>
	/// Represents a Operational Risk Factor (Equipment/Scenario).
	/// </summary>
	[TypeDescriptionAttribute("Operational Risk Factor", "Operational Risk Factors", "Orf.")]
	public class OperationalRiskFactor : Entity, IHasCode
	{
		/// <summary>
		/// Backs Criticality; it starts as the case file's criticality null value rather than null,
		/// so the setter can call notification methods on the current value on its first change.
		/// </summary>
		private Criticality			m_Consequence;
		/// <summary>
		/// Child factors, owned by this instance as passed to the list constructor.
		/// </summary>
		private EntityList<OperationalRiskFactor>	m_Consequences;

		private string				m_Code = "";
		private string				m_Description = "";

		/// <summary>
		/// Instantiates a new OperationalRiskFactor object.
		/// </summary>
		/// <param name="bowTieCaseFile"></param>
		public OperationalRiskFactor(BowTieCaseFile bowTieCaseFile) : base(bowTieCaseFile)
		{
			m_Consequences = new EntityList<OperationalRiskFactor>(this, false);
			m_Consequence = bowTieCaseFile.CriticalityNullValue;
		}

		// Public properties
		#region Public properties
		[PropertyDescriptionAttribute("Code", PropertyCategory.None)]
		[SearchableAttribute(UseInTextSearch = true, UseInSpellCheck = false, UseAutoComplete = true)]
		public string Code
		{
			get
			{
				return m_Code;
			}
			set
			{
				EnsureWritable();
				m_Code = value;
			}
		}

		[PropertyDescriptionAttribute("Description", PropertyCategory.None)]
		[SearchableAttribute(UseInTextSearch = true, UseInSpellCheck = true, UseAutoComplete = true)]
		public string Description
		{
			get
			{
				return m_Description;
			}
			set
			{
				EnsureWritable();
				m_Description = value;
			}
		}

		[PropertyDescriptionAttribute("Criticality", PropertyCategory.None)]
		[SearchableAttribute(UseInTextSearch = false, UseInSpellCheck = false, UseAutoComplete = false)]
		public Criticality Criticality
		{
			get
			{
				return m_Consequence;
			}
			set
			{
				AssertSetAllowed(GetType(), value);
				// Casting to object makes this a reference comparison that ignores any overloaded
				// equality, so assigning the same instance again sends no notifications.
				if ((object)value != (object)m_Consequence)
				{
					ValidateNewPropertyValue(value);
					// Order matters here: the old value is notified before the swap, the
					// properties-changed handler moves from the old value to the new one, and the
					// new value is notified after.
					m_Consequence.NotifyBeforePropertyChanged(this, "Criticality");
					UnsubscribePropertiesChangedHandler(m_Consequence);
					m_Consequence = value;
					SubscribePropertiesChangedHandler(m_Consequence);
					m_Consequence.NotifyAfterPropertyChanged(this, "Criticality");
				}
			}
		}

		[PropertyDescriptionAttribute("#ItemType@m#", PropertyCategory.None)]
		[CollectionTypeAttribute(typeof(OperationalRiskFactor))]
		public EntityList<OperationalRiskFactor> OperationalRiskFactors
		{
			get
			{
				return m_Consequences;
			}
		}
		#endregion

		#region Validation
		public override ValidationError[] Validate()
		{
			List<ValidationError> errorList = new List<ValidationError>();

			// Only the description is required; an empty Code passes validation.
			if ((m_Description == null) || (m_Description.Length == 0))
				errorList.Add(new ValidationError(this, "Description", LocalizedStrings.Validation_CannotBeEmpty));

			return errorList.ToArray();
		}
		#endregion


		public override string Text
		{
			get
			{
				// Code and description are always joined by a space, so an empty code with
				// description "Pump" yields " Pump".
				return m_Code + " " + m_Description;
			}
		}

		public override ImageIndex TreeViewImageIndex
		{
			get
			{
				return ImageIndex.BallPurple;
			}
		}

		public override AbstractListViewColumn[] CreateColumnHeaders()
		{
			// These three headers line up by position with the text and two subitems added in
			// CreateListViewItem, so changing one needs the same change in the other.
			AbstractListViewColumn[] columns = new AbstractListViewColumn[3];
			columns[0] = new AbstractListViewColumn();
			columns[0].Text = GetPropertyDescription("Code");
			columns[1] = new AbstractListViewColumn();
			columns[1].Text = GetPropertyDescription("Description");
			columns[2] = new AbstractListViewColumn();
			columns[2].Text = GetPropertyDescription("Criticality");
			return columns;
		}

		public override AbstractListViewItem CreateListViewItem()
		{
			AbstractListViewItem row = new AbstractListViewItem(Code);
			row.SubItems.Add(new AbstractListViewSubItem(Description));
			row.SubItems.Add(new AbstractListViewSubItem(Criticality.Description));
			// The row keeps a reference back to this entity so a selected row can be mapped to its
			// factor.
			row.Tag = this;
			return row;
		}

		#region Persistence
		internal override void Serialize(BowTieXmlWriter writer)
		{
			// The type name produces the element name "OperationalRiskFactor", which is what
			// Deserialize expects for version 300 files and later.
			writer.BeginElement(typeof(OperationalRiskFactor).Name);
			base.Serialize(writer);

			writer.WriteValue("Code", this.Code);
			writer.WriteValue("Description", this.Description);
			writer.WriteLink("Criticality", this.Criticality);

			writer.WriteEntityList(OperationalRiskFactors, "OperationalRiskFactors");

			writer.EndElement();
		}

		internal override void Deserialize(XmlCaseReader reader)
		{
			// Older files store the same fields under "Equipment", and they contain a child list
			// only from BowTieVersionXML onward.
			if (reader.fileVersion < FileVersion.BowTieVersion300)
			{
				reader.BeginElement("Equipment");
				base.Deserialize(reader);
				// Values are read in the order Serialize writes them and are assigned through the
				// public setters, so the writability and criticality checks also apply while
				// loading.
				this.Code = reader.ReadStringElement("Code");
				this.Description = reader.ReadStringElement("Description");
				this.Criticality = (Criticality)reader.ReadLinkedEntity("Criticality", typeof(Criticality));
				if (reader.fileVersion >= FileVersion.BowTieVersionXML)
					reader.ReadEntityList(OperationalRiskFactors, "OperationalRiskFactors");
				reader.EndElement();
			}
			else
			{
				reader.BeginElement("OperationalRiskFactor");
				base.Deserialize(reader);
				this.Code = reader.ReadStringElement("Code");
				this.Description = reader.ReadStringElement("Description");
				this.Criticality = (Criticality)reader.ReadLinkedEntity("Criticality", typeof(Criticality));
				reader.ReadEntityList(OperationalRiskFactors, "OperationalRiskFactors");
				reader.EndElement();
			}
		}
		#endregion
	}
}
