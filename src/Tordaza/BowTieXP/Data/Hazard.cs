using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Text;
using Tordaza.BowTieXP.Data.Lopa;
using Tordaza.BowTieXP.Notifications;

namespace Tordaza.BowTieXP.Data
{
	/// <summary>
	/// The hazard.
	/// </summary>
	[TypeDescription("Hazard", "Hazards", "Haz.")]
	public class Hazard : GraphableEntity, IHasCode, IHasDescription, IHasRiskAssessments, ICanSetReadOnly
	{
		// -- variables -----------------------

		// General properties
		private String? code = "";
		private String? name = "";
		private String? description = "";
		private String? topEvent = "";
		private String? unplacedBarriers = "";

		// Header/footer
		private BowTieAlignment headerAndFooterAlignment = BowTieAlignment.None;
		private String? headerForDiagram = "";
		private String? footerForDiagram = "";

		// Information Box
		private BowTieAlignment infoBoxAlignment = BowTieAlignment.None;
		private String? infoBoxAuthor = "";
		private String? infoBoxRevNumber = "";
		private DateTime infoBoxRevDate;
		private String? infoBoxRefNumber = "";
		private String? infoBoxNotes = "";

		// Signoff
		private String? signOffComment = "";
		private Boolean signOffBuildComplete = false;
		private DateTime signOffDate;
		private JobTitle signOffAuthorized;

		// other properties
		private HazardBuildPhase? buildPhase;
		private HazardCategory category;
		private HazardType? type;
		private JobTitle accountable;

		// GLOBAL HAZARD PROPERTY
		private Hazard globalHazard;

		// Risk assessment
		private String? riskAssessment1 = "";
		private String? riskAssessment2 = "";
		private String? riskAssessment3 = "";
		private String? riskAssessment4 = "";
		private String? riskAssessment5 = "";
		private String? riskAssessment6 = "";
		private String? riskAssessment7 = "";
		private String? riskAssessment8 = "";

		private String? residualRiskAssessment1 = "";
		private String? residualRiskAssessment2 = "";
		private String? residualRiskAssessment3 = "";
		private String? residualRiskAssessment4 = "";
		private String? residualRiskAssessment5 = "";
		private String? residualRiskAssessment6 = "";
		private String? residualRiskAssessment7 = "";
		private String? residualRiskAssessment8 = "";

		// HF set
		[Flags]
		public enum IntendedPurposes
		{
			None = 0,
			MajorRiskAssessment = 1,
			/// <summary>
			/// Value 2 is not a member. FilterOutWbt clears it on every set.
			/// </summary>
			TemplatedIncidentReporting = 4,
			Audits = 8,
		}

		private String? owner = "";

		// LOPA stuff

		// Properties for the UI
		private Double lopaHazardAcceptanceCriteria = 0;

		// "Source properties"
		internal Double lopaCurFrequency = 0;
		/// <summary>
		/// Internal rather than private. This class only reads them, through LP_CurHazardFrequency
		/// and LP_FutHazardFrequency, and never writes them after initialisation.
		/// </summary>
		internal Double lopaFutFrequency = 0;


		// Sets from code
		internal LopaResult lopaCurResult;
		/// <summary>
		/// Read only through the LP_*AcceptanceCriteriaMet getters, which may map Unknown to False.
		/// </summary>
		internal LopaResult lopaFutResult;

		// Risk Assessment

		private IntendedPurposes intendedPurpose;

		public Int16 VisioShapeID2 = 0;

		// Risk Assessment
		private Boolean setRAFromConsequences = false;


		// -- constructor ----------------------------------
		public Hazard(BowTieCaseFile owningCaseFile)
			: base(owningCaseFile)
		{
			// Create required sub-collections
			this.Threats = new EntityList<Threat>(this, false);
			this.Consequences = new EntityList<Consequence>(this, false);
			this.Operations = new EntityList<Operation>(this, true);

			// Setup enum props
			this.category = owningCaseFile.HazardCategoryNullValue;
			this.buildPhase = owningCaseFile.HazardBuildPhaseNullValue;
			this.type = owningCaseFile.HazardTypeNullValue;

			this.signOffAuthorized = owningCaseFile.JobTitleNullValue;

			this.accountable = owningCaseFile.JobTitleNullValue;

			// GLOBAL HAZARD PROPERTY
			this.globalHazard = owningCaseFile.HazardNullValue ?? this;

			// LOPA
			this.lopaCurResult = owningCaseFile.LopaConfig.Unknown;
			// Both results start as Unknown, which reads as False unless StrictValidation is on.
			this.lopaFutResult = owningCaseFile.LopaConfig.Unknown;

			// Register with objects we care about
			owningCaseFile.RiskMatrix1.MatrixChanged += new EventHandler(riskMatrix_MatrixChanged);
			// All eight matrices share one handler. riskMatrix_MatrixChanged tells them apart by
			// comparing the sender.
			owningCaseFile.RiskMatrix2.MatrixChanged += new EventHandler(riskMatrix_MatrixChanged);
			owningCaseFile.RiskMatrix3.MatrixChanged += new EventHandler(riskMatrix_MatrixChanged);
			owningCaseFile.RiskMatrix4.MatrixChanged += new EventHandler(riskMatrix_MatrixChanged);
			owningCaseFile.RiskMatrix5.MatrixChanged += new EventHandler(riskMatrix_MatrixChanged);
			owningCaseFile.RiskMatrix6.MatrixChanged += new EventHandler(riskMatrix_MatrixChanged);
			owningCaseFile.RiskMatrix7.MatrixChanged += new EventHandler(riskMatrix_MatrixChanged);
			owningCaseFile.RiskMatrix8.MatrixChanged += new EventHandler(riskMatrix_MatrixChanged);

			// required message methods
			Threats.BeforeItemAdded += new EntityList<Threat>.ItemAddedEventHandler(onBeforeAddThreat);
			// Before-add handlers point the incoming item's controls at this hazard's global
			// counterparts before the item joins. The add and remove handlers keep the consequence
			// subscriptions and the recalculation in step.
			Consequences.BeforeItemAdded += new EntityList<Consequence>.ItemAddedEventHandler(onBeforeAddConsequence);
			Consequences.ItemAdded += new EntityList<Consequence>.ItemAddedEventHandler(onAddConsequence);
			Consequences.ItemRemoved += new EntityList<Consequence>.ItemRemovedEventHandler(onRemoveConsequence);
		}

		// -- properties ----------------------------------

		#region General properties
		/// <summary>
		/// Gets or sets the code used to identify this <see cref="Hazard"/>
		/// </summary>
		[Searchable(UseAutoComplete = true, UseInSpellCheck = true, UseInTextSearch = true)]
		[PropertyDescription("Hazard code")]
		public String Code { get { return code; } set { EnsureWritable(); code = value; } }

		/// <summary>
		/// Gets or sets the name of this <see cref="Hazard"/>
		/// </summary>
		[Searchable(UseAutoComplete = true, UseInSpellCheck = true, UseInTextSearch = true)]
		[PropertyDescription("Hazard name")]
		public String Name { get { return name; } set { EnsureWritable(); name = value; } }

		/// <summary>
		/// Gets or sets a description for this <see cref="Hazard"/>
		/// </summary>
		[Searchable(UseAutoComplete = true, UseInSpellCheck = true, UseInTextSearch = true)]
		[PropertyDescription("Description")]
		public String Description { get { return description; } set { EnsureWritable(); description = value; } }

		/// <summary>
		/// Gets or sets the description of the top event used at the center of the diagram
		/// </summary>
		[Searchable(UseAutoComplete = true, UseInSpellCheck = true, UseInTextSearch = true)]
		[PropertyDescription("Top event")]

		public String TopEvent { get { return topEvent; } set { EnsureWritable(); topEvent = value; } }

		/// <summary>
		/// Gets or sets the description of unplaced barriers such as messages that are not directly related to <see cref="Threat"/>s or <see cref="Consequence"/>s
		/// </summary>
		[Searchable(UseAutoComplete = true, UseInSpellCheck = true, UseInTextSearch = true)]
		[PropertyDescription("Unplaced #BowTieControl@m#")]
		public String UnplacedBarriers
		{
			get { return unplacedBarriers; } set { EnsureWritable(); unplacedBarriers = value; }
		}
		#endregion

		#region Header and footer alignment and strings
		/// <summary>
		/// Gets or sets the header and footers horizontal alignment
		/// </summary>
		[Searchable(UseAutoComplete = false, UseInSpellCheck = false, UseInTextSearch = false)]
		[PropertyDescription("Header & Footer Alignment")]
		public BowTieAlignment HeaderAndFooterAlignment
		{
			get { return headerAndFooterAlignment; } set { EnsureWritable(); headerAndFooterAlignment = value; }
		}

		/// <summary>
		/// Gets or sets the text to be used in the diagram header.
		/// Use of possible wildcards [!$HAZARD_NAME!] and [!$TOP_EVENT!] is NOT possible, there is no way to retrieve current information about the diagram when the hazard is not part of the diagram
		/// </summary>
		[Searchable(UseAutoComplete = true, UseInSpellCheck = true, UseInTextSearch = true)]
		[PropertyDescription("Header For Diagram")]
		public String HeaderForDiagram
		{
			get { return headerForDiagram; } set { EnsureWritable(); headerForDiagram = value; }
		}

		/// <summary>
		/// Gets or sets the text to be used in the diagram footer
		/// </summary>
		[Searchable(UseAutoComplete = true, UseInSpellCheck = true, UseInTextSearch = true)]
		[PropertyDescription("Footer for diagram")]
		public String FooterForDiagram
		{
			get { return footerForDiagram; } set { EnsureWritable(); footerForDiagram = value; }
		}
		#endregion

		#region Information box properties
		/// <summary>
		/// Gets or sets whether to display an information box in the diagram and instructions for its placement
		/// </summary>
		[Searchable(UseAutoComplete = false, UseInSpellCheck = false, UseInTextSearch = false)]
		[PropertyDescription("Revision Information Box Alignment")]
		public BowTieAlignment InfoBoxAlignment
		{
			get { return infoBoxAlignment; } set { EnsureWritable(); infoBoxAlignment = value; }
		}

		/// <summary>
		/// The name of the person who made the current revision
		/// </summary>
		[Searchable(UseAutoComplete = true, UseInSpellCheck = true, UseInTextSearch = true)]
		[PropertyDescription("Author")]
		public String InfoBoxAuthor
		{
			get { return infoBoxAuthor; } set { EnsureWritable(); infoBoxAuthor = value; }
		}

		/// <summary>
		/// The identifier for the version of the diagram
		/// </summary>
		[Searchable(UseAutoComplete = true, UseInSpellCheck = true, UseInTextSearch = true)]
		[PropertyDescription("Revision #")]
		public String InfoBoxRevNumber
		{
			get { return infoBoxRevNumber; } set { EnsureWritable(); infoBoxRevNumber = value; }
		}

		/// <summary>
		/// The release date of the revision
		/// </summary>
		[Searchable(UseAutoComplete = false, UseInSpellCheck = false, UseInTextSearch = false)]
		[PropertyDescription("Revision Date")]
		public DateTime InfoBoxRevDate
		{
			get { return infoBoxRevDate; }
			set
			{
				EnsureWritable();
				// ValidateDateTime sees the raw value. The field stores the StripTime result.
				ValidateDateTime(value);
				infoBoxRevDate = StripTime(value);
			}
		}

		/// <summary>
		/// The reference number of the information box
		/// </summary>
		[Searchable(UseAutoComplete = true, UseInSpellCheck = true, UseInTextSearch = true)]
		[PropertyDescription("Reference #")]
		public String InfoBoxRefNumber
		{
			get { return infoBoxRefNumber; } set { EnsureWritable(); infoBoxRefNumber = value; }
		}

		/// <summary>
		/// Optional additional comments for the revision information box
		/// </summary>
		[Searchable(UseAutoComplete = true, UseInSpellCheck = true, UseInTextSearch = true)]
		[PropertyDescription("Notes")]
		public String InfoBoxNotes
		{
			get { return infoBoxNotes; } set { EnsureWritable(); infoBoxNotes = value; }
		}

		#endregion

		#region Sign off
		/// <summary>
		/// Notes related to the sign off
		/// </summary>
		[Searchable(UseAutoComplete = true, UseInSpellCheck = true, UseInTextSearch = true)]
		[PropertyDescription("Sign off comment")]
		public String SignOffComment
		{
			get { return signOffComment; } set { EnsureWritable(); signOffComment = value; }
		}

		/// <summary>
		/// Indicate whether the sign off process was completed successfully
		/// </summary>
		[Searchable(UseAutoComplete = false, UseInSpellCheck = false, UseInTextSearch = false)]
		[PropertyDescription("Build complete")]
		public bool SignOffBuildComplete
		{
			get { return signOffBuildComplete; } set { EnsureWritable(); signOffBuildComplete = value; }
		}

