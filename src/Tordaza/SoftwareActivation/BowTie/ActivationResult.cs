/*
 * Holds the outcome of a license activation check: a status, its reason text, an expiry date, a
 * branding string and a packed 32-bit FeatureSet word. IsActivated tells callers whether the
 * license is usable. The public Is...Enabled properties each read one bit of FeatureSet through a
 * private FeatureN getter. The top ten bits of the same word carry a customer id, which is exposed
 * only when UseCustomerLock is set. All fields start at not-initialized defaults, so the
 * properties report nothing enabled until FeatureSet is filled in.
 */
using System;

namespace Tordaza.SoftwareActivation.BowTie
{
		public class ActivationResult
		{
			/// <summary>
			/// Gets or sets the Activation state.
			/// </summary>
			public Status Status = Status.NotInitialized;
			/// <summary>
			/// Gets or sets the reason for the Activation state.
			/// </summary>
			public string Reason = ActionEnumeration.StringTable.GetResourceString(508412);
			/// <summary>
			/// Gets or sets the date of expiry of the activation license.
			/// </summary>
			public DateTime ExpiryDate = DateTime.MinValue;
			/// <summary>
			/// Gets or sets the Branding string.
			/// </summary>
			public string BrandingString = "";
            /// <summary>
            /// Packed flags: bits 0 to 15 are feature switches, and bits 22 to 31 hold the customer
            /// id read by CustomerLockCustomerId.
            /// </summary>
            internal uint FeatureSet = 0;
            /// <summary>
            /// When false, the upper bits of FeatureSet are ignored and CustomerLockCustomerId
            /// returns CustomerId.None.
            /// </summary>
            public bool UseCustomerLock = false;

            /// <summary>
            /// Host id parts that many hosts report alike (unset or all ones), so they cannot tell
            /// one host from another: board ids, processor ids and drive ids, as HostInfo gives them.
            /// </summary>
            internal const string HOST_ID_BANNED_U = "00:00:00:00:00:00";
            internal const string HOST_ID_BANNED_P = "FF:FF:FF:FF:FF:FF";
            internal const string HOST_ID_BANNED_CORE = "0000000000000000";
            internal const string HOST_ID_BANNED_PENTIUM = "FFFFFFFFFFFFFFFF";
            internal const string HOST_ID_BANNED_WIN2003 = "0000000000000000";
            internal const string HOST_ID_BANNED_WINXP = "FFFFFFFFFFFFFFFF";


            public ActivationResult() { }

            /// <summary>
            /// The two warning statuses still count as activated; every other status, including the
            /// default NotInitialized, returns false.
            /// </summary>
            public bool IsActivated()
        {
            if ((Status==Status.Activated) || (Status==Status.WarningTooManyUsersInGroup) || (Status==Status.WarnTerminalServerNoGroupLock))
                return true;
            return false;
        }

        /// <summary>
        /// FeatureN is true when bit N of FeatureSet is set; for example, mask 0x10 is bit 4.
        /// </summary>
        private bool Feature0 { get { return ((FeatureSet & 0x00000001) != 0); } }
        private bool Feature1 { get { return ((FeatureSet & 0x00000002) != 0); } }
        private bool Feature2 { get { return ((FeatureSet & 0x00000004) != 0); } }
        private bool Feature3 { get { return ((FeatureSet & 0x00000008) != 0); } }
        private bool Feature4 { get { return ((FeatureSet & 0x00000010) != 0); } }
        private bool Feature5 { get { return ((FeatureSet & 0x00000020) != 0); } }
        private bool Feature6 { get { return ((FeatureSet & 0x00000040) != 0); } }
        private bool Feature7 { get { return ((FeatureSet & 0x00000080) != 0); } }
        private bool Feature8 { get { return ((FeatureSet & 0x00000100) != 0); } }
        private bool Feature9 { get { return ((FeatureSet & 0x00000200) != 0); } }
        private bool Feature10 { get { return ((FeatureSet & 0x00000400) != 0); } }
        private bool Feature11 { get { return ((FeatureSet & 0x00000800) != 0); } }
        private bool Feature12 { get { return ((FeatureSet & 0x00001000) != 0); } }
        private bool Feature13 { get { return ((FeatureSet & 0x00002000) != 0); } }
        private bool Feature14 { get { return ((FeatureSet & 0x00004000) != 0); } }
        private bool Feature15 { get { return ((FeatureSet & 0x00008000) != 0); } }
        /// <summary>
        /// These getters test bits 18 to 21; bits 16 and 17 are not read anywhere in this class.
        /// </summary>
        private bool DeprecatedFeature18 { get { return ((FeatureSet & 0x00040000) != 0); } }
        private bool DeprecatedFeature19 { get { return ((FeatureSet & 0x00080000) != 0); } }
        private bool DeprecatedFeature20 { get { return ((FeatureSet & 0x00100000) != 0); } }
        private bool DeprecatedFeature21 { get { return ((FeatureSet & 0x00200000) != 0); } }
        /// <summary>
        /// The public names do not follow bit order: IsTopSetRcaEnabled reads bit 12, while
        /// IsBowTieMedBranded and IsEducationalLicense read bits 10 and 11.
        /// </summary>
        public bool IsAdvancedEnabled { get { return Feature0; } }
        public bool IsReadOnlyEnabled { get { return Feature1; } }
        public bool IsSharePointEnabled { get { return Feature2; } }
        public bool IsBowTieEnabled { get { return Feature3; } }
        public bool IsSpreadSheetEnabled { get { return Feature4; } }
        public bool IsAuditEnabled { get { return Feature5; } }
        public bool IsBscatEnabled { get { return Feature6; } }
        public bool IsTripodEnabled { get { return Feature7; } }
        public bool IsBfaEnabled { get { return Feature8; } }
        public bool IsRcaEnabled { get { return Feature9; } }
        public bool IsTopSetRcaEnabled { get { return Feature12; } }
        public bool IsBowTieMedBranded  { get { return Feature10; } }
        public bool IsEducationalLicense  { get { return Feature11; } }

        public bool IsServerEnabled  { get { return Feature13; } }

        public bool IsLopaEnabled { get { return Feature14; } }

        /// <summary>
        /// Example with UseCustomerLock set and FeatureSet 0x00C00005: the id is 3, while bits 0
        /// and 2 enable Advanced and SharePoint.
        /// </summary>
        public CustomerId CustomerLockCustomerId {
            get {
                if (!UseCustomerLock)
                {
                    return CustomerId.None;
                }
                CustomerId i;
                // The mask keeps bits 22 to 31, and the shift brings them down to a value in the
                // range 0 to 1023. The enum cast does not check that this value names a defined
                // CustomerId.
                UInt32 tmp = ((0xFFC00000 & FeatureSet) >> 22);
                i=(CustomerId)tmp;
                return i;

            }
        }

        }
}
