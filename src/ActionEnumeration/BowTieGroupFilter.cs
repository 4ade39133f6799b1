/*
 * Defines an actions-only report whose tree-view filter requires bow-tie group containers at top
 * level, with its title, category, description, name and license requirement.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using Northwoods.Go;
using Tordaza;
using Tordaza.BowTieXP;
using Tordaza.BowTieXP.Data;

namespace ActionEnumeration
{
public sealed class BowTieGroupFilter : HazardActionReport2, IHasTreeViewFilterTopLevelCriteria
{
	#region Constructor
	/// <summary>
	/// Chains to the public constructor with an empty case file, so the same flags get set.
	/// </summary>
	BowTieGroupFilter()
		: this(BowTieReportSectionBase.CreateEmptyCaseFile())
	{
	}

	public BowTieGroupFilter(BowTieCaseFile cmf)
		: base(cmf)
	{
		// Assigned after the base constructor runs, so these values hold once construction ends.
		InList = true;
		actionsOnly = true;
	}
	#endregion Constructor


	#region IHasTreeViewFilterTopLevelCriteria properties
	public TreeViewFilterTopLevelCrit TvwFilterTopLevelCrit
	{
		get
		{
			// A fresh criteria object is built on every read.
			var ttlc = new TreeViewFilterTopLevelCrit();
			ttlc.Required = new Type[] { typeof(BowTieGroupContainer) };
			return ttlc;
		}
	}
	#endregion IHasTreeViewFilterTopLevelCriteria properties


	public override string Title
	{
		get
		{
			return ReportStrings.RptActionsInBowTieContext_ActionMInBowTieContextCondensedVersion;
		}
	}

	private void RunExport()
	{
		GenerateReport();
	}

	public override string Category
	{
		get
		{
			return StringTable.GetResourceString(4264);
		}
	}
	public override string Description
	{
		get
		{
			return ReportStrings.RptActionsInBowTieContext_ActionMInBowTieContextOpensInXLNoEmpty;
		}
	}

	public override BowTieCaseFile.LicenseEnum[] RequiredLicenses
	{
		get
		{
			// Only the BowTieXP license is required.
			return new BowTieCaseFile.LicenseEnum[] {
				BowTieCaseFile.LicenseEnum.BowTieXP
			};
		}
	}

	public override string ReportName
	{
		get
		{
			return StringTable.GetResourceString(398189);
		}
	}
}
} // ns ActionEnumeration