		/// <summary>
		/// The date the sign off process was completed
		/// </summary>
		[Searchable(UseAutoComplete = false, UseInSpellCheck = false, UseInTextSearch = false)]
		[PropertyDescription("Sign off date")]
		public DateTime SignOffDate
		{
			get { return signOffDate; }
			set
			{
				EnsureWritable();
				ValidateDateTime(value);
				signOffDate = StripTime(value);
			}
		}

		/// <summary>
		/// The <see cref="JobTitle"/> of the person who watched or performed the sign off process
		/// </summary>
		[Searchable(UseAutoComplete = false, UseInSpellCheck = false, UseInTextSearch = false)]
		[PropertyDescription("Sign off authorized by")]
		public JobTitle SignOffAuthorized
		{
			get { return signOffAuthorized; }
			set
			{
				AssertSetAllowed(this.GetType(), value);
				// Assigning the current value does nothing, so a back-link is never added twice.
				if (value != signOffAuthorized)
				{
					ValidateNewPropertyValue(value);
					// The old value loses its back-link and change subscription while the field
					// still points at it, and then the new value gains both. The name string must
					// match the property name, because back-link lookups such as
					// LocalImplementations filter on it.
					signOffAuthorized.NotifyBeforePropertyChanged(this, "SignOffAuthorized");
					UnsubscribePropertiesChangedHandler(signOffAuthorized);
					signOffAuthorized = value;
					SubscribePropertiesChangedHandler(signOffAuthorized);
					signOffAuthorized.NotifyAfterPropertyChanged(this, "SignOffAuthorized");
				}
			}
		}
		#endregion

		#region Other properties
		/// <summary>
		/// The <see cref="HazardBuildPhase"/> associated with this <see cref="Hazard"/>.
		/// </summary>
		[Searchable(UseAutoComplete = false, UseInSpellCheck = false, UseInTextSearch = false)]
		[PropertyDescription("Build Phase")]
		public HazardBuildPhase BuildPhase
		{
			get { return buildPhase; }
			set
			{
				AssertSetAllowed(this.GetType(), value);
				if (value != buildPhase)
				{
					ValidateNewPropertyValue(value);
					// Same back-link swap as SignOffAuthorized, with the matching property name.
					buildPhase.NotifyBeforePropertyChanged(this, "BuildPhase");
					UnsubscribePropertiesChangedHandler(buildPhase);
					buildPhase = value;
					SubscribePropertiesChangedHandler(buildPhase);
					buildPhase.NotifyAfterPropertyChanged(this, "BuildPhase");
				}
			}
		}

		/// <summary>
		/// The <see cref="HazardCategory"/> associated with this <see cref="Hazard"/>.
		/// </summary>
		[Searchable(UseAutoComplete = false, UseInSpellCheck = false, UseInTextSearch = false)]
		[PropertyDescription("Affects")]
		public HazardCategory Category
		{
			get { return category; }
			set
			{
				AssertSetAllowed(this.GetType(), value);
				if (value != category)
				{
					ValidateNewPropertyValue(value);
					category.NotifyBeforePropertyChanged(this, "Category");
					UnsubscribePropertiesChangedHandler(category);
					category = value;
					SubscribePropertiesChangedHandler(category);
					category.NotifyAfterPropertyChanged(this, "Category");
				}
			}
		}

		/// <summary>
		/// The <see cref="HazardType"/> associated with this <see cref="Hazard"/>.
		/// </summary>
		[Searchable(UseAutoComplete = false, UseInSpellCheck = false, UseInTextSearch = false)]
		[PropertyDescription("Type")]
		public HazardType Type
		{
			get { return type; }
			set
			{
				AssertSetAllowed(this.GetType(), value);
				if (value != type)
				{
					ValidateNewPropertyValue(value);
					type.NotifyBeforePropertyChanged(this, "Type");
					UnsubscribePropertiesChangedHandler(type);
					type = value;
					SubscribePropertiesChangedHandler(type);
					type.NotifyAfterPropertyChanged(this, "Type");
				}
			}
		}

		/// <summary>
		/// The <see cref="JobTitle"/> responsible for this <see cref="Hazard"/>.
		/// </summary>
		[Searchable(UseAutoComplete = false, UseInSpellCheck = false, UseInTextSearch = false)]
		[PropertyDescription("Accountable")]
		public JobTitle Accountable
		{
			get { return accountable; }
			set
			{
				AssertSetAllowed(this.GetType(), value);
				if (value != accountable)
				{
					ValidateNewPropertyValue(value);
					accountable.NotifyBeforePropertyChanged(this, "Accountable");
					UnsubscribePropertiesChangedHandler(accountable);
					accountable = value;
					SubscribePropertiesChangedHandler(accountable);
					accountable.NotifyAfterPropertyChanged(this, "Accountable");
				}
			}
		}
		#endregion

		#region Risk assessments
		// derivedProperties
		/// <summary>
		/// The risk assessment description for this <see cref="Hazard"/> without any proportional severities.
		/// </summary>
		[PropertyDescription("Inherent")]
		public string InitialRiskAssessmentDescription
		{
			get { return GetPropertyDescription("InitialRiskAssessmentDescription"); }
		}

		/// <summary>
		/// The risk assessment description for this <see cref="Hazard"/> with proportional severities.
		/// </summary>
		[PropertyDescription("Residual")]
		public String ResidualRiskAssessmentDescription
		{
			get { return GetPropertyDescription("ResidualRiskAssessmentDescription"); }
		}

		/// <summary>
		/// A risk assessment
		/// </summary>
		[Searchable(ExcludeFromExtraInfo = true, UseAutoComplete = false, UseInSpellCheck = false, UseInTextSearch = true)]
		[PropertyDescription("Risk Assessment for Matrix 1")]
		public String? RiskAssessment1
		{
			get { return riskAssessment1; }
			set
			{
				EnsureWritable();
				// Assigning the current value is accepted even while SetRAFromConsequences is on.
				// Only a real change is checked. The read-only check runs either way.
				if (riskAssessment1 != value)
				{
					assertAllowedToSetExplicitRiskAssessment();
					riskAssessment1 = value;
				}
			}
		}

		/// <summary>
		/// A risk assessment
		/// </summary>
		[PropertyDescription("Risk Assessment for Matrix 2")]
		[Searchable(ExcludeFromExtraInfo = true, UseAutoComplete = false, UseInSpellCheck = false, UseInTextSearch = true)]
		public String? RiskAssessment2
		{
			get { return riskAssessment2; }
			set
			{
				EnsureWritable();
				if (riskAssessment2 != value)
				{
					assertAllowedToSetExplicitRiskAssessment();
					riskAssessment2 = value;
				}
			}
		}

		/// <summary>
		/// A risk assessment
		/// </summary>
		[PropertyDescription("Risk Assessment for Matrix 3")]
		[Searchable(ExcludeFromExtraInfo = true, UseAutoComplete = false, UseInSpellCheck = false, UseInTextSearch = true)]
		public String? RiskAssessment3
		{
			get { return riskAssessment3; }
			set
			{
				EnsureWritable();
				if (riskAssessment3 != value)
				{
					assertAllowedToSetExplicitRiskAssessment();
					riskAssessment3 = value;
				}
			}
		}

		/// <summary>
		/// A risk assessment
		/// </summary>
		[PropertyDescription("Risk Assessment for Matrix 4")]
		[Searchable(ExcludeFromExtraInfo = true, UseAutoComplete = false, UseInSpellCheck = false, UseInTextSearch = true)]
		public String? RiskAssessment4
		{
			get { return riskAssessment4; }
			set
			{
				EnsureWritable();
				if (riskAssessment4 != value)
				{
					assertAllowedToSetExplicitRiskAssessment();
					riskAssessment4 = value;
				}
			}
		}

		/// <summary>
		/// A risk assessment
		/// </summary>
		[PropertyDescription("Risk Assessment for Matrix 5")]
		[Searchable(ExcludeFromExtraInfo = true, UseAutoComplete = false, UseInSpellCheck = false, UseInTextSearch = true)]
		public String? RiskAssessment5
		{
			get { return riskAssessment5; }
			set
			{
				EnsureWritable();
				if (riskAssessment5 != value)
				{
					assertAllowedToSetExplicitRiskAssessment();
					riskAssessment5 = value;
				}
			}
		}

		/// <summary>
		/// A risk assessment
		/// </summary>
		[PropertyDescription("Risk Assessment for Matrix 6")]
		[Searchable(ExcludeFromExtraInfo = true, UseAutoComplete = false, UseInSpellCheck = false, UseInTextSearch = true)]
		public String? RiskAssessment6
		{
			get { return riskAssessment6; }
			set
			{
				EnsureWritable();
				if (riskAssessment6 != value)
				{
					assertAllowedToSetExplicitRiskAssessment();
					riskAssessment6 = value;
				}
			}
		}

		/// <summary>
		/// A risk assessment
		/// </summary>
		[PropertyDescription("Risk Assessment for Matrix 7")]
		[Searchable(ExcludeFromExtraInfo = true, UseAutoComplete = false, UseInSpellCheck = false, UseInTextSearch = true)]
		public String? RiskAssessment7
		{
			get { return riskAssessment7; }
			set
			{
				EnsureWritable();
				if (riskAssessment7 != value)
				{
					assertAllowedToSetExplicitRiskAssessment();
					riskAssessment7 = value;
				}
			}
		}

		/// <summary>
		/// A risk assessment
		/// </summary>
		[PropertyDescription("Risk Assessment for Matrix 8")]
		[Searchable(ExcludeFromExtraInfo = true, UseAutoComplete = false, UseInSpellCheck = false, UseInTextSearch = true)]
		public String? RiskAssessment8
		{
			get { return riskAssessment8; }
			set
			{
				EnsureWritable();
				if (riskAssessment8 != value)
				{
					assertAllowedToSetExplicitRiskAssessment();
					riskAssessment8 = value;
				}
			}
		}

		/// <summary>
		/// A risk assessment (not proportionally adjusted)
		/// </summary>
		[PropertyDescription("Residual Risk Assessment for Matrix 1")]
		[Searchable(ExcludeFromExtraInfo = true, UseAutoComplete = false, UseInSpellCheck = false, UseInTextSearch = true)]
		public String? ResidualRiskAssessment1
		{
			get { return residualRiskAssessment1; }
			set
			{
				EnsureWritable();
				if (residualRiskAssessment1 != value)
				{
					assertAllowedToSetExplicitRiskAssessment();
					residualRiskAssessment1 = value;
				}
			}
		}

		/// <summary>
		/// A risk assessment (not proportionally adjusted)
		/// </summary>
		[PropertyDescription("Residual Risk Assessment for Matrix 2")]
		[Searchable(ExcludeFromExtraInfo = true, UseAutoComplete = false, UseInSpellCheck = false, UseInTextSearch = true)]
		public String? ResidualRiskAssessment2
		{
			get { return residualRiskAssessment2; }
			set
			{
				EnsureWritable();
				if (residualRiskAssessment2 != value)
				{
					assertAllowedToSetExplicitRiskAssessment();
					residualRiskAssessment2 = value;
				}
			}
		}

		/// <summary>
		/// A risk assessment (not proportionally adjusted)
		/// </summary>
		[PropertyDescription("Residual Risk Assessment for Matrix 3")]
		[Searchable(ExcludeFromExtraInfo = true, UseAutoComplete = false, UseInSpellCheck = false, UseInTextSearch = true)]
		public String? ResidualRiskAssessment3
		{
			get { return residualRiskAssessment3; }
			set
			{
				EnsureWritable();
				if (residualRiskAssessment3 != value)
				{
					assertAllowedToSetExplicitRiskAssessment();
					residualRiskAssessment3 = value;
				}
			}
		}

		/// <summary>
		/// A risk assessment (not proportionally adjusted)
		/// </summary>
		[PropertyDescription("Residual Risk Assessment for Matrix 4")]
		[Searchable(ExcludeFromExtraInfo = true, UseAutoComplete = false, UseInSpellCheck = false, UseInTextSearch = true)]
		public String? ResidualRiskAssessment4
		{
			get { return residualRiskAssessment4; }
			set
			{
				EnsureWritable();
				if (residualRiskAssessment4 != value)
				{
					assertAllowedToSetExplicitRiskAssessment();
					residualRiskAssessment4 = value;
				}
			}
		}

		/// <summary>
		/// A risk assessment (not proportionally adjusted)
		/// </summary>
		[PropertyDescription("Residual Risk Assessment for Matrix 5")]
		[Searchable(ExcludeFromExtraInfo = true, UseAutoComplete = false, UseInSpellCheck = false, UseInTextSearch = true)]
		public String? ResidualRiskAssessment5
		{
			get { return residualRiskAssessment5; }
			set
			{
				EnsureWritable();
				if (residualRiskAssessment5 != value)
				{
					assertAllowedToSetExplicitRiskAssessment();
					residualRiskAssessment5 = value;
				}
			}
		}

