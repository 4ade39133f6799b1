using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;

using Ralnono.OpenXml.Docx;
using Ralnono.Reporting;

using Tordaza.BowTieXP.Data;
using Tordaza.BowTieXP.Diagram;
using Tordaza.BowTieXP.Reporting;

namespace ActionEnumeration
{
	/// <summary>
	/// Word report with one page of tables per register key, followed by a page of diagrams for
	/// that key's controls.
	/// </summary>
	public sealed class ControlSheetReport : BowTieReportSectionBase, IHasTreeViewFilterTopLevelCriteria
	{
		List<BowTieControl> BowTieControls;
		/// <summary>
		/// Only the first group page is written without a page break before it.
		/// </summary>
		bool IsFirstPage = true;
		/// <summary>
		/// Properties of these types are left out of both the common and the individual property
		/// sections.
		/// </summary>
		readonly List<System.Type> Exceptions = new List<System.Type>() { typeof(BrfCode), typeof(Hazard), typeof(BowTieFont), typeof(System.Drawing.Color) };

		/// <summary>
		/// Builds the report for the case file that is currently open.
		/// </summary>
		ControlSheetReport()
			: this(BowTieReportSectionBase.CreateEmptyCaseFile()) { }
		public ControlSheetReport(BowTieCaseFile bowTieCaseFile)
			: base(bowTieCaseFile) { this.Icon = ReportIcons.ControlSheet; }

		/// <summary>
		/// Reloads every control from the case file before building the report again.
		/// </summary>
		private void RefreshControls()
		{
			BowTieControls = GetBowTieControls(CaseContext);
			GenerateReport();
		}
		/// <summary>
		/// Gets all 'BowTieControl' beneath the given 'BowTieCaseFile'
		/// </summary>
		/// <param name="bowTieCaseFile">The case file</param>
		/// <returns>The controls</returns>
		private List<BowTieControl> GetBowTieControls(BowTieCaseFile bowTieCaseFile)
		{
			List<BowTieControl> controls = new List<BowTieControl>();

			foreach (BowTieGroup group in bowTieCaseFile.BowTieGroupContainer.BowTieGroups)
			{
				foreach (Hazard hazard in group.Hazards)
				{
					foreach (Threat threat in hazard.Threats) ExtractControls(controls, threat.BowTieControls);
					foreach (Consequence consequence in hazard.Consequences) ExtractControls(controls, consequence.BowTieControls);
				}
			}
			return controls;
		}
		/// <summary>
		/// Recursively delves into the 'IBowTielist' (and it's EscalationFactors) 
		/// and adds any found 'BowTieControl' to the input list of 'BowTieControl'
		/// </summary>
		/// <remarks>Uses recursion</remarks>
		/// <param name="controls">The list of 'BowTieControl' to append to</param>
		/// <param name="list">Where to search</param>
		private void ExtractControls // Recursive method
			(List<BowTieControl> controls
			, IBowTieList list)
		{
			// Each control is added before the controls under its escalation factors, so the list
			// is in depth-first order.
			foreach (BowTieControl control in list)
			{
				controls.Add(control);

				foreach (var ef in control.EscalationFactors)
				{
					ExtractControls(controls, ef.BowTieControls);
				}
			}
		}
		public override string Title
		{
			get
			{
				return ReportStrings.RptControlSheet_BowTieControlSOverviewReport;
			}
		}
		public override string Category
		{
			get
			{
				return StringTable.GetResourceString(9843);
			}
		}
		public override string Description
		{
			get
			{
				return ReportStrings.RptControlSheet_ShowsDetailedInformationAboutOneOrMoreBowTieControl;
			}
		}
		public override BowTieCaseFile.LicenseEnum[] RequiredLicenses
		{
			get { return new BowTieCaseFile.LicenseEnum[] { BowTieCaseFile.LicenseEnum.BowTieXP }; }
		}
		public override string ReportName
		{
			get
			{
				return StringTable.GetResourceString(399769);
			}
		}
		/// <summary>
		/// The controls
		/// </summary>
		public List<BowTieControl> Controls
		{
			get { return BowTieControls; }
			set { BowTieControls = value; }
		}
		/// <summary>
		/// Uses the control list as currently set, which may have been given through Controls.
		/// </summary>
		public override void GenerateReport()
		{
			BuildDocument(CaseContext, CaseFileTitle);
		}
		/// <summary>
		/// Builds a TreeViewFilterTopLevelCrit object requiring the items to be associated with a BowTieGroupContainer
		/// </summary>
		public TreeViewFilterTopLevelCrit TvwFilterTopLevelCrit
		{
			get
			{
				TreeViewFilterTopLevelCrit tvwCrit = new TreeViewFilterTopLevelCrit();
				// Only items under a BowTieGroupContainer pass this filter.
				tvwCrit.Required = new System.Type[] { typeof(BowTieGroupContainer) };
				return tvwCrit;
			}
		}
		/// <summary>
		/// Creates the report given the caseFile and caption
		/// </summary>
		/// <param name="bc">The CaseFile</param>
		/// <param name="fileCaption">Report caption</param>
		public void BuildDocument(BowTieCaseFile bc, string fileCaption)
		{
			// If the list is null or has no entries then return immediately
			if (BowTieControls == null || BowTieControls.Count == 0) return;

			string header_title = bc.ToTerm(Title);

			DocxHelper helper = DocxHelperFactory.CreateDocxHelper();

			string fileNameWithExtension = BowTieReportSectionBase.GenerateOutputFileName() + helper.FileExtension;

			helper.CaseFileName = fileCaption;
			helper.SubTitle = header_title;

			helper.SetFontBaseProperties(9);

			DocxHelperFactory.InitializeDocument(helper, false);

			// Controls with the same register key share one page, kept in the order they were
			// gathered.
			Dictionary<string, List<BowTieControl>> dicRegistryKey_Controls = new Dictionary<string, List<BowTieControl>>();

			foreach (BowTieControl control in BowTieControls)
			{
				string key = control.GetRegisterKey();
				if (!dicRegistryKey_Controls.ContainsKey(key))
					dicRegistryKey_Controls[key] = new List<BowTieControl>();
				dicRegistryKey_Controls[key].Add(control);
			}

			List<string> registryKeys = new List<string>();
			foreach (string key in dicRegistryKey_Controls.Keys) registryKeys.Add(key);
			// Pages are written in the sorted order of the register keys.
			registryKeys.Sort();

			foreach (string registryKey in registryKeys)
			{
				PrepareBowTieControlSheet(bc, helper, dicRegistryKey_Controls[registryKey]);
			}

			// Save the report
			helper.SaveDocument(fileNameWithExtension);

			BowTieReportSectionBase.FinishReport(fileNameWithExtension);
		}


