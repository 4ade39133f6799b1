/*
 * Shows one user-data value shared by a set of entities in a text box, and tints the box from a
 * matching color key when one exists. SetObjects runs both checks, judging text and color
 * separately across every entity.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using System.Drawing;
using Tordaza.BowTieXP.Data.Plugins;

namespace Tordaza.BowTieXP.Data.Plugins
{
	public class MultiViewHelper
	{
		private TextBox m_textbox = null;
		private string m_key = null;
		public MultiViewHelper(TextBox textbox, string keyname)
		{
			m_key = keyname;
			m_textbox = textbox;
		}
		// set the entity... applies the logic
		public void SetObjects(IList<Tordaza.BowTieXP.Data.Entity> ets)
		{
			// A null or empty list leaves the text box untouched.
			if ((ets == null) || !ets.Any())
				return;
			CheckMultipleEdit(ets, m_key);
			// Color keys come only from the first entity's case file and type; for key "Risk",
			// "Risk Color" wins over "RiskColor".
			var ColorKeys = ets[0].OwningBowTieCaseFile.GetUserDataKeys(ets[0].GetType());
			string key2 = null;
			if (ColorKeys.Contains(m_key + " Color"))
				key2 = m_key + " Color";
			else if (ColorKeys.Contains(m_key + "Color"))
				key2 = m_key + "Color";
			if (key2 != null)
				CheckColorMultipleEdit(ets, key2);
		}
		private void CheckMultipleEdit(IList<Tordaza.BowTieXP.Data.Entity> etss, string theKey)
		{
			bool mulitple = false;
			var uval = etss[0].UserData[theKey];
			foreach (var ent in etss)
			{
				var val = ent.UserData[theKey];
				// Strings compare by value, so any one differing entity marks the set as mixed.
				if (val != uval)
					mulitple = true;
			}
			if (mulitple)
			{
				m_textbox.Text = "<" + LocalizedStrings.MultiEditHelper_MultipleValues + ">";
			}
			else
			{
				m_textbox.Text = uval;
			}
		}
		private void CheckColorMultipleEdit(IList<Tordaza.BowTieXP.Data.Entity> etss, string theKey)
		{
			bool mulitple = false;
			var uval = etss[0].UserData[theKey];
			foreach (var ent in etss)
			{
				var val = ent.UserData[theKey];
				if (val != uval)
					mulitple = true;
			}
			// Mixed colors, or a value that converts to Color.Empty, fall back to the default
			// control color.
			if (mulitple)
				m_textbox.BackColor = SystemColors.Control;
			else
			{
				var c = HtmlColorHelper.HtmlStringToColor(uval);
				if (c != Color.Empty)
					m_textbox.BackColor = c;
				else
					m_textbox.BackColor = SystemColors.Control;
			}
		}
	}
}
