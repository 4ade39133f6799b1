using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Xml;
// ReSharper disable LocalVariableHidesMember
#pragma warning disable 67
namespace ActionEnumeration
{
	using System.Linq;

	public sealed class AdvancedDiagramFilter : ICloneable, Tordaza.BowTieXP.Diagram.IBowTieFilter, Tordaza.BowTieXP.Diagram.IDiagramFilter, Tordaza.BowTieXP.Diagram.IPersistableDiagramFilter
	{
		/// <summary>
		/// Constructor
		/// </summary>
		public AdvancedDiagramFilter()
		{
			this.Reset();
		}

		readonly Tordaza.BowTieXP.Data.AdvFilterSettings settings = new Tordaza.BowTieXP.Data.AdvFilterSettings();
		/// <summary>
		/// With invariant culture and NumberStyles.Any, '.' is the decimal point and ',' a group
		/// separator, so "1.5" reads as 1.5 and "1,5" as 15.
		/// </summary>
		private static readonly System.Globalization.NumberStyles ParseStyles = System.Globalization.NumberStyles.Any;

		private static readonly System.IFormatProvider ParseFormat = System.Globalization.CultureInfo.InvariantCulture.NumberFormat;
		static readonly Type[] ExcludedTypes = Tordaza.BowTieXP.Data.BowTieCaseFile.AllQuestionaireFrameworkTypes
			.Concat(Tordaza.BowTieXP.Data.BowTieCaseFile.AllIncidentXPTypes)
			.Concat(Tordaza.BowTieXP.Data.BowTieCaseFile.AllBscatIncidentTypes)
			.Concat(Tordaza.BowTieXP.Data.BowTieCaseFile.AllBfaIncidentTypes)
			.Concat(Tordaza.BowTieXP.Data.BowTieCaseFile.AllTripodIncidentTypes)
			.Concat(Tordaza.BowTieXP.Data.BowTieCaseFile.AllRcaIncidentTypes)
			.Concat(Tordaza.BowTieXP.Data.BowTieCaseFile.AllTimelineTypes)
			.ToArray();

		/// <summary>
		/// The criteria of the filter
		/// </summary>
		public ReadOnlyCollection<Tordaza.BowTieXP.Data.AdvFilterCriterium> Criteria
		{
			get { return this.settings.Criteria.AsReadOnly(); }
		}

		/// <summary>
		/// This filter's <see cref="AdvFilterSettings.CriteriumCombineMode"/>
		/// </summary>
		public Tordaza.BowTieXP.Data.AdvFilterSettings.CriteriumCombineMode CombineMode
		{
			get { return this.settings.CombineMode; }
			set { this.SetCombineMode(value); }
		}

		/// <summary>
		/// Raised when the filter setting is changed. Does not take several changed into account
		/// </summary>
		public event EventHandler Changed;

		void OnChanged(AdvFilterChangedEventArgs e)
		{
			if (Changed != null)
				Changed(this, e);
		}

		/// <summary>
		/// Adds a filter criterium, if valid and if there isn't already an identical criterium in the filter
		/// </summary>
		/// <param name="criterium"></param>
		/// <returns><c>true</c> if the criterium is valid and was added</returns>
		public bool AddCriterium(Tordaza.BowTieXP.Data.AdvFilterCriterium criterium)
		{
			// Changed is raised only when something was actually added.
			if (!this.TryAddCriterium(criterium))
				return false;
			{
				if (Changed != null)
				{
					AdvFilterChangedEventArgs e = new AdvFilterChangedEventArgs();
					e.AddedCriteria = new Tordaza.BowTieXP.Data.AdvFilterCriterium[] { criterium };
					Changed(this, e);
				}
			}
			return true;
		}

		private bool TryAddCriterium(Tordaza.BowTieXP.Data.AdvFilterCriterium criterium)
		{
			// if an exactly the same criterium is already part of the filter criteria then this one is deemed useless
			foreach (var existing in this.settings.Criteria)
			{
				// Equivalent criteria are rejected, so the list never holds two criteria that
				// IsEquivalent deems alike.
				if (existing.IsEquivalent(criterium))
					return false;
			}

			this.settings.Criteria.Add(criterium);
			// Subscribing lets edits made to a criterium after it is added reach this filter's
			// Changed event. Every removal path must unsubscribe.
			criterium.Changed += this.OnCriteriumChanged;
			return true;
		}

