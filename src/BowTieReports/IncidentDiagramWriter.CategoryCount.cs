namespace ActionEnumeration;

public sealed partial class IncidentDiagramWriter
{
	/// <summary>
	/// One row of a count table: a category's name and how many incident controls carry it.
	/// </summary>
	internal sealed class CategoryCount
	{
		public string Name { get; set; }
		public int Count { get; set; }
	}
}
