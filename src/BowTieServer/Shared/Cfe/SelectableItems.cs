/*
 * Data shapes for what a user may check out from one repository: SelectableItemList gathers typed
 * lists of SelectableItem subclasses plus repository-wide checkout flags. Each item carries its
 * own CanCheckOut flag and a CheckoutData record naming who holds it, when and with what
 * permission. Constructors fill every list, array and string with empty values and set every flag
 * false, so a fresh instance can be read without null checks. Bow-tie groups nest hazards and
 * incidents nest diagrams in their own lists, giving a two-level tree. IsEmpty summarises a whole
 * list, and the ToString overrides render one item as a single text line.
 */
using System;
using System.Collections.Generic;
using System.Reflection;

namespace BowTieServer.Shared.Cfe
{
    [Obfuscation(Exclude =true, ApplyToMembers =true)]
    public class SelectableItemList
    {

        public Guid RepositoryId { get; set; }

        public List<BowTieGroupItem> BowTieGroups { get; set; }

        public List<IncidentItem> Incidents { get; set; }

        public List<AuditItem> Audits { get; set; }

        public List<WikiGroupItem> WikiGroups { get; set; }

        public List<ComplianceFrameworkItem> ComplianceFrameworks { get; set; }

        public List<DocumentLinkGroupItem> DocumentLinkGroups { get; set; }

        public List<ManagementSystemItem> ManagementSystems { get; set; }

        public List<BowTieSystemGroupItem> BowTieSystemGroups { get; set; }     

        /// <summary>
        /// A public field rather than a property, filled inline instead of in the constructor; each
        /// entry is a CheckoutData whose flags name which repository-wide edit or addition it
        /// holds.
        /// </summary>
        public List<RepoBlockingRWCheckoutData> RepoBlockingRWData = new List<RepoBlockingRWCheckoutData>();
        
        public SelectableItemList()
        {
            BowTieGroups = new List<BowTieGroupItem>();
            Incidents = new List<IncidentItem>();
            Audits = new List<AuditItem>();
            WikiGroups = new List<WikiGroupItem>();
            ComplianceFrameworks = new List<ComplianceFrameworkItem>();
            DocumentLinkGroups = new List<DocumentLinkGroupItem>();
            ManagementSystems = new List<ManagementSystemItem>();
            BowTieSystemGroups = new List<BowTieSystemGroupItem>();
            // OrgUnits is declared after the constructor but is still initialised here, so it
            // starts empty like the other lists.
            OrgUnits = new List<OrgUnitItem>();

            // These assignments repeat the bool default of false, so a new list grants no
            // repository-wide checkout until a caller sets a flag.
            CanCheckoutFullRepoForRW = false;
            CanCheckoutFullRepoForRO = false;
            CanCheckoutForEditRefData = false;
            CanCheckoutForAddingNewBowTieGroups = false;
            CanCheckoutForAddingNewIncidents = false;
            CanCheckoutForAddingAudits = false;
            CanCheckoutForAddingWikiGroups = false;
            CanCheckoutForAddingManagementSystems = false;
            CanCheckoutForAddingDocumentLinkGroups = false;
            CanCheckoutForAddingComplianceFrameworks = false;
            CanCheckoutForAddingBowTieSystemGroups = false;

        }

        public List<OrgUnitItem> OrgUnits { get; set; }

        public bool CanCheckoutFullRepoForRW { get; set; }

        public bool CanCheckoutFullRepoForRO { get; set; }

        public bool CanCheckoutForEditRefData { get; set; }

        public bool CanCheckoutForAddingNewBowTieGroups { get; set; }

        public bool CanCheckoutForAddingNewIncidents { get; set; }

        public bool CanCheckoutForAddingAudits { get; set; }

        public bool CanCheckoutForAddingWikiGroups { get; set; }

        public bool CanCheckoutForAddingManagementSystems { get; set; }

        public bool CanCheckoutForAddingDocumentLinkGroups { get; set; }

        public bool CanCheckoutForAddingComplianceFrameworks { get; set; }

        public bool CanCheckoutForAddingBowTieSystemGroups { get; set; }

        /// <summary>
        /// OrgUnits and RepoBlockingRWData are not consulted, so a list holding only org units or
        /// blocking entries still reports empty. The setters accept null, and any of the eight
        /// checked lists being null makes this throw NullReferenceException.
        /// </summary>
        public bool IsEmpty()
        {
            // True only when these eight lists are empty and all eleven flags are false. A single
            // true flag makes the result non-empty even when no item is listed.
            bool empty = this.BowTieGroups.Count == 0 &&
                        this.Incidents.Count == 0 &&
                        this.Audits.Count == 0 &&
                        this.WikiGroups.Count == 0 &&
                        this.ComplianceFrameworks.Count == 0 &&
                        this.DocumentLinkGroups.Count == 0 &&
                        this.ManagementSystems.Count == 0 &&
                        this.BowTieSystemGroups.Count == 0 &&
                        !this.CanCheckoutFullRepoForRW&&
                        !this.CanCheckoutFullRepoForRO&&
                        !this.CanCheckoutForEditRefData &&
                        !this.CanCheckoutForAddingNewBowTieGroups &&
                        !this.CanCheckoutForAddingNewIncidents &&
                        !this.CanCheckoutForAddingAudits &&
                        !this.CanCheckoutForAddingWikiGroups &&
                        !this.CanCheckoutForAddingManagementSystems &&
                        !this.CanCheckoutForAddingDocumentLinkGroups&&
                        !this.CanCheckoutForAddingComplianceFrameworks &&
                        !this.CanCheckoutForAddingBowTieSystemGroups;
            return empty;
        }

    }

