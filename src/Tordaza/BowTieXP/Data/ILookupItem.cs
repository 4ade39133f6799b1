namespace Tordaza.BowTieXP.Data
{
    /// <summary>
    /// Marks the entries of lookup tables (categories, types, priorities ...).
    /// </summary>
    public interface ILookupItem
    {
    }

    /// <summary>
    /// Marks the entities that can be members of a system group.
    /// </summary>
    public interface ISystemGroupMember
    {
    }

    /// <summary>
    /// Marks an entity that writes and reads itself through IEntityWriter and IEntityReader.
    /// </summary>
    public interface ISerializableEntity
    {
    }
}