		/// <summary>
		/// A risk assessment (not proportionally adjusted)
		/// </summary>
		[PropertyDescription("Residual Risk Assessment for Matrix 6")]
		[Searchable(ExcludeFromExtraInfo = true, UseAutoComplete = false, UseInSpellCheck = false, UseInTextSearch = true)]
		public String? ResidualRiskAssessment6
		{
			get { return residualRiskAssessment6; }
			set
			{
				EnsureWritable();
				if (residualRiskAssessment6 != value)
				{
					assertAllowedToSetExplicitRiskAssessment();
					residualRiskAssessment6 = value;
				}
			}
		}

		/// <summary>
		/// A risk assessment (not proportionally adjusted)
		/// </summary>
		[PropertyDescription("Residual Risk Assessment for Matrix 7")]
		[Searchable(ExcludeFromExtraInfo = true, UseAutoComplete = false, UseInSpellCheck = false, UseInTextSearch = true)]
		public String? ResidualRiskAssessment7
		{
			get { return residualRiskAssessment7; }
			set
			{
				EnsureWritable();
				if (residualRiskAssessment7 != value)
				{
					assertAllowedToSetExplicitRiskAssessment();
					residualRiskAssessment7 = value;
				}
			}
		}

		/// <summary>
		/// A risk assessment (not proportionally adjusted)
		/// </summary>
		[PropertyDescription("Residual Risk Assessment for Matrix 8")]
		[Searchable(ExcludeFromExtraInfo = true, UseAutoComplete = false, UseInSpellCheck = false, UseInTextSearch = true)]
		public String? ResidualRiskAssessment8
		{
			get { return residualRiskAssessment8; }
			set
			{
				EnsureWritable();
				if (residualRiskAssessment8 != value)
				{
					assertAllowedToSetExplicitRiskAssessment();
					residualRiskAssessment8 = value;
				}
			}
		}

		/// <summary>
		/// Indicate whether to set risk assessments from consequences
		/// </summary>
		[PropertyDescription("Set risk assessments from #Consequence@sl# values")]
		[Searchable(UseAutoComplete = false, UseInSpellCheck = false, UseInTextSearch = false)]
		public Boolean SetRAFromConsequences
		{
			get { return setRAFromConsequences; }
			set
			{
				EnsureWritable();
				if (value != setRAFromConsequences)
				{
					// Turning the flag on recalculates at once and overwrites any explicit values.
					// Turning it off keeps the current values.
					setRAFromConsequences = value;
					if (setRAFromConsequences)
					{
						UpdateRiskAssessmentsFromConsequences();
					}
				}
			}
		}
		#endregion

		#region Intended purpose
		/// <summary>
		/// Filters out the What-if brainstorm in case it is set (no longer supported feature)
		/// </summary>
		/// <param name="values"></param>
		/// <returns></returns>
		public IntendedPurposes FilterOutWbt(IntendedPurposes values)
		{
			int ivalues = (int)values;

			// Clear out those reserved bits. Those bits are no longer in use and need to be cleared
			// to ensure compatibility with older BowTieXP/SmS versions and to have a way to add more
			// flags in the future if needed.
			ivalues &= ~(0x2);

			// Example: 7 (1|2|4) becomes 5 (MajorRiskAssessment | TemplatedIncidentReporting).
			// Other undefined bits pass through.
			return (IntendedPurposes)ivalues;
		}

		/// <summary>
		/// Major risk assessment description
		/// </summary>
		[PropertyDescription("Major Risk assessment")]
		public string IntendedPurposeMajorRiskAssessmentDescription
		{
			get { return GetPropertyDescription("IntendedPurposeMajorRiskAssessmentDescription"); }
		}

		/// <summary>
		/// Templated incidents
		/// </summary>
		[PropertyDescription("Scenario-based Incident Registration")]
		public string IntendedPurposeTemplatedIncidentReportingDescription
		{
			get { return GetPropertyDescription("IntendedPurposeTemplatedIncidentReportingDescription"); }
		}

		/// <summary>
		/// Audits
		/// </summary>
		[PropertyDescription("Auditing")]
		public string IntendedPurposeAuditsDescription
		{
			get { return GetPropertyDescription("IntendedPurposeAuditsDescription"); }
		}

		/// <summary>
		/// The intended purpose(s) of the hazard
		/// </summary>
		[Searchable]
		[PropertyDescription("Intended purpose")]
		public IntendedPurposes IntendedPurpose
		{
			get { return intendedPurpose; }
			set
			{
				EnsureWritable();
				// Every assignment, including loading, is filtered.
				intendedPurpose = FilterOutWbt(value);
			}
		}
		#endregion

		#region Recommendations
		/// <summary>
		/// Responsible for managing this <see cref="Hazard"/>
		/// </summary>
		[Searchable(UseAutoComplete = true, UseInSpellCheck = false, UseInTextSearch = true)]
		[PropertyDescription("Owner")]
		public string Owner
		{
			get { return owner; } set { EnsureWritable(); owner = value; }
		}

		/// <summary>
		/// Gathers the <see cref="OrgUnit"/>s in case this hazard is allowed to be used by several or all. The property propObrgUnits must contain OrgUnits
		/// </summary>
		[PropertyInfo]
		[PropertyDescription("Applicable for #OrgUnit@m#")]
		public string ApplicableOrgunits
		{
			get
			{
				// I.e. No valid OrgUnits defined yet in the file.
				if (!OwningBowTieCaseFile.OrgUnits.OrgUnits.Any())
					return "";

				// Returns "" when the file defines no org units, and the "all" text when the
				// hazard is outside the tree, outside a group, or in a group with no org units.
				string allCandidatesDescription = LocalizedStrings.Hazard_All;

				if (!IsPartOfCaseFileTree)
					return allCandidatesDescription;

				BowTieGroup? owningGroup = Parent as BowTieGroup;

				if (owningGroup == null || !owningGroup.OrgUnits.Any()) // Hazard currently not assigned to any BowTieGroup, or the group contains no org.units
					return allCandidatesDescription;
				else // build string, separate by newline
				{
					StringBuilder sb = new StringBuilder();

					foreach (OrgUnit orgUnit in owningGroup.OrgUnits)
					{
						// Descriptions are joined by CRLF with no trailing separator. Example:
						// units "A" and "B" give "A\r\nB".
						if (sb.Length > 0)
							sb.Append("\r\n");

						sb.Append(orgUnit.Description);
					}

					return sb.ToString();
				}
			}
		}
		#endregion

		#region Global (GIT) hazard properties
		/// <summary>
		/// Gets or sets the <see cref="Hazard"/> this Hazard is basing itself on.
		/// </summary>
		[Searchable(UseAutoComplete = false, UseInSpellCheck = false, UseInTextSearch = false)]
		[PropertyDescription("Global hazard")]
		public Hazard GlobalHazard
		{
			get { return globalHazard; }
			set
			{
				AssertSetAllowed(this.GetType(), value);
				if (value != globalHazard)
				{
					ValidateNewPropertyValue(value);
					assertValidGlobalHazard(value);
					// The back-link named "GlobalHazard" is what LocalImplementations and
					// HasLocalHazard read on the target hazard.
					globalHazard.NotifyBeforePropertyChanged(this, "GlobalHazard");
					UnsubscribePropertiesChangedHandler(globalHazard);
					globalHazard = value;
					// Inside an edit the cleanup is left to EndEdit or EndEditWithoutUndo, so it
					// runs once, after all edits are made.
					if (!InEdit)
						ClearGlobalBowTieControlLinks();
					SubscribePropertiesChangedHandler(globalHazard);
					globalHazard.NotifyAfterPropertyChanged(this, "GlobalHazard");
				}
			}
		}

		/// <summary>
		/// Re-runs the same checks against the current GlobalHazard. Only ArgumentException becomes
		/// false; any other exception propagates.
		/// </summary>
		internal bool CanSetGlobalHazard()
		{
			try
			{
				assertValidGlobalHazard(GlobalHazard);
				return true;
			}
			catch (ArgumentException)
			{
				return false;
			}
		}

		/// <summary>
		/// Checks run in this order. Self-reference is refused unless this is the null value. The
		/// null value is always accepted. A hazard that has a global of its own is refused. Undo,
		/// redo and cloning skip the rest. A server file that is not loading and not a new project
		/// is refused. A hazard that already has local implementations is refused.
		/// </summary>
		private void assertValidGlobalHazard(Hazard newGlobalHazard)
		{
			// If editing ourself
			if (!IsNullValue && newGlobalHazard == this)
				throw new ArgumentException("Can't set global hazard to itself");

			// If our new parent wants to be global, we're good
			if (newGlobalHazard.IsNullValue)
				return;

			// If our new parent isn't global, then we're trying to implement a locally implemented hazard
			if (!newGlobalHazard.GlobalHazard.IsNullValue)
				throw new ArgumentException("Can't set global hazard to a local hazard");

			// Make sure we're actually trying to set the property, at this point, if we 
			// are an undo/redo operation or cloning operation, we're fine
			if (CommandManager.Inst.InCloningOperation)
				return;
			// Undo, redo and cloning replay values already accepted once, so they skip the
			// server-file and local-implementation checks.
			if (CommandManager.Inst.IsCommandManagerUndoing)
				return;
			if (CommandManager.Inst.IsCommandManagerRedoing)
				return;

			// If we're attempting to set the value and our parent has been modified in a checked in server file, we can't do it
			if (OwningBowTieCaseFile.IsBowTieServerFile && !OwningBowTieCaseFile.IsDeserializing && !OwningBowTieCaseFile.IsProjectNew)
				throw new ArgumentException("Can't set global hazard property, server file is not fully checked out");

			// If we already have local hazards then we can't change our global hazard property
			if (HasLocalHazard)
				throw new ArgumentException("Can't set global hazard on global hazard");

			// Reaching here means the new global hazard is accepted.
			return;
		}

		/// <summary>
		/// Gets a list of <see cref="Hazard"/>s that can be used as global hazards for this <see cref="Hazard"/>
		/// </summary>
		/// <returns></returns>
		public Hazard[] GetGlobalHazardOptionsForBinding()
		{
			List<Hazard> options = new List<Hazard>();

			BowTieCaseFile owningFile = OwningBowTieCaseFile;
			// If we don't have any local hazards, we need to have a global hazard, fill in the options
			if (!HasLocalHazard)
			{
				// Without local implementations this hazard may point at a global. The null value
				// comes first, then every other hazard with no global of its own, which matches
				// the checks in assertValidGlobalHazard.
				Hazard existingGlobal = GlobalHazard;

				// If we're not in a server file, or the current global hazard is available in a new project
				if (!owningFile.IsBowTieServerFile || (!existingGlobal.IsMissingLookup && owningFile.IsProjectNew))
				{
					options.Add(OwningBowTieCaseFile.HazardNullValue);
					// Every group is scanned. This hazard and any hazard that is itself a local
					// implementation are left out.
					foreach (BowTieGroup group in OwningBowTieCaseFile.BowTieGroupContainer.BowTieGroups)
						foreach (Hazard hazard in group.Hazards)
							if (hazard != this && hazard.GlobalHazard.IsNullValue)
								options.Add(hazard);
				}
				// Otherwise the current global hazard is the only option
				else
				{
					// In a server file, outside a new project, or when the current global lookup
					// is missing, the current value is the only choice, so the binding cannot
					// change it.
					options.Add(GlobalHazard);
				}
			}
			// If we have local hazards, we have to be a global hazard, our options are null, or ourself
			else
			{
				// A hazard that others implement cannot itself take a global, because
				// assertValidGlobalHazard refuses that while HasLocalHazard is true. Only the null
				// value is offered.
				options.Add(OwningBowTieCaseFile.HazardNullValue);
			}

			return options.ToArray();
		}
		#endregion

		#region Tree and connection properties
		/// <summary>
		/// The child collections
		/// </summary>
		public override IBowTieList Children
		{
			// Always a fresh empty list. Threats and consequences are reached through their own
			// collections, not Children.
			get { return new EntityList<Entity>(); }
		}

		/// <summary>
		/// Gets the <see cref="Threat"/>s leading up to the top event
		/// </summary>
		[CollectionType(typeof(Threat))]
		[PropertyDescription("#ItemType@m#")]
		public EntityList<Threat> Threats { get; private set; }

		/// <summary>
		/// Gets the <see cref="Consequence"/>s following from the top event
		/// </summary>
		[CollectionType(typeof(Consequence))]
		[PropertyDescription("#ItemType@m#")]
		public EntityList<Consequence> Consequences { get; private set; }

		/// <summary>
		/// Gets the <see cref="Operation"/>s this <see cref="Hazard"/> relates to
		/// </summary>
		[CollectionType(true, typeof(Operation))]
		[PropertyDescription("#ItemType@m#")]
		public EntityList<Operation> Operations { get; private set; }

