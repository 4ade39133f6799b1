/*
 * Defines five selectable item kinds that differ only in the checkout type each one sets on itself
 * when it is constructed. Every constructor runs the SelectableItem constructor first and then
 * assigns CheckoutItemType, so the value set here replaces anything the base constructor put in
 * that property.
 */
namespace BowTieServer.Shared.Cfe
{
    [System.Reflection.ObfuscationAttribute(Exclude = true, ApplyToMembers = true)]
    public class WikiGroupItem : SelectableItem
    {
        public WikiGroupItem()
            : base()
        {
            // Because this runs after base(), a new WikiGroupItem starts with the WikiGroup type.
            this.CheckoutItemType = CheckoutItem.Types.WikiGroup;
        }
    }

    [System.Reflection.ObfuscationAttribute(Exclude = true, ApplyToMembers = true)]
    public class ComplianceFrameworkItem : SelectableItem
    {
        public ComplianceFrameworkItem()
            : base()
        {
            this.CheckoutItemType = CheckoutItem.Types.ComplianceFramework;
        }
    }

    [System.Reflection.ObfuscationAttribute(Exclude = true, ApplyToMembers = true)]
    public class DocumentLinkGroupItem : SelectableItem
    {
        public DocumentLinkGroupItem()
            : base()
        {
            this.CheckoutItemType = CheckoutItem.Types.DocumentLinkGroup;
        }
    }

    [System.Reflection.ObfuscationAttribute(Exclude = true, ApplyToMembers = true)]
    public class ManagementSystemItem : SelectableItem
    {
        public ManagementSystemItem()
            : base()
        {
            this.CheckoutItemType = CheckoutItem.Types.ManagementSystem;
        }
    }

    [System.Reflection.ObfuscationAttribute(Exclude = true, ApplyToMembers = true)]
    public class BowTieSystemGroupItem : SelectableItem
    {
        public BowTieSystemGroupItem()
            : base()
        {
            // Follows the same pattern, tagging the item with BowTieSystemGroup.
            this.CheckoutItemType = CheckoutItem.Types.BowTieSystemGroup;
        }
    }
}
