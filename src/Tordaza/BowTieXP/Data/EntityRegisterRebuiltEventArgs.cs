using System;

namespace Tordaza.BowTieXP.Data
{
    /// <summary>
    /// The register index of this entity type was rebuilt.
    /// </summary>
    public class EntityRegisterRebuiltEventArgs : EventArgs
    {
        private readonly Type type;

        public EntityRegisterRebuiltEventArgs(Type type)
        {
            // The type is stored as given. Null is not rejected here.
            this.type = type;
        }

        public Type Type
        {
            get { return type; }
        }
    }

    public delegate void UserDataKeysModifiedEventHandler(object sender, UserDataKeysModifiedEventArgs e);

    public delegate void UserDataKeysReorderedEventHandler(object sender, UserDataKeysReorderedEventArgs e);
}
