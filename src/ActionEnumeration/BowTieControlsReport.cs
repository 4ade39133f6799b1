/*
 * Builds a spreadsheet that lists each system with the controls linked to it across the selected
 * hazards. CreateReport gathers the hazards, using every hazard when none were set. It walks each
 * threat and consequence control and, recursively, the controls on their escalation factors,
 * filling an ordered system list and a per-system control list. Each control list is then sorted
 * by name. A styled header row is written from the siIcdbIms column layout, then one row per
 * system and control pair, before the file is saved and handed to FinishReport.
 */
#pragma warning disable
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.Drawing;

using Ralnono.Reporting;
using Ralnono.XL;

using Tordaza.BowTieXP;
using Tordaza.BowTieXP.Data;

namespace ActionEnumeration
{
  public sealed class BowTieControlsReport : BowTieReportSectionBase, IHasTreeViewFilterTopLevelCriteria
  {
    /// <summary>
    /// Hazards to report on. Null means every hazard in every bow tie group, which is filled in on
    /// the first run.
    /// </summary>
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private List<Hazard> selectedHazards;

    /// <summary>
    /// Parameterless constructor that takes an empty case file from the base class.
    /// </summary>
    private BowTieControlsReport()
      : this(BowTieReportSectionBase.CreateEmptyCaseFile())
    {
    }

    public BowTieControlsReport(BowTieCaseFile caseFile)
      : base(caseFile)
    {
      // The icon is the only state set beyond what the base constructor does.
      Icon = ReportIcons.ReportIcon;
    }

    private void RunReport()
    {
      GenerateReport();
    }

    public override string Title
    {
      get
      {
        return ReportStrings.RptSystemListWithControlContext_ListOfBowTieSystemMWithBowTieControl;
      }
    }

    public override string Category
    {
      get
      {
        return "System Index";
      }
    }

    public override string Description
    {
      get
      {
        return "";
      }
    }

    public override BowTieCaseFile.LicenseEnum[] RequiredLicenses
    {
      get
      {
        return new BowTieCaseFile.LicenseEnum[]
        {
          BowTieCaseFile.LicenseEnum.BowTieXP
        };
      }
    }

    public override string ReportName
    {
      get
      {
        return "Tordaza.BowTieXP.R_ListOfBowTieSystemMWithBowTieControl.rdlc";
      }
    }

    public override void GenerateReport()
    {
      CreateReport(CaseContext, CaseFileTitle);
    }

    public List<Hazard> SelectedHazards
    {
      get
      {
        return selectedHazards;
      }
      set
      {
        selectedHazards = value;
      }
    }

    /// <summary>
    /// A new criterion is built on each get, limiting the tree view filter to the two container
    /// types.
    /// </summary>
    public TreeViewFilterTopLevelCrit TvwFilterTopLevelCrit
    {
      get
      {
        var treeViewFilterTopLevelCrit = new TreeViewFilterTopLevelCrit();
        treeViewFilterTopLevelCrit.Required = new Type[]
        {
          typeof (BowTieGroupContainer),
          typeof (BowTieSystemGroupContainer)
        };
        return treeViewFilterTopLevelCrit;
      }
    }

    private void CreateReport(BowTieCaseFile bowTieProject, string caseFileTitle)
    {
      // When nothing was selected, every hazard of every group is gathered and stored back into
      // SelectedHazards, so later runs reuse that list. A non-null empty list yields a header row
      // only.
      if (SelectedHazards == null)
      {
        SelectedHazards = new List<Hazard>();
        foreach (var bowTieGroup in bowTieProject.BowTieGroupContainer.BowTieGroups)
        {
          foreach (var hazard in bowTieGroup.Hazards)
          {
            SelectedHazards.Add(hazard);
          }
        }
      }

      // The list keeps systems in first-seen order, so row order follows traversal order, while
      // the dictionary maps each system to its controls. A control reached from several threats,
      // consequences or escalation factors is added once per reach, so it can repeat under one
      // system.
      var list = new List<BowTieSystem>();
      var dictionary = new Dictionary<BowTieSystem, List<BowTieControl>>();
      foreach (var hazard2 in SelectedHazards)
      {
        foreach (var threat in hazard2.Threats)
        {
          AddAllBowTieSystemsAndBowTieControlsToCollections(threat.BowTieControls, list, dictionary);
        }

        foreach (var consequence in hazard2.Consequences)
        {
          AddAllBowTieSystemsAndBowTieControlsToCollections(consequence.BowTieControls, list, dictionary);
        }
      }

      // Example: C1 on systems S1 and S2 under a threat, and C3 on S1 under an escalation factor
      // of a consequence control, give list [S1, S2], S1 → [C1, C3] and S2 → [C1]. Each list is
      // then sorted by control name.
      foreach (var key in dictionary.Keys)
      {
        dictionary[key].Sort(new NameComparer());
      }

      var xlHelper = new XLHelper
      {
        CaseFileName = caseFileTitle
      };
      // The document must be open before fonts are set and rows are written. The header row is
      // written before the data rows so it comes first in the sheet.
      var workbook = xlHelper.OpenDocument(true);
      xlHelper.SetFontBaseProperties(8f);
      // The output name comes from the base class generator plus the helper's file extension.
      var text = BowTieReportSectionBase.GenerateOutputFileName() + xlHelper.FileExtension;
      WriteHeaderRow(bowTieProject, xlHelper);
      foreach (var bowTieSystem in list)
      {
        WriteLineRow(bowTieProject, xlHelper, bowTieSystem, dictionary[bowTieSystem]);
      }

      xlHelper.SaveDocument(text);
      BowTieReportSectionBase.FinishReport(text);
    }

