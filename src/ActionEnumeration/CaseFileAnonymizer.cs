using System.Collections.Generic;
using System.Text;
using Tordaza.BowTieXP;
using Tordaza.BowTieXP.Data;

namespace ActionEnumeration
{
	public sealed class CaseFileAnonymizer
	{
		/// <summary>
		/// Maps each original string to its replacement for the current run; AnonymizeText needs it
		/// to be non-null, so it is only usable after AnonymizeCaseFile has created it.
		/// </summary>
		private static Dictionary<string,string> replacements;

		public CaseFileAnonymizer()
		{
		}

		public static void AnonymizeCaseFile(BowTieCaseFile caseFile)
		{
			// A fresh map per run keeps replacements from one case file from leaking into the
			// next.
			replacements = new Dictionary<string,string>();
			// Every command added below falls between this call and EndTransaction, so all the
			// edits form one transaction.
			CommandManager.Inst.BeginTransaction(StringTable.GetResourceString(479752));
			AnonymizeRiskMatrix(caseFile.RiskMatrix1);
			AnonymizeRiskMatrix(caseFile.RiskMatrix2);
			AnonymizeRiskMatrix(caseFile.RiskMatrix3);
			AnonymizeRiskMatrix(caseFile.RiskMatrix4);
			AnonymizeRiskMatrix(caseFile.RiskMatrix5);
			AnonymizeRiskMatrix(caseFile.RiskMatrix6);
			AnonymizeRiskMatrix(caseFile.RiskMatrix7);
			AnonymizeRiskMatrix(caseFile.RiskMatrix8);
			AnonymizeDisplayOptionsProfiles(caseFile);
			AnonymizeFilterProfiles(caseFile);
			AnonymizeToolTips(caseFile);
			AnonymizeMetaData(caseFile);
			// Entities come last; their string properties share the map filled by the earlier
			// steps.
			foreach(Entity entity in caseFile.GetTopLevelCollections())
				AnonymizeEntity(entity);
			CommandManager.Inst.EndTransaction();
		}

		private static void AnonymizeDisplayOptionsProfiles(BowTieCaseFile caseFile)
		{
            List<DiagramDisplayOptionsProfile> profiles = caseFile.DisplayOptionsProfiles;
			// Case-file profiles pass the case file with a null group, which selects the case-file
			// form of the command.
			AnonymizeProfileList(caseFile,null,profiles);
            foreach(BowTieGroup group in caseFile.BowTieGroupContainer.BowTieGroups) {
                profiles = group.DisplayOptionsProfiles;
                // Group profiles pass a null case file, which selects the group form of the
                // command.
                AnonymizeProfileList(null,group,profiles);
            }
			caseFile.OnDisplayOptionsProfilesChanged();
		}

        /// <summary>
        /// Exactly one of caseFile and group must be non-null for a command to be recorded; if both
        /// or neither are set, the list is still rewritten but no command is added.
        /// </summary>
        private static void AnonymizeProfileList(BowTieCaseFile caseFile,BowTieGroup group,List<DiagramDisplayOptionsProfile> profiles) {
            List<DiagramDisplayOptionsProfile> l = new List<DiagramDisplayOptionsProfile>();
            // Renaming clones leaves the originals intact, so the command can hold both the old
            // and the new profiles.
            foreach(DiagramDisplayOptionsProfile q in profiles) l.Add((DiagramDisplayOptionsProfile)q.Clone());
            foreach(DiagramDisplayOptionsProfile q in l) q.Name = AnonymizeText(q.Name);
            if(caseFile != null && group == null)
                CommandManager.Inst.AddCommand(new EditDisplayOptionsProfilesCommand(caseFile,profiles.ToArray(),l.ToArray()));
            else if(caseFile == null && group != null)
                CommandManager.Inst.AddCommand(new EditDisplayOptionsProfilesCommand(group,profiles.ToArray(),l.ToArray()));
            // The list is refilled in place because the caller's list object is the one stored on
            // the case file or group.
            profiles.Clear();
            profiles.AddRange(l);
        }

        private static void AnonymizeFilterProfiles(BowTieCaseFile caseFile) {
            List<TreeViewFilterProfile> profiles = new List<TreeViewFilterProfile>();
            foreach(TreeViewFilterProfile profile in caseFile.TreeViewFilterProfiles) profiles.Add((TreeViewFilterProfile)profile.Clone());
            foreach(TreeViewFilterProfile profile in profiles) {
                profile.Name = AnonymizeText(profile.Name);
                profile.Description = AnonymizeText(profile.Description);
            }
            CommandManager.Inst.AddCommand(new EditTreeViewFilterProfilesCommand(caseFile,caseFile.TreeViewFilterProfiles.ToArray(),profiles.ToArray()));
            caseFile.TreeViewFilterProfiles.Clear();
            caseFile.TreeViewFilterProfiles.AddRange(profiles);
            caseFile.OnFilterProfilesChanged();
        }