		void ApplyCellPadding(Cell[] cells)
		{
			// The same padding is used for every table, so rows line up across tables.
			Cell.SetCellPadding(cells, 50, 40, 40, 100);
		}
		/// <summary>
		/// Creates a page for each group of controls
		/// </summary>
		/// <param name="bc">The caseFile</param>
		/// <param name="helper">Helper to build the file</param>
		/// <param name="listBowTieControl">The controls</param>
		private void PrepareBowTieControlSheet
			(BowTieCaseFile bc
			, DocxHelper helper
			, List<BowTieControl> listBowTieControl)
		{
			BowTieCaseFile.LicenseEnum license = FeatureFlags.Options.License;

			// Every group after the first starts on a new page.
			if (!IsFirstPage) { helper.NewPage(); helper.NewLine(); }
			else IsFirstPage = false;

			Cell[] cells;

			List<Entity> list = new List<Entity>();

			foreach (var o in listBowTieControl) list.Add(o);

			var propInfos = BowTieControl.GetEditableEntityPropertyInfosForType(typeof(BowTieControl))
				.Where(p => p.IsLicensed(license));

			EntityPropertyInfo[] properties = Entity.GetCommonEntityPropertyValues(list);

			Dictionary<EntityChildCollectionInfo, List<Entity>> commonLinks2 =
				new Dictionary<EntityChildCollectionInfo, List<Entity>>();
			// The list is never empty here, because each register key entry is created together
			// with its first control.
			foreach (var info in list[0].GetLinkedChildCollectionInfos())
				commonLinks2[info] = Entity.GetCommonEntityLinks(list, info.Collection);

			Dictionary<string, string> commonUserData = Entity.GetCommonEntityUserData(list);

			string[] commonKeys = bc.GetUserDataKeys(typeof(BowTieControl));

			string Title = listBowTieControl[0].GetRegisterKey();

			bool ErstellerListeSegView = false;

			// When the property named by resource 5162 is common, its value replaces the register
			// key as the title. It is then left out of the common property rows.
			foreach (EntityPropertyInfo prop in properties)
				if (prop.PropertyName == StringTable.GetResourceString(5162))
				{
					Title = (string)prop.PropertyValue;
					ErstellerListeSegView = true;
					break;
				}

			// Title:
			helper.SetFont(helper.FontHeader1);
			helper.Write(Title);
			helper.SetFont(helper.FontNormal);

			// Common properties: (nb don't add the space if they are no common properties)
			if (properties.Length != 0) helper.NewLine();

			// The count row is shown only when the group holds more than one control.
			if (list.Count > 1)
			{
				cells = helper.GetNewCells(100);
				cells[0].Font = helper.FontNormalItalic;
				cells[0].HorizontalAlign = HorizontalAlignment.Right;
				// The control count fills the {0} placeholder of the combined format text.
				cells[0].Value = string.Format(StringTable.GetResourceString(183751) + bc.ToTerm(ReportStrings.RptControlSheet_BowTieControlMInGroup), list.Count);
				helper.WriteTableRow(cells);
			}

			string name_value = "";
			bool useThinTopBorder = true;
			// The common rows follow the editable property order, not the order of the common
			// property array. Only the first row written gets a top border.
			foreach (EntityPropertyInfo propInfo in propInfos)
			{
				if (Exceptions.Contains(propInfo.PropertyType)) continue;
				foreach (EntityPropertyInfo info in properties)
				{
					if (info.PropertyName == propInfo.PropertyName)
					{
						// The title property is skipped only when it was used as the title. The
						// property named by resource 14444 is never written as a row. Its value is
						// kept for the description section.
						if (info.PropertyName == StringTable.GetResourceString(5162) & ErstellerListeSegView) continue; // Does not show it in the common properties.
						else if (info.PropertyName == StringTable.GetResourceString(14444)) { name_value = info.PropertyValue as string; continue; }
						else
						{
							BuildGroupedPropertyLine(bc, helper, info, useThinTopBorder);
							useThinTopBorder = false;
							break;
						}
					}
				}
			}

			// Only user data keys that have a non-empty cleaned value on at least one control get
			// a row.
			List<string> additionalUserData = new List<string>();
			foreach (var control in list)
			{
				foreach (var userDef in control.UserData.UsedKeys)
				{
					if (additionalUserData.Contains(userDef)) continue;
					string value = cleanUserDataString(control, userDef);
					if (value != "") additionalUserData.Add(userDef);
				}
			}

			// Common user data:
			foreach (var userDef in bc.GetUserDataKeys(typeof(BowTieControl)))
			{
				if (additionalUserData.Contains(userDef))
					BuildGroupedUserDataLine(bc, helper, userDef, commonUserData, listBowTieControl);
			}

			// Markdown text
			BuildMarkdown(helper, bc.ToTerm(StringTable.GetResourceString(185601)), name_value, listBowTieControl.Cast<Entity>().ToArray());

			// Specific properties:

			foreach (EntityPropertyInfo propInfo in propInfos)
			{
				if (Exceptions.Contains(propInfo.PropertyType)) continue;
				bool isCommon = false;
				foreach (EntityPropertyInfo info in properties)
				{
					if (info.PropertyName == propInfo.PropertyName)
					{
						isCommon = true;
						break;
					}
				}
				if (!isCommon)
					BuildIndividualPropertyLine(helper, bc, propInfo, listBowTieControl);
			}

			// The link tables are always written in this order: activities, systems, user systems,
			// questions, documents, objectives.
			BuildCommonLinkTable // Build comman links tables
				(bc
				, helper
				, LinkTableDefinition.ActivityLink
				, commonLinks2
				, listBowTieControl);

			BuildCommonLinkTable // Build comman links tables
				(bc
				, helper
				, LinkTableDefinition.SystemLink
				, commonLinks2
				, listBowTieControl);

			BuildCommonLinkTable // Build comman links tables
				(bc
				, helper
				, LinkTableDefinition.UserSystemLink
				, commonLinks2
				, listBowTieControl);

			BuildCommonLinkTable // Build comman links tables
				(bc
				, helper
				, LinkTableDefinition.QuestionLink
				, commonLinks2
				, listBowTieControl);

			BuildCommonLinkTable // Build comman links tables
				(bc
				, helper
				, LinkTableDefinition.DocumentLinkTable
				, commonLinks2
				, listBowTieControl);

			BuildCommonLinkTable // Build comman links tables
				(bc
				, helper
				, LinkTableDefinition.ObjectiveLink
				, commonLinks2
				, listBowTieControl);

			BuildPictures(bc, helper, listBowTieControl, Title);
		}
		void BuildMarkdown(DocxHelper helper, string header, string text, ICollection<Entity> entities)
		{
			BowTieServer.Web.Shared.Wiki.IWikiLinkResolver resolver = LinkResolverFactory.GetLinkResolver(entities);

			// Nothing is written, not even the heading, when the text is null or empty.
			if (!string.IsNullOrEmpty(text))
			{
				helper.NewLine();
				helper.NewLine();
				helper.SetFont(helper.FontHeader3);
				helper.Write(header);
				helper.SetFont(helper.FontNormal);
				helper.NewLine();
				MarkDownWriter writer = new MarkDownWriter(helper);
				writer.WriteMarkDown(text, resolver);
			}
		}