		/// <summary>
		/// Removes a filter criterium, if it's in the filter
		/// </summary>
		/// <param name="criterium"></param>
		/// <returns><c>true</c> if the criterium was in the filter and was removed</returns>
		public bool RemoveCriterium(Tordaza.BowTieXP.Data.AdvFilterCriterium criterium)
		{
			// Checking first means removing an unknown criterium raises no event and returns
			// false.
			if (!this.settings.Criteria.Contains(criterium))
				return false;
			this.settings.Criteria.Remove(criterium);
			criterium.Changed -= this.OnCriteriumChanged;
			if (Changed != null)
			{
				AdvFilterChangedEventArgs e = new AdvFilterChangedEventArgs();
				e.RemovedCriteria = new Tordaza.BowTieXP.Data.AdvFilterCriterium[] { criterium };
				Changed(this, e);
			}
			return true;
		}

		Tordaza.BowTieXP.Data.AdvFilterCriterium[] ClearCriteria()
		{
			// Clear the list, remember the items thus removed (for the event args)
			var removed = this.settings.Criteria.ToArray();
			// This raises no event; each caller reports the removed criteria in its own single
			// event.
			this.settings.Criteria.Clear();

			// Unattach from potential changed events
			foreach (var criterium in removed)
				criterium.Changed -= this.OnCriteriumChanged;
			return removed;
		}

		void SetCombineMode(Tordaza.BowTieXP.Data.AdvFilterSettings.CriteriumCombineMode mode)
		{
			// Setting the current mode again raises no event.
			if (mode != this.settings.CombineMode)
			{
				this.settings.CombineMode = mode;
				if (Changed != null)
				{
					AdvFilterChangedEventArgs e = new AdvFilterChangedEventArgs();
					e.Mode = this.settings.CombineMode;
					Changed(this, e);
				}
			}
		}

		/// <summary>
		/// Sets the filter to an empty and <see cref="AdvFilterSettings.CriteriumCombineMode.Or"/> combine mode
		/// </summary>
		public void Reset()
		{
			// The mode is set directly rather than through SetCombineMode, so one event carries
			// both the mode and the removed criteria.
			this.settings.CombineMode = Tordaza.BowTieXP.Data.AdvFilterSettings.CriteriumCombineMode.Or;
			var removed = this.ClearCriteria();
			if (Changed != null)
			{
				AdvFilterChangedEventArgs e = new AdvFilterChangedEventArgs()
				{
					Mode = this.settings.CombineMode,
					RemovedCriteria = removed,
					AddedCriteria = new List<Tordaza.BowTieXP.Data.AdvFilterCriterium>().ToArray()
				};
				Changed(this, e);
			}
		}

		void OnCriteriumChanged(object sender, EventArgs e)
		{
			var args = new AdvFilterChangedEventArgs();
			// Only criteria subscribed by TryAddCriterium reach here, so the sender is always a
			// criterium.
			args.ChangedCriteria = new[] { (Tordaza.BowTieXP.Data.AdvFilterCriterium)sender };
			this.OnChanged(args);
		}

		/// <summary>
		/// Makes a clone of this filter
		/// </summary>
		/// <returns></returns>
		public object Clone()
		{
			var clone = new AdvancedDiagramFilter();
			clone.CopyFrom(this);
			return clone;
		}

		/// <summary>
		/// Makes this filter a copy of the settings of another filter. Will be converted to a clear filter if <paramref name="source"/> is null.
		/// </summary>
		/// <param name="source"></param>
		public void CopyFrom(AdvancedDiagramFilter source)
		{
			if (source == null)
			{
				this.Reset();
				return;
			}
			// Copying from itself would clear the very list about to be read, leaving the filter
			// empty.
			if (source == this)
				return;
			this.CopyFrom(source.settings);
		}

		/// <summary>
		/// Makes this filter a copy of the settings of another filter. Will be converted to a clear filter if <paramref name="source"/> is null.
		/// </summary>
		/// <param name="source"></param>
		public void CopyFrom(Tordaza.BowTieXP.Data.AdvFilterSettings source)
		{
			if (source == null)
			{
				this.Reset();
				return;
			}
			this.settings.CombineMode = source.CombineMode;
			var removed = this.ClearCriteria();
			var added = new List<Tordaza.BowTieXP.Data.AdvFilterCriterium>();
			foreach (var criterium in source.Criteria)
			{
				// Each criterium is cloned so the two filters never share instances or change
				// subscriptions. Duplicates in the source are dropped, so the added criteria can
				// be fewer than the source's.
				var copy = (Tordaza.BowTieXP.Data.AdvFilterCriterium)criterium.Clone();
				if (this.TryAddCriterium(copy))
					added.Add(copy);
			}
			if (Changed != null)
			{
				AdvFilterChangedEventArgs e = new AdvFilterChangedEventArgs()
				{
					Mode = this.settings.CombineMode,
					RemovedCriteria = removed.ToArray(),
					AddedCriteria = added.ToArray()
				};
				Changed(this, e);
			}
		}

