/*
 * Describes what a checkout takes from a repository and makes sure that description is consistent.
 * A CheckoutSpec has one of four Types. The three full-repository types carry no items, while
 * DeterminedByItems carries CheckoutItem entries, each naming a typed item and a permission. Specs
 * are built through the static factories, which call the private constructor; the constructor runs
 * Validate, and Validate throws ApplicationException for any inconsistent mix of type, items,
 * allow flags and historical date. IsReadOnly derives the overall access level from the type, the
 * allow flags and the item permissions. The parameterless constructors exist for serialization and
 * skip all of these checks.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.IO;
using System.Runtime.Serialization;

using BowTieServer.Shared;
using System.Reflection;

namespace BowTieServer.Shared.Cfe {
	/// <summary>
	/// Only members marked DataMember are part of the data contract. The cached flags and
	/// CheckoutItem.Order are not serialized.
	/// </summary>
	[DataContract]
    [Obfuscation(Exclude=true, ApplyToMembers=true)]
    public class CheckoutSpec {
        [Obfuscation(Exclude=true, ApplyToMembers=true)]
        public enum Types {FullRepositoryReadOnly=0, DeterminedByItems=1, FullRepositoryReadWrite=2, InitialRepositoryLoad=3 }
        [DataMember]
        public Types Type {get {return typexx;} set {typexx = value;}}
        /// <summary>
        /// Backing field for Type. Because it defaults to FullRepositoryReadOnly, a spec made
        /// through the parameterless constructor starts as a read-only full checkout.
        /// </summary>
        private Types typexx = Types.FullRepositoryReadOnly;

        [DataMember]
        public bool AllowEditRefData {get;set;}
        [DataMember]
        public bool AllowAddBowTieGroups {get;set;}
        [DataMember]
        public bool AllowAddIncidents {get;set;}
        [DataMember]
        public bool AllowAddAudits {get;set;}
        [DataMember]
        public bool AllowAddWikiGroups {get;set;}
        [DataMember]
        public bool AllowAddManagementSystems {get;set;}
        [DataMember]
        public bool AllowAddDocumentLinkGroups {get;set;}
        [DataMember]
        public bool AllowAddComplianceFrameworks {get;set;}
        [DataMember]
        public bool AllowAddBowTieSystemGroups {get;set;}
        [DataMember]
        public CheckoutItem[] Items {get;set;}

        /* Checks out must be exactly one of:
            -Full repository with both reference data and bowtie structures read-only.
            -Full repository with both reference data and bowtie structures read/write.
            -Initial repository load which is full repository with both reference data and bowtie structures read/write.
            -A mixture of bowtie structures (complete with any descendants, so could include refdata depending on settings or not) which are read-only or read/write and optionally reference data read-only or read/write.

            Only the latter type may have items, the prior have an empty item list.
        */


        public bool IsReadOnly{
            // FullRepositoryReadWrite and InitialRepositoryLoad are never read-only.
            // DeterminedByItems is read-only only when nothing grants editing or adding. For
            // example, one ReadOnly item with every flag false gives true, but changing that item
            // to ReadOnlyAllowAdd, or setting AllowEditRefData, gives false.
            get {
                if (this.Type == Types.FullRepositoryReadOnly)
                    return true;
                else if (this.Type == Types.DeterminedByItems && !this.AllowEditRefData && !this.HasReadWriteItems && !this.HasReadOnlyAllowAddItems &&!this.HasTopLevelAllowAdd){
                    return true;
                }
                return false;
            }
        }
        /// <summary>
        /// Combines the eight AllowAdd flags. AllowEditRefData is deliberately not part of it and
        /// is checked separately wherever this property is used.
        /// </summary>
        private bool HasTopLevelAllowAdd {
            get {
                return this.AllowAddBowTieGroups || this.AllowAddIncidents || this.AllowAddAudits || this.AllowAddWikiGroups || this.AllowAddComplianceFrameworks || this.AllowAddDocumentLinkGroups || this.AllowAddManagementSystems || this.AllowAddBowTieSystemGroups;
            }
        }
        /// <summary>
        /// Scans Items once and stores the answer in the nullable field. Later reads return the
        /// stored value, so they reflect Items as they were at the first read.
        /// </summary>
        private bool HasReadOnlyAllowAddItems {
            get {
                if(!this.hasReadOnlyAllowAddItems.HasValue)
                    this.hasReadOnlyAllowAddItems = Items.Any(ci => ci.Permission == CheckoutItem.ReadWritePermission.ReadOnlyAllowAdd);
                return (bool)this.hasReadOnlyAllowAddItems;
            }
        }
        private bool HasReadWriteItems {
            get {
                if(!this.hasReadWriteItems.HasValue)
                    this.hasReadWriteItems = Items.Any(ci=>ci.Permission == CheckoutItem.ReadWritePermission.ReadWrite);
                return (bool)this.hasReadWriteItems;
            }
        }
        /// <summary>
        /// Null means the corresponding scan has not run yet.
        /// </summary>
        private bool? hasReadOnlyAllowAddItems = null;
        private bool? hasReadWriteItems = null;
        /// <summary>
        /// The language passed to the factories is stored here. CreateReadonlyVersion carries it
        /// over to the copy it builds.
        /// </summary>
        [DataMember]
        public string Languague = "";

        [DataMember]
        public Guid CheckoutId {get {return this.checkoutId;} set {this.checkoutId = value;}}
        private Guid checkoutId = Guid.Empty;

        [DataMember]
        public Guid RepositoryId {get {return this.repositoryId;} set {this.repositoryId = value;}}
        private Guid repositoryId = Guid.Empty;

        [DataMember]
        public DateTime CheckOutDate {get {return this.checkOutDate;} set {this.checkOutDate = value;}}
        /// <summary>
        /// Written as System.DateTime because, inside this class, DateTime names the nullable
        /// property declared below and not the type.
        /// </summary>
        private DateTime checkOutDate = System.DateTime.MinValue;

        [DataMember]
        public string UserName {get {return this.userName;} set {this.userName = value;}}
        private string userName = "";

        [DataMember]
        public bool IsWebCheckout {get {return this.isWebCheckout;} set {this.isWebCheckout = value;}}
        private bool isWebCheckout = false;

        [DataMember]
        public string CommitMessage {get {return this.commitMessage;} set {this.commitMessage = value;}}
        private string commitMessage = "";

        /// <summary>
        /// A value here marks a historical checkout. Validate rejects it unless IsReadOnly is true.
        /// </summary>
        [DataMember]
        public DateTime? DateTime {get;set;}

        /// <summary>
        /// Sets all nine flags to true with no items. This passes Validate, because
        /// InitialRepositoryLoad needs at least one edit or add flag and an empty item list.
        /// </summary>
        public static CheckoutSpec CreateInitialLoadSpec() {
            return new CheckoutSpec("", Types.InitialRepositoryLoad, null, true, true,true,true,true,true,true,true, true);
        }

        /// <summary>
        /// All flags are false. This is the only flag combination that FullRepositoryReadOnly
        /// accepts in Validate.
        /// </summary>
        public static CheckoutSpec CreateFullRepoReadOnly(string language = "") {
            return new CheckoutSpec(language, Types.FullRepositoryReadOnly, null, false, false, false, false, false, false, false, false, false);
        }

        public static CheckoutSpec CreateFullRepoReadWrite(string language = "") {
            return new CheckoutSpec(language, Types.FullRepositoryReadWrite, null, true, true , true,true,true,true,true,true, true);
        }
        /// <summary>
        /// Uses DeterminedByItems with an empty item list and only AllowEditRefData set, so
        /// IsReadOnly is false even though no bow-tie items are included.
        /// </summary>
        public static CheckoutSpec CreateRefDataReadWrite(string language = "") {
            return new CheckoutSpec(language, Types.DeterminedByItems, null, true, false, false, false, false, false, false, false, false);
        }
        /// <summary>
        /// Wraps the single item in a one-element array. The item's own constructor has already
        /// checked its type, parent and permission.
        /// </summary>
        public static CheckoutSpec Create(CheckoutItem item, string language = "") {
            return CheckoutSpec.Create(new CheckoutItem[]{item}, language);
        }
        /// <summary>
        /// The named flags are passed to the constructor positionally, in the same order, and
        /// allowAddSystemGroups ends up in AllowAddBowTieSystemGroups. A null items array becomes
        /// an empty one.
        /// </summary>
        public static CheckoutSpec Create(CheckoutItem[] items = null, string language = "", bool allowEditRefData = false, 
            bool allowAddBowTieGroups = false, bool allowAddIncidents = false, bool allowAddAudits = false, bool allowAddWikiGroups = false, bool allowAddComplianceFrameworks = false, bool allowAddDocumentLinkGroups = false, bool allowAddManagementSystems = false, bool allowAddSystemGroups = false) {
            return new CheckoutSpec(language, Types.DeterminedByItems, items, allowEditRefData, allowAddBowTieGroups, allowAddIncidents, allowAddAudits, allowAddWikiGroups, allowAddComplianceFrameworks, allowAddDocumentLinkGroups, allowAddManagementSystems, allowAddSystemGroups);
        }

        /// <summary>
        /// A FullRepositoryReadWrite spec maps to a full read-only spec. For DeterminedByItems,
        /// each ReadOnly or ReadWrite item is copied as ReadOnly and each ReadOnlyAllowAdd item is
        /// dropped. For example, A ReadWrite, B ReadOnlyAllowAdd and C ReadOnly become A ReadOnly
        /// and C ReadOnly. Every allow flag, including AllowEditRefData, falls back to false
        /// through Create's defaults. Only the language and the items carry over, so CheckoutId,
        /// RepositoryId, UserName and DateTime keep their defaults. The other two types throw,
        /// including a spec that is already full read-only.
        /// </summary>
        public static CheckoutSpec CreateReadonlyVersion (CheckoutSpec template) {
            if (template.Type == Types.FullRepositoryReadWrite) {
                return CreateFullRepoReadOnly(template.Languague);
            } else if (template.Type == Types.DeterminedByItems) {
                var list = new List<CheckoutItem>();
                foreach (var item in template.Items) {
                    if (item.Permission == CheckoutItem.ReadWritePermission.ReadOnly || item.Permission == CheckoutItem.ReadWritePermission.ReadWrite) {
                        // Building the copy through the four-argument constructor repeats the
                        // parent checks. ReadOnly is accepted for every item type, so this cannot
                        // fail on permission.
                        var newItem = new CheckoutItem(item.Type, item.ParentGuid, item.ItemGuid, CheckoutItem.ReadWritePermission.ReadOnly);
                        list.Add(newItem);
                    }else {
                        // do not add items that are read-only allow add.
                    }
                   
                }
                return CheckoutSpec.Create(list.ToArray(), template.Languague);
            }
            else throw new ApplicationException("Could not create read-only version");
        }

        /// <summary>
        /// A null items array is replaced by an empty array so that Validate's Length checks and
        /// the Any scans have something to run on. Validate comes last because it reads every field
        /// set above.
        /// </summary>
        private CheckoutSpec(string language, Types type, CheckoutItem[] items, bool allowEditRefData, 
            bool allowAddBowTieGroups, bool allowAddIncidents, bool allowAddAudits, bool allowAddWikiGroups, bool allowAddComplianceFrameworks, bool allowAddDocumentLinkGroups, bool allowAddManagementSystems, bool allowAddSystemGroups) {
            this.Languague = language;
            this.Type = type;
            if(items == null)
                items = new CheckoutItem[0];
            this.Items = items;
            this.AllowEditRefData = allowEditRefData;
            this.AllowAddBowTieGroups = allowAddBowTieGroups;
            this.AllowAddIncidents = allowAddIncidents;
            this.AllowAddAudits = allowAddAudits;
            this.AllowAddWikiGroups = allowAddWikiGroups;
            this.AllowAddComplianceFrameworks = allowAddComplianceFrameworks;
            this.AllowAddDocumentLinkGroups = allowAddDocumentLinkGroups;
            this.AllowAddManagementSystems = allowAddManagementSystems;
            this.AllowAddBowTieSystemGroups = allowAddSystemGroups;
            this.Validate();
        }
        /// <summary>
        /// Skips Validate and leaves Items null until the serializer fills it.
        /// </summary>
        public CheckoutSpec() {} // For (de)serialization            
        /// <summary>
        /// Can also be called directly, for example after deserialization. Each broken rule throws
        /// a plain ApplicationException with no message.
        /// </summary>
        public void Validate() {
            // Write or add permissions on items are only allowed under DeterminedByItems. ReadOnly
            // items in a full-repository spec pass this check but are caught by the Length checks
            // below.
            if((this.HasReadOnlyAllowAddItems || this.HasReadWriteItems) && this.Type != Types.DeterminedByItems) 
                throw new ApplicationException();
            if(this.DateTime.HasValue && !this.IsReadOnly)
                throw new ApplicationException(); // if we're reading a historical version of the tree the checkout is necessarily read-only
            switch(this.Type) {
                // Any set of items and flags is accepted here, including an empty item list.
                case Types.DeterminedByItems:
                    break;
                case Types.FullRepositoryReadOnly:{
                    if(this.Items.Length != 0)
                        throw new ApplicationException();
                    if(this.AllowEditRefData || this.HasTopLevelAllowAdd)
                        throw new ApplicationException();
                    break;
                }
                // Both types share the same rules: no items, and at least one of AllowEditRefData
                // or an AllowAdd flag must be true.
                case Types.FullRepositoryReadWrite:
                case Types.InitialRepositoryLoad:{
                    if(this.Items.Length != 0)
                        throw new ApplicationException();
                    if(!this.AllowEditRefData && !this.HasTopLevelAllowAdd)
                        throw new ApplicationException();
                    break;
                }
                // Catches Type values outside the four declared members, such as an unknown
                // integer read from serialized data.
                default: throw new ApplicationException();
            }
        }
    }

	[DataContract]
    [Obfuscation(Exclude=true, ApplyToMembers=true)]
    public class CheckoutItem {
        [Obfuscation(Exclude=true, ApplyToMembers=true)]
        public enum ReadWritePermission {ReadOnly=0, ReadOnlyAllowAdd = 1, ReadWrite=2};
        [Obfuscation(Exclude=true, ApplyToMembers=true)]
        public enum Types {Hazard, IncidentDiagram, Audit, BowTieGroup, Incident, WikiGroup, ComplianceFramework, DocumentLinkGroup, ManagementSystem, BowTieSystemGroup};
        [DataMember]
        public Types Type {get;set;}
        [DataMember]
        public Guid? ParentGuid {get;set;}
        [DataMember]
        public Guid ItemGuid {get;set;}
        [DataMember]
        public ReadWritePermission Permission {get;set;}

        /// <summary>
        /// Takes type, parent and id from the SelectableItem and grants ReadOnly. The overload
        /// below takes the permission explicitly.
        /// </summary>
        public CheckoutItem(SelectableItem si):this(si.CheckoutItemType, si.ParentId, si.ItemId, ReadWritePermission.ReadOnly) {
        }

        public CheckoutItem(SelectableItem si, ReadWritePermission perms):this(si.CheckoutItemType, si.ParentId, si.ItemId, perms) {
        }

        /// <summary>
        /// Passes a null parent, so using this with Hazard or IncidentDiagram throws in the main
        /// constructor.
        /// </summary>
        public CheckoutItem(Types type, Guid itemGuid):this(type, null, itemGuid, ReadWritePermission.ReadOnly) {
        }

        public CheckoutItem(Types type, Guid? parentGuid, Guid itemGuid):this(type, parentGuid, itemGuid, ReadWritePermission.ReadOnly) {
        }

        public CheckoutItem(Types type, Guid itemGuid, ReadWritePermission perms):this(type, null, itemGuid, perms) {
        }
        
        /*not a dto*/
        internal int Order = -1;

        /// <summary>
        /// The first check lists every declared Types member, so it rejects only out-of-range
        /// values. Hazard and IncidentDiagram need a non-empty parent GUID, and all other types
        /// must have a null or empty one. A ReadOnlyAllowAdd permission on any type except
        /// BowTieGroup or Incident throws ApplicationException rather than ArgumentException.
        /// Fields are assigned only after every check passes.
        /// </summary>
        public CheckoutItem(Types type, Guid? parentGuid, Guid itemGuid, ReadWritePermission perms) {
            if(type != Types.Hazard && type != Types.IncidentDiagram && type != Types.BowTieGroup && type != Types.Incident && type != Types.Audit && type != Types.WikiGroup && type != Types.ComplianceFramework && type != Types.DocumentLinkGroup && type != Types.ManagementSystem && type!=Types.BowTieSystemGroup)
                throw new ArgumentException("Unhandled checkout item type");
            if(( type == Types.Hazard || type == Types.IncidentDiagram) && (parentGuid == null || ((Guid)parentGuid) == Guid.Empty) )
                throw new ArgumentException("No parent guid given for item which does have a parent");
            if(type != Types.Hazard && type !=  Types.IncidentDiagram && parentGuid != null && ((Guid)parentGuid) != Guid.Empty)
                throw new ArgumentException("Parent guid given for item which does not have a parent");
            if(type != Types.BowTieGroup && type != Types.Incident && perms == ReadWritePermission.ReadOnlyAllowAdd)
                throw new ApplicationException("read-only allow add not supported for that checkout item type");
            this.Type = type;
            this.ParentGuid = parentGuid;
            this.ItemGuid = itemGuid;
            this.Permission = perms;
        }
        /// <summary>
        /// Skips all of the constructor checks, so a deserialized item is not validated here.
        /// </summary>
        public CheckoutItem() {} // For (de)serialization
    }
    [Obfuscation(Exclude=true, ApplyToMembers=true)]
    public class CheckoutException : ApplicationException {
        public CheckoutException():base() {}
        public CheckoutException(string message):base(message) {}
        public CheckoutException(string message, Exception innerexception):base(message, innerexception) {}
    }
    [Obfuscation(Exclude=true, ApplyToMembers=true)]
    public class CheckoutDoesNotExistException : ApplicationException {
        public CheckoutDoesNotExistException():base() {}
        public CheckoutDoesNotExistException(string message):base(message) {}
        public CheckoutDoesNotExistException(string message, Exception innerexception):base(message, innerexception) {}
    }
}
