namespace ActionEnumeration
{
    /// <summary>
    /// One step of a path written in a report: the type label ("Hazard: ") and the item's name.
    /// </summary>
    internal sealed class LabelValuePair
    {
        public LabelValuePair(string typeName, string name)
        {
            TypeName = typeName;
            Name = name;
        }

        public string TypeName { get; private set; }
        public string Name { get; private set; }
    }
}