		/// <summary>
		/// Creates a the properties of the page layout
		/// </summary>
		/// <param name="bc">Casefile</param>
		/// <param name="helper">Helper to build the docx file</param>
		/// <param name="propertyInfo">The properties</param>
		/// <param name="useThinTopBorder">Use type thin top border</param>
		private void BuildGroupedPropertyLine
			(BowTieCaseFile bc
			, DocxHelper helper
			, EntityPropertyInfo propertyInfo
			, bool useThinTopBorder)
		{
			int[] widths = { 35, 65 };
			Cell[] cells = helper.GetNewCells(widths);
			// Draw grid
			if (useThinTopBorder) Cell.SetBordersTop(cells, true);
			Cell.SetBordersBottom(cells, true);
			ApplyCellPadding(cells);

			cells[0].Font = helper.FontTableColumnHeader;
			cells[1].Font = helper.FontTableColumnData;

			cells[0].Value = bc.GetPropertyDescription(typeof(BowTieControl), propertyInfo.PropertyName);
			PrepareBowTieControlCell(propertyInfo.PropertyValue, cells[1]);
			helper.WriteTableRow(cells);
		}
		/// <summary>
		/// Fills in the cell
		/// </summary>
		/// <param name="value">The value to fill in</param>
		/// <param name="c">The cell to fill in</param>
		/// <remarks>
		/// Entities and booleans are translated to text.
		/// Also sets background and foreground colors.
		/// </remarks>
		private void PrepareBowTieControlCell
			(object value
			, Cell c)
		{
			// A null value leaves the cell with empty text.
			string text = "";

			if (value != null)
				text = value.ToString();

			// Convert entities to string and add colors
			if (value is Entity que)
			{
				text = que.Text;

				// A description, when the entity has one, replaces its text.
				if (que is IHasDescription) text = ((IHasDescription)que).Description;

				// Colors are copied only from an entity that is not a null value.
				if (que is IHasColors && !que.IsNullValue)
				{
					IHasColors clrq = (IHasColors)que;
					c.BackgroundColor = clrq.Color;
					c.ForegroundColor = clrq.TextColor;
				}
			}
			else if (value != null && value.GetType().FullName == "System.Boolean")
				text = bool_to_jaNein((bool)value);

			c.Value = text;
		}
		/// <summary>
		/// Converts a boolean into the text Ja/Nej (yes/no)
		/// </summary>
		/// <param name="value">The value to convert</param>
		/// <returns>Ja/Nej depending on the value of the input</returns>
		private string bool_to_jaNein(bool value)
		{
			if (value)
				return ReportStrings.Report_Yes;
			else
				return ReportStrings.Report_No;
		}
		/// <summary>
		/// Creates the row containing values from the custom properties
		/// </summary>
		/// <param name="bc">The case file</param>
		/// <param name="helper">Helper to build the doc</param>
		/// <param name="userDef">Name of the custom property</param>
		/// <param name="commonUserData">The common data to use</param>
		/// <param name="list">The controls</param>
		private void BuildGroupedUserDataLine
			(BowTieCaseFile bc
			, DocxHelper helper
			, string userDef
			, Dictionary<string, string> commonUserData
			, List<BowTieControl> list)
		{
			int[] widths = { 35, 65 };
			Cell[] cells = helper.GetNewCells(widths);

			Cell.SetBordersBottom(cells, true);
			ApplyCellPadding(cells);

			cells[0].Font = helper.FontTableColumnHeader;
			cells[1].Font = helper.FontTableColumnData;

			cells[0].Value = userDef;

			// A common value is written as is. Otherwise the non-empty values are joined in list
			// order with the separator from resource 6152. For example, values "A", "" and "B"
			// give "A", separator, "B".
			if (commonUserData.ContainsKey(userDef)) cells[1].Value = commonUserData[userDef];
			else
			{
				StringBuilder sb = new StringBuilder();

				bool first = true;
				foreach (var control in list)
				{
					if (Array.IndexOf(control.UserData.UsedKeys, userDef) >= 0)
					{
						string value = cleanUserDataString(control, userDef);

						if (value != "")
						{
							if (first) first = false; else sb.Append(StringTable.GetResourceString(6152));
							sb.Append(value);
						}
					}
				}
				cells[1].Value = sb.ToString();
			}
			helper.WriteTableRow(cells);
		}
		/// <summary>
		/// Gets the trimmed user data value of the entity
		/// </summary>
		/// <param name="entity">The entity to read</param>
		/// <param name="value">Key of the user data</param>
		/// <returns>The cleaned string</returns>
		private string cleanUserDataString(Entity entity, string value)
		{
			// First - check the values ('results') returned from a user data 'test'
			string result = "";
			// Results are checked first. The raw user value is used only when the result is empty
			// after trimming.
			if (entity.UserData.Results[value] != null) result = entity.UserData.Results[value].Trim();

			if (result != "") return result;
			else
			{
				// Otherwise inspect the string as provided by the user
				if (entity.UserData[value] != null) result = entity.UserData[value].Trim();
				// A raw value starting with the text of resource 159814 counts as empty, so it is
				// neither listed nor joined.
				if (result.StartsWith(StringTable.GetResourceString(159814))) return "";
				else return result;
			}
		}
		/// <summary>
		/// Writes the value of a property for each control, grouped by group, hazard and threat or consequence
		/// </summary>
		/// <param name="helper">Helper to build the docx file</param>
		/// <param name="bc">The case file</param>
		/// <param name="info">Properties</param>
		/// <param name="list">The controls</param>
		private void BuildIndividualPropertyLine
			(DocxHelper helper
			, BowTieCaseFile bc
			, EntityPropertyInfo info
			, List<BowTieControl> list)
		{
			helper.NewLine();
			int[] widths = { 100 };
			Cell[] cells = helper.GetNewCells(widths);
			ApplyCellPadding(cells);

			cells[0].Font = helper.FontNormalBold;
			cells[0].ForegroundColor = System.Drawing.Color.Black;
			cells[0].Value = bc.GetPropertyDescription(typeof(BowTieControl), info.PropertyName);

			helper.WriteTableRow(cells);

			// The rows follow the case file's group and hazard order, not the order of the list.
			// Threats come before consequences under each hazard, each in the order first met in
			// the list. Anything that is not a Threat is cast to Consequence, so another type
			// there throws InvalidCastException.
			Dictionary<BowTieGroup, List<Hazard>> hazardsInBowTieGroup = new Dictionary<BowTieGroup, List<Hazard>>();
			Dictionary<Hazard, List<Threat>> threatsInHazard = new Dictionary<Hazard, List<Threat>>();
			Dictionary<Hazard, List<Consequence>> consequencesInHazard = new Dictionary<Hazard, List<Consequence>>();
			Dictionary<Threat, List<BowTieControl>> controlsInThreat = new Dictionary<Threat, List<BowTieControl>>();
			Dictionary<Consequence, List<BowTieControl>> controlsInConsequence = new Dictionary<Consequence, List<BowTieControl>>();

			foreach (BowTieControl current in list)
			{
				Hazard hazard = current.Hazard;
				BowTieGroup bowTieGroup = (BowTieGroup)hazard.Parent;
				if (!hazardsInBowTieGroup.ContainsKey(bowTieGroup)) hazardsInBowTieGroup[bowTieGroup] = new List<Hazard>();
				if (!hazardsInBowTieGroup[bowTieGroup].Contains(hazard)) hazardsInBowTieGroup[bowTieGroup].Add(hazard);

				Entity consOrThreat = current.ConsequenceOrThreat;
				if (consOrThreat is Threat)
				{
					Threat threat = (Threat)consOrThreat;
					if (!threatsInHazard.ContainsKey(hazard)) threatsInHazard[hazard] = new List<Threat>();
					if (!threatsInHazard[hazard].Contains(threat)) threatsInHazard[hazard].Add(threat);

					if (!controlsInThreat.ContainsKey(threat)) controlsInThreat[threat] = new List<BowTieControl>();
					controlsInThreat[threat].Add(current);
				}
				else
				{
					Consequence consequence = (Consequence)consOrThreat;
					if (!consequencesInHazard.ContainsKey(hazard)) consequencesInHazard[hazard] = new List<Consequence>();
					if (!consequencesInHazard[hazard].Contains(consequence)) consequencesInHazard[hazard].Add(consequence);

					if (!controlsInConsequence.ContainsKey(consequence)) controlsInConsequence[consequence] = new List<BowTieControl>();
					controlsInConsequence[consequence].Add(current);
				}
			}
			// Only the first hazard header of this property block gets a top border.
			bool firstTime = true;
			foreach (BowTieGroup group in bc.BowTieGroupContainer.BowTieGroups)
			{
				if (hazardsInBowTieGroup.ContainsKey(group))
				{
					foreach (Hazard hazard in group.Hazards)
					{
						if (hazardsInBowTieGroup[group].Contains(hazard))
						{
							widths = new int[] { 100 };
							cells = helper.GetNewCells(widths);
							ApplyCellPadding(cells);
							if (firstTime)
							{
								Cell.SetBordersTop(cells, true);
								firstTime = false;
							}

							Cell.SetBordersBottom(cells, true);

							// The header reads as group type, separator, group name, separator,
							// hazard text.
							string cellText = group.GetAbbreviatedTypeDescription() + StringTable.GetResourceString(3451) + group.Name + StringTable.GetResourceString(35671) + hazard.Text;
							cells[0].BackgroundColor = System.Drawing.Color.FromArgb(240, 240, 240);
							cells[0].ForegroundColor = helper.ColorHeader;
							cells[0].Value = cellText;
							cells[0].Font = helper.FontNormal;
							helper.WriteTableRow(cells);

							widths = new int[] { 70, 30 };
							if (threatsInHazard.ContainsKey(hazard))
							{
								foreach (Threat threat in threatsInHazard[hazard])
								{
									// A threat entry is always made together with its list of
									// controls, so this lookup finds it.
									foreach (BowTieControl control in controlsInThreat[threat])
									{
										cells = helper.GetNewCells(widths);
										ApplyCellPadding(cells);

										Cell.SetBordersBottom(cells, true);
										cells[0].ForegroundColor = System.Drawing.Color.FromArgb(79, 129, 189);
										cells[0].Value = threat.GetAbbreviatedTypeDescription() + StringTable.GetResourceString(3451) + threat.Text;

										object userValue = control.GetProperty(info.PropertyName);

										PrepareBowTieControlCell(userValue, cells[1]);

										helper.WriteTableRow(cells);
									}
								}
							}
							if (consequencesInHazard.ContainsKey(hazard))
							{
								foreach (Consequence consequence in consequencesInHazard[hazard])
								{
									foreach (BowTieControl control in controlsInConsequence[consequence])
									{
										cells = helper.GetNewCells(widths);
										ApplyCellPadding(cells);

										Cell.SetBordersBottom(cells, true);
										cells[0].ForegroundColor = System.Drawing.Color.Maroon;
										cells[0].Value = consequence.GetAbbreviatedTypeDescription() + StringTable.GetResourceString(3451) + consequence.Text;

										object userValue = control.GetProperty(info.PropertyName);

										PrepareBowTieControlCell(userValue, cells[1]);

										helper.WriteTableRow(cells);
									}
								}
							}
						}
					}
				}
			}
		}
		/// <summary>
		/// Sets up a table to show common links and show their properties
		/// </summary>
		/// <param name="caseFile"></param>
		/// <param name="helper">Helper to build the doc</param>
		/// <param name="tableInfo">The type</param>
		/// <param name="commonLinks2">The common link data</param>
		/// <param name="list">The controls</param>
		private void BuildCommonLinkTable
			(BowTieCaseFile caseFile
			, DocxHelper helper
			, LinkTableDefinition tableInfo
			, Dictionary<EntityChildCollectionInfo, List<Entity>> commonLinks2
			, List<BowTieControl> list)
		{
			// No table is written for a link type the case file is not licensed for.
			if (!caseFile.IsLicensedType(tableInfo.LinkType)) return;

			List<Entity> commonLinks = new List<Entity>();

			// These common links decide which rows are shown in normal colors below.
			foreach (EntityChildCollectionInfo info in commonLinks2.Keys)
			{
				if(info.CollectionItemType == tableInfo.LinkType)
					commonLinks.AddRange(commonLinks2[info]);
			}

			List<Entity> controlLinks = new List<Entity>();
			foreach (BowTieControl control in list)
			{
				foreach (EntityChildCollectionInfo info in control.GetLinkedChildCollectionInfos())
				{
					if (info.CollectionItemType == tableInfo.LinkType)
					{
						foreach (object o in info.Collection)
						{
							Entity e = (Entity)o;

							// Each linked item is listed once across all controls, in the order it
							// is first met.
							if (!controlLinks.Contains(e)) controlLinks.Add(e);
						}
						// Only the first child collection whose item type matches is read for each
						// control.
						break;
					}
				}
			}

			// No heading or table is written when none of the controls has a link of this type.
			if (controlLinks.Count == 0) return;

			Cell[] cells = helper.GetNewCells(100);
			ApplyCellPadding(cells);

			cells[0].Font = helper.FontHeader2;
			cells[0].ForegroundColor = helper.ColorHeader;
			cells[0].Value = caseFile.GetPluralTypeDescription(tableInfo.LinkType);

			helper.NewLine();
			helper.WriteTableRow(cells);

			Cell[] headerColumns = helper.GetNewCells(tableInfo.Widths);
			ApplyCellPadding(headerColumns);

			Cell.SetFont(headerColumns, helper.FontTableColumnHeader);
			Cell.SetBordersBottom(headerColumns, true);
			// Widths and Props are read with the same index, so both arrays of a definition must
			// have the same length.
			for (int i = 0; i < tableInfo.Widths.Length; i++)
				headerColumns[i].Value = caseFile.GetPropertyDescription(tableInfo.LinkType, tableInfo.Props[i]);
			helper.WriteTableRow(headerColumns);

			foreach (Entity linkedEntity in controlLinks) // Lines (activities, systems and so on)
			{
				Cell[] dataColumns = helper.GetNewCells(tableInfo.Widths);
				ApplyCellPadding(dataColumns);

				Cell.SetFont(dataColumns, helper.FontTableColumnData);
				Cell.SetBordersBottom(dataColumns, true);
				// Each data part
				for (int i = 0; i < tableInfo.Widths.Length; i++)
				{
					PrepareBowTieControlCell
						(linkedEntity.GetProperty(tableInfo.Props[i])
						, dataColumns[i]);
				}

				// A linked item that is not in the common links is drawn gray on white, so it
				// stands out from the shared ones.
				if (!commonLinks.Contains(linkedEntity))
					Cell.SetColors(dataColumns, System.Drawing.Color.Gray, System.Drawing.Color.White);

				// Urls
				if (linkedEntity is DocumentLink)
				{
					DocumentLink doclink = (DocumentLink)linkedEntity;

					if (doclink.LocationAsAbsolutePath != "")
					{
						// The link is put on the second column, whatever property that column
						// holds.
						dataColumns[1].HyperLinkUrl = doclink.LocationAsAbsolutePath;
					}
				}
				helper.WriteTableRow(dataColumns);
			}
		}