		/// <summary>
		/// Asks whether this filter equals <paramref name="other"/>
		/// </summary>
		/// <returns><c>true</c> if equal</returns>
		public bool ContentEquals(AdvancedDiagramFilter other)
		{
			// Criteria are matched in any order, and each match is taken out of the pool, so
			// duplicates count. {A, A} does not equal {A, B}.
			if (other == null) return false;
			if (other == this) return true;
			if (this.CombineMode != other.CombineMode) return false;
			if (this.settings.Criteria.Count != other.Criteria.Count) return false;
			List<Tordaza.BowTieXP.Data.AdvFilterCriterium> remaining = new List<Tordaza.BowTieXP.Data.AdvFilterCriterium>();
			remaining.AddRange(other.Criteria);
			foreach (var criterium in this.Criteria)
			{
				Tordaza.BowTieXP.Data.AdvFilterCriterium match = null;
				foreach (Tordaza.BowTieXP.Data.AdvFilterCriterium item in remaining)
				{
					Tordaza.BowTieXP.Data.AdvFilterCriterium candidate = item;
					if (criterium.IsEquivalent(candidate))
					{
						match = candidate;
						break;
					}
				}
				if (match == null)
				{
					return false;
				}
				remaining.Remove(match);
			}
			return remaining.Count == 0;
		}
		
		#region IDiagramFilter Members
		/// <summary>
		/// Asks the filter whether or not the given entity is supposed to be hidden
		/// according to the criteria in the filter
		/// </summary>
		/// <param name="e">Entity to test</param>
		/// <returns><see langkw="true"/> if hidden</returns>
		public bool IsHidden(Tordaza.BowTieXP.Data.Entity e)
		{
			// Linkable entities are judged only by LinkedElements criteria, and all others only by
			// DiagramShapes criteria.
			var hidden = IsLinkable(e)
				? !this.MatchesCriteria(e, Tordaza.BowTieXP.Data.AdvFilterCriterium.FilterTarget.LinkedElements)
				: !this.MatchesCriteria(e, Tordaza.BowTieXP.Data.AdvFilterCriterium.FilterTarget.DiagramShapes);
			return hidden;
		}

		static bool IsLinkable(Tordaza.BowTieXP.Data.Entity entity)
		{
			var type = entity.GetType();
			// This is an exact type lookup, so subclasses of a linkable type are treated as
			// diagram shapes.
			return Array.IndexOf(Tordaza.BowTieXP.Data.AdvFilterSettings.LinkableTypes, type) != -1;
		}

		/// <summary>
		/// The name to display for this filter in the GUI
		/// </summary>
		public string FilterName
		{
			get { return DiagramStrings.AdvancedFilter_FilterName; }
		}

		/// <summary>
		/// Display the <see cref="FilterName"/> for this object.
		/// </summary>
		/// <returns></returns>
		public override string ToString()
		{
			return this.FilterName;
		}

		/// <summary>
		/// Always returns true
		/// </summary>
		/// <returns>true</returns>
		public bool IsLicensed()
		{
			return true;
		}
		
		/// <summary>
		/// Always true for advanced filters.
		/// </summary>
		/// <value>true</value>
		public bool ShowWarning { get { return true; } }

		/// <summary>
		/// True if there are no criteria with a source type of <see cref="Tordaza.BowTieXP.Data.Action"/>, or a subclass thereof; otherwise false
		/// </summary>
		public bool IgnoreActions
		{
			get
			{
				// Checked with IsAssignableFrom, so criteria on subclasses of Action count too.
				return !this.settings.Criteria.Any(criterium => typeof(Tordaza.BowTieXP.Data.Action).IsAssignableFrom(criterium.EntityType));
			}
		}
		/// <summary>
		/// Always true
		/// </summary>
		public bool IgnoreIncidentCausations { get { return true; } }

		/// <summary>
		/// Always true
		/// </summary>
		public bool IgnoreIncidentTripodCausations { get { return true; } }
		
		private bool MatchesCriteria(Tordaza.BowTieXP.Data.Entity entity, Tordaza.BowTieXP.Data.AdvFilterCriterium.FilterTarget target)
		{
			//Without any valid criterium for this target everything matches
			if (!this.settings.Criteria.Any(criterium => criterium.Target == target && criterium.IsValid))
				return true;
			switch (this.CombineMode)
			{
				case Tordaza.BowTieXP.Data.AdvFilterSettings.CriteriumCombineMode.And:
					{
						foreach (Tordaza.BowTieXP.Data.AdvFilterCriterium criterium in this.settings.Criteria)
						{
							if (criterium.Target == target && criterium.IsValid)
							{
								if (!MatchesCriterium(entity, criterium))
									return false;
							}
						}
						return true;
					}
				case Tordaza.BowTieXP.Data.AdvFilterSettings.CriteriumCombineMode.Or:
					foreach (Tordaza.BowTieXP.Data.AdvFilterCriterium criterium in this.settings.Criteria)
					{
						if (criterium.Target == target)
						{
							if (MatchesCriterium(entity, criterium))
								return true;
						}
					}
					return false;
				default:
					throw new ApplicationException("Unsupported CombineMode");
			}
		}

