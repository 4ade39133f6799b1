/*
 * Builds two DOCX report sections for one hazard. The compliance section writes a heading and
 * then, for each compliance framework that has an objective linked within the hazard, a
 * three-column table. Each table row pairs an objective with the controls and activities that link
 * back to it, and the section walks nested objectives recursively. The description section writes
 * a heading and an entity table holding the hazard's description. Both sections write nothing when
 * they have nothing to show, and they open with NewPageConditionally or, failing that, a blank
 * line.
 */
using Tordaza.BowTieXP.Data;
using Ralnono.OpenXml.Docx;
using System;
using System.Collections.Generic;
using System.Text;
using BT = Tordaza.BowTieXP.Data;
using Ralnono.Reporting;
using System.Linq;

namespace ActionEnumeration
{
	internal sealed class ComplianceSection : ReportSection
	{
        /// <summary>
        /// Widths for the three table columns, shared by the header row and every objective row, so
        /// each row must fill exactly cells 0 to 2.
        /// </summary>
        private int[] columnWidths = new int[] { 20, 40, 40 };
		public ComplianceSection()
		{
			this.Text = StringTable.GetResourceString(154857);
		}
		
		public override void WriteSection(DocxHelper docx, BowTieCaseFile caseFile, BT.Hazard hazard)
		{
			// Returns before any heading is written, so a case file with no frameworks or a hazard
			// with no linked objectives adds nothing to the document.
			if (!caseFile.ComplianceFrameworks.Frameworks.Any())
				return;
			var objectives = hazard.GetAllContainedLinksOfType<BT.Objective>();
			if (!objectives.Any())
				return;
			// When NewPageConditionally returns false, a blank line separates this section from
			// the previous one instead.
			if(!docx.NewPageConditionally(false))
	            docx.NewLine();
            docx.SetFont(docx.FontHeader2);
            docx.Write(ReportStrings.ComplianceSection_Compliance);
            // The hazard's controls and activities are gathered once here and passed down, so that
            // every objective, nested ones included, only reports links that lie inside this
            // hazard.
            List<BowTieControl> controlsList = hazard.GetAllContainedOfType<BT.BowTieControl>().ToList();
            List<Activity> activitiesList = hazard.GetAllContainedLinksOfType<BT.Activity>().ToList();
			foreach(var frame in caseFile.ComplianceFrameworks.Frameworks)
			{
				// Compares by reference through the object casts, so a framework is written only
				// if it is the very instance an objective points to.
				if (objectives.Any(objective => (object)objective.Framework == (object)frame))
					WriteFramework(docx, caseFile, hazard, frame, controlsList, activitiesList);
			}
		}
			
		private void WriteFramework(DocxHelper docx, BowTieCaseFile caseFile, BT.Hazard hazard, ComplianceFramework framework, List<BowTieControl> controls, List<Activity> activities)
		{
			docx.NewLine();
			docx.SetFont(docx.FontHeader3);
			docx.Write(framework.Text);
            
			Cell[] cells = docx.GetNewCells(columnWidths);
            Cell.SetBorders(cells, true);
            Cell.SetFont(cells, docx.FontNormalBold);
            cells[0].Value = caseFile.ToTerm(StringTable.GetResourceString(442197));
            cells[1].Value = caseFile.ToTerm(StringTable.GetResourceString(442234));
            cells[2].Value = caseFile.ToTerm(ReportStrings.ComplianceSection_LinkedBowTieControlMlActivityMl);
			docx.WriteTableRow(cells);
			WriteObjectives(docx, caseFile, hazard, framework, framework.Objectives, controls, activities);
		}

		private void WriteObjectives(DocxHelper docx, BowTieCaseFile caseFile, BT.Hazard hazard, ComplianceFramework framework, EntityList<BT.Objective> objectives, List<BowTieControl> controls, List<Activity> activities)
		{
			foreach(var objective in objectives)
				WriteObjective(docx, caseFile, hazard, framework, objective, controls, activities);
		}
			