		/// <summary>
		/// New page with a diagram image for each control
		/// </summary>
		/// <param name="bc">The caseFile</param>
		/// <param name="helper">Helper to build the doc</param>
		/// <param name="list">The controls</param>
		/// <param name="title">Sub title</param>
		private void BuildPictures
			(BowTieCaseFile bc
			, DocxHelper helper
			, List<BowTieControl> list
			, string title)
		{
			// The diagrams always start on a new page after the group's tables.
			helper.NewPage();
			helper.SetFont(helper.FontHeader2);
			helper.SetFontColor(helper.ColorHeader);
			helper.Write(title);

			helper.NewLine();
			helper.NewLine();

			foreach (BowTieControl control in list)
			{
				AdHocFilter filter = new AdHocFilter();
				// The diagram shows the path to the control and its escalation branches. With
				// HideNonSelected, everything else is hidden.
				filter.Visibles.AddRange(EntityUtility.Inst.GetPathTo(control, false));
				MarkEscalationFactorControlsBranchesVisible(control, filter);
				InsertHazardImage(helper, bc, control.Hazard, filter);
				helper.NewLine();
				helper.NewLine();
			}
		}
		/// <summary>
		/// Goes through the EscalationFactor and makes them visible
		/// </summary>
		/// <param name="control">The control to check for EscalationFactor</param>
		/// <param name="filter">Filter to add the EscalationFactor to</param>
		/// <remarks>
		/// <para>Uses recursion</para>
		/// </remarks>
		private void MarkEscalationFactorControlsBranchesVisible
			(BowTieControl control
			, AdHocFilter filter)
		{
			// This recurses through escalation factors at every depth, adding each factor and each
			// control under it.
			foreach (EscalationFactor factor in control.EscalationFactors)
			{
				filter.Visibles.Add(factor);
				foreach (BowTieControl bowTieControl in factor.BowTieControls)
				{
					filter.Visibles.Add(bowTieControl);
					MarkEscalationFactorControlsBranchesVisible(bowTieControl, filter);
				}
			}
		}
		/// <summary>
		/// Draws the hazard diagram with only the filtered items and inserts it into the document
		/// </summary>
		/// <param name="helper">Helper to build the doc</param>
		/// <param name="bc">The caseFile</param>
		/// <param name="hazard">The hazard to draw</param>
		/// <param name="filter">The items to show</param>
		private void InsertHazardImage
			(DocxHelper helper
			, BowTieCaseFile bc
			, Hazard hazard
			, AdHocFilter filter)
		{
			FilterStack filters = new FilterStack(DiagramFilterMode.HideNonSelected, new IBowTieFilter[] { filter });
			ImageOptions options = BowTieReportSectionBase.CreateImageOptions();
			// Each diagram gets its own stream, released after it is inserted.
			using (MemoryStream stream = new MemoryStream())
			{
				ImageGenerator.DrawImage(hazard, options, stream, filters);
				// The image is inserted at 96 DPI on both axes, using the rendered size from the
				// image options.
				helper.InsertImage(stream, options.ImageFormat, options.RenderedWidth, options.RenderedHeight, 96f, 96f);
			}
		}
		/// <summary>
		/// Helper class to contain information about link tables
		/// </summary>
		private sealed class LinkTableDefinition
		{
			/// <summary>
			/// Each column width list adds up to 100, for example 18 + 37 + 30 + 15 = 100 for
			/// activities. Width i is the column for property i in Props.
			/// </summary>
			public LinkTableDefinition(System.Type type, int[] widths, string[] props)
			{
				LinkType = type;
				Widths = widths;
				Props = props;
			}