		static bool MatchesCriterium(Tordaza.BowTieXP.Data.Entity entity, Tordaza.BowTieXP.Data.AdvFilterCriterium criterium)
		{
			return MatchesCriterium(entity, criterium, true);
		}

		static bool MatchesCriterium(Tordaza.BowTieXP.Data.Entity entity, Tordaza.BowTieXP.Data.AdvFilterCriterium criterium, bool includeLinkedChildren)
		{
			if (entity == null) return false;
			if (!criterium.IsValid) return false;
			List<Tordaza.BowTieXP.Data.EntityPropertyInfo> propertyInfoList = new List<Tordaza.BowTieXP.Data.EntityPropertyInfo>();
			propertyInfoList.AddRange(entity.GetEditableEntityPropertyInfos());
			propertyInfoList.AddRange(entity.GetCalculatedDataPropertyInfos(null, null, false));
			var propertyInfos = propertyInfoList.ToArray();
			// Types must match exactly; a subclass of the criterium's type does not count. Any
			// other entity is tested through its related entities instead.
			if (criterium.EntityType != entity.GetType())
			{
				// The source type given in the criterium does not match this entities type.
				// Maybe the entity has child or property collections with types that match
				return MatchesRelatedEntities(entity, criterium, includeLinkedChildren, propertyInfos);
			}
			Type valueType;
			object value;
			// An empty property name means the entity's own text. For a BSCAT causation, that text
			// is its descriptions and cause texts joined.
			if (criterium.Property == "")
			{
				valueType = typeof(string);
				value = entity.Text;
				if (entity is Tordaza.BowTieXP.Data.Incidents.Bscat.BscatCausation)
					value = GetBscatCausationText((Tordaza.BowTieXP.Data.Incidents.Bscat.BscatCausation)entity);
			}
			else
			{
				if (!TryGetPropertyValue(criterium, entity, propertyInfos, out value, out valueType))
					return false;
			}
			if (criterium.Operator == Tordaza.BowTieXP.Data.AdvFilterCriterium.OperatorType.Like)
			{
				return IsLike(valueType, value, criterium.Value);
			}
			else if (criterium.Operator == Tordaza.BowTieXP.Data.AdvFilterCriterium.OperatorType.NotLike)
			{
				return !IsLike(valueType, value, criterium.Value);
			}
			else
			{
				// This start value is overwritten whenever TryCompare returns true. A false return
				// means the criterium does not match.
				var comparison = int.MinValue;
				if (!TryCompare(criterium.Value, valueType, value, ref comparison))
					return false;
				return EvaluateOperator(criterium.Operator, comparison);
			}
		}

		static bool IsLike(Type valueType, object value, string pattern)
		{
			if (value == null)
				return false;
			// Like is a case-insensitive substring test, and entity values are matched on their
			// Text. An empty pattern matches every non-null value. A null value fails Like, so it
			// passes NotLike.
			var text = valueType.IsSubclassOf(typeof(Tordaza.BowTieXP.Data.Entity)) ? ((Tordaza.BowTieXP.Data.Entity)value).Text.ToLower() : value.ToString().ToLower();
			return text.IndexOf(pattern.ToLower()) >= 0;
		}


		static bool MatchesRelatedEntities(Tordaza.BowTieXP.Data.Entity entity, Tordaza.BowTieXP.Data.AdvFilterCriterium criterium, bool includeLinkedChildren, Tordaza.BowTieXP.Data.EntityPropertyInfo[] propertyInfos)
		{
			foreach (var propertyInfo in propertyInfos)
			{
				if (propertyInfo.PropertyType.IsSubclassOf(typeof(Tordaza.BowTieXP.Data.Entity)))
				{
					if (criterium.EntityType == propertyInfo.PropertyType)
					{
						if (propertyInfo.PropertyValue != null)
						{
							// Passing false keeps the search one level deep, so related entities
							// of related entities are never visited.
							if (MatchesCriterium((Tordaza.BowTieXP.Data.Entity)propertyInfo.PropertyValue, criterium, false))
								return true;
						}
					}
				}
			}

			if (includeLinkedChildren)
			{
				var collectionInfos = entity.GetLinkedChildCollectionInfos();

				foreach (var collectionInfo in collectionInfos)
				{
					foreach (Tordaza.BowTieXP.Data.Entity child in collectionInfo.Collection)
					{
						if (MatchesCriterium(child, criterium, false))
							return true;
					}
				}
			}
			return false;
		}
		