		#endregion

		// Lopa properties or helper functions, these getters are not error checked. Be careful
		#region LOPA
		/// <summary>
		/// The required frequency of the Top Event occurring
		/// </summary>
		[Searchable(LicenseInfo = new BowTieCaseFile.LicenseEnum[] { BowTieCaseFile.LicenseEnum.Lopa }, UseAutoComplete = false, UseInSpellCheck = false, UseInTextSearch = false)]
		[PropertyDescription("Target frequency", PropertyCategory.Lopa)]
		[NumberFormat("0.####E+0")]
		public double LP_HazardAcceptanceCriteria
		{
			get { return lopaHazardAcceptanceCriteria; }
			// The setter only stores the target. lopaCurResult and lopaFutResult are not touched
			// here.
			set { EnsureWritable(); lopaHazardAcceptanceCriteria = value; }
		}

		/// <summary>
		/// The sum of frequencies from each <see cref="Threat"/> in this <see cref="Hazard"/>
		/// </summary>
		[PropertyInfo(ExcludeFromExtraInfo = false, LicenseInfo = new BowTieCaseFile.LicenseEnum[] { BowTieCaseFile.LicenseEnum.Lopa })]
		[PropertyDescription("Current total top event frequency", PropertyCategory.Lopa)]
		[NumberFormat("0.####E+0")]
		public double LP_CurHazardFrequency
		{
			get { return lopaCurFrequency; }
		}

		/// <summary>
		/// The difference between <see cref="LP_CurHazardFrequency"/> and desired <see cref="LP_HazardAcceptanceCriteria"/>
		/// </summary>
		[PropertyInfo(ExcludeFromExtraInfo = false, LicenseInfo = new BowTieCaseFile.LicenseEnum[] { BowTieCaseFile.LicenseEnum.Lopa })]
		[PropertyDescription("Current gap", PropertyCategory.Lopa)]
		[NumberFormat("0.####E+0")]
		public double LP_CurGap
		{
			get { return LopaUtils.Gap(LP_HazardAcceptanceCriteria, LP_CurHazardFrequency); }
		}

		/// <summary>
		/// The ratio produced from <see cref="LP_CurHazardFrequency"/> divided by desired <see cref="LP_HazardAcceptanceCriteria"/>
		/// </summary>
		[PropertyInfo(ExcludeFromExtraInfo = false, LicenseInfo = new BowTieCaseFile.LicenseEnum[] { BowTieCaseFile.LicenseEnum.Lopa })]
		[PropertyDescription("Current gap ratio", PropertyCategory.Lopa)]
		[NumberFormat("0.####E+0")]
		public double LP_CurGapRatio
		{
			get { return LopaUtils.GapRatio(LP_HazardAcceptanceCriteria, LP_CurHazardFrequency); }
		}

		/// <summary>
		/// Whether <see cref="LP_CurHazardFrequency"/> is less than or equal to <see cref="LP_HazardAcceptanceCriteria"/> 
		/// </summary>
		[PropertyInfo(LicenseInfo = new BowTieCaseFile.LicenseEnum[] { BowTieCaseFile.LicenseEnum.Lopa }, SupportsColoring = true, ExcludeFromExtraInfo = false)]
		[PropertyDescription("Current frequency acceptable?", PropertyCategory.Lopa)]
		public LopaResult LP_CurHazardAcceptanceCriteriaMet
		{
			get
			{
				// With StrictValidation off, Unknown is reported as the configured False result,
				// so readers never see Unknown. With it on, the stored result passes through.
				LopaResult result = lopaCurResult; // IF CHANGE, UPDATE LopaHazardControl.UpdateDisplay()

				// if not strict, don't allow unknown
				if (!OwningBowTieCaseFile.LopaConfig.StrictValidation && result.IsUnknown)
					return OwningBowTieCaseFile.LopaConfig.False;

				return result;
			}
		}

		/// <summary>
		/// The sum of frequencies from each <see cref="Threat"/> in this <see cref="Hazard"/>
		/// </summary>
		[PropertyInfo(ExcludeFromExtraInfo = false, LicenseInfo = new BowTieCaseFile.LicenseEnum[] { BowTieCaseFile.LicenseEnum.Lopa })]
		[PropertyDescription("Future total top event frequency", PropertyCategory.Lopa)]
		[NumberFormat("0.####E+0")]
		public double LP_FutHazardFrequency
		{
			get { return lopaFutFrequency; }
		}

		/// <summary>
		/// Whether <see cref="LP_FutHazardFrequency"/> is less than or equal to <see cref="LP_HazardAcceptanceCriteria"/> 
		/// </summary>
		[PropertyInfo(LicenseInfo = new BowTieCaseFile.LicenseEnum[] { BowTieCaseFile.LicenseEnum.Lopa }, SupportsColoring = true, ExcludeFromExtraInfo = false)]
		[PropertyDescription("Future frequency acceptable?", PropertyCategory.Lopa)]
		public LopaResult LP_FutHazardAcceptanceCriteriaMet
		{
			get
			{
				// Same Unknown-to-False mapping as LP_CurHazardAcceptanceCriteriaMet.
				LopaResult result = lopaFutResult; // IF CHANGE, UPDATE LopaHazardControl.UpdateDisplay()

				// if not strict, don't allow unknown
				if (!OwningBowTieCaseFile.LopaConfig.StrictValidation && result.IsUnknown)
					return OwningBowTieCaseFile.LopaConfig.False;

				return result;
			}
		}

		/// <summary>
		/// The difference between <see cref="LP_FutHazardFrequency"/> and desired <see cref="LP_HazardAcceptanceCriteria"/>
		/// </summary>
		[PropertyInfo(ExcludeFromExtraInfo = false, LicenseInfo = new BowTieCaseFile.LicenseEnum[] { BowTieCaseFile.LicenseEnum.Lopa })]
		[PropertyDescription("Future gap", PropertyCategory.Lopa)]
		[NumberFormat("0.####E+0")]
		public double LP_FutGap
		{
			get { return LopaUtils.Gap(LP_HazardAcceptanceCriteria, LP_FutHazardFrequency); }
		}

		/// <summary>
		/// The ratio produced from <see cref="LP_FutHazardFrequency"/> divided by desired <see cref="LP_HazardAcceptanceCriteria"/>
		/// </summary>
		[PropertyInfo(ExcludeFromExtraInfo = false, LicenseInfo = new BowTieCaseFile.LicenseEnum[] { BowTieCaseFile.LicenseEnum.Lopa })]
		[PropertyDescription("Future gap ratio", PropertyCategory.Lopa)]
		[NumberFormat("0.####E+0")]
		public double LP_FutGapRatio
		{
			get { return LopaUtils.GapRatio(LP_HazardAcceptanceCriteria, LP_FutHazardFrequency); }
		}

		/// <summary>
		/// Help information related to LOPA for this <see cref="Hazard"/>
		/// </summary>
		[PropertyDescription("The initiating event frequency is the frequency of the #Threat@sl# without taking #BowTieControl@ml# / IPLs into account.", PropertyCategory.Lopa)]
		public String LP_HelpText
		{
			get { return GetPropertyDescription("LP_HelpText"); }
		}
		#endregion

		// message methods
		private void onBeforeAddThreat(object sender, CollectionModifiedEventArgs eargs)
		{
			// The hard cast holds because this list only accepts Threat items.
			Threat newItem = (Threat)eargs.Item;
			foreach (BowTieControl ctrl in newItem.BowTieControls)
				ctrl.UpdateGlobalControlForHazard(this);
		}

		private void onBeforeAddConsequence(object sender, CollectionModifiedEventArgs eargs)
		{
			Consequence newItem = (Consequence)eargs.Item;
			foreach (BowTieControl ctrl in newItem.BowTieControls)
				ctrl.UpdateGlobalControlForHazard(this);
		}

		private void onRemoveConsequence(object sender, CollectionModifiedEventArgs eargs)
		{
			Consequence? item = eargs.Item as Consequence;

			if (item != null)
			{
				// Unsubscribes before recalculating, so the removed consequence no longer triggers
				// updates.
				item.PropertiesChanged -= item_PropertiesChanged;
				UpdateRiskAssessmentsFromConsequences();
			}
		}

		private void onAddConsequence(object sender, CollectionModifiedEventArgs eargs)
		{
			Consequence? item = eargs.Item as Consequence;

			if (item != null)
			{
				// Subscribes so later edits to the consequence recalculate the hazard's
				// assessments.
				item.PropertiesChanged += item_PropertiesChanged;
				UpdateRiskAssessmentsFromConsequences();
			}
		}

		void item_PropertiesChanged(object sender, EventArgs e)
		{
			UpdateRiskAssessmentsFromConsequences();
		}

		private void riskMatrix_MatrixChanged(object sender, EventArgs e)
		{
			// Clears the cached description only when this hazard has a non-empty initial or
			// residual assessment on the changed matrix.
			RiskMatrixData modifiedMatrix = (RiskMatrixData)sender;

			if (modifiedMatrix == OwningBowTieCaseFile.RiskMatrix1)
			{
				if (RiskAssessment1 != null && RiskAssessment1.Length > 0)
					clearCachedDescription();
				if (ResidualRiskAssessment1 != null && ResidualRiskAssessment1.Length > 0)
					clearCachedDescription();
			}
			else if (modifiedMatrix == OwningBowTieCaseFile.RiskMatrix2)
			{
				if (RiskAssessment2 != null && RiskAssessment2.Length > 0)
					clearCachedDescription();
				if (ResidualRiskAssessment2 != null && ResidualRiskAssessment2.Length > 0)
					clearCachedDescription();
			}
			else if (modifiedMatrix == OwningBowTieCaseFile.RiskMatrix3)
			{
				if (RiskAssessment3 != null && RiskAssessment3.Length > 0)
					clearCachedDescription();
				if (ResidualRiskAssessment3 != null && ResidualRiskAssessment3.Length > 0)
					clearCachedDescription();
			}
			else if (modifiedMatrix == OwningBowTieCaseFile.RiskMatrix4)
			{
				if (RiskAssessment4 != null && RiskAssessment4.Length > 0)
					clearCachedDescription();
				if (ResidualRiskAssessment4 != null && ResidualRiskAssessment4.Length > 0)
					clearCachedDescription();
			}
			else if (modifiedMatrix == OwningBowTieCaseFile.RiskMatrix5)
			{
				if (RiskAssessment5 != null && RiskAssessment5.Length > 0)
					clearCachedDescription();
				if (ResidualRiskAssessment5 != null && ResidualRiskAssessment5.Length > 0)
					clearCachedDescription();
			}
			else if (modifiedMatrix == OwningBowTieCaseFile.RiskMatrix6)
			{
				if (RiskAssessment6 != null && RiskAssessment6.Length > 0)
					clearCachedDescription();
				if (ResidualRiskAssessment6 != null && ResidualRiskAssessment6.Length > 0)
					clearCachedDescription();
			}
			else if (modifiedMatrix == OwningBowTieCaseFile.RiskMatrix7)
			{
				if (RiskAssessment7 != null && RiskAssessment7.Length > 0)
					clearCachedDescription();
				if (ResidualRiskAssessment7 != null && ResidualRiskAssessment7.Length > 0)
					clearCachedDescription();
			}
			else if (modifiedMatrix == OwningBowTieCaseFile.RiskMatrix8)
			{
				if (RiskAssessment8 != null && RiskAssessment8.Length > 0)
					clearCachedDescription();
				if (ResidualRiskAssessment8 != null && ResidualRiskAssessment8.Length > 0)
					clearCachedDescription();
			}
		}

		// -- width/length methods --------------------------------------
		private bool leftCollapsed = false;
		public Boolean LeftCollapsed
		{
			get { return leftCollapsed; }
			set
			{
				if (leftCollapsed != value)
				{
					leftCollapsed = value;
					// Raised only on a real change, so repeated expand calls add no events.
					RaiseCollapsedChanged(this, new EventArgs());
				}
			}
		}

		private bool rightCollapsed = false;
		public Boolean RightCollapsed
		{
			get { return rightCollapsed; }
			set
			{
				if (rightCollapsed != value)
				{
					rightCollapsed = value;
					RaiseCollapsedChanged(this, new EventArgs());
				}
			}
		}

		public void ExpandLeftRecursive()
		{
			// ExpandLeft opens its own suspend inside this one, so Begin and End calls nest and
			// must stay paired.
			OwningBowTieCaseFile.BeginGraphableSuspend();
			ExpandLeft();
			foreach (Threat threat in Threats)
				threat.ExpandRecursive();
			OwningBowTieCaseFile.EndGraphableSuspend();
		}

		public void ExpandLeft()
		{
			OwningBowTieCaseFile.BeginGraphableSuspend();
			LeftCollapsed = false;
			OwningBowTieCaseFile.EndGraphableSuspend();
		}

