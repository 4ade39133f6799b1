using System;

namespace ActionEnumeration
{
    /// <summary>What IEntityEventSink is told about an entity event.</summary>
    internal sealed class EntityEventData : EventArgs
    {
    }

    /// <summary>The page layout of the main window's print preview.</summary>
    internal sealed class PageLayout
    {
    }
}