		static bool TryGetPropertyValue(Tordaza.BowTieXP.Data.AdvFilterCriterium criterium, Tordaza.BowTieXP.Data.Entity entity, Tordaza.BowTieXP.Data.EntityPropertyInfo[] propertyInfos, out object value, out Type valueType)
		{
			value = null;
			valueType = null;

			foreach (var propertyInfo in propertyInfos)
			{
				// The property can be named by its display description or by its code name,
				// ignoring case. The first hit wins, so editable properties take precedence over
				// calculated ones with the same name.
				if (string.Compare(criterium.Property, entity.GetPropertyDescription(propertyInfo.PropertyName), true) == 0
					|| string.Compare(criterium.Property, propertyInfo.PropertyName, true) == 0)
				{
					valueType = propertyInfo.PropertyType;
					value = GetDisplayValue(entity, propertyInfo);
					return true;
				}
			}

			// Custom field/properties have bare names and no descriptions, so see if it's there
			return TryGetUserDataValue(criterium, entity, ref value, ref valueType);
		}

		static object GetDisplayValue(Tordaza.BowTieXP.Data.Entity entity, Tordaza.BowTieXP.Data.EntityPropertyInfo propertyInfo)
		{
			if (propertyInfo.PropertyValue == null)
				return null;
			if (entity is Tordaza.BowTieXP.Data.Hazard || entity is Tordaza.BowTieXP.Data.Consequence)
			{
				if (propertyInfo.PropertyName.StartsWith("RiskAssessment") || propertyInfo.PropertyName.StartsWith("AssessedRisk"))
				{
					// The given value from the property is the code identifying the chosen risk assessment. We need the display code inside the filter
					return Tordaza.BowTieXP.Data.Entity.GetRiskAssessmentDisplayCode(entity.OwningBowTieCaseFile, propertyInfo.PropertyName, (string)propertyInfo.PropertyValue);
				}
				//No special changes necessary
			}
			return propertyInfo.PropertyValue;
		}

		static bool TryGetUserDataValue(Tordaza.BowTieXP.Data.AdvFilterCriterium criterium, Tordaza.BowTieXP.Data.Entity entity, ref object value, ref Type valueType)
		{
			var key = criterium.Property;
			// If the key is not a custom field for this exact entity type, the property is unknown
			// and the criterium does not match.
			if (!entity.OwningBowTieCaseFile.UserDataKeyExists(entity.GetType(),
			                                                   key))
				return false;
			var userValue = entity.UserData[key];
			// An empty or missing custom value falls back to the field's default, so an unfilled
			// field can still match.
			if (userValue == null || userValue == "")
				userValue = entity.UserData.GetDefaultValueForCalculations(key);
			// A value that starts with '=' is a formula. Its computed text is what gets compared,
			// always as a string, never as a number.
			var isFormula = userValue != null && userValue != "" && userValue[0] == '=';
			// it is a formula, so compute it
			if (isFormula)
			{
				string computedText;
				System.Drawing.Color computedColor;
				StyleBridge.ResolveEntityStyle(entity, key, out computedText, out computedColor);
				value = computedText;
				valueType = typeof(string);
				return true;
			}
			int intValue;
			// Both the criterium value and the stored text must parse as the same kind before they
			// are compared as that kind. The kinds are tried in order: int, double, boolean, date,
			// then text. Criterium "10" and stored "9" are compared as numbers, so 10 > 9;
			// compared as text, "10" would sort first. Criterium "3" and stored "3.5" fail as int,
			// so they are compared as doubles.
			if (Int32.TryParse(criterium.Value, out intValue) && Int32.TryParse(userValue, out intValue))
			{
				valueType = typeof(Int32);
				value = intValue;
			}
			else if (double.TryParse(criterium.Value, ParseStyles, ParseFormat, out double doubleValue) && double.TryParse(userValue, ParseStyles, ParseFormat, out doubleValue))
			{
				valueType = typeof(Double);
				value = doubleValue;
			}
			else if (TryParseBoolean(criterium.Value, out bool boolValue) && TryParseBoolean(userValue, out boolValue))
			{
				valueType = typeof(Boolean);
				value = boolValue;
			}
			else if (DateTime.TryParse(criterium.Value, out DateTime dateValue) && DateTime.TryParse(userValue, out dateValue))
			{
				valueType = typeof(DateTime);
				value = dateValue;
			}
			else
			{
				valueType = typeof(string);
				value = userValue;
			}
			return true;
		}