		public void CollapseLeftRecursive()
		{
			OwningBowTieCaseFile.BeginGraphableSuspend();
			// An empty side is never marked collapsed, which matches Deserialize resetting the
			// flags when a side has no items.
			if (Threats.Count > 0)
				LeftCollapsed = true;
			foreach (Threat threat in Threats)
				threat.CollapseRecursive();
			OwningBowTieCaseFile.EndGraphableSuspend();
		}

		public void ExpandRightRecursive()
		{
			OwningBowTieCaseFile.BeginGraphableSuspend();
			ExpandRight();
			foreach (Consequence con in Consequences)
				con.ExpandRecursive();
			OwningBowTieCaseFile.EndGraphableSuspend();
		}

		public void ExpandRight()
		{
			OwningBowTieCaseFile.BeginGraphableSuspend();
			RightCollapsed = false;
			OwningBowTieCaseFile.EndGraphableSuspend();
		}

		public void CollapseRightRecursive()
		{
			OwningBowTieCaseFile.BeginGraphableSuspend();
			if (Consequences.Count > 0)
				RightCollapsed = true;
			foreach (Consequence con in Consequences)
				con.CollapseRecursive();
			OwningBowTieCaseFile.EndGraphableSuspend();
		}

		/// <summary>
		/// Levels outside 1 to 6 throw before any collapsed state changes.
		/// </summary>
		public void SetExpandCollapseLevel(int n)
		{
			if (n < 1 || n > 6)
				throw new ApplicationException("Unknown expand/collapse level");

			// Everything is collapsed first, so the result does not depend on the previous state.
			OwningBowTieCaseFile.BeginGraphableSuspend();
			// First - collapse everything, then expand down to where we need to go
			CollapseLeftRecursive();
			CollapseRightRecursive();

			// now, expand out based on req'd level
			setNonConnectionCollapsedState(n);
			OwningBowTieCaseFile.EndGraphableSuspend();
		}

		private void setNonConnectionCollapsedState(int currentLevel)
		{
			// left hand side
			if (currentLevel >= 3)
			{
				// Level 1 leaves both sides collapsed. Level 2 opens the sides only. Level 3 and
				// up also expand threats and consequences, and deeper levels continue in
				// setNonConnectionCollapsedState.
				foreach (Threat threat in Threats)
					setNonConnectionCollapsedState(threat, currentLevel, 3);
			}
			if (currentLevel >= 2)
				LeftCollapsed = false;


			// right hand side
			if (currentLevel >= 3)
			{
				foreach (Consequence con in Consequences)
					setNonConnectionCollapsedState(con, currentLevel, 3);
			}
			if (currentLevel >= 2)
				RightCollapsed = false;
		}

		/// <summary>
		/// Sets node expanded, then recurses while its depth is below the level, or at every depth
		/// for level 6. Example, level 4: threats and consequences at depth 3 and their children at
		/// depth 4 are expanded. Nodes at depth 5 are untouched and keep the state the collapse
		/// pass left.
		/// </summary>
		private void setNonConnectionCollapsedState(GraphableEntity node, int currentLevel, int nextDepth)
		{
			node.Collapsed = false;

			// More expanding needed
			if (currentLevel > nextDepth || currentLevel == 6)
			{
				foreach (GraphableEntity ctrl in node.Children)
					setNonConnectionCollapsedState(ctrl, currentLevel, nextDepth + 1);
			}
		}

		// -- x/r validation methods -------------------------------------------------------------------
		/// <summary>
		/// Validates that the hazard has a name and top event
		/// </summary>
		/// <returns>Any validation errors encountered</returns>
		public override ValidationError[] Validate()
		{
			List<ValidationError> errors = new List<ValidationError>();
			// Only null or zero length fails. A name or top event of spaces passes.
			if (name == null || name.Length == 0)
				errors.Add(new ValidationError(this, "Name", LocalizedStrings.Validation_CannotBeEmpty));
			if (topEvent == null || topEvent.Length == 0)
				errors.Add(new ValidationError(this, "TopEvent", LocalizedStrings.Validation_CannotBeEmpty));
			return errors.ToArray();
		}

		/// <summary>
		/// Gets a string representation of this <see cref="Hazard"/>
		/// </summary>
		public override string Text
		{
			get
			{
				// A null part concatenates as empty. Example: code "H1", name "Fire", top event
				// "Loss" gives "H1 Fire / Loss".
				return this.code + " " + this.name + " / " + this.topEvent;
			}
		}

		public string ShortenedText
		{
			get
			{
				if (IsNullValue)
					return Text;

				string parentText = Parent == null ? "" : Parent.Text.Trim();
				// Trimmed, so an empty code and an empty name give "", not " ".
				string hazardText = (this.code + " " + this.name).Trim();

				// Valid parent, but hazard is empty (when creating a new item)
				string descriptionAndParent = "";
				// Example: parent "G", code "H1", empty name, top event "Loss" gives "Loss (G /
				// H1)". With no parent text and no code or name, only the top event is returned.
				if (parentText != "" && hazardText != "")
					descriptionAndParent = parentText + " / " + hazardText;
				else if (parentText == "" && hazardText != "")
					descriptionAndParent = hazardText;
				else if (parentText != "" && hazardText == "")
					descriptionAndParent = parentText;

				// Neither is valid
				if (descriptionAndParent == "")
					return topEvent;
				else
					return topEvent + " (" + descriptionAndParent + ")";
			}
		}
		/// <summary>
		/// Gets the index of the image for tree view items
		/// </summary>
		public override Entity.ImageIndex TreeViewImageIndex { get { return Entity.ImageIndex.BallRed; } }

		/// <summary>
		/// Populates a column header list for list view use
		/// </summary>
		/// <returns></returns>
		public override AbstractListViewColumn[] CreateColumnHeaders()
		{
			// Each named matrix adds two columns: the bracketed name for the initial assessment,
			// then the plain name for the residual. CreateListViewItem must add sub-items under
			// the same MatrixName test and in the same order, or values land under the wrong
			// headers. A matrix with an empty name gets no columns.
			List<AbstractListViewColumn> subItems = new List<AbstractListViewColumn>();

			AbstractListViewColumn subItem = new AbstractListViewColumn();
			subItem.Text = GetPropertyDescription("Code");
			subItems.Add(subItem);

			subItem = new AbstractListViewColumn();
			subItem.Text = GetPropertyDescription("Name");
			subItems.Add(subItem);

			subItem = new AbstractListViewColumn();
			subItem.Text = GetPropertyDescription("TopEvent");
			subItems.Add(subItem);

			// RiskMatrix1
			if (OwningBowTieCaseFile.RiskMatrix1.MatrixName != "")
			{
				subItem = new AbstractListViewColumn();
				subItem.Text = String.Format("[{0}]", OwningBowTieCaseFile.RiskMatrix1.MatrixName);
				subItems.Add(subItem);
				subItem = new AbstractListViewColumn();
				subItem.Text = OwningBowTieCaseFile.RiskMatrix1.MatrixName;
				subItems.Add(subItem);
			}

			// Risk matrix 2
			if (OwningBowTieCaseFile.RiskMatrix2.MatrixName != "")
			{
				subItem = new AbstractListViewColumn();
				subItem.Text = String.Format("[{0}]", OwningBowTieCaseFile.RiskMatrix2.MatrixName);
				subItems.Add(subItem);
				subItem = new AbstractListViewColumn();
				subItem.Text = OwningBowTieCaseFile.RiskMatrix2.MatrixName;
				subItems.Add(subItem);
			}

			// Risk matrix 3
			if (OwningBowTieCaseFile.RiskMatrix3.MatrixName != "")
			{
				subItem = new AbstractListViewColumn();
				subItem.Text = String.Format("[{0}]", OwningBowTieCaseFile.RiskMatrix3.MatrixName);
				subItems.Add(subItem);
				subItem = new AbstractListViewColumn();
				subItem.Text = OwningBowTieCaseFile.RiskMatrix3.MatrixName;
				subItems.Add(subItem);
			}

			// Risk matrix 4
			if (OwningBowTieCaseFile.RiskMatrix4.MatrixName != "")
			{
				subItem = new AbstractListViewColumn();
				subItem.Text = String.Format("[{0}]", OwningBowTieCaseFile.RiskMatrix4.MatrixName);
				subItems.Add(subItem);
				subItem = new AbstractListViewColumn();
				subItem.Text = OwningBowTieCaseFile.RiskMatrix4.MatrixName;
				subItems.Add(subItem);
			}

			// Risk matrix 5
			if (OwningBowTieCaseFile.RiskMatrix5.MatrixName != "")
			{
				subItem = new AbstractListViewColumn();
				subItem.Text = String.Format("[{0}]", OwningBowTieCaseFile.RiskMatrix5.MatrixName);
				subItems.Add(subItem);
				subItem = new AbstractListViewColumn();
				subItem.Text = OwningBowTieCaseFile.RiskMatrix5.MatrixName;
				subItems.Add(subItem);
			}

			// Risk matrix 6
			if (OwningBowTieCaseFile.RiskMatrix6.MatrixName != "")
			{
				subItem = new AbstractListViewColumn();
				subItem.Text = String.Format("[{0}]", OwningBowTieCaseFile.RiskMatrix6.MatrixName);
				subItems.Add(subItem);
				subItem = new AbstractListViewColumn();
				subItem.Text = OwningBowTieCaseFile.RiskMatrix6.MatrixName;
				subItems.Add(subItem);
			}

			// Risk matrix 7
			if (OwningBowTieCaseFile.RiskMatrix7.MatrixName != "")
			{
				subItem = new AbstractListViewColumn();
				subItem.Text = String.Format("[{0}]", OwningBowTieCaseFile.RiskMatrix7.MatrixName);
				subItems.Add(subItem);
				subItem = new AbstractListViewColumn();
				subItem.Text = OwningBowTieCaseFile.RiskMatrix7.MatrixName;
				subItems.Add(subItem);
			}

			// Risk matrix 8
			if (OwningBowTieCaseFile.RiskMatrix8.MatrixName != "")
			{
				subItem = new AbstractListViewColumn();
				subItem.Text = String.Format("[{0}]", OwningBowTieCaseFile.RiskMatrix8.MatrixName);
				subItems.Add(subItem);
				subItem = new AbstractListViewColumn();
				subItem.Text = OwningBowTieCaseFile.RiskMatrix8.MatrixName;
				subItems.Add(subItem);
			}

			return subItems.ToArray();
		}