			// Linked data table information:
			public static LinkTableDefinition ActivityLink = new LinkTableDefinition
				(typeof(Activity)
				, new int[] { 18, 37, 30, 15 }
				, new string[] { StringTable.GetResourceString(93651), StringTable.GetResourceString(5162), StringTable.GetResourceString(93828), StringTable.GetResourceString(93778) }
				);
			public static LinkTableDefinition SystemLink = new LinkTableDefinition
				(typeof(BowTieSystem)
				, new int[] { 18, 37, 45 }
				, new string[] { StringTable.GetResourceString(93651), StringTable.GetResourceString(14444), StringTable.GetResourceString(93828) }
				);
			public static LinkTableDefinition UserSystemLink = new LinkTableDefinition
				(typeof(UserSystem)
				, new int[] { 18, 82 }
				, new string[] { StringTable.GetResourceString(93651), StringTable.GetResourceString(14444) }
				);
			public static LinkTableDefinition DocumentLinkTable = new LinkTableDefinition
				(typeof(DocumentLink)
				, new int[] { 18, 82 }
				, new string[] { StringTable.GetResourceString(93651), StringTable.GetResourceString(5162) }
				);
			public static LinkTableDefinition QuestionLink = new LinkTableDefinition
				(typeof(Question)
				, new int[] { 18, 41, 41 }
				, new string[] { StringTable.GetResourceString(93651), StringTable.GetResourceString(14444), StringTable.GetResourceString(94005) }
				);
			public static LinkTableDefinition ObjectiveLink = new LinkTableDefinition
				(typeof(Objective)
				, new int[] { 15, 25, 15, 45 }
				, new string[] { StringTable.GetResourceString(93651), StringTable.GetResourceString(14444), StringTable.GetResourceString(321822), StringTable.GetResourceString(94005) }
				);

			public System.Type LinkType { get; private set; }
			public int[] Widths { get; private set; }
			public string[] Props { get; private set; }
		}
	}
}
