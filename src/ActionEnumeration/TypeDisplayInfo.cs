using System;
using System.Linq;

namespace ActionEnumeration {
    sealed class TypeDisplayInfo {
        public TypeDisplayInfo(Type chDescriptorType) {
            Type = chDescriptorType;
            // Distinction starts empty rather than null, and ImageIndex starts at -1 until an
            // image is assigned.
            Distinction = "";
            ImageIndex = -1;
        }

        public Type Type { get; set; }

        /// <summary>
        /// A string used to distinguish a particular entry from the rest.
        /// </summary>
        public string Distinction { get; set; }

        /// <summary>
        /// The index of the image that is associated with the specific distinction.
        /// </summary>
        public int ImageIndex { get; set; }
    }

}