		private void WriteObjective(DocxHelper docx, BowTieCaseFile caseFile, BT.Hazard hazard, ComplianceFramework framework, Objective objective, List<BowTieControl> controls, List<Activity> activities)
		{
			Dictionary <string, BowTieControl> Controlsdictionary = new Dictionary<string, BowTieControl>();
			List<Activity> activitylist = new List<Activity>();
            // Keeps only back-links that are not on the clipboard, whose parent is in the case
            // file tree, and whose parent is a control belonging to this hazard.
            foreach (BowTieControl control in objective.BackLinks.Where(link => !link.IsOnClipboard && link.Parent.IsPartOfCaseFileTree && link.Parent is BowTieControl).Select(link => ((BowTieControl)link.Parent))
				.Where(item => controls.Contains(item)))
			{
				// Controls are deduplicated by register key, and the first control found for a key
				// is the one listed.
				string key = control.GetRegisterKey();
				if (!Controlsdictionary.ContainsKey(key))
					Controlsdictionary[key] = control;
			}
            foreach (Activity activity in objective.BackLinks.Where(link => !link.IsOnClipboard && link.Parent.IsPartOfCaseFileTree && link.Parent is Activity).Select(link => ((Activity)link.Parent))
				.Where(item => activities.Contains(item)))
			{
				// Activities are deduplicated with List.Contains, and they keep the order in which
				// their back-links were found.
				if (!activitylist.Contains(activity))
					activitylist.Add(activity);
			}
			// Objectives with no links in this hazard get no row, but their children are still
			// visited further down.
			if (activitylist.Any() || Controlsdictionary.Any())
            {
                Cell[] cells = docx.GetNewCells(columnWidths);
                Cell.SetBorders(cells, true);
                cells[0].Value = objective.Code;
                cells[1].Value = objective.Description;
                StringBuilder linkedText = new StringBuilder("");
                string [] keys = Controlsdictionary.Keys.ToArray();
                for (int loop1 = 0; loop1 < keys.Length; loop1++)
                {
                    // The resource string is appended between entries, so the first entry has
                    // nothing before it.
                    if (linkedText.Length > 0)
						linkedText.Append(StringTable.GetResourceString(5159));
					linkedText.Append(Controlsdictionary[keys[loop1]].Text);
                }
				if (linkedText.Length > 0 && activitylist.Any())
					linkedText.Append(StringTable.GetResourceString(5159));
				for (int loop1=0;loop1<activitylist.Count();loop1++)
				{
					if (linkedText.Length > 0)
						linkedText.Append(StringTable.GetResourceString(5159));
					linkedText.Append(StringTable.GetResourceString(291003) + caseFile.ToTerm(StringTable.GetResourceString(442261)) + StringTable.GetResourceString(146844) + activitylist[loop1].Text);
				}
                cells[2].Value = linkedText.ToString();
                docx.WriteTableRow(cells);
            }
			// Recursion goes depth-first, so each child objective's row comes right after its
			// parent's row.
			WriteObjectives(docx, caseFile, hazard, framework, objective.Objectives, controls, activities);
		}
	}
	
	internal sealed class HazardDescriptionSection : ReportSection
	{
        public HazardDescriptionSection()
        {
			this.Text = StringTable.GetResourceString(387266);
		}

		public override void WriteSection(DocxHelper docx, BowTieCaseFile caseFile, BT.Hazard hazard)
		{
			if (string.IsNullOrEmpty(hazard.Description))
				return;
            if(!docx.NewPageConditionally(false))
	            docx.NewLine();
            docx.SetFont(docx.FontHeader2);
            docx.Write(caseFile.ToTerm(StringTable.GetResourceString(442286)));
			// The table is built from the hazard's parent as its only entity, together with the
			// description text.
			ReportSection.WriteEntityTable(docx, caseFile, new List<Entity> {hazard.Parent }, hazard.Description, 2, true);
		}
	}
}