    /// <summary>
    /// Adds each control to the list of every system it names, registering a system the first time
    /// it is seen. A control with no systems adds nothing itself, but its escalation factors are
    /// still searched recursively to any depth.
    /// </summary>
    private void AddAllBowTieSystemsAndBowTieControlsToCollections(EntityList<BowTieControl> controls, List<BowTieSystem> allSystems, Dictionary<BowTieSystem, List<BowTieControl>> dictControls)
    {
      foreach (var bowTieControl in controls)
      {
        foreach (var bowTieSystem in bowTieControl.Systems)
        {
          if (!dictControls.ContainsKey(bowTieSystem))
          {
            allSystems.Add(bowTieSystem);
            dictControls[bowTieSystem] = new List<BowTieControl>();
          }

          dictControls[bowTieSystem].Add(bowTieControl);
        }

        foreach (var escalationFactor in bowTieControl.EscalationFactors)
        {
          AddAllBowTieSystemsAndBowTieControlsToCollections(escalationFactor.BowTieControls, allSystems, dictControls);
        }
      }
    }

    private void WriteHeaderRow(BowTieCaseFile bowTieProject, XLHelper xlh)
    {
      // Header text is the case file's term for each column name, not the Title from the column
      // definition.
      var cells = xlh.GetNewCells(siIcdbIms);
      foreach (var cell in cells)
      {
        cell.Value = bowTieProject.ToTerm(cell.ColumnName);
      }

      Cell.SetColors(cells, Color.Black, Color.Yellow);
      Cell.SetBorders(cells, true);
      Cell.SetFont(cells, xlh.FontTableColumnHeader);
      Cell.SetVerticalAlign(cells, VerticalAlignment.Middle);
      xlh.WriteTableRow(cells);
    }

    /// <summary>
    /// Writes one row per control, repeating the system's four columns on each row. A system with
    /// no controls never reaches here, because systems are only registered alongside a control.
    /// </summary>
    private void WriteLineRow(BowTieCaseFile bowTieProject, XLHelper xlh, BowTieSystem system, List<BowTieControl> controls)
    {
      foreach (var bowTieControl in controls)
      {
        var cells = xlh.GetNewCells(siIcdbIms);
        Cell.SetBorders(cells, true);
        Cell.SetFont(cells, xlh.FontTableColumnData);
        // Values are placed by column name, so these names must match those in siIcdbIms.
        cells.Find("s_Cat1", true).Value = system.SystemGroup.Text;
        cells.Find("s_Cat2", true).Value = system.Code;
        cells.Find("s_Cat3", true).Value = system.Description;
        cells.Find("s_Cat4", true).Value = system.LongDescription;
        cells.Find("s_Code1", true).Value = bowTieControl.Code;
        cells.Find("s_Code2", true).Value = bowTieControl.Name;
        cells.Find("s_Code3", true).Value = bowTieControl.Description;
        cells.Find("s_Code4", true).Value = bowTieControl.Effectiveness.Description;
        cells.Find("s_Code5", true).Value = bowTieControl.Criticality.Description;
        cells.Find("s_Code6", true).Value = bowTieControl.Type.Description;
        cells.Find("s_Code7", true).Value = bowTieControl.BrfCode.Code;
        cells.Find("s_Code8", true).Value = bowTieControl.Accountable.Description;
        xlh.WriteTableRow(cells);
      }
    }

    /// <summary>
    /// Column layout shared by the header and data rows: four system columns followed by eight
    /// control columns. Each column has its own width, and the last five are centred.
    /// </summary>
    private CellColumn[] siIcdbIms = new CellColumn[]
    {
      new CellColumn
      {
        ColumnName = "s_Cat1",
        Width = 30,
        Title = "System Group"
      },
      new CellColumn
      {
        ColumnName = "s_Cat2",
        Width = 15,
        Title = "Code"
      },
      new CellColumn
      {
        ColumnName = "s_Cat3",
        Width = 30,
        Title = "Description"
      },
      new CellColumn
      {
        ColumnName = "s_Cat4",
        Width = 30,
        Title = "Long Description"
      },
      new CellColumn
      {
        ColumnName = "s_Code1",
        Width = 15,
        Title = "Control Code"
      },
      new CellColumn
      {
        ColumnName = "s_Code2",
        Width = 30,
        Title = "Control Name"
      },
      new CellColumn
      {
        ColumnName = "s_Code3",
        Width = 30,
        Title = "Control Description"
      },
      new CellColumn
      {
        ColumnName = "s_Code4",
        Width = 15,
        Title = "Control Effectiveness",
        HorizontalAlign = HorizontalAlignment.Center
      },
      new CellColumn
      {
        ColumnName = "s_Code5",
        Width = 15,
        Title = "Control Criticality",
        HorizontalAlign = HorizontalAlignment.Center
      },
      new CellColumn
      {
        ColumnName = "s_Code6",
        Width = 15,
        Title = "Control Type",
        HorizontalAlign = HorizontalAlignment.Center
      },
      new CellColumn
      {
        ColumnName = "s_Code7",
        Width = 15,
        Title = "BRF",
        HorizontalAlign = HorizontalAlignment.Center
      },
      new CellColumn
      {
        ColumnName = "s_Code8",
        Width = 30,
        Title = "Accountable",
        HorizontalAlign = HorizontalAlignment.Center
      }
    };

    /// <summary>
    /// Orders controls by Name using string CompareTo. Null controls sort after non-null ones.
    /// </summary>
    private sealed class NameComparer : IComparer<BowTieControl>
    {
      public int Compare(BowTieControl x, BowTieControl y)
      {
        if (x == null && y == null)
        {
          return 0;
        }

        if (x != null && y == null)
        {
          return -1;
        }

        if (x == null && y != null)
        {
          return 1;
        }

        return x.Name.CompareTo(y.Name);
      }
    }
  }
}