		static bool TryCompare(string criteriumValue, Type valueType, object value, ref int comparison)
		{
			if (valueType == null)
				return false;
			else if (valueType == typeof(string))
			{
				// Text comparison ignores case, and a null value compares as the empty string.
				comparison = String.Compare(criteriumValue, (value == null) ? "" : value.ToString(), true);
				return true;
			}
			else if (typeof(Tordaza.BowTieXP.Data.Entity).IsAssignableFrom(valueType))
			{
				var entity = (Tordaza.BowTieXP.Data.Entity)value;
				comparison = String.Compare(criteriumValue, entity == null ? "" : entity.Text, true);
				return true;
			}
			else if (valueType == typeof(DateTime))
			{
				if (TryCompareValue(criteriumValue, (DateTime)value, ref comparison))
					return true;
			}
			else if (valueType == typeof(DateTimeOffset))
			{
				if (TryCompareValue(criteriumValue, (DateTimeOffset)value, ref comparison))
					return true;
			}
			else if (valueType == typeof(Boolean))
			{
				if (TryCompareValue(criteriumValue, (Boolean)value, ref comparison))
					return true;
			}
			else if (valueType == typeof(Int32) || valueType == typeof(Int16) || valueType == typeof(int))
			{
				if (TryCompareValue(criteriumValue, Convert.ToInt32(value), ref comparison))
					return true;
			}
			else if (valueType == typeof(Double))
			{
				if (TryCompareValue(criteriumValue, Convert.ToDouble(value), ref comparison))
					return true;
			}
			else if (valueType == typeof(float))
			{
				if (TryCompareValue(criteriumValue, (float)value, ref comparison))
					return true;
			}
			else if (valueType == typeof(decimal))
			{
				if (TryCompareValue(criteriumValue, (decimal)value, ref comparison))
					return true;
			}
			else if (valueType.IsEnum)
			{
				if (TryCompareValue(criteriumValue, (Enum)value, ref comparison))
					return true;
			}
			else
			{
				// An unsupported value type throws here rather than returning false, and the
				// exception propagates out of IsHidden.
				throw new ArgumentException(String.Format(DiagramStrings.AdvFilterCriterion_CompareValueType, valueType.Name));
			}

			return false;
		}

		static bool TryCompareValue(string criteriumValue, DateTime value, ref int comparison)
		{
			if (!DateTime.TryParse(criteriumValue, out DateTime parsed))
				return false;
			var actual = value;
			// Values on the same calendar day compare as equal, whatever their time of day. Values
			// on other days are compared in full, so an earlier day at any hour is less.
			if (actual.Day == parsed.Day && actual.Year == parsed.Year && actual.Month == parsed.Month)
			{
				comparison = 0;
			}
			else
			{
				comparison = DateTime.Compare(parsed, actual);
			}
			return true;
		}

		static bool TryCompareValue(string criteriumValue, DateTimeOffset value, ref int comparison)
		{
			if (!DateTimeOffset.TryParse(criteriumValue, out DateTimeOffset parsed))
				return false;
			var actual = value;
			if (actual.Day == parsed.Day && actual.Year == parsed.Year &&
				actual.Month == parsed.Month)
			{
				comparison = 0;
			}
			else
			{
				comparison = DateTimeOffset.Compare(parsed, actual);
			}
			return true;
		}

		static bool TryCompareValue(string criteriumValue, bool value, ref int comparison)
		{
			if (!TryParseBoolean(criteriumValue, out bool parsed))
				return false;
			var actual = value;
			// true ranks above false, so criterium "true" against a false value gives 1.
			if (parsed == actual)
				comparison = 0;
			else if (parsed && !actual)
				comparison = 1;
			else if (!parsed && actual)
				comparison = -1;
			return true;
		}

		static bool TryCompareValue(string criteriumValue, int value, ref int comparison)
		{
			if (!Int32.TryParse(criteriumValue, out int parsed))
				return false;
			var actual = value;

			comparison = parsed.CompareTo(actual);
			return true;
		}

		static bool TryCompareValue(string criteriumValue, double value, ref int comparison)
		{
			if (!Double.TryParse(criteriumValue, ParseStyles, ParseFormat, out double parsed))
				return false;
			var actual = value;

			comparison = parsed.CompareTo(actual);
			return true;
		}

		static bool TryCompareValue(string criteriumValue, float value, ref int comparison)
		{
			if (!Single.TryParse(criteriumValue, ParseStyles, ParseFormat, out float parsed))
				return false;
			var actual = value;

			comparison = parsed.CompareTo(actual);
			return true;
		}

		static bool TryCompareValue(string criteriumValue, decimal value, ref int comparison)
		{
			if (!Decimal.TryParse(criteriumValue, ParseStyles, ParseFormat, out decimal parsed))
				return false;
			var actual = value;

			comparison = parsed.CompareTo(actual);
			return true;
		}