        private static void AnonymizeToolTips(BowTieCaseFile caseFile) {
            List<TreeViewToolTipItem> clones = new List<TreeViewToolTipItem>();
            List<TreeViewToolTipItem> items;
            foreach(TreeViewToolTipItem item in caseFile.TreeViewToolTipItems) clones.Add((TreeViewToolTipItem)item.Clone());
            foreach(TreeViewToolTipItem item in clones)
                item.ToolTip = AnonymizeText(item.ToolTip);
            items = new List<TreeViewToolTipItem>();
            // AnonymizeText turns null or empty into "", so items that had no tooltip are dropped
            // from the new list.
            foreach(TreeViewToolTipItem item in clones)
                if(item.ToolTip != null && item.ToolTip.Length>0)
                    items.Add(item);
            CommandManager.Inst.AddCommand(new EditTreeViewToolTipItemsCommand(caseFile,caseFile.TreeViewToolTipItems.ToArray(),items.ToArray()));
            caseFile.TreeViewToolTipItems.Clear();
            caseFile.TreeViewToolTipItems.AddRange(items);
        }

        private static void AnonymizeMetaData(BowTieCaseFile caseFile) {
            string a = AnonymizeText(caseFile.Author);
            string b = AnonymizeText(caseFile.AuthorEmail);
			string c = AnonymizeText(caseFile.Company);
            string d = AnonymizeText(caseFile.CaseFileSummary);
            // The show-on-opening flag is passed as both old and new value, so it stays unchanged.
            CommandManager.Inst.AddCommand(new ChangeCaseFileMetaDataCommand(caseFile,caseFile.Author,a,
                caseFile.AuthorEmail,b,caseFile.Company,c,caseFile.CaseFileSummary,d,
                caseFile.ShowCaseFileMetaDataOnOpening,caseFile.ShowCaseFileMetaDataOnOpening));
            caseFile.Author = a;
            caseFile.AuthorEmail = b;
            caseFile.Company = c;
            caseFile.CaseFileSummary = d;
        }

        private static void AnonymizeRiskMatrix(RiskMatrixData matrix) {
			// The clone is taken before any edits so the command can record the matrix's prior
			// state.
			RiskMatrixData original = matrix.Clone();
            foreach (RiskMatrixCategory category in matrix.Categories) {
                category.Description = AnonymizeText(category.Description);
            }
			matrix.MatrixName = AnonymizeText(matrix.MatrixName);
			foreach(RiskMatrixData.CoordinateLabel label in matrix.XLabels) {
				label.Code = AnonymizeText(label.Code);
				label.Description = AnonymizeText(label.Description);
			}
			foreach(RiskMatrixData.CoordinateLabel label in matrix.YLabels) {
				label.Code = AnonymizeText(label.Code);
				label.Description = AnonymizeText(label.Description);
			}
			for(int i=0;i<matrix.Matrix.GetLength(0);i++) {
				for(int j=0;j<matrix.Matrix.GetLength(1);j++)
					matrix.Matrix[i,j].DisplayCode = AnonymizeText(matrix.Matrix[i,j].DisplayCode);
			}
            // A second clone captures the edited state, so the command's new value does not track
            // later changes to matrix.
            EditMatrixCommand command = new EditMatrixCommand(matrix,original,matrix.Clone());
            CommandManager.Inst.AddCommand(command);
            matrix.OnMatrixChanged();
        }

        private static void AnonymizeEntity(Entity entity) {
			// Only editable properties typed as string are rewritten; all other property types
			// keep their values.
			foreach(EntityPropertyInfo info in entity.GetEditableEntityPropertyInfos()) 
				if(info.PropertyType == typeof(string))
					entity.SetProperty(info.PropertyName,AnonymizeText((string)info.PropertyValue));
			// Recursion follows only non-linked child collections, so entities reached through
			// links are not visited from here.
			foreach(IBowTieList list in entity.GetNonLinkedChildCollections())
				foreach(Entity child in list)
					AnonymizeEntity(child);
        }

        private static string AnonymizeText(string text) {
            // Null and empty input both yield "" and are never added to the map.
            if(text == null || text.Length==0) return "";
			string s="";
			// A repeated input returns its stored replacement, keeping equal strings consistent.
			if(replacements.TryGetValue(text,out s)) return s;
			s=text.GetHashCode().ToString(StringTable.GetResourceString(479791));
			s+=StringTable.GetResourceString(3451);
			char[] fillChars=StringTable.GetResourceString(479796).ToCharArray();
			int length=text.Length;
			// The hash-based prefix is padded with cycled fill characters up to the input length;
			// for a 10-character text and a 6-character prefix, indices 6 to 9 take fillChars[i %
			// fillChars.Length]. If the prefix is already longer than the text, nothing is added.
			for(int i=s.Length;i<length;i++) s+=fillChars[i % fillChars.Length];
			replacements.Add(text,s);
			return s;
        }

		/// <summary>
		/// The builder capacity assumes two characters per byte; bytes are appended in array order.
		/// </summary>
		public static string ToHexString(byte[] bytes) {
			StringBuilder builder = new StringBuilder(bytes.Length*2);
			for(int i=0;i<bytes.Length;i++)
				builder.Append(bytes[i].ToString(StringTable.GetResourceString(307352)));
			return builder.ToString();
		}
	}

}
