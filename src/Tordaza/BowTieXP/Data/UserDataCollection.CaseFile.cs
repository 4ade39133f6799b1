using System.Linq;

namespace Tordaza.BowTieXP.Data
{
    public partial class UserDataCollection
    {
        /// <summary>
        /// The default value the case file defines for the key of the owner's type.
        /// </summary>
        partial void LookupDefaultValue(string key, ref string value)
        {
            if (owner == null || owner.OwningBowTieCaseFile == null)
                return;
            BowTieCaseFile.UserDataDefinition definition = owner.OwningBowTieCaseFile.GetUserDataDefinitions(owner.GetType())
                .FirstOrDefault(d => d.KeyName == key);
            if (definition != null)
                value = definition.DefaultValue;
        }
    }
}
