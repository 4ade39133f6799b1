namespace ActionEnumeration
{
    /// <summary>
    /// Marks a diagram object that stands for an entity.
    /// </summary>
    internal interface IEntityHolder
    {
    }
}
