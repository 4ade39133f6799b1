namespace Tordaza.BowTieXP.Notifications {
	/// <summary>
	/// Carries property-change details for an entity through EntityPropertyChangedEventArgs.
	/// </summary>
	internal delegate void EntityChangedEventHandler(object sender, EntityPropertyChangedEventArgs e);
	internal interface IBowTieListView : Tordaza.BowTieXP.Data.IBowTieList, System.Collections.IList, System.Collections.ICollection, System.Collections.IEnumerable, System.ICloneable {
		bool IsExpanded { get; set; }
		ListSortMode SortMode { get; set; }
	}
	internal delegate void CollectionChangedEventHandler(object sender, CollectionChangedEventArgs e);
}
namespace Tordaza.BowTieXP.Data {
	public delegate void BackLinksChangedEventHandler(object sender, BackLinksChangedEventArgs e);
	public delegate void BackLinksReplacedEventHandler(object sender, BackLinksReplacedEventArgs e);
	public delegate void ChildAddedEventHandler(object sender, ChildAddedEventArgs e);
	public delegate void ChildDeletedEventHandler(object sender, ChildDeletedEventArgs e);
	public delegate void CollectionReorderedEventHandler(object sender, CollectionReorderedEventArgs e);
	public delegate void EntityAddedEventHandler(object sender, EntityAddedEventArgs e);
	public delegate void EntityDeletedEventHandler(object sender, EntityDeletedEventArgs e);
	public delegate void EntityInsertedEventHandler(object sender, EntityInsertedEventArgs e);
	public delegate void EntityRegisterRebuiltHandler(object sender, EntityRegisterRebuiltEventArgs e);
	public interface IBowTieList : System.Collections.IList, System.Collections.ICollection, System.Collections.IEnumerable, System.ICloneable {
		System.Type ItemType { get; }
		Entity Owner { get; }
		object TreeViewTag { get; set; }
	}
	/// <summary>
	/// License ties each check to a case-file license level. IsValidationQualityCheck separates
	/// validation checks from other checks.
	/// </summary>
	public interface IQualityCheck {
		string GetCheckDescription(BowTieCaseFile file);
		System.Type EntityType { get; }
		EntityList<Entity> GetEntities(BowTieCaseFile file);
		BowTieCaseFile.LicenseEnum License { get; }
		bool IsValidationQualityCheck { get; }
	}
	public delegate void LinkedChildPropertiesChangedEventHandler(object sender, LinkedChildPropertiesChangedEventArgs e);
	public delegate void PropertyBacklinksChangedEventHandler(object sender, PropertyBacklinksChangedEventArgs e);
	public delegate void PropertyTraversalCallBackDelegate(Entity sender, EntityPropertyInfo property, string contents);
	public delegate void UserDataKeyRenameEventHandler(object sender, UserDataKeyRenameEventArgs e);
	public delegate void UserDataKeysDefaultSettingsModifiedEventHandler(object sender, UserDataKeysDefaultSettingsModifiedEventArgs e);
}