    [Obfuscation(Exclude = true, ApplyToMembers = true)]
    public class SelectableItem
    {
        /// <summary>
        /// This constructor runs before every subclass constructor, which then overwrites
        /// CheckoutItemType; a plain SelectableItem keeps the enum's default value.
        /// </summary>
        public SelectableItem()
        {
            Name = "";
            CanCheckOut = false;
            CheckoutData = new CheckoutData();
        }

        public Guid? ParentId { get; set; }

        public Guid ItemId { get; set; }

        public string Name { get; set; }

        public bool CanCheckOut { get; set; }

        public CheckoutItem.Types CheckoutItemType { get; set; }

        /// <summary>
        /// Starts as a fresh CheckoutData so ToString can dereference it; assigning null later
        /// makes every ToString override throw.
        /// </summary>
        public CheckoutData CheckoutData { get; set; }

        public override string ToString()
        {
            // DateTime.MinValue is the CheckoutData default, so an item never checked out shows an
            // empty date rather than year one; ToLongDateString follows the current culture.
            return string.Format("[ Type={0} Name={1} CanCheckOut={2} Id={3} CheckoutUserName={4} CheckoutDate={5}, CheckoutUserPermission={6}]",
                this.GetType().Name
                , TruncQuotePad(this.Name, 15)
                , this.CanCheckOut
                , this.ItemId
                , this.CheckoutData.UserName
                , this.CheckoutData.Date != DateTime.MinValue ? this.CheckoutData.Date.ToLongDateString() : ""
                , this.CheckoutData.Permission);
        }

        /// <summary>
        /// For max of 5 or more the result is always exactly max characters: a string longer than
        /// max - 2 is cut to max - 5 characters plus "...", then quoted and padded. With max 15,
        /// "Pressure vessel rupture" (23 chars) becomes 'Pressure v...' (15 chars), while "Valve"
        /// becomes 'Valve' followed by eight spaces. A null s throws, and max below 5 makes
        /// Substring throw whenever truncation is needed.
        /// </summary>
        protected string TruncQuotePad(string s, int max)
        {
                if (s.Length > max - 2)
                   s = s.Substring(0, max - 5) + "...";
                s = "'" + s + "'";
            return s.PadRight(max);
        }
    }

    [Obfuscation(Exclude = true, ApplyToMembers = true)]
    public class BowTieGroupItem : SelectableItem
    {
        public BowTieGroupItem()
        {
            CanCheckoutForAddingNewHazards = false;
            Hazards = new List<HazardItem>();
            // Runs after the base constructor, replacing its default item type so callers can tell
            // groups apart without a type check.
            CheckoutItemType = CheckoutItem.Types.BowTieGroup;
            // An empty array rather than null, so callers can enumerate it directly.
            OrgUnits = new Guid[0];
        }

        public bool CanCheckoutForAddingNewHazards { get; set; }

        public List<HazardItem> Hazards { get; set; }

        /// <summary>
        /// Only the flag for adding hazards is printed; the Hazards list itself is not included in
        /// the text.
        /// </summary>
        public override string ToString()
        {
            return string.Format("[ Type={0} Name={1} CanCheckOut={2} Id={3} CanCheckoutForAddingNewHazards={4}, CheckoutUserName={5} CheckoutDate={6} CheckoutUserPermission={7}]",
                this.GetType().Name
                , TruncQuotePad(this.Name, 15)
                , this.CanCheckOut
                , this.ItemId
                , this.CanCheckoutForAddingNewHazards
                , this.CheckoutData.UserName
                , this.CheckoutData.Date != DateTime.MinValue ? this.CheckoutData.Date.ToLongDateString() : ""
                , this.CheckoutData.Permission);

        }

        public Guid[] OrgUnits { get; set; }
    }

    [Obfuscation(Exclude = true, ApplyToMembers = true)]
    public class HazardItem : SelectableItem
    {

        public HazardItem()
        {
            // Each subclass constructor fixes its own CheckoutItemType in the same way, so the
            // type always matches the class unless a caller reassigns it.
            CheckoutItemType = CheckoutItem.Types.Hazard;
            Code = "";
            TopEvent = "";
            IntendedPurpose = "";
        }

        public string Code { get; set; }

        public string TopEvent { get; set; }