		static bool TryCompareValue(string criteriumValue, Enum value, ref int comparison)
		{
			var actual = value;
			//Value being a number?
			if (Int32.TryParse(criteriumValue, out int parsed))
			{
				comparison = parsed.CompareTo(Convert.ToInt32(actual));
				return true;
			}
			//Value being an enum value?
			try
			{
				var parsedEnum = Enum.Parse(actual.GetType(), criteriumValue.ToString(), true);
				var parsedNumber = Convert.ToInt32(parsedEnum);
				comparison = parsedNumber.CompareTo(Convert.ToInt32(actual));
				return true;
			}
			catch { }

			//Otherwise compare the texts
			var criteriumText = criteriumValue.ToString();
			var actualText = value.ToString();
			comparison = criteriumText.CompareTo(actualText);
			return true;
		}
		
		public static bool IsFilterableType(Type type)
		{
			//Anything derived from container entity, and a few hardcoded types, cannot be filtered
			if (type.IsSubclassOf(typeof(Tordaza.BowTieXP.Data.ContainerEntity)) || type == typeof(Tordaza.BowTieXP.Data.Competency) || type == typeof(Tordaza.BowTieXP.Data.Hazard) || type == typeof(Tordaza.BowTieXP.Data.BowTieGroup) || type == typeof(Tordaza.BowTieXP.Data.HazardCategory))
			{
				return false;
			}
			if (type == typeof(Tordaza.BowTieXP.Data.BrfCode))
				return true;

			if (type == typeof(Tordaza.BowTieXP.Data.Question) ||
			    type == typeof(Tordaza.BowTieXP.Data.Objective) ||
			    type == typeof(Tordaza.BowTieXP.Data.MaturityLevel))
				return true;

			if (type == typeof(Tordaza.BowTieXP.Data.ControlType) || type == typeof(Tordaza.BowTieXP.Data.ControlTypeContainer))
				return true;

			// The ContainerEntity and fixed exclusions are checked first, then the explicit
			// inclusions. Only after that does the ExcludedTypes list apply, so the inclusions win
			// over it.
			return !Enumerable.Contains(ExcludedTypes, type);
		}
		
		static string GetBscatCausationText(Tordaza.BowTieXP.Data.Incidents.Bscat.BscatCausation causation)
		{
			if (causation == null)
				return "";
			const string 
				separator = "\n";
			var builder = new System.Text.StringBuilder("");
			builder.Append(causation.Level1Description + separator);
			builder.Append(causation.Level2Description + separator);
			builder.Append(causation.Level3Description + separator);
			foreach (var level1Cause in causation.BscatLevel1Causes)
				builder.Append(level1Cause.Text + separator);
			foreach (var level2Cause in causation.BscatLevel2Causes)
				builder.Append(level2Cause.Text + separator);
			foreach (var level3Cause in causation.BscatLevel3Causes)
				builder.Append(level3Cause.Text + separator);
			// Trim drops the trailing separator after the last part.
			return builder.ToString().Trim();
		}

		static bool TryParseBoolean(object input, out bool result)
		{
			result = false;
			if (input != null)
			{
				if (input.GetType() == typeof(Boolean))
				{
					result = (Boolean)input;
					return true;
				}
				if (input.GetType() == typeof(String))
				{
					// Accepts True/False and the localized Yes/No words, all ignoring case and
					// surrounding spaces.
					var text = ((string)input).Trim();
					if (string.Compare(text, "True", true) == 0)
					{
						result = true;
						return true;
					}

					if (string.Compare(text, "False", true) == 0)
					{
						result = false;
						return true;
					}

					if (string.Compare(text, DiagramStrings.BowTieModelPlacer_Yes, true) == 0)
					{
						result = true;
						return true;
					}

					if (string.Compare(text, DiagramStrings.BowTieModelPlacer_No, true) == 0)
					{
						result = false;
						return true;
					}

					return Boolean.TryParse((string)input, out result);
				}
			}
			return false;
		}
		