		/// <summary>
		/// Creates a list view item for this <see cref="Hazard"/> that includes various properties
		/// </summary>
		/// <returns>The hazard's list view item</returns>
		public override AbstractListViewItem CreateListViewItem()
		{
			AbstractListViewItem item = new AbstractListViewItem(this.Code);
			item.SubItems.Add(new AbstractListViewSubItem(this.Name));
			item.SubItems.Add(new AbstractListViewSubItem(this.TopEvent));

			AbstractListViewSubItem subItem;
			string format;
			Color backColor;
			Color foreColor;

			BowTieCaseFile owningbtxp = OwningBowTieCaseFile;
			// RiskMatrix1
			if (OwningBowTieCaseFile.RiskMatrix1.MatrixName != "")
			{
				// Only non-empty initial codes are bracketed, so an unassessed cell stays blank
				// instead of "[]". Example: "X" becomes "[X]". Residual codes are shown
				// unbracketed, matching the headers.
				format = owningbtxp.RiskMatrix1.GetAssessmentDisplayCode(this.RiskAssessment1);
				format = format != "" ? String.Format("[{0}]", format) : "";
				subItem = new AbstractListViewSubItem(format);
				item.SubItems.Add(subItem);
				owningbtxp.RiskMatrix1.GetRiskAssessmentColors(this.RiskAssessment1, out backColor, out foreColor);
				subItem.BackColor = backColor;
				subItem.ForeColor = foreColor;

				subItem = new AbstractListViewSubItem(owningbtxp.RiskMatrix1.GetAssessmentDisplayCode(this.ResidualRiskAssessment1));
				item.SubItems.Add(subItem);
				owningbtxp.RiskMatrix1.GetRiskAssessmentColors(this.ResidualRiskAssessment1, out backColor, out foreColor);
				subItem.BackColor = backColor;
				subItem.ForeColor = foreColor;
			}

			// Risk matrix 2
			if (OwningBowTieCaseFile.RiskMatrix2.MatrixName != "")
			{
				format = owningbtxp.RiskMatrix2.GetAssessmentDisplayCode(this.RiskAssessment2);
				format = format != "" ? String.Format("[{0}]", format) : "";
				subItem = new AbstractListViewSubItem(format);
				item.SubItems.Add(subItem);
				owningbtxp.RiskMatrix2.GetRiskAssessmentColors(this.RiskAssessment2, out backColor, out foreColor);
				subItem.BackColor = backColor;
				subItem.ForeColor = foreColor;

				subItem = new AbstractListViewSubItem(owningbtxp.RiskMatrix2.GetAssessmentDisplayCode(this.ResidualRiskAssessment2));
				item.SubItems.Add(subItem);
				owningbtxp.RiskMatrix2.GetRiskAssessmentColors(this.ResidualRiskAssessment2, out backColor, out foreColor);
				subItem.BackColor = backColor;
				subItem.ForeColor = foreColor;
			}

			// Risk Matrix 3
			if (OwningBowTieCaseFile.RiskMatrix3.MatrixName != "")
			{
				format = owningbtxp.RiskMatrix3.GetAssessmentDisplayCode(this.RiskAssessment3);
				format = format != "" ? String.Format("[{0}]", format) : "";
				subItem = new AbstractListViewSubItem(format);
				item.SubItems.Add(subItem);
				owningbtxp.RiskMatrix3.GetRiskAssessmentColors(this.RiskAssessment3, out backColor, out foreColor);
				subItem.BackColor = backColor;
				subItem.ForeColor = foreColor;

				subItem = new AbstractListViewSubItem(owningbtxp.RiskMatrix3.GetAssessmentDisplayCode(this.ResidualRiskAssessment3));
				item.SubItems.Add(subItem);
				owningbtxp.RiskMatrix3.GetRiskAssessmentColors(this.ResidualRiskAssessment3, out backColor, out foreColor);
				subItem.BackColor = backColor;
				subItem.ForeColor = foreColor;
			}

			// Risk matrix 4
			if (OwningBowTieCaseFile.RiskMatrix4.MatrixName != "")
			{
				format = owningbtxp.RiskMatrix4.GetAssessmentDisplayCode(this.RiskAssessment4);
				format = format != "" ? String.Format("[{0}]", format) : "";
				subItem = new AbstractListViewSubItem(format);
				item.SubItems.Add(subItem);
				owningbtxp.RiskMatrix4.GetRiskAssessmentColors(this.RiskAssessment4, out backColor, out foreColor);
				subItem.BackColor = backColor;
				subItem.ForeColor = foreColor;

				subItem = new AbstractListViewSubItem(owningbtxp.RiskMatrix4.GetAssessmentDisplayCode(this.ResidualRiskAssessment4));
				item.SubItems.Add(subItem);
				owningbtxp.RiskMatrix4.GetRiskAssessmentColors(this.ResidualRiskAssessment4, out backColor, out foreColor);
				subItem.BackColor = backColor;
				subItem.ForeColor = foreColor;
			}

			// Risk Matrix 5
			if (OwningBowTieCaseFile.RiskMatrix5.MatrixName != "")
			{
				format = owningbtxp.RiskMatrix5.GetAssessmentDisplayCode(this.RiskAssessment5);
				format = format != "" ? String.Format("[{0}]", format) : "";
				subItem = new AbstractListViewSubItem(format);
				item.SubItems.Add(subItem);
				owningbtxp.RiskMatrix5.GetRiskAssessmentColors(this.RiskAssessment5, out backColor, out foreColor);
				subItem.BackColor = backColor;
				subItem.ForeColor = foreColor;

				subItem = new AbstractListViewSubItem(owningbtxp.RiskMatrix5.GetAssessmentDisplayCode(this.ResidualRiskAssessment5));
				item.SubItems.Add(subItem);
				owningbtxp.RiskMatrix5.GetRiskAssessmentColors(this.ResidualRiskAssessment5, out backColor, out foreColor);
				subItem.BackColor = backColor;
				subItem.ForeColor = foreColor;
			}

			// Risk Matrix 6
			if (OwningBowTieCaseFile.RiskMatrix6.MatrixName != "")
			{
				format = owningbtxp.RiskMatrix6.GetAssessmentDisplayCode(this.RiskAssessment6);
				format = format != "" ? String.Format("[{0}]", format) : "";
				subItem = new AbstractListViewSubItem(format);
				item.SubItems.Add(subItem);
				owningbtxp.RiskMatrix6.GetRiskAssessmentColors(this.RiskAssessment6, out backColor, out foreColor);
				subItem.BackColor = backColor;
				subItem.ForeColor = foreColor;

				subItem = new AbstractListViewSubItem(owningbtxp.RiskMatrix6.GetAssessmentDisplayCode(this.ResidualRiskAssessment6));
				item.SubItems.Add(subItem);
				owningbtxp.RiskMatrix6.GetRiskAssessmentColors(this.ResidualRiskAssessment6, out backColor, out foreColor);
				subItem.BackColor = backColor;
				subItem.ForeColor = foreColor;
			}

			// Risk Matrix 7
			if (OwningBowTieCaseFile.RiskMatrix7.MatrixName != "")
			{
				format = owningbtxp.RiskMatrix7.GetAssessmentDisplayCode(this.RiskAssessment7);
				format = format != "" ? String.Format("[{0}]", format) : "";
				subItem = new AbstractListViewSubItem(format);
				item.SubItems.Add(subItem);
				owningbtxp.RiskMatrix7.GetRiskAssessmentColors(this.RiskAssessment7, out backColor, out foreColor);
				subItem.BackColor = backColor;
				subItem.ForeColor = foreColor;

				subItem = new AbstractListViewSubItem(owningbtxp.RiskMatrix7.GetAssessmentDisplayCode(this.ResidualRiskAssessment7));
				item.SubItems.Add(subItem);
				owningbtxp.RiskMatrix7.GetRiskAssessmentColors(this.ResidualRiskAssessment7, out backColor, out foreColor);
				subItem.BackColor = backColor;
				subItem.ForeColor = foreColor;
			}
			

			// Risk Matrix 8
			if (OwningBowTieCaseFile.RiskMatrix8.MatrixName != "")
			{
				format = owningbtxp.RiskMatrix8.GetAssessmentDisplayCode(this.RiskAssessment8);
				format = format != "" ? String.Format("[{0}]", format) : "";
				subItem = new AbstractListViewSubItem(format);
				item.SubItems.Add(subItem);
				owningbtxp.RiskMatrix8.GetRiskAssessmentColors(this.RiskAssessment8, out backColor, out foreColor);
				subItem.BackColor = backColor;
				subItem.ForeColor = foreColor;

				subItem = new AbstractListViewSubItem(owningbtxp.RiskMatrix8.GetAssessmentDisplayCode(this.ResidualRiskAssessment8));
				item.SubItems.Add(subItem);
				owningbtxp.RiskMatrix8.GetRiskAssessmentColors(this.ResidualRiskAssessment8, out backColor, out foreColor);
				subItem.BackColor = backColor;
				subItem.ForeColor = foreColor;
			}

			

			// add tag and return
			item.Tag = this;
			return item;
		}

		public override bool LeftToRight
		{
			// Throws on every read, so code walking the diagram must test for Hazard before
			// reading this.
			get { throw new ArgumentException("LeftToRight should never be called on a hazard"); }
		}

		// -- checking risk assessment methods ------------------------------------
		/// <summary>
		/// Gets whether this <see cref="Hazard"/> has either an initial or residual risk assessment for any matrix
		/// </summary>
		public bool HasAnyRisksAssessed
		{
			get
			{
				if (HasAnyInitialRisksAssessed) return true;
				if (HasAnyResidualRisksAssessed) return true;
				return false;
			}
		}

		/// <summary>
		/// Gets whether this <see cref="Hazard"/> has an initial risk assessment for any matrix
		/// </summary>
		public bool HasAnyInitialRisksAssessed
		{
			get
			{
				// Validity is judged by each matrix through IsValidAssessment, not just by the
				// string being non-empty.
				if (BowTieCaseFile.IsValidAssessment(OwningBowTieCaseFile.RiskMatrix1, RiskAssessment1)) return true;
				if (BowTieCaseFile.IsValidAssessment(OwningBowTieCaseFile.RiskMatrix2, RiskAssessment2)) return true;
				if (BowTieCaseFile.IsValidAssessment(OwningBowTieCaseFile.RiskMatrix3, RiskAssessment3)) return true;
				if (BowTieCaseFile.IsValidAssessment(OwningBowTieCaseFile.RiskMatrix4, RiskAssessment4)) return true;
				if (BowTieCaseFile.IsValidAssessment(OwningBowTieCaseFile.RiskMatrix5, RiskAssessment5)) return true;
				if (BowTieCaseFile.IsValidAssessment(OwningBowTieCaseFile.RiskMatrix6, RiskAssessment6)) return true;
				if (BowTieCaseFile.IsValidAssessment(OwningBowTieCaseFile.RiskMatrix7, RiskAssessment7)) return true;
				if (BowTieCaseFile.IsValidAssessment(OwningBowTieCaseFile.RiskMatrix8, RiskAssessment8)) return true;
				return false;
			}
		}

		/// <summary>
		/// Gets whether this <see cref="Hazard"/> has a residual risk assessment for any matrix
		/// </summary>
		public bool HasAnyResidualRisksAssessed
		{
			get
			{
				if (BowTieCaseFile.IsValidAssessment(OwningBowTieCaseFile.RiskMatrix1, ResidualRiskAssessment1)) return true;
				if (BowTieCaseFile.IsValidAssessment(OwningBowTieCaseFile.RiskMatrix2, ResidualRiskAssessment2)) return true;
				if (BowTieCaseFile.IsValidAssessment(OwningBowTieCaseFile.RiskMatrix3, ResidualRiskAssessment3)) return true;
				if (BowTieCaseFile.IsValidAssessment(OwningBowTieCaseFile.RiskMatrix4, ResidualRiskAssessment4)) return true;
				if (BowTieCaseFile.IsValidAssessment(OwningBowTieCaseFile.RiskMatrix5, ResidualRiskAssessment5)) return true;
				if (BowTieCaseFile.IsValidAssessment(OwningBowTieCaseFile.RiskMatrix6, ResidualRiskAssessment6)) return true;
				if (BowTieCaseFile.IsValidAssessment(OwningBowTieCaseFile.RiskMatrix7, ResidualRiskAssessment7)) return true;
				if (BowTieCaseFile.IsValidAssessment(OwningBowTieCaseFile.RiskMatrix8, ResidualRiskAssessment8)) return true;
				return false;
			}
		}

		internal void UpdateRiskAssessmentsFromConsequences()
		{
			// not needed when loading
			if (OwningBowTieCaseFile.IsDeserializing)
				return;

			if (!setRAFromConsequences)
				return;

			if (IsReadOnly)
				return;

			// The flag lets the sixteen setters below pass
			// assertAllowedToSetExplicitRiskAssessment while SetRAFromConsequences is on. It is
			// cleared only at the end of this method.
			isInRecalculateRAFromConsequences = true;

			int[,] maxAssessments;
			int[,] maxResidualAssessments;
			// Row i holds the results for matrix i + 1. Columns 1 and 2 are the coordinates that
			// GetStringFromCoords turns into the stored assessment string.
			OwningBowTieCaseFile.GetMaxRiskAssessments(Consequences, out maxAssessments, out maxResidualAssessments);

			// setup intermediate variables
			string?[] riskAssessments = new string[] { RiskAssessment1, RiskAssessment2, RiskAssessment3, RiskAssessment4, RiskAssessment5, RiskAssessment6, RiskAssessment7, RiskAssessment8 };
			string?[] residualRiskAssessments = new string[] { ResidualRiskAssessment1, ResidualRiskAssessment2, ResidualRiskAssessment3, ResidualRiskAssessment4, ResidualRiskAssessment5, ResidualRiskAssessment6, ResidualRiskAssessment7, ResidualRiskAssessment8 };

			bool modified = false;
			for (int i = 0; i < 8; i++)
			{
				string? assessment = RiskMatrixData.GetStringFromCoords(maxAssessments[i, 1], maxAssessments[i, 2]);
				if (riskAssessments[i] != assessment)
				{
					riskAssessments[i] = assessment;
					modified = true;
				}

				string? residualAssessment = RiskMatrixData.GetStringFromCoords(maxResidualAssessments[i, 1], maxResidualAssessments[i, 2]);
				if (residualRiskAssessments[i] != residualAssessment)
				{
					residualRiskAssessments[i] = residualAssessment;
					modified = true;
				}
			}

			// All sixteen properties are written back through their setters. Setters ignore
			// unchanged values, so only real changes reach the checks. modified only decides
			// whether the cached description is cleared.
			RiskAssessment1 = riskAssessments[0];
			RiskAssessment2 = riskAssessments[1];
			RiskAssessment3 = riskAssessments[2];
			RiskAssessment4 = riskAssessments[3];
			RiskAssessment5 = riskAssessments[4];
			RiskAssessment6 = riskAssessments[5];
			RiskAssessment7 = riskAssessments[6];
			RiskAssessment8 = riskAssessments[7];
			ResidualRiskAssessment1 = residualRiskAssessments[0];
			ResidualRiskAssessment2 = residualRiskAssessments[1];
			ResidualRiskAssessment3 = residualRiskAssessments[2];
			ResidualRiskAssessment4 = residualRiskAssessments[3];
			ResidualRiskAssessment5 = residualRiskAssessments[4];
			ResidualRiskAssessment6 = residualRiskAssessments[5];
			ResidualRiskAssessment7 = residualRiskAssessments[6];
			ResidualRiskAssessment8 = residualRiskAssessments[7];

			if (modified)
				clearCachedDescription();

			isInRecalculateRAFromConsequences = false;
		}

