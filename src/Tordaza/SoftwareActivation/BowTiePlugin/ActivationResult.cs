/*
 * Holds the outcome of a software activation check: a status, a reason text, an expiry date, a
 * branding string and a 32-bit feature word. IsActivated counts three statuses as success. Two
 * properties decode fields packed into the feature word: the low twelve bits as a plugin id, and
 * the top ten bits as a customer id when customer lock is on. The field defaults describe a result
 * that is not activated.
 */
using System;

namespace Tordaza.SoftwareActivation.BowTiePlugin
{
    public class ActivationResult
    {
        public Status Status = Status.NotInitialized;
        public string Reason = "Software not activated";
        public DateTime ExpiryDate = DateTime.MinValue; 
        public string BrandingString = "";

        /// <summary>
        /// This is a set of 32 feature bits.
        /// </summary>
        internal uint FeatureSet = 0;
        public bool UseCustomerLock = false;
        public ActivationResult()
        {
        }
        public bool IsActivated()
        {
            // The two warning statuses still count as activated; any other status, including the
            // default NotInitialized, returns false.
            if ((this.Status == Status.Activated) || (this.Status == Status.WarningTooManyUsersInGroup) || (this.Status == Status.WarnTerminalServerNoGroupLock))
                return true;
            else
                return false;
        }

        /// <summary>
        /// Each FeatureN getter tests bit N of FeatureSet, so Feature4 masks 0x10; bits 0 to 11 are
        /// also read as the plugin id by ActivatedPluginId.
        /// </summary>
        private bool Feature0
        {
            get { return (FeatureSet & 0x01) == 0x01; }
        }
        
        private bool Feature1 { get { return (FeatureSet & 0x02) == 0x02; } }
        private bool Feature2 { get { return (FeatureSet & 0x04) == 0x04; } }
        private bool Feature3 { get { return (FeatureSet & 0x08) == 0x08; } }
        private bool Feature4 { get { return (FeatureSet & 0x10) == 0x10; } }
        private bool Feature5 { get { return (FeatureSet & 0x20) == 0x20; } }
        private bool Feature6 { get { return (FeatureSet & 0x40) == 0x40; } }
        private bool Feature7 { get { return (FeatureSet & 0x80) == 0x80; } }
        private bool Feature8 { get { return (FeatureSet & 0x100) == 0x100; } }
        private bool Feature9 { get { return (FeatureSet & 0x200) == 0x200; } }
        private bool Feature10 { get { return (FeatureSet & 0x400) == 0x400; } }
        private bool Feature11 { get { return (FeatureSet & 0x800) == 0x800; } }
        private bool Feature12 { get { return (FeatureSet & 0x1000) == 0x1000; } }
        private bool Feature13 { get { return (FeatureSet & 0x2000) == 0x2000; } }
        private bool Feature14 { get { return (FeatureSet & 0x4000) == 0x4000; } }
        private bool Feature15 { get { return (FeatureSet & 0x8000) == 0x8000; } }

        // Feature bit 18 is deprecated ...
        private bool DeprecatedFeature18 { get { return (FeatureSet & 0x40000) == 0x40000; } }

        // Feature bit 19 is deprecated ...
        private bool DeprecatedFeature19 { get { return (FeatureSet & 0x80000) == 0x80000; } }

        // Feature bit 20 is deprecated ...
        private bool DeprecatedFeature20 { get { return (FeatureSet & 0x100000) == 0x100000; } }

        // Feature bit 21 is deprecated ...
        private bool DeprecatedFeature21 { get { return (FeatureSet & 0x200000) == 0x200000; } }

        public enum PluginId : uint
        {
            None             = 0x0,
            Lopa             = 0x1,
        };
        
        public PluginId ActivatedPluginId
        {
            get
            {
                // mask off the relevant feature bits
                uint faFeatureBits = 0xFFF;
                // For example, a FeatureSet of 0x00400001 gives 0x001, which is Lopa; a masked
                // value that matches no member is still cast to that number.
                uint feature = (faFeatureBits & FeatureSet);
                return (PluginId) feature;
            }
        }

        public CustomerId CustomerLockCustomerId
        {
            get
            {
                // Without customer lock, the top bits are ignored and None is returned.
                if (UseCustomerLock)
                {
                    uint cidFeatureBits = 0xFFC00000;
                    // The mask keeps bits 22 to 31 and the shift moves them down, giving 0 to
                    // 1023; for example, 0x00C00000 gives 3.
                    uint feature = (cidFeatureBits & FeatureSet) >> 22;
                    return (CustomerId)feature;
                }
                else
                    return CustomerId.None;
            }
        }
    }
}
