/*
 * A user control with three drop-downs that together build a filter deciding which question items
 * stay visible in a list. Choosing a linking type resets the filter, refills the second and third
 * drop-downs in that order, updates which controls are enabled or visible, and then raises
 * FilterChanged once. The second drop-down sets the filter's Property and the third sets its
 * Value. The shared _Editing_ flag stops the change handlers from raising their own FilterChanged
 * while the drop-downs are being refilled.
 */
using Tordaza.BowTieXP;
using Tordaza.BowTieXP.Data;
using Tordaza.Windows.Forms;
using System;
using System.Diagnostics;
using System.Drawing;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using System.Collections.Generic;

namespace ActionEnumeration
{
	public sealed partial class LinkFilterPanel : UserControl
	{
		/// <summary>
		/// Marker stored as the linking-type value for the unassigned option; Belongs compares
		/// LinkingTypeName against it to choose the unassigned branch.
		/// </summary>
		private const string UnassignedValue = ">> UNASSIGNED <<";

		/// <summary>
		/// When there is no current file the control returns early and its drop-downs get no data.
		/// </summary>
		public LinkFilterPanel()
		{
			InitializeComponent();

			var current_file = Config.Inst.CurrentFile;

			if(current_file == null) return;

			_ActivityQuestionUndefinedValue.Text = current_file.ToTerm(StringTable.GetResourceString(326053));

			// Each option's value is an assembly-qualified type name that
			// LinkFilter.LinkingTypeName turns back into a Type; the first option's null value
			// turns filtering off.
			_LinkingTypes.DataSource = new[] {
                new ListItem(UiText.EntityEditor_All, null),
                new ListItem(UiText.EntityEditor_Unassigned, UnassignedValue),
				new ListItem(current_file.ToTerm(UiText.EntityEditor_AssignedTo + StringTable.GetResourceString(326076)), typeof(Activity).AssemblyQualifiedName),
				new ListItem(current_file.ToTerm(UiText.EntityEditor_AssignedTo + StringTable.GetResourceString(326103)), typeof(BowTieControl).AssemblyQualifiedName),
				new ListItem(current_file.ToTerm(UiText.EntityEditor_AssignedUnder + StringTable.GetResourceString(326140)), typeof(BowTieGroup).AssemblyQualifiedName),
            };

			AutoSizeDropDown(_LinkingTypes);
		}


		#region IClvFilter

		/// <summary>
		/// Holds the three selections; the list asks Belongs for each item, so changing a field
		/// takes effect on the next evaluation.
		/// </summary>
		private sealed class LinkFilter : IClvFilter
		{
			private string _LinkingTypeName_;
			public string LinkingTypeName
			{
				get => _LinkingTypeName_;
				// Keeps LinkingType in step with the name, so both must be set through this
				// setter.
				set
				{
					_LinkingTypeName_ = value;
					LinkingType = _LinkingTypeName_ == null ? null : Type.GetType(_LinkingTypeName_);
				}
			}

			public Type LinkingType { get; private set; }

			/// <summary>
			/// Null, an editable property name (string), or a BowTieGroup when filtering by group.
			/// </summary>
			public object Property { get; set; }

			public object Value { get; set; }

			public bool Belongs(ClvItem item)
			{
				//No linking type selected so everything is shown
				if(LinkingTypeName == null) return true;

				// No ClvItem or Tag
				if(item == null || item.Tag == null) return true;

				//This is audit questions shown in the activity tree so leave on
				if(item.Tag is Audit) return true;

				// Only questions are judged past this point; any other tagged item is hidden while
				// a filter is active.
				var question = item.Tag as Question;

				// Don't know what to do with this so can't let it stay visible
				if(question == null) return false;

				//Only questions without back links are wanted
				if(LinkingTypeName == UnassignedValue) return Unassigned(question);

				return ApplyLinkingTypeFilter(question);
			}