		/// <summary>
		/// Throws InvalidOperationException only when SetRAFromConsequences is on and none of these
		/// cases apply: loading, undo, redo, cloning, a recalculation in progress, or CancelEdit.
		/// Keep the exemptions ahead of the final check.
		/// </summary>
		private void assertAllowedToSetExplicitRiskAssessment()
		{
			// always allowed while the file is loading
			if (OwningBowTieCaseFile.IsDeserializing)
				return;

			// if we've been explicitly reading and writing risk assessments, ignore consequences
			if (CommandManager.Inst.IsCommandManagerUndoing)
				return;
			if (CommandManager.Inst.IsCommandManagerRedoing)
				return;
			if (CommandManager.Inst.InCloningOperation)
				return;

			if (isInRecalculateRAFromConsequences)
				return;

			if (hackSetRAFromConsequences)
				return;

			// we can only explicitly set these values if this bool is false
			if (setRAFromConsequences)
				throw new InvalidOperationException("Risk Assessments should be calculated from Consequences");
		}

		bool isInRecalculateRAFromConsequences = false;
		// hack to allow us to explicitly set RAs from DataBackLinks (need them to dirty the file)
		bool hackSetRAFromConsequences = false;
		/// <summary>
		/// While base.CancelEdit runs, risk-assessment writes are allowed even with
		/// SetRAFromConsequences on.
		/// </summary>
		public override void CancelEdit()
		{
			hackSetRAFromConsequences = true;
			base.CancelEdit();
			hackSetRAFromConsequences = false;
		}


		// -------------------------
		/// <summary>
		/// Writes required <see cref="Hazard"/> information into an XML file for later loading or for transfer between computers
		/// </summary>
		/// <param name="wstr">XML file to write to</param>
		internal override void Serialize(BowTieXmlWriter wstr)
		{
			// Deserialize reads these elements in this same order and by name, so a new element
			// has to go in at the matching place on both sides, and be read behind a file-version
			// check so older files still load.
			wstr.BeginElement("Hazard");
			base.Serialize(wstr);

			wstr.WriteValue("Code", this.Code);
			wstr.WriteValue("Name", this.Name);
			wstr.WriteValue("Description", this.Description);
			wstr.WriteValue("TopEvent", this.TopEvent);
			wstr.WriteValue("UnplacedBarriers", this.UnplacedBarriers);

			wstr.WriteValue("HeaderAndFooterAlignment", this.HeaderAndFooterAlignment.ToString());
			wstr.WriteValue("HeaderForDiagram", this.HeaderForDiagram);
			wstr.WriteValue("FooterForDiagram", this.FooterForDiagram);

			wstr.WriteValue("InfoBoxAlignment", this.InfoBoxAlignment.ToString());
			wstr.WriteValue("InfoBoxAuthor", this.InfoBoxAuthor);
			wstr.WriteValue("InfoBoxRevNumber", this.InfoBoxRevNumber);
			wstr.WriteValue("InfoBoxRevDate", this.InfoBoxRevDate);
			wstr.WriteValue("InfoBoxRefNumber", this.InfoBoxRefNumber);
			wstr.WriteValue("InfoBoxNotes", this.InfoBoxNotes);

			wstr.WriteValue("SignOffBuildComplete", this.SignOffBuildComplete);
			wstr.WriteValue("SignOffComment", this.SignOffComment);
			wstr.WriteValue("SignOffDate", this.SignOffDate);

			wstr.WriteLink("BuildPhase", this.BuildPhase);
			wstr.WriteLink("SignOffAuthorized", this.SignOffAuthorized);
			wstr.WriteLink("Category", this.Category);
			wstr.WriteLink("Type", this.Type);
			wstr.WriteLink("Accountable", this.Accountable);
			wstr.WriteLink("GlobalHazard", this.GlobalHazard);

			wstr.WriteValue("RiskAssessment1", this.RiskAssessment1);
			wstr.WriteValue("RiskAssessment2", this.RiskAssessment2);
			wstr.WriteValue("RiskAssessment3", this.RiskAssessment3);
			wstr.WriteValue("RiskAssessment4", this.RiskAssessment4);
			wstr.WriteValue("RiskAssessment5", this.RiskAssessment5);
			wstr.WriteValue("RiskAssessment6", this.RiskAssessment6);
			wstr.WriteValue("RiskAssessment7", this.RiskAssessment7);
			wstr.WriteValue("RiskAssessment8", this.RiskAssessment8);

			wstr.WriteValue("ResidualRiskAssessment1", this.ResidualRiskAssessment1);
			wstr.WriteValue("ResidualRiskAssessment2", this.ResidualRiskAssessment2);
			wstr.WriteValue("ResidualRiskAssessment3", this.ResidualRiskAssessment3);
			wstr.WriteValue("ResidualRiskAssessment4", this.ResidualRiskAssessment4);
			wstr.WriteValue("ResidualRiskAssessment5", this.ResidualRiskAssessment5);
			wstr.WriteValue("ResidualRiskAssessment6", this.ResidualRiskAssessment6);
			wstr.WriteValue("ResidualRiskAssessment7", this.ResidualRiskAssessment7);
			wstr.WriteValue("ResidualRiskAssessment8", this.ResidualRiskAssessment8);

			// Stored as an int so combined flags round-trip. The setter clears bit 2 again on
			// load.
			wstr.WriteValue("IntendedPurpose", (int)this.IntendedPurpose);
			wstr.WriteValue("Owner", this.Owner);

			wstr.WriteEntityList(Actions, "Actions");
			wstr.WriteNonEmptyList(DocumentLinks, "DocumentLinks");
			wstr.WriteNonEmptyList(Operations, "Operations");
			wstr.WriteEntityList(Threats, "Threats");
			wstr.WriteEntityList(Consequences, "Consequences");

			// These two come last and are read together under LOPAandGITFields, after Threats and
			// Consequences.
			wstr.WriteValue("LP_HazardAcceptanceCriteria", this.LP_HazardAcceptanceCriteria);

			wstr.WriteValue("SetRAFromConsequences", this.SetRAFromConsequences);

			wstr.EndElement();
		}

		/// <summary>
		/// This function loads required <see cref="Hazard"/> information from a case file
		/// </summary>
		/// <param name="rstr">Reader positioned at a particular <see cref="Hazard"/> entry in the file</param>
		internal override void Deserialize(XmlCaseReader rstr)
		{
			// Each optional element is read only from the file version that introduced it. Fields
			// a file lacks keep their constructor values: empty strings, null values, or Unknown
			// results.
			rstr.BeginElement("Hazard");
			base.Deserialize(rstr);

			this.Code = rstr.ReadStringElement("Code");
			this.Name = rstr.ReadStringElement("Name");
			this.Description = rstr.ReadStringElement("Description");
			this.TopEvent = rstr.ReadStringElement("TopEvent");

			if (rstr.fileVersion >= FileVersion.MessageControlsVersion)
				this.UnplacedBarriers = rstr.ReadStringElement("UnplacedBarriers");

			if (rstr.fileVersion >= FileVersion.HeadersAndFootersVersion)
			{
				// Files older than MatrixSystemVersion hold a bool here instead. It is read only
				// to step past it, and HeaderAndFooterAlignment keeps its initial value.
				if (rstr.fileVersion >= FileVersion.MatrixSystemVersion)
					this.HeaderAndFooterAlignment = (BowTieAlignment)rstr.ReadEnumElement("HeaderAndFooterAlignment", typeof(BowTieAlignment));
				else
					// Default was to add header and footer to a diagram, let's keep it that way
					rstr.ReadBoolElement("AddHeaderAndFooter");

				// Header footers
				this.HeaderForDiagram = rstr.ReadStringElement("HeaderForDiagram");
				this.FooterForDiagram = rstr.ReadStringElement("FooterForDiagram");

			}

			if (rstr.fileVersion >= FileVersion.MatrixSystemVersion)
			{
				this.InfoBoxAlignment = (BowTieAlignment)rstr.ReadEnumElement("InfoBoxAlignment", typeof(BowTieAlignment)); ;
				this.InfoBoxAuthor = rstr.ReadStringElement("InfoBoxAuthor");
				this.InfoBoxRevNumber = rstr.ReadStringElement("InfoBoxRevNumber");
				this.InfoBoxRevDate = rstr.ReadDateTimeElement("InfoBoxRevDate");
				this.InfoBoxRefNumber = rstr.ReadStringElement("InfoBoxRefNumber");
				this.InfoBoxNotes = rstr.ReadStringElement("InfoBoxNotes");
			}

			// The sign-off fields are read for every file version.
			this.SignOffBuildComplete = rstr.ReadBoolElement("SignOffBuildComplete");
			this.SignOffComment = rstr.ReadStringElement("SignOffComment");
			this.SignOffDate = rstr.ReadDateTimeElement("SignOffDate");

			if (rstr.fileVersion >= FileVersion.MessageControlsVersion)
			{
				if (rstr.fileVersion < FileVersion.LongDescriptionAdded)
				{
					// Files from MessageControlsVersion up to LongDescriptionAdded carry
					// SignOffValidUntil. It is read and dropped.
					DateTime lopaDeprecated = rstr.ReadDateTimeElement("SignOffValidUntil");
				}
				// Files before MessageControlsVersion carry no BuildPhase and keep the null value
				// set in the constructor.
				this.BuildPhase = (HazardBuildPhase)rstr.ReadLinkedEntity("BuildPhase", typeof(HazardBuildPhase));
			}
			this.SignOffAuthorized = (JobTitle)rstr.ReadLinkedEntity("SignOffAuthorized", typeof(JobTitle));

			this.Category = (HazardCategory)rstr.ReadLinkedEntity("Category", typeof(HazardCategory));
			if (rstr.fileVersion >= FileVersion.HazardTypeVersion)
				this.Type = (HazardType)rstr.ReadLinkedEntity("Type", typeof(HazardType));
			// older files store a group link here, which is skipped
			if (rstr.fileVersion < FileVersion.IncidentRegistrationFields)
			{
				// Reads the Group, Link and ID tags by hand and consumes both end tags, so the
				// reader stops at Accountable.
				rstr.Reader.ReadStartElement("Group");
				rstr.Reader.ReadStartElement("Link");
				string? deprecatedGroupID = rstr.Reader.ReadElementString("ID"); // can't call ReadStringElement cus it looks for this ID an dies if not found
				rstr.Reader.ReadEndElement();
				rstr.Reader.ReadEndElement();
			}
			this.Accountable = (JobTitle)rstr.ReadLinkedEntity("Accountable", typeof(JobTitle));

			// GlobalHazard is not assigned directly. ReadLink receives the owner and property name
			// to set.
			if (rstr.fileVersion >= FileVersion.LOPAandGITFields)
				rstr.ReadLink("GlobalHazard", typeof(Hazard), "GlobalHazard", this);

			if (rstr.fileVersion >= FileVersion.HazardRiskAssessmentVersion)
			{
				// These setters pass assertAllowedToSetExplicitRiskAssessment because the file is
				// loading. Files before MatrixSystemVersion have six matrices, so 7 and 8 stay
				// empty.
				this.RiskAssessment1 = rstr.ReadStringElement("RiskAssessment1");
				this.RiskAssessment2 = rstr.ReadStringElement("RiskAssessment2");
				this.RiskAssessment3 = rstr.ReadStringElement("RiskAssessment3");
				this.RiskAssessment4 = rstr.ReadStringElement("RiskAssessment4");
				this.RiskAssessment5 = rstr.ReadStringElement("RiskAssessment5");
				this.RiskAssessment6 = rstr.ReadStringElement("RiskAssessment6");
				if (rstr.fileVersion >= FileVersion.MatrixSystemVersion)
				{
					this.RiskAssessment7 = rstr.ReadStringElement("RiskAssessment7");
					this.RiskAssessment8 = rstr.ReadStringElement("RiskAssessment8");
				}
				this.ResidualRiskAssessment1 = rstr.ReadStringElement("ResidualRiskAssessment1");
				this.ResidualRiskAssessment2 = rstr.ReadStringElement("ResidualRiskAssessment2");
				this.ResidualRiskAssessment3 = rstr.ReadStringElement("ResidualRiskAssessment3");
				this.ResidualRiskAssessment4 = rstr.ReadStringElement("ResidualRiskAssessment4");
				this.ResidualRiskAssessment5 = rstr.ReadStringElement("ResidualRiskAssessment5");
				this.ResidualRiskAssessment6 = rstr.ReadStringElement("ResidualRiskAssessment6");
				if (rstr.fileVersion >= FileVersion.MatrixSystemVersion)
				{
					this.ResidualRiskAssessment7 = rstr.ReadStringElement("ResidualRiskAssessment7");
					this.ResidualRiskAssessment8 = rstr.ReadStringElement("ResidualRiskAssessment8");
				}
			}

			// Goes through the setter, so bit 2 is cleared on load.
			if (rstr.fileVersion >= FileVersion.UsabilityFollowUpVersion)
				this.IntendedPurpose = (IntendedPurposes)rstr.ReadIntElement("IntendedPurpose");

			if (rstr.fileVersion >= FileVersion.GitOptionalitySupportVersion)
				this.Owner = rstr.ReadStringElement("Owner");

			// Actions are read for every version. DocumentLinks and Operations are read only from
			// the versions that introduced them.
			rstr.ReadEntityList(this.Actions, "Actions");
			if (rstr.fileVersion >= FileVersion.LinkedCollectionVersion)
				rstr.ReadEntityReferences(this.DocumentLinks, "DocumentLinks");
			if (rstr.fileVersion >= FileVersion.GitMorVersion)
				rstr.ReadEntityReferences(this.Operations, "Operations");

			// skip the obsolete what-if brainstorm operations
			if (rstr.fileVersion >= FileVersion.HazardTypeVersion && rstr.fileVersion < FileVersion.ReservedWbtProperties)
			{
				// WbtOperations appears only in files from HazardTypeVersion up to
				// ReservedWbtProperties.
				rstr.SkipElement("WbtOperations");
			}

			// ignore whether top event occurred, this is now determined by whether there are risks for it
			if (rstr.fileVersion >= FileVersion.IncidentRegistrationFields)
				rstr.SkipElement("TopEventOccurrences");

			// onAddConsequence subscribes to each loaded consequence, but its recalculation
			// returns early while the file is loading.
			rstr.ReadEntityList(this.Threats, "Threats");
			rstr.ReadEntityList(this.Consequences, "Consequences");

			if (rstr.fileVersion >= FileVersion.LOPAandGITFields)
			{
				this.LP_HazardAcceptanceCriteria = rstr.ReadDoubleElement("LP_HazardAcceptanceCriteria");
				// Turning the flag on here does not recalculate, because the file is loading. The
				// saved assessments stay as read.
				this.SetRAFromConsequences = rstr.ReadBoolElement("SetRAFromConsequences");
			}

			rstr.EndElement();

			// this should already be false by default
			if (this.Threats.Count == 0)
				this.LeftCollapsed = false;

			if (this.Consequences.Count == 0)
				this.RightCollapsed = false;
		}

