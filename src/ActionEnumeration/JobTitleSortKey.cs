namespace ActionEnumeration
{
    /// <summary>Which field of a job title the job title list sorts on.</summary>
    public enum JobTitleSortKey
    {
        NoCompare,
        UseCode,
        UseDescription,
    }
}