			/// <summary>
			///Checks that the questions and it children items has back links and that those back links have a property that is
			///assigned to <see cref="Property"/> with a value that matches <see cref="Value"/>
			/// </summary>
			/// <param name="question"></param>
			/// <returns></returns>
			private bool ApplyLinkingTypeFilter(Question question)
			{
				// With no property chosen, an Activity or BowTieControl filter keeps a question
				// that has any back link from that type; a BowTieGroup filter with no group
				// matches nothing at this step.
				if(Property == null)
				{
					if(LinkingType == typeof(Activity))
					{
						if(HasBackLinkOfType<Activity>(question)) return true;

					}
					else if(LinkingType == typeof(BowTieControl))
					{
						if(HasBackLinkOfType<BowTieControl>(question)) return true;
					}
				}


				if(Property is string property)
				{
					if(ApplyPropertyFilter(question, property)) return true;
				}
				else if(Property is BowTieGroup btg)
				{
					// The hazard list always starts with the group's null-value hazard, which
					// matches any hazard inside the group.
					var hazard = (Hazard)Value;
					if(hazard.IsNullValue)
					{
						if(HasParent(question, btg)) return true;
					}
					else if(HasParent(question, hazard))
					{
						return true;
					}
				}

				// A question is also kept when any nested question matches, so parents stay
				// visible above matching children.
				foreach(var subQuestion in question.Questions)
					if(ApplyLinkingTypeFilter(subQuestion)) return true;

				return false;
			}

			/// <summary>
			/// Only back links whose parent is LinkingType or a subtype are checked. An empty Value
			/// accepts any non-empty property value; otherwise the property must be the same object
			/// as Value, since == on object compares references.
			/// </summary>
			private bool ApplyPropertyFilter(Question question, string property)
			{
				foreach(var backLink in question.BackLinks)
				{
					var parent = backLink.Parent;
					if(!LinkingType.IsAssignableFrom(parent.GetType()))
					{
						continue;
					}

					var v = parent.GetProperty(property);

					if(IsNull(Value))
					{
						if(!IsNull(v)) return true;
					}
					else if(v != null && v == Value)
					{
						return true;
					}
				}
				return false;
			}

			/// <summary>
			/// An entity counts as empty when it is its type's null value; a string counts as empty
			/// when it is null or "".
			/// </summary>
			private static bool IsNull(object value)
			{
				if(value is Entity entity) return entity.IsNullValue;
				else if(value is string) return string.IsNullOrEmpty((string)value);
				else return value == null;
			}


			private static bool HasBackLinkOfType<T>(Question question) where T : Entity
			{
				return question.BackLinks.Any(
					(BackLink b) =>
						b.Parent is T
				);
			}

			/// <summary>
			/// True when the question or any descendant has no back links, so a linked parent with
			/// one unlinked child stays visible.
			/// </summary>
			private static bool Unassigned(Question question)
			{
				if(question.BackLinkCount == 0) return true;

				foreach(var q in question.Questions) if(Unassigned(q)) return true;

				return false;
			}

			/// <summary>
			/// Activity parents are followed one step further through their own back links; other
			/// parents match when their nearest ancestor of type T is the same instance as the
			/// target.
			/// </summary>
			private static bool HasParent<T>(Question question, T hazard) where T : Entity
			{
				foreach(var back_link in question.BackLinks)
				{
					var parent = back_link.Parent;

					if(parent is Activity activity)
					{
						if(HasParent(activity, hazard)) return true;
					}
					else
					{
						var nearest_parent = parent.GetNearestParent<T>();

						if(nearest_parent == hazard) return true;
					}
				}

				return false;
			}

			private static bool HasParent<T>(Activity activity, T hazard) where T : Entity
			{
				foreach(var back_link in activity.BackLinks)
				{
					var parent = back_link.Parent;

					var nearest_parent = parent.GetNearestParent<T>();
					if(nearest_parent == hazard) return true;
				}

				return false;
			}
		}

		/// <summary>
		/// A single instance is changed in place; Filter always returns this object, so consumers
		/// re-read it after FilterChanged.
		/// </summary>
		private readonly LinkFilter _Filter_ = new LinkFilter();

		public IClvFilter Filter
		{
			get { return _Filter_; }
		}

		#endregion