        public string IntendedPurpose { get; set; }

    }

    [Obfuscation(Exclude = true, ApplyToMembers = true)]
    public class IncidentItem : SelectableItem
    {
        public IncidentItem()
        {
            CanCheckoutForAddingNewDiagrams = false;
            CheckoutItemType = CheckoutItem.Types.Incident;
            Diagrams = new List<IncidentDiagramItem>();
            // Starts at DateTimeOffset.MinValue; nothing here tells that starting value apart from
            // a real incident time.
            DateAndTime = DateTimeOffset.MinValue;
        }

        public bool CanCheckoutForAddingNewDiagrams { get; set; }

        public DateTimeOffset DateAndTime { get; set; }

        public List<IncidentDiagramItem> Diagrams { get; set; }

        /// <summary>
        /// A single nullable org unit, whereas bow-tie groups and audits hold arrays of org unit
        /// ids.
        /// </summary>
        public Guid? OrgUnit { get; set; }

        public override string ToString()
        {
            return string.Format("[ Type={0} Name={1} CanCheckOut={2} Id={3} CanCheckoutForAddingNewDiagrams={4}, CheckoutUserName={5} CheckoutDate={6} CheckoutUserPermission={7}]",
                this.GetType().Name
                , TruncQuotePad(this.Name, 15)
                , this.CanCheckOut
                , this.ItemId
                , this.CanCheckoutForAddingNewDiagrams
                , this.CheckoutData.UserName
                , this.CheckoutData.Date != DateTime.MinValue ? this.CheckoutData.Date.ToLongDateString() : ""
                , this.CheckoutData.Permission);
        }

    }

    [Obfuscation(Exclude = true, ApplyToMembers = true)]
    public class IncidentDiagramItem : SelectableItem
    {
        public IncidentDiagramItem()
        {
            CheckoutItemType = CheckoutItem.Types.IncidentDiagram;
            MethodType = "";
        }

        public string MethodType { get; set; }
    }

    [Obfuscation(Exclude = true, ApplyToMembers = true)]
    public class AuditItem : SelectableItem
    {
        public AuditItem()
        {
            CheckoutItemType = CheckoutItem.Types.Audit;
            OrgUnits = new Guid[0];
        }

        public Guid[] OrgUnits { get; set; }

        /// <summary>
        /// Produces the same text as the base override except that no comma precedes
        /// CheckoutUserPermission.
        /// </summary>
        public override string ToString()
        {
            return string.Format("[ Type={0} Name={1} CanCheckOut={2} Id={3} CheckoutUserName={4} CheckoutDate={5} CheckoutUserPermission={6}]",
                this.GetType().Name
                , TruncQuotePad(this.Name, 15)
                , this.CanCheckOut
                , this.ItemId
                , this.CheckoutData.UserName
                , this.CheckoutData.Date != DateTime.MinValue ? this.CheckoutData.Date.ToLongDateString() : ""
                , this.CheckoutData.Permission);

        }

    }

    [Obfuscation(Exclude = true, ApplyToMembers = true)]
    public class OrgUnitItem
    {
        public Guid Id { get; set; }       

        public string Name { get; set; }

        public Guid? ParentId { get; set; }

        /// <summary>
        /// A plain integer with no range enforced here; two units may share the same value.
        /// </summary>
        public int Order { get; set; }
    }

    [Obfuscation(Exclude = true, ApplyToMembers = true)]
    public class CheckoutData : ICloneable
    {

        /// <summary>
        /// Guid.Empty and DateTime.MinValue stand for no checkout, and ToString relies on the
        /// MinValue date to print a blank.
        /// </summary>
        public CheckoutData()
        {
            this.UserName = "";
            this.Date = DateTime.MinValue;
            this.Permission = "";
            this.CheckoutId = Guid.Empty;
        }

        public string UserName { get; set; }

        public DateTime Date { get; set; }

        public string Permission { get; set; }

        public Guid CheckoutId { get; set; }

        /// <summary>
        /// The copy is shallow, but every member is a string, DateTime or Guid, so changing the
        /// copy never affects the original. MemberwiseClone keeps the runtime type, so cloning a
        /// RepoBlockingRWCheckoutData also copies its flags; the result is object and must be cast.
        /// </summary>
        public object Clone()
        {
            return this.MemberwiseClone();
        }
    }

    [Obfuscation(Exclude = true, ApplyToMembers = true)]
    public class RepoBlockingRWCheckoutData : CheckoutData
    {
        public bool IsEditingRefData { get; set; }

        public bool IsAddingBowTieGroups { get; set; }

        public bool IsAddingIncidents { get; set; }

        public bool IsAddingAudits { get; set; }

        public bool IsAddingWikiGroups { get; set; }

        public bool IsAddingComplianceFrameworks { get; set; }

        public bool IsAddingDocumentLinkGroups { get; set; }

        public bool IsAddingManagementSystems { get; set; }

        public bool IsAddingBowTieSystemGroups { get; set; }
    }
}