		// Hooked up automatically to do Lopa display in entity list view
		protected override bool TryGetPropertyValueAsStringSpecialized(string propName, Object value, ref String valueString)
		{
			// if it's a double and part of Lopa, use the stuff in Lopa Utils
			if (value != null && value is Double)
			{
				// Only double values in the Lopa category are handled here. Anything else returns
				// false and leaves valueString as passed.
				PropertyCategory propCategory;
				GetPropertyDescription(propName, out propCategory);

				if (propCategory == PropertyCategory.Lopa)
				{
					// The three frequencies and the target are formatted non-scientific, and
					// strict when StrictValidation is on. Every other LOPA double uses scientific
					// notation and is never strict. Example: LP_CurGap gives scientific true and
					// strict false.
					String[] cannotBe0 = { "LP_CurHazardFrequency", "LP_FutHazardFrequency", "LP_HazardAcceptanceCriteria" };
					Boolean scientific = Array.IndexOf(cannotBe0, propName) < 0;
					Boolean strict = OwningBowTieCaseFile.LopaConfig.StrictValidation && Array.IndexOf(cannotBe0, propName) >= 0;
					String format = OwningBowTieCaseFile.GetFormat(GetType(), propName);
					
					valueString = LopaUtils.PropStr(value, format, strict, scientific, true);

					// true tells the caller that valueString now holds the formatted text.
					return true;
				}
			}

			return false;
		}

		public void SetReadOnly(Boolean? value)
		{
			// The read-only change is reported only when the value actually changes.
			if (value != readOnlyOverride)
			{
				readOnlyOverride = value;
				OwningBowTieCaseFile.OnReadOnlyChanged(this, new EventArgs());
			}
		}

		public void RecalculateLopa()
		{
			LopaUtils.RecalculateHazard(this);
		}

		/// <summary>
		/// Gets whether this <see cref="Hazard"/> has any locally defined implementations
		/// </summary>
		public bool HasLocalHazard { get { return LocalImplementations?.Any() == true; } }

		/// <summary>
		/// Gets a collection of locally defined implementations of this <see cref="Hazard"/>, if none exist it returns an empty <see cref="IEnumerable{Hazard}"/>
		/// </summary>
		public IEnumerable<Hazard> LocalImplementations
		{
			get
			{
				// The query is lazy, so each enumeration reflects the back-links at that moment.
				// Links held on the clipboard are not counted as implementations.
				return PropertyBackLinks.
							Where(pbl => !pbl.IsOnClipboard && pbl.PropertyOwner is Hazard && pbl.PropertyName == "GlobalHazard").
							Select(pbl => (Hazard)pbl.PropertyOwner);
			}
		}

		public override void EndEdit()
		{
			// The GlobalHazard setter skips this cleanup while InEdit, so it runs here instead,
			// before the base commit.
			ClearGlobalBowTieControlLinks();
			base.EndEdit();
		}

		public override void EndEditWithoutUndo()
		{
			ClearGlobalBowTieControlLinks();
			base.EndEditWithoutUndo();
		}

		internal void ClearGlobalBowTieControlLinks()
		{
			foreach (BowTieControl decendant in this.GetAllContainedOfType<BowTieControl>())
			{
				// If GlobalHazard is the null value, every non-null global control points at
				// another hazard. Then this pass drops every link unless both lookups are missing.
				BowTieControl global = decendant.GlobalBowTieControl;

				// if both the global hazard and the global control are missing, leave the link alone
				if (GlobalHazard.IsMissingLookup && global.IsMissingLookup)
					continue;

				// drop links to controls that belong to another hazard
				if (!global.IsNullValue && global.Hazard != GlobalHazard)
				{
					decendant.BeginEdit();
					decendant.GlobalBowTieControl = OwningBowTieCaseFile.BowTieControlNullValue;
					decendant.EndEdit();
				}

				// auto-dematch any controls that want to connect to this
				foreach (PropertyBackLink dataBackLink in new List<PropertyBackLink>(decendant.PropertyBackLinks))
				{
					// The loop runs over a copy of decendant.PropertyBackLinks, because blanking a
					// control's GlobalBowTieControl below can change that list.
					if (dataBackLink.IsOnClipboard)
						continue;

					if (dataBackLink.PropertyName != "GlobalBowTieControl")
						continue;

					// Incoming links are kept only when the linking control's hazard is a local
					// implementation of this hazard. All others are reset to the null value.
					BowTieControl? pbc = dataBackLink.PropertyOwner as BowTieControl;

					if (pbc == null)
						continue;

					// don't touch cases that work
					if (pbc.Hazard?.GlobalHazard == this)
						continue;

					// blank out property
					pbc.BeginEdit();
					pbc.GlobalBowTieControl = OwningBowTieCaseFile.BowTieControlNullValue;
					pbc.EndEdit();
				}
			}
		}

		public static Hazard CreateAndAddLocalImplementationHazard(Hazard globalHaz, BowTieGroup rootDest, Type[]? linkedCollectionTypes = null, Boolean userData = true, Boolean copyActions = false)
		{
			// Everything up to EndTransaction falls under one command manager transaction.
			CommandManager.Inst.BeginTransaction(globalHaz.OwningBowTieCaseFile.ToTerm(LocalizedStrings.Hazard_CreateLocalHazardS));

			// Create the hazard
			Hazard localHaz = (Hazard)globalHaz.CreateNewItemOfSameType(rootDest);

			// Add the hazard to the group
			rootDest.BeginEdit();
			// The new hazard joins the group before GlobalHazard and the control links are set on
			// it.
			rootDest.Hazards.Add(localHaz);
			rootDest.EndEdit();

			// Only if our parent is a "global" hazard
			if (globalHaz.GlobalHazard.IsNullValue)
			{
				// Acquire the "global" controls
				BowTieControl[] globalHazGobalBtcArr = globalHaz.GetAllContainedOfType<BowTieControl>().ToArray();

				// Acquire the newly created local controls
				BowTieControl[] localHazLocalBtcArr = localHaz.GetAllContainedOfType<BowTieControl>().ToArray();

				// Prior to copying the entire hazard, we need to wire up this hazard to the parent
				localHaz.BeginEdit();
				// GlobalHazard is set and committed before any control link. Its EndEdit runs
				// ClearGlobalBowTieControlLinks, and while GlobalHazard was still the null value
				// that pass would drop links to globalHaz's controls.
				localHaz.GlobalHazard = globalHaz;
				localHaz.EndEdit();

				// Link each local control to its global counterpart
				for (Int32 i = 0; i < globalHazGobalBtcArr.Length; i++)
				{
					// Controls are paired by position. The new hazard must hold the same
					// BowTieControls, in the same GetAllContainedOfType order, as globalHaz. If it
					// held fewer, indexing localHazLocalBtcArr would throw.
					BowTieControl globalHazGlobalBtc = globalHazGobalBtcArr[i];
					BowTieControl localHazLocalBtc = localHazLocalBtcArr[i];

					localHazLocalBtc.BeginEdit();
					localHazLocalBtc.GlobalBowTieControl = globalHazGlobalBtc;

					if (!userData)
					{
						// Copy the keys first so the collection is not modified while enumerating it
						String[] keys = localHazLocalBtc.UserData.UsedKeys.ToArray();
						foreach (String key in keys)
							localHazLocalBtc.UserData[key] = "";
					}

					// Remove all the other data managed by the localHazLocalBtc
					if (linkedCollectionTypes != null)
					{
						// With linkedCollectionTypes null, every linked collection is kept.
						// Otherwise every collection whose ItemType is not listed is cleared, so
						// an empty array clears them all.
						foreach (IBowTieList coll in localHazLocalBtc.GetLinkedChildCollections())
						{
							if (!linkedCollectionTypes.Contains(coll.ItemType))
								coll.Clear();
						}
					}

					localHazLocalBtc.EndEdit();
				}
			}

			// Sweep down and nuke any actions
			if (!copyActions)
			{
				// Actions are gathered into an array first, because each removal changes the tree
				// being walked. This runs whether or not globalHaz is itself global.
				Action[] allActions = localHaz.GetAllContainedOfType<Action>().ToArray();
				foreach (Action action in allActions)
				{
					Entity actionParent = action.Parent;
					actionParent.BeginEdit();
					action.ParentCollection.Remove(action);
					actionParent.EndEdit();
				}
			}

			// The last two branches are optional: links are made only when globalHaz is global,
			// and actions are kept only when copyActions is true.
			CommandManager.Inst.EndTransaction();

			return localHaz;
		}

		/// <summary>
		/// Search for any globals that are no longer linked
		/// </summary>
		/// <param name="newParent"></param>
		internal void OnParentGroupChanged(BowTieGroup newParent)
		{
			// If we're undoing something, we're done
			if (CommandManager.Inst.IsCommandManagerRedoing)
				return;
			if (CommandManager.Inst.IsCommandManagerUndoing)
				return;

			// We're moving, we're not orphaned
			if (SelectionMover.Instance.InMoveOperation)
				return;

			// Only server files drop the global link on a group change. Undo, redo and move
			// operations have already returned above.
			if (!OwningBowTieCaseFile.IsBowTieServerFile)
				return;

			// drop the global hazard link and refresh the controls
			if (!OwningBowTieCaseFile.IsDeserializing && !OwningBowTieCaseFile.IsProjectNew)
			{
				// The null value returns early at the IsNullValue check in
				// assertValidGlobalHazard, before the server-file and local-hazard checks. So this
				// assignment is never refused, even when this hazard has local implementations.
				this.GlobalHazard = OwningBowTieCaseFile.HazardNullValue;

				foreach (Threat threat in this.Threats)
					foreach (BowTieControl control in threat.BowTieControls)
						control.UpdateGlobalControlForHazard(this);

				foreach (Consequence con in this.Consequences)
					foreach (BowTieControl control in con.BowTieControls)
						control.UpdateGlobalControlForHazard(this);

				return;
			}
		}
	
		/// <summary>The hazard's risk-derived description changed: views show it anew.</summary>
		private void clearCachedDescription()
		{
			OnPropertiesChanged();
		}
	}
}