		public event EventHandler FilterChanged
		{
			add { _FilterChanged_ = (EventHandler)Delegate.Combine(_FilterChanged_, value); }
			remove { _FilterChanged_ = (EventHandler)Delegate.Remove(_FilterChanged_, value); }
		}

		private void RaiseFilterChanged(EventArgs args)
		{
			if(null != _FilterChanged_)
				_FilterChanged_(this, args);
		}

		/// <summary>
		/// Property and Value are cleared because they belong to the previous type. The container
		/// list must be filled before the value list, which reads Property.
		/// </summary>
		private void Editor_Changed(object sender, EventArgs args)
		{
			var selected_value = _LinkingTypes.SelectedValue as string;
			_Filter_.LinkingTypeName = selected_value;
			_Filter_.Property = null;
			_Filter_.Value = null;

			_Editing_ = true;

			ConfigActivityQuestions();
			ConfigActivityQuestionComboBox();
			ConfigPanelLayout();

			_Editing_ = false;

			RaiseFilterChanged(EventArgs.Empty);
		}

		/// <summary>
		/// Property-name entries are ListItems and give their string value (null for All); group
		/// entries are BowTieGroups and are used directly.
		/// </summary>
		private void Properties_Changed(object sender, EventArgs args)
		{
			object property;

			if(_ActivityQuestionContainer.SelectedValue is ListItem item) property = item.Value;
			else property = _ActivityQuestionContainer.SelectedValue;

			_Filter_.Property = property;
			_Filter_.Value = null;

			// During a refill only the value list is rebuilt, and the outer handler raises the
			// event.
			if(_Editing_)
			{
				ConfigActivityQuestionComboBox();
			}
			else
			{
				_Editing_ = true;
				ConfigActivityQuestionComboBox();
				ConfigPanelLayout();
				_Editing_ = false;
				RaiseFilterChanged(EventArgs.Empty);
			}
		}

		/// <summary>
		/// Only reports a change outside a refill, so a refill produces exactly one FilterChanged.
		/// </summary>
		private void Property_Changed(object sender, EventArgs args)
		{
			_Filter_.Value = _ActivityQuestionProperty.SelectedValue;

			if(!_Editing_) RaiseFilterChanged(EventArgs.Empty);
		}

		private void Format_Property(object sender, ListControlConvertEventArgs args)
		{
			args.Value = FormatValue(args.ListItem);
		}

		/// <summary>
		/// True only for the BowTieGroup option, which lists groups and hazards instead of
		/// properties.
		/// </summary>
		private bool LinkingToEntityType { get => _Filter_.LinkingType == typeof(BowTieGroup); }

		/// <summary>
		/// For entity types the list starts with All (null) and then shows only editable properties
		/// whose type is an Entity, labelled with the file's property descriptions.
		/// </summary>
		private void ConfigActivityQuestions()
		{
			var type = _Filter_.LinkingType;

			if(type == null)
			{
				_ActivityQuestionContainer.DataSource = null;
			}
			else if(LinkingToEntityType)
			{
				_ActivityQuestionContainer.DataSource = Config.Inst.CurrentFile.BowTieGroupContainer.BowTieGroups;
			}
			else
			{
				var info = Entity.GetEditableEntityPropertyInfosForType(type);

				var file = Config.Inst.CurrentFile;

				var values = new List<ListItem>();

				values.Add(new ListItem(UiText.EntityEditor_All, null));

				foreach(var property in info)
				{
					var name = property.PropertyName;

					if(typeof(Entity).IsAssignableFrom(property.PropertyType))
					{
						var description = file.GetPropertyDescription(_Filter_.LinkingType, name);
						values.Add(new ListItem(description, name));
					}
				}

				_ActivityQuestionContainer.DataSource = values;
			}

			AutoSizeDropDown(_ActivityQuestionContainer);
		}