		static bool EvaluateOperator(Tordaza.BowTieXP.Data.AdvFilterCriterium.OperatorType operatorType, int comparison)
		{
			switch (operatorType)
			{
				case Tordaza.BowTieXP.Data.AdvFilterCriterium.OperatorType.NotEqual: if (comparison != 0) return true; break;
				case Tordaza.BowTieXP.Data.AdvFilterCriterium.OperatorType.Equals: if (comparison == 0) return true; break;
				// comparison is the criterium value compared against the entity's value, so -1
				// means the entity's value is larger. Criterium "5" and value 8 give
				// 5.CompareTo(8) = -1, which satisfies GreaterThan and GreaterOrEqual. Only -1, 0
				// and 1 are tested, so a comparer must return exactly those.
				case Tordaza.BowTieXP.Data.AdvFilterCriterium.OperatorType.GreaterOrEqual: if (comparison == 0 || comparison == -1) return true; break;
				case Tordaza.BowTieXP.Data.AdvFilterCriterium.OperatorType.LessOrEqual: if (comparison == 0 || comparison == 1) return true; break;
				case Tordaza.BowTieXP.Data.AdvFilterCriterium.OperatorType.LessThan: if (comparison == 1) return true; break;
				case Tordaza.BowTieXP.Data.AdvFilterCriterium.OperatorType.GreaterThan: if (comparison == -1) return true; break;
			}
			return false;
		}
		#endregion
		#region Factory methods
		internal static Dictionary<Tordaza.BowTieXP.Data.AdvFilterSettings, string> LoadAllSettings()
		{
			var result = new Dictionary<Tordaza.BowTieXP.Data.AdvFilterSettings, string>();
			var directory = new System.IO.DirectoryInfo(Tordaza.BowTieXP.Config.Inst.GetAdvancedFilterSettingsPath());
			var readerWriter = new Tordaza.BowTieXP.Data.AdvFilterSettingsStandaloneReaderWriter();
			foreach (var file in directory.GetFiles())
			{
				// The file can vanish between listing and reading; such files are skipped, as are
				// files that do not deserialize.
				if (!System.IO.File.Exists(file.FullName))
				{
					continue;
				}
				Tordaza.BowTieXP.Data.AdvFilterSettings loaded = readerWriter.Deserialize(file.FullName);
				if (loaded != null)
				{
					result.Add(loaded, file.Name);
				}
			}
			Console.WriteLine("Found " + result.Count.ToString() + " settings");
			return result;
		}

		internal static bool SaveSettings(AdvancedDiagramFilter filter, string path)
		{
			var readerWriter = new Tordaza.BowTieXP.Data.AdvFilterSettingsStandaloneReaderWriter();
			// The live settings object is serialized, not a copy.
			readerWriter.Settings = filter.settings;
			return readerWriter.Serialize(path);
		}

		internal static string GetSettingsFilePath(string name)
		{
			// Characters not allowed in file names become '_', so "a/b" and "a:b" both map to the
			// file "a_b".
			foreach (var invalidChar in System.IO.Path.GetInvalidFileNameChars())
				name = name.Replace(invalidChar, '_');
			return System.IO.Path.Combine(Tordaza.BowTieXP.Config.Inst.GetAdvancedFilterSettingsPath(), name);
		}

		internal static bool DeleteSettings(string name)
		{
			try
			{
				var path = GetSettingsFilePath(name);
				if (System.IO.File.Exists(path))
				{
					System.IO.File.Delete(path);
				}
				// A name with no file on disk still counts as deleted.
				return true;
			}
			catch (Exception ex)
			{
				ErrorReporter2.Instance.ShowReport(ex, "Problems deleting filter", DiagramStrings.AdvFilterEditorControl_Error);
			}
			return false;
		}
		#endregion

		#region IPersistableDiagramFilter

		public Tordaza.BowTieXP.Data.AdvFilterSettings GetSettingsCopy()
		{
			// Callers get a clone, so changing it never alters this filter or raises Changed.
			return (Tordaza.BowTieXP.Data.AdvFilterSettings)this.settings.Clone();
		}

		/// <summary>
		/// Retrieves a set of settings reflecting the current state of the filter, for
		/// use in <see cref="TryRestoreSettings"/> at a later time. This method could
		/// also return empty string.
		/// </summary>
		/// <returns>A set of settings or empty string.</returns>
		public string GetCurrentSettings()
		{
			using (var stringWriter = new System.IO.StringWriter())
			{
				using (var xmlWriter = XmlWriter.Create(stringWriter))
				{
				}
				return stringWriter.ToString();
			}
		}

		/// <summary>
		/// Method to return this filter to the state it was in once before; this method must
		/// be able to restore the state of the filter given only the output of
		/// <see cref="GetCurrentSettings" /> and a context. TryRestoreSettings must always
		/// be able to accept the empty string and set this filter to the "no settings" state.
		/// Returns true if the state was restored succesfully.
		/// </summary>
		/// <param name="settings">The settings string to restore.</param>
		/// <param name="context">A <see cref="Tordaza.BowTieXP.Data.BowTieCaseFile"/> that
		/// is the context in which the settings are restored. The settings may have been
		/// generated using a different context, so the settings argument must not contain
		/// direct references to <see cref="Tordaza.BowTieXP.Data.Entity" /> instances from
		/// a file document.</param>
		/// <returns>true iff the state was restored succesfully.</returns>
		public bool TryRestoreSettings(string settings, Tordaza.BowTieXP.Data.BowTieCaseFile context)
		{
			try
			{
				if (String.IsNullOrEmpty(settings))
				{
					return true;
				}

				using (var stringReader = new System.IO.StringReader(settings))
				{
					using (var xmlReader = XmlReader.Create(stringReader))
					{
						return true;
					}
				}
			}
			catch
			{
				return false;
			}
		}
#endregion
	}
}
