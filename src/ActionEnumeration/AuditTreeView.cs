/*
 * Builds a tree list of audits with their questions nested recursively, and under each question
 * groups the controls, activities and questionnaires that link back to it beneath heading rows.
 * PopulateTree sets the column titles and walks every audit through LoadAudit and LoadQuestions
 * into the recursive LoadQuestion. LoadQuestion gathers a question's back-links, fills its count
 * cells and loads its sub-questions. It then creates or removes the heading rows, prunes stale
 * rows under them and adds one row per linked entity. Its boolean result goes back to the parent
 * question, so a question's colour and result cell reflect its whole subtree.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using Tordaza.Windows.Forms;
using Tordaza.BowTieXP.Data;

namespace ActionEnumeration
{
	internal sealed class AuditTreeView : EntityOverviewBase
	{
		#region | Constants |

		private const string ControlsCounterpart = "Controls";
		private const string ActivitiesCounterpart = "Activities";
		private const string QuestionnairesCounterpart = "Questionnaires";

		#endregion

		#region | Fields |

		private IContainer components = null;

		#endregion

		#region | Constructors |

		public AuditTreeView()
		{
			InitializeComponent();

			// Covers every entity type that the loading methods add as rows: audits and questions,
			// plus the controls, activities and questionnaires linked to questions.
			EntityTypes = new Type[]
			{
				typeof(Audit),
				typeof(Question),
				typeof(BowTieControl), 
				typeof(Activity),
				typeof(Questionnaire)
			};
		}

		#endregion

		#region | Public Properties |

		public override int DisplayOrder
		{
			get { return 7; }
		}

		public override string Title
		{
			get { return StringTable.GetResourceString(185905); }
		}

		public override BowTieCaseFile.LicenseEnum RequiredLicense
		{
			get { return BowTieCaseFile.LicenseEnum.Audit; }
		}

		/// <summary>
		/// A new criterion is built on each get, with AuditContainer as the only required top-level
		/// type.
		/// </summary>
		public override TreeViewFilterTopLevelCrit TvwFilterTopLevelCrit
		{
			get
			{
				TreeViewFilterTopLevelCrit tvfAuditsOnly = new TreeViewFilterTopLevelCrit();
				tvfAuditsOnly.Required = new Type[] { typeof(AuditContainer) };
				return tvfAuditsOnly;
			}
		}

		#endregion

		#region | Protected Methods |

		/// <summary>
		/// Clears cached items and rows, then builds six columns: the name column plus five centred
		/// ones. Columns 1 to 4 hold counts and so sort as integers, and the last holds result
		/// text. Headers stay blank until PopulateTree fills them.
		/// </summary>
		protected override void InitializeColumns()
		{
			if (ItemCache != null) ItemCache.Clear();

			ListView.Items.Clear();
			ListView.Columns.Clear();

			ListView.ShowRootTreeLines = true;
			ListView.ShowTreeLines = true;

			ClvColumnHeader chNameHeader = ListView.Columns.Add("", 500);
			ClvColumnHeader chControlsHeader = ListView.Columns.Add("", 125, System.Drawing.ContentAlignment.MiddleCenter);
			chControlsHeader.SortDataType = SortDataType.Integer;
			ClvColumnHeader chMeasurementsHeader = ListView.Columns.Add("", 150, System.Drawing.ContentAlignment.MiddleCenter);
			chMeasurementsHeader.SortDataType = SortDataType.Integer;
			ClvColumnHeader chActivityHeader = ListView.Columns.Add("", 125, System.Drawing.ContentAlignment.MiddleCenter);
			chActivityHeader.SortDataType = SortDataType.Integer;
			ClvColumnHeader chQuestionnairesHeader = ListView.Columns.Add("", 125, System.Drawing.ContentAlignment.MiddleCenter);
			chQuestionnairesHeader.SortDataType = SortDataType.Integer;
			ClvColumnHeader chResultHeader = ListView.Columns.Add("", 125, System.Drawing.ContentAlignment.MiddleCenter);
		}

		protected override void PopulateTree()
		{
			// Returning before BeginUpdate keeps BeginUpdate and EndUpdate paired.
			if (CaseFile == null) return;

			BeginUpdate();
			PreparePopulate();

			// Titles are set here rather than in InitializeColumns because ToTerm needs the loaded
			// case file.
			ListView.Columns[0].Text = CaseFile.ToTerm(StringTable.GetResourceString(33620));
			ListView.Columns[1].Text = CaseFile.ToTerm(StringTable.GetResourceString(185950));
			ListView.Columns[2].Text = CaseFile.ToTerm(StringTable.GetResourceString(185997));
			ListView.Columns[3].Text = CaseFile.ToTerm(StringTable.GetResourceString(186064));
			ListView.Columns[4].Text = CaseFile.ToTerm(StringTable.GetResourceString(186113));
			ListView.Columns[5].Text = CaseFile.ToTerm(StringTable.GetResourceString(186168));

			foreach (Audit thisAudit in CaseFile.Audits.Audits)
			{
				LoadAudit(thisAudit);
			}

			// Top-level rows are expanded only after every audit and its subtree has been added.
			InitializeClvItemCollectionExpanded(ListView.Items);

			EndUpdate();
		}

		protected override void Dispose(bool disposing)
		{
			if (disposing && components != null)
			{
				components.Dispose();
			}

			base.Dispose(disposing);
		}

		#endregion

		#region | Private Methods |

		private void InitializeComponent()
		{
			components = new Container();
		}

		private void LoadAudit(Audit author_ThisAudit)
		{
			Tordaza.Windows.Forms.ClvItem cliThis = AddEntityItem(null, author_ThisAudit, true);
			// Audit rows get bold text on light yellow, so they stand apart from the question rows
			// beneath them.
			cliThis.Font = new Font(Font, Font.Style | System.Drawing.FontStyle.Bold);

			cliThis.SetItemRowColors(System.Drawing.Color.Black, System.Drawing.Color.LightYellow);

			LoadQuestions(cliThis, author_ThisAudit.Questions);
		}

		private void LoadQuestions(ClvItem author_ThisClvItem, IBowTieList author_ThisQuestions)
		{
			foreach (Question thisQuestion in author_ThisQuestions)
			{
				LoadQuestion(author_ThisClvItem, thisQuestion);
			}

			InitializeClvItemCollectionExpanded(author_ThisClvItem.Items);
		}

		/// <summary>
		/// Returns true when this question, or any question below it, has linked activities or
		/// controls. The parent question uses this to choose its own colour and result.
		/// </summary>
		private bool LoadQuestion(ClvItem author_ThisClvItem, Question author_ThisQuestion)
		{
			Tordaza.Windows.Forms.ClvItem cliThis = AddEntityItem(author_ThisClvItem, author_ThisQuestion, false);
			cliThis.Font = new Font(Font, Font.Style);

			//find controls/activities/questionnaires that REFER / LINK to this question
			List<BowTieControl> listSubControls = new List<BowTieControl>();
			Dictionary<BowTieControl, List<Activity>> dictControlActivities = new Dictionary<BowTieControl, List<Activity>>();
			List<Activity> listActivities = new List<Activity>();
			List<Questionnaire> listQuestionnaires = new List<Questionnaire>();

			EntityList<Question> listSubQuestions = author_ThisQuestion.Questions;

			// Back-links on the clipboard or from entities outside the case-file tree are skipped,
			// so only live links are counted.
			foreach (BackLink thisBackLink in author_ThisQuestion.BackLinks)
			{
				if (thisBackLink.IsOnClipboard) continue;
				if (!thisBackLink.Parent.IsPartOfCaseFileTree) continue;

				if (thisBackLink.Parent is BowTieControl)
				{
					listSubControls.Add((BowTieControl)thisBackLink.Parent);
				}
				else if (thisBackLink.Parent is Questionnaire)
				{
					listQuestionnaires.Add((Questionnaire)thisBackLink.Parent);
				}
				else if (thisBackLink.Parent is Activity)
				{
					Activity actThis = (Activity)thisBackLink.Parent;

					listActivities.Add(actThis);

					// For a linked activity, its own back-links are walked too, to find controls
					// that link to the activity. Each such control maps to the activities through
					// which it reaches this question, with no activity listed twice.
					foreach (BackLink bklinkThis in actThis.BackLinks)
					{
						if (bklinkThis.IsOnClipboard) continue;
						if (!bklinkThis.Parent.IsPartOfCaseFileTree) continue;

						BowTieControl btcThis = bklinkThis.Parent as BowTieControl;
						if (btcThis != null)
						{
							if (!dictControlActivities.ContainsKey(btcThis))
								dictControlActivities[btcThis] = new List<Activity>();
							if (!dictControlActivities[btcThis].Contains(actThis))
								dictControlActivities[btcThis].Add(actThis);
						}
					}
				}
			}

			// Controls linked both directly and through an activity are dropped from the
			// dictionary, so they appear once with no activity children. Example: control A is
			// linked directly and via activity X, and control B only via X. Then listComboControls
			// is [A, B], the dictionary keeps B→[X], and intControls = 1 + 1 = 2.
			List<BowTieControl> listControlsInBothProps = new List<BowTieControl>();
			List<BowTieControl> listComboControls = new List<BowTieControl>();

			listComboControls.AddRange(listSubControls);

			foreach (BowTieControl btcThis in dictControlActivities.Keys)
			{
				if (listSubControls.Contains(btcThis))
					listControlsInBothProps.Add(btcThis);
				else
					listComboControls.Add(btcThis);
			}

			foreach (BowTieControl btcThis in listControlsInBothProps)
			{
				dictControlActivities.Remove(btcThis);
			}

			int intSubQuestions = listSubQuestions.Count;
			int intControls = listSubControls.Count + dictControlActivities.Count;
			int intActivities = listActivities.Count;
			int intQuestionnaires = listQuestionnaires.Count;

			// Zero counts show as blank cells. Cell 1 holds the number of direct sub-questions,
			// cells 2 to 4 hold the control, activity and questionnaire counts, and cell 5 is
			// filled only below.
			cliThis.SubItems[1].Text = intSubQuestions == 0 ? "" : intSubQuestions.ToString();
			cliThis.SubItems[2].Text = intControls == 0 ? "" : intControls.ToString();
			cliThis.SubItems[3].Text = intActivities == 0 ? "" : intActivities.ToString();
			cliThis.SubItems[4].Text = intQuestionnaires == 0 ? "" : intQuestionnaires.ToString();

			bool boolAnyDescendantsCanLose = false;

			// Sub-questions are loaded before the headings exist, and a new heading is inserted at
			// index 0. On a fresh row the order is therefore Questionnaires, Activities, Controls,
			// then the sub-questions.
			foreach (Question thisSubQuestion in author_ThisQuestion.Questions)
			{
				if(LoadQuestion(cliThis, thisSubQuestion)) boolAnyDescendantsCanLose = true;
			}

			//add sub heading such as "Controls", "Activities"
			Tordaza.Windows.Forms.ClvItem cliControlCounterpart = CreateMultiContainerCounterpart(cliThis, StringTable.GetResourceString(22945), intControls > 0);
			Tordaza.Windows.Forms.ClvItem cliActivityCounterpart = CreateMultiContainerCounterpart(cliThis, StringTable.GetResourceString(183999), intActivities > 0);
			Tordaza.Windows.Forms.ClvItem cliQuestionnaireCounterpart = CreateMultiContainerCounterpart(cliThis, StringTable.GetResourceString(186197), intQuestionnaires > 0);

			// Drops rows under an existing heading whose entity is no longer linked. A heading
			// that was just removed comes back null, and the call then does nothing.
			RemoveClvDescendantsWithoutTag(cliControlCounterpart, listComboControls.Cast<Entity>().ToList()); 
			RemoveClvDescendantsWithoutTag(cliActivityCounterpart, listActivities.Cast<Entity>().ToList());
			RemoveClvDescendantsWithoutTag(cliQuestionnaireCounterpart, listQuestionnaires.Cast<Entity>().ToList());

			if (intControls > 0)
			{
				// Direct controls get no activity children, while controls reached only through
				// activities list those activities beneath them.
				foreach (BowTieControl btcThis in listSubControls)
				{
					LoadControl(cliControlCounterpart, btcThis, null);
				}

				foreach (BowTieControl btcThis in dictControlActivities.Keys)
				{
					LoadControl(cliControlCounterpart, btcThis, dictControlActivities[btcThis]);
				}
			}

			if (intActivities > 0)
			{
				foreach (Activity actThis in listActivities)
				{
					LoadActivity(cliActivityCounterpart, actThis);
				}
			}

			if (intQuestionnaires > 0)
			{
				foreach (Questionnaire qThis in listQuestionnaires)
				{
					LoadQuestionnaire(cliQuestionnaireCounterpart, qThis);
				}
			}

			//our results column
			bool boolCanLose = (boolAnyDescendantsCanLose || intActivities > 0 || intControls > 0);

			if (boolCanLose)
			{
				cliThis.SetItemRowColors(System.Drawing.Color.DarkBlue, System.Drawing.Color.White);
			}
			else
			{
				cliThis.SubItems[5].Text = StringTable.GetResourceString(101146);
				cliThis.SetItemRowColors(System.Drawing.Color.FromArgb(120, 120, 120), System.Drawing.Color.White);
			}

			InitializeClvItemCollectionExpanded(cliThis.Items);

			return boolCanLose;
		}

		private void RemoveClvDescendantsWithoutTag(ClvItem author_ThisClvItem, List<Entity> author_ValidTags)
		{
			// Null when CreateMultiContainerCounterpart removed the heading or did not create it.
			if (author_ThisClvItem == null) return;

			List<ClvItem> listToRemove = new List<ClvItem>();

			// Only rows tagged with an Entity are checked, so rows with any other tag, or none,
			// are left in place.
			foreach (ClvItem cliChild in author_ThisClvItem.Items)
			{
				Entity entChild = cliChild.Tag as Entity;
				if (entChild != null)
				{
					if (!author_ValidTags.Contains(entChild))
						listToRemove.Add(cliChild);
				}
			}

			//because apparently we can't remove nodes from a clv tree while enumerating them...
			RemoveItemsFromTree(listToRemove.ToArray());
		}

		/// <summary>
		/// Maps the three known heading texts to plural type descriptions, and any other text
		/// throws. An existing heading is looked up by text. It is created when wanted and missing,
		/// or removed with all its children when present but unwanted, and in that case null is
		/// returned.
		/// </summary>
		private ClvItem CreateMultiContainerCounterpart(ClvItem author_ThisClvItem, string author_CounterpartText, bool author_DownwardsCreate)
		{
			string strTypeDescription = "";

			if (author_CounterpartText == StringTable.GetResourceString(22945))
			{
				strTypeDescription = CaseFile.GetPluralTypeDescription(typeof(BowTieControl));
			}
			else if (author_CounterpartText == StringTable.GetResourceString(186197))
			{
				strTypeDescription = CaseFile.GetPluralTypeDescription(typeof(Questionnaire));
			}
			else if (author_CounterpartText == StringTable.GetResourceString(183999))
			{
				strTypeDescription = CaseFile.GetPluralTypeDescription(typeof(Activity));
			}
			else
			{
				throw new ApplicationException(StringTable.GetResourceString(186226));
			}

			ClvItem counterpartItem = FindItem(author_ThisClvItem, author_CounterpartText);

			if (author_DownwardsCreate && counterpartItem == null)
			{
				// The Tag keeps the resource text, while the visible text is set below to the
				// plural type description.
				counterpartItem = new ClvItem("");
				counterpartItem.Tag = author_CounterpartText;
				author_ThisClvItem.Items.Insert(0, counterpartItem);
			}
			else if (!author_DownwardsCreate && counterpartItem != null)
			{
				// The children are collected first and then removed together through
				// RemoveItemsFromTree, before the heading itself is taken out of its parent.
				List<ClvItem> listToRemove = new List<ClvItem>();

				foreach(ClvItem contChild in counterpartItem.Items)
				{
					listToRemove.Add(contChild);
				}

				RemoveItemsFromTree(listToRemove.ToArray());

				author_ThisClvItem.Items.Remove(counterpartItem);

				counterpartItem = null;
			}

			if (counterpartItem != null)
			{
				// Styling and text are reapplied on every call, whether the heading was found or
				// newly created.
				counterpartItem.Font = new Font(Font, Font.Style | System.Drawing.FontStyle.Italic);

				counterpartItem.SetItemRowColors(System.Drawing.Color.DarkGreen, System.Drawing.Color.White);
				
				counterpartItem.Text = strTypeDescription;		
			}

			return counterpartItem;
		}

		private void LoadControl(ClvItem author_ThisClvItem, BowTieControl author_ThisControl, List<Activity> author_SecondaryActivities)
		{
			Tordaza.Windows.Forms.ClvItem cliThis = AddEntityItem(author_ThisClvItem, author_ThisControl, false);

			// Null for directly linked controls. Otherwise each activity that links this control
			// to the question becomes a child row of the control.
			if (author_SecondaryActivities != null)
			{
				foreach (Activity actThis in author_SecondaryActivities)
				{
					Tordaza.Windows.Forms.ClvItem cliActivity = AddEntityItem(cliThis, actThis, false);
				}
			}
		}

		/// <summary>
		/// Adds a single row for the activity under the Activities heading, with no children.
		/// </summary>
		private void LoadActivity(ClvItem author_ThisClvItem, Activity author_ThisActivity)
		{
			Tordaza.Windows.Forms.ClvItem cliThis = AddEntityItem(author_ThisClvItem, author_ThisActivity, false);
		}

		/// <summary>
		/// Adds a single row for the questionnaire under the Questionnaires heading, with no
		/// children.
		/// </summary>
		private void LoadQuestionnaire(ClvItem author_ThisClvItem, Questionnaire author_ThisActivity)
		{
			Tordaza.Windows.Forms.ClvItem cliThis = AddEntityItem(author_ThisClvItem, author_ThisActivity, false);
		}

		#endregion
	}
}