		/// <summary>
		/// Each list starts with the type's null-value entity, which FormatValue shows as All,
		/// followed by the linkable entities or the group's hazards.
		/// </summary>
		private void ConfigActivityQuestionComboBox()
		{
			if(_Filter_.LinkingTypeName == null || _Filter_.Property == null)
			{
				_ActivityQuestionProperty.DataSource = null;

				AutoSizeDropDown(_ActivityQuestionProperty);

				return;
			}

			if(_Filter_.Property is BowTieGroup value)
			{
				var items = new List<Hazard>();
				var notAssigned = (Hazard)value.OwningBowTieCaseFile.GetNullValueForType(typeof(Hazard));
				items.Add(notAssigned);
				items.AddRange(value.Hazards);
				_ActivityQuestionProperty.DataSource = items;
			}
			else
			{
				var file = Config.Inst.CurrentFile;
				// The chosen property name is looked up on LinkingType by reflection to find which
				// entity type to list.
				var propInfo = _Filter_.LinkingType.GetProperty((string)_Filter_.Property);
				var linkable = file.GetAllEntitiesForLinking(propInfo.PropertyType);
				var notAssigned = file.GetNullValueForType(propInfo.PropertyType);
				var items = new List<Entity>();
				items.Add(notAssigned);
				items.AddRange(linkable);

				_ActivityQuestionProperty.DataSource = items;
			}



			AutoSizeDropDown(_ActivityQuestionProperty);

		}

		/// <summary>
		/// For example, choosing Unassigned disables both later drop-downs. The label is hidden for
		/// group filtering, and the undefined-value label shows only when a group is selected.
		/// </summary>
		private void ConfigPanelLayout()
		{
			var filter_has_selection = _LinkingTypes.SelectedValue != null && _LinkingTypes.SelectedValue as string != UnassignedValue;
			var activity_question_enabled = filter_has_selection && (_ActivityQuestionContainer.SelectedValue != null);

			_activityOrQuestion.Visible = filter_has_selection && !LinkingToEntityType;
			_activityOrQuestion.Enabled = filter_has_selection;

			var v = activity_question_enabled && LinkingToEntityType;

			_ActivityQuestionUndefinedValue.Enabled = _ActivityQuestionUndefinedValue.Visible = v;
			_ActivityQuestionContainer.Enabled = filter_has_selection;
			_ActivityQuestionProperty.Enabled = activity_question_enabled;
		}

		/// <summary>
		/// Makes the drop-down as wide as its widest formatted item plus 20 pixels, and never
		/// narrower than the box: width 120 with widest text 150 gives 170.
		/// </summary>
		public static void AutoSizeDropDown(ComboBox cb)
		{
			int maxWidth = cb.Width;
			foreach(object item in cb.Items)
			{
				string text = FormatValue(item);
				int tempWidth = TextRenderer.MeasureText(text, cb.Font).Width;
				if(tempWidth > maxWidth)
					maxWidth = tempWidth;
			}

			cb.DropDownWidth = maxWidth + 20;
		}

		/// <summary>
		/// Used both for display and for measuring, so the drop-down width fits the text actually
		/// shown.
		/// </summary>
		private static string FormatValue(object obj)
		{
			if(obj == null) return "";
			if(obj is ListItem) return ((ListItem)obj).Name;
			if(obj is Entity)
			{
				Entity e = (Entity)obj;
				return e.IsNullValue ? UiText.EntityEditor_All : e.Text;
			}
			if(obj is PropertyInfo) return ((PropertyInfo)obj).Name;
			return obj.ToString();
		}

		#region IDisposable implementation

		protected override void Dispose(bool disposing)
		{
			if(disposing && components != null)
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		#endregion

		#region Private methods

		/// <summary>
		/// Name is the text shown (the DisplayMember) and Value is what SelectedValue returns (the
		/// ValueMember).
		/// </summary>
		private sealed class ListItem
		{
			private string _Name;
			private string _Value;

			public ListItem(string name, string value)
			{
				Name = name;
				Value = value;
			}

			public string Name
			{
				get { return _Name; }
				set { _Name = value; }
			}

			public string Value
			{
				get { return _Value; }
				set { _Value = value; }
			}
		}

		private EventHandler _FilterChanged_;
		/// <summary>
		/// Set while drop-downs are refilled, because changing their DataSource can trigger the
		/// selection-changed handlers.
		/// </summary>
		private bool _Editing_;

		#endregion
	}
}
