using System;
using System.Collections.Generic;
using Tordaza.BowTieXP.Notifications;

namespace Tordaza.BowTieXP.Data.Incidents
{
	/// <summary>
	/// One answered question of a structured incident review, kept with a causation.
	/// </summary>
	[TypeDescription("SIR Answer", "SIR Answers", "SIR")]
	public class SirQuestionAnswer : Entity
	{
		/// <summary>
		/// Both fields start empty rather than null, so Text joins two strings.
		/// </summary>
		private string questionText = "";
		private string answer = "";

		public SirQuestionAnswer(BowTieCaseFile owningBowTieCaseFile)
			: base(owningBowTieCaseFile)
		{
		}

		[PropertyDescription("Question", PropertyCategory.None)]
		[Searchable(UseAutoComplete = false, UseInSpellCheck = false, UseInTextSearch = true)]
		public string QuestionText
		{
			get { return questionText; }
			set
			{
				EnsureWritable();
				questionText = value;
			}
		}

		[PropertyDescription("Answer", PropertyCategory.None)]
		[Searchable(UseAutoComplete = false, UseInSpellCheck = true, UseInTextSearch = true)]
		public string Answer
		{
			get { return answer; }
			set
			{
				EnsureWritable();
				answer = value;
			}
		}

		public override string Text
		{
			// Text is never empty: with both parts empty it is a single space.
			get { return QuestionText + " " + Answer; }
		}

		public override AbstractListViewColumn[] CreateColumnHeaders()
		{
			return new AbstractListViewColumn[]{
				new AbstractListViewColumn() { Text = GetPropertyDescription("QuestionText") },
				new AbstractListViewColumn() { Text = GetPropertyDescription("Answer") }};
		}

		public override AbstractListViewItem CreateListViewItem()
		{
			AbstractListViewItem listViewItem = new AbstractListViewItem(QuestionText);
			listViewItem.SubItems.Add(new AbstractListViewSubItem(Answer));
			listViewItem.Tag = this;
			return listViewItem;
		}

		internal override void Serialize(BowTieXmlWriter w)
		{
			// The element name SirAnswer is what case files use, and it differs from the class
			// name. QuestionText is written before Answer, and Deserialize must read them in the
			// same order.
			w.BeginElement("SirAnswer");
			base.Serialize(w);
			w.WriteValue("QuestionText", QuestionText);
			w.WriteValue("Answer", Answer);
			w.EndElement();
		}

		internal override void Deserialize(XmlCaseReader r)
		{
			r.BeginElement("SirAnswer");
			base.Deserialize(r);
			// This loads through the setters, so EnsureWritable runs during loading too.
			QuestionText = r.ReadStringElement("QuestionText");
			Answer = r.ReadStringElement("Answer");
			r.EndElement();
		}
	}
}
