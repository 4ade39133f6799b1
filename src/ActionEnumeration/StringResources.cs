namespace ActionEnumeration
{
    /// <summary>
    /// Texts of the tree-view filter profile and tool tip forms. The key names give the texts.
    /// </summary>
    internal static class StringResources
    {
        /// <summary>
        /// Ends with a space so that a name can follow directly.
        /// </summary>
        internal static string FormEditTreeViewFilterProfiles_CopyOf { get { return "Copy of "; } }
        /// <summary>
        /// The bracketed part belongs to the shown text.
        /// </summary>
        internal static string FormEditTreeViewFilterProfiles_NoFilteringBuiltin { get { return "No filtering (built-in)"; } }
        internal static string FormEditTreeViewToolTipItems_SubcollectionTips { get { return "Subcollection tips"; } }
        internal static string FormEditTreeViewToolTipItems_TopLevelItemTips { get { return "Top level item tips"; } }
        internal static string FormSetFilter_Default { get { return "default)"; } }
        internal static string FormSetFilter_NewProfileName { get { return "New profile name"; } }
        internal static string FormSetFilter_SubcollectionVisibility { get { return "Subcollection visibility"; } }
        internal static string FormSetFilter_TopLevelItemVisibility { get { return "Top level item visibility"; } }
    }
}
