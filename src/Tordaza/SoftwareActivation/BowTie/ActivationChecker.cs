using System;
using System.Runtime.InteropServices;
using System.IO;
using System.Diagnostics;
using System.Globalization;
using System.Reflection;
using ActionEnumeration;

namespace Tordaza.SoftwareActivation.BowTie
{
    /// <summary>
    /// This class is used to check the activation status of the application.
    /// </summary>
    /// <remarks>
    /// Please see the class LicenseKeyValidator for helper methods
    /// that are used by this class.
    /// </remarks>
    public sealed class ActivationChecker
    {
        #region Bit Constants

        // Feature bits for Activation type 2
        private const ushort BIT1    = 0x0001;		// 2^0
        // Feature bits for Activation type 1 and 2
        private const ushort BIT2    = 0x0002;		// 2^1
        private const ushort BIT3    = 0x0004;		// 2^2
        private const ushort BIT5    = 0x0010;		// 2^4
        private const ushort BIT6    = 0x0020;		// 2^5
        private const ushort BIT7    = 0x0040;		// 2^6
        private const ushort BIT8    = 0x0080;		// 2^7
        private const ushort BIT9    = 0x0100;		// 2^8
        private const ushort BIT10   = 0x0200;		// 2^9
        private const ushort BIT11   = 0x0400;		// 2^10
        private const ushort BIT14   = 0x2000;		// 2^13
        private const ushort BIT15   = 0x4000;		// 2^14
        private const ushort BIT16   = 0x8000;		// 2^15

        // Activation types
        private const ushort SITE_ACTIVATION_TYPE = 1;
        private const ushort HOST_ACTIVATION_TYPE = 2;
        private const ushort HOST_GROUP_ACTIVATION_TYPE = 3;

        #endregion


        #region Optional debug logging support

        [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
        private static System.Action<string> sLogHook;

        /// <summary>
        /// The hook is static and shared by all callers, and null turns logging off.
        /// </summary>
        public static System.Action<string> LogHook
        {
            get { return sLogHook; }
            set
            {
                sLogHook = value;
            }
        }

        /// <summary>
        /// A throwing hook is reported to the console and never reaches the activation checks.
        /// </summary>
        private static void LogInformation(string message)
        {
            try
            {
                LogHook?.Invoke(message);
            }
            catch (Exception ex)
            {
                System.Console.WriteLine(StringTable.GetResourceString(508361), ex.Message);
            }
        }
        #endregion


        #region Hidden constructor

        /// <summary>
        /// All members are static, so no instance is ever created.
        /// </summary>
        private ActivationChecker()
		{}
		#endregion
		
		#region External methods

		/// <summary>
		/// Fetches the activation status held in the activation file
		/// </summary>
		/// <returns>An activation enumeration, indicating the activation status</returns>
        public static ActivationResult Initialize(string activatedIdString, string activationCodeString, DateTime latestDateSeen)
        {
            // Whichever check runs fills this one result, and Status and Reason are set on every
            // path before returning.
            ActivationResult activationResult=new ActivationResult();
            
            try
            {
                byte[] activationCode = null;

                if (activationCodeString != null)
                {
                    // Surrounding whitespace is trimmed before decoding. A null string, or a null
                    // from DecodeKey, reports ErrorMissing rather than ErrorInvalid.
                    activationCodeString = activationCodeString.Trim();
                    activationCode = LicenseKeyValidator.DecodeKey(activationCodeString);
                }

                if (activationCode == null)
                {
                    activationResult.Reason = "Software Activation Key is missing";
                    activationResult.Status = Status.ErrorMissing;
                    return activationResult;
                }

                // Only 10-byte codes are dispatched below. A 70-byte code (16 + 32 + 16 + 6)
                // passes this check, matches none of the branches and ends as ErrorInvalid at the
                // bottom.
                if (activationCode.Length != 10 && activationCode.Length != (16 + 32 + 16 + 6))
                {
                    activationResult.Reason = "Software Activation Key is invalid";
                    activationResult.Status = Status.ErrorInvalid;
                    return activationResult;
                }

                //
                // Site licenses are of length 10 and used as-is.
                // Host and group licenses are validated agaist the host-Id string
                // keyed at installation.
                //

                // Is this a site license?
                if (activationCode.Length == 10 && LicenseKeyValidator.ValidateChecksum10C(activationCode)) // site
                {
                    // The checksum tests run in this order and the first that passes decides the
                    // key type, so reordering them changes how a key satisfying more than one is
                    // treated.
                    CheckSiteLicense(activationCode, latestDateSeen, activationResult);
                    return activationResult;
                }

                // Is this a group licence code?
                if (activationCode.Length == 10 && LicenseKeyValidator.ValidateChecksum10E(activationCode))
                {
                    CheckTheHostLicenseForGroup(activationCode, activatedIdString, latestDateSeen, activationResult);
                    return activationResult;
                }

                // Is this an encryption request?
                if (activationCode.Length == 10 && LicenseKeyValidator.ValidateChecksum10D(activationCode))
                {
                    CheckEncryptionRequest(activationCode, latestDateSeen, activationResult);
                    return activationResult;
                }

                // Is this a host licence code?
                if (activationCode.Length == 10 && LicenseKeyValidator.ValidateChecksum10A(activationCode))
                {
                    CheckHostLicense(activationCode, activatedIdString, latestDateSeen, activationResult);
                    return activationResult;
                }

                // Is this a Group Validation Code ("animal")?
                if (activationCode.Length == 10 && LicenseKeyValidator.ValidateChecksum10B(activationCode))
                {
                    CheckTheGroupLicense(activationCode, latestDateSeen, activationResult);
                    return activationResult;
                }

                activationResult.Reason = "Software Activation Key is invalid";
                activationResult.Status = Status.ErrorInvalid;
                return activationResult;
            }
            catch (Exception ex)
            {
                // Any exception from the checks ends as ErrorInternal, including host-id throws,
                // bad hex in hardware ids and impossible dates in a key. The report goes only to
                // the console.
                System.Console.WriteLine("Exception in Activation.Initialize:");
                System.Console.WriteLine(BuildExceptionReport(ex));

                activationResult.Reason = "Failed to initialize activation status";
                activationResult.Status = Status.ErrorInternal;
                return activationResult;
            }
        }

        /// <summary>
        /// The report includes the user and machine names. Loader exceptions are listed for a
        /// ReflectionTypeLoadException both at the top level and at every inner level.
        /// </summary>
        internal static string BuildExceptionReport(Exception ex)
        {
            StringWriter sw = new StringWriter();
            sw.WriteLine("Debugging information (for support)");
            sw.WriteLine(string.Format("OS version : {0}", Environment.OSVersion));
            sw.WriteLine(string.Format("Terminal Services : {0}, network user {1}, on machine {2}", Environment.GetEnvironmentVariable("SESSIONNAME"), Environment.UserName, Environment.MachineName));
            sw.WriteLine();
            sw.WriteLine("Exception type");
            sw.WriteLine(ex.GetType().ToString());
            sw.WriteLine();
            sw.WriteLine("Exception message");
            sw.WriteLine(ex.Message);
            sw.WriteLine();
            string s = null;
            if (ex.TargetSite != null) s = ex.TargetSite.ToString();
            sw.WriteLine("At site ");
            sw.WriteLine(s != null ? s : "<<unknown>>");
            sw.WriteLine();
            sw.WriteLine("Stack trace");
            sw.WriteLine(ex.StackTrace != null ? ex.StackTrace : "<<unknown>>");
            sw.WriteLine();
            Exception ix = ex.InnerException;
            while (ix != null)
            {
                sw.WriteLine("Inner exception");
                sw.WriteLine(ix != null ? ix.ToString() : "<<none>>");
                sw.WriteLine();

                if (ix is ReflectionTypeLoadException)
                {
                    sw.WriteLine("Loader exceptions:");
                    var rea = (ReflectionTypeLoadException)ix;
                    foreach (var lex in rea.LoaderExceptions)
                    {
                        sw.WriteLine("Exception:");
                        sw.WriteLine(lex.ToString());
                        sw.WriteLine();
                    }
                    sw.WriteLine("End of loader exceptions:");
                    sw.WriteLine();
                }

                ix = ix.InnerException;
            }
            var rtle = ex as ReflectionTypeLoadException;
            if (rtle != null)
            {
                foreach (var lex in rtle.LoaderExceptions)
                {
                    sw.WriteLine("Exception:");
                    sw.WriteLine(lex.ToString());
                    sw.WriteLine();
                }
                sw.WriteLine("End of loader exceptions:");
                sw.WriteLine();
            }
            sw.WriteLine("Loaded assemblies");
            var asl = AppDomain.CurrentDomain.GetAssemblies();
            foreach (var asm in asl) sw.WriteLine(string.Format("    {0}", asm.FullName));
            sw.WriteLine();
            return sw.ToString();
        }

        /// <summary>
        /// Check License Key for active time limited installation for site activation (activation type 1)
        /// </summary>
        /// <param name="licenseKey">License code in binary format</param>
        /// <param name="latestDateSeen">last date seen for the installation</param>
        /// <param name="res">Activation result</param>
        private static void CheckSiteLicense(byte[] licenseKey, DateTime latestDateSeen, ActivationResult res)
        {
            //no need to process host-id
            //latestDateSeen - clock tampering;
            //activation serial is valid
            if (latestDateSeen != DateTime.MinValue)
            {
                // The check is skipped when latestDateSeen is DateTime.MinValue. Days truncates
                // toward zero, so the clock is rejected only when the saved date is at least two
                // whole days ahead: 1 day 23 hours ahead gives Days = 1 and passes.
                if (latestDateSeen.Subtract(DateTime.Now).Days > 1) // latestDateSeen > DateTime.Now by more than 1 day
                {
                    res.Status = Status.ErrorClock;
                    res.Reason = "System clock or date has been changed. Please correct your clock and try again";
                    return;
                }
            }

            // Too-long is tested before expired, so a key that fails both reports
            // ErrorExpiryTooLong.
            if (!DoesActivationHaveValidExpiryDate(licenseKey)) // expiry cannot be too far in the future
            {
                res.Status = Status.ErrorExpiryTooLong;
                res.Reason = "Expiry date cannot be longer than a year from now";
            }

            else if (!ValidateSiteExpiry(licenseKey)) // check that activation hasn't expired
            {
                res.Status = Status.ErrorExpired;
                res.Reason = "Software Activation Key has expired";
            }
            else
            {
                SetExpiryDate(licenseKey, res);
                SetFeatureSet(licenseKey, res);

                res.Status = Status.Activated;
                res.Reason = "Software is site activated";
            }
        }

        /// <summary>
        /// Check an activation code that carries a customer id in its feature set
        /// </summary>
        /// <param name="activationCode"></param>
        /// <param name="latestDateSeen"></param>
        /// <param name="res"></param>
        private static void CheckEncryptionRequest(byte[] activationCode, DateTime latestDateSeen, ActivationResult res)
        {
            //no need to process host-id
            //latestDateSeen - clock tampering;

            if (latestDateSeen != DateTime.MinValue)
            {
                if (latestDateSeen.Subtract(DateTime.Now).Days > 1) // latestDateSeen > DateTime.Now by more than 1 day
                {
                    res.Status = Status.ErrorClock;
                    res.Reason = "System clock or date has been changed. Please correct your clock and try again";
                    return;
                }
            }

            if (!ValidateRequestExpiry(activationCode)) // check that activation hasn't expired
            {
                res.Status = Status.ErrorExpired;
                res.Reason = "Software Activation Key has expired";
                return;
            }

            // FeatureSet must be filled before the customer id checks below read it.
            SetExpiryDateForRequest(activationCode, res);
            SetFeatureSetForRequest(activationCode, res);

            // The customer id is the top 10 bits of FeatureSet, bits 22 to 31, with values 0 to
            // 1023. FeatureSet 0x00C00000 gives 3. Zero means no id was set.
            if ((res.FeatureSet & 0xffc00000) >> 22 == 0)
            {
                res.Status = Status.ErrorInternal;
                res.Reason = "Bad activation code - server code not set";
                return;
            }

            // The id must also be a named CustomerId value.
            if (!Enum.IsDefined(typeof(CustomerId), (uint)(res.FeatureSet & 0xffc00000) >> 22))
            {
                res.Status = Status.ErrorInternal;
                res.Reason = "Bad activation code - server code not valid";
                return;
            }

            CustomerId customerId = (CustomerId)(((uint)(res.FeatureSet & 0xffc00000)) >> 22);
            // Only BowTieServer needs the stack check; every other defined id activates without
            // it.
            if (customerId == CustomerId.BowTieServer)
            {
                if (!IsActivationCallerSafe())
                {
                    res.Status = Status.ErrorInternal;
                    res.Reason = "Disabled";
                    return;
                }
            }

            res.Status = Status.Activated;
            // UseCustomerLock is set only on this path; other key types leave it at its default.
            res.UseCustomerLock = true;
            res.Reason = "Activated";
        }

        /// <summary>
        /// This walks every frame of the current stack, including this class's own, and passes if
        /// any frame's method belongs to an assembly whose public key token equals the 8 bytes in
        /// mgr. An unsigned assembly has no token and never matches.
        /// </summary>
        private static bool IsActivationCallerSafe()
        {
            var st = new StackTrace();
            StackFrame[] frames = st.GetFrames();

            var mgr = new byte[] { 0x7D, 0xFB, 0x65, 0xBF, 0X60, 0x0B, 0xC7, 0xAD };
            bool pass = false;
            foreach (StackFrame sf in frames)
            {
                byte[] key = sf.GetMethod().DeclaringType.Assembly.GetName().GetPublicKeyToken();
                if (Equals(mgr, key))
                {
                    pass = true;
                    break;
                }
            }

            if (pass) return true;
            else return false;
        }

        /// <summary>
        /// Inside this class, a call to Equals with two byte arrays binds to this overload rather
        /// than object.Equals, which would compare references and never match a freshly built
        /// array. Null on either side, or differing lengths, counts as not equal.
        /// </summary>
        private static bool Equals(byte[] token1, byte[] token2)
        {
            if ((token1 == null) || (token2 == null))
                return false;
            if (token1.Length != token2.Length)
                return false;
            for (int i = 0; i < token1.Length; i++)
                if (token1[i] != token2[i])
                    return false;
            return true;
        }

        /// <summary>
        /// Check License Key for active time limited installation for an individual host
        /// </summary>
        /// <param name="licenseKey">License code in binary format</param>
        /// <param name="activatedIdString">host id</param>
        /// <param name="latestDateSeen">latest date seen for the installation</param>
        /// <param name="res">Activation result</param>
        private static void CheckHostLicense(byte[] licenseKey, string activatedIdString, DateTime latestDateSeen, ActivationResult res)
        {
            byte[] hostId=null;
            //latestDateSeen - clock tampering;
            //activation serial is valid

            if (latestDateSeen != DateTime.MinValue)
            {
                if (latestDateSeen.Subtract(DateTime.Now).Days > 1 && DateTime.Now < latestDateSeen) // latestDateSeen > DateTime.Now by more than 1 day
                {
                    res.Status = Status.ErrorClock;
                    res.Reason = "System clock or date has been changed. Please correct your clock and try again";
                    return;
                }
            }

            // Once the hard-coded cutoff has passed, a host key cannot be used from a remote
            // session on a multi-user terminal server. Before the cutoff, the same condition only
            // yields the warning set at the end.
            if (RunningUnderTerminalServer && DateTime.Now > new DateTime(2013, 1, 1))
            {
                res.Status = Status.ErrorTerminalServerNoGroupLock;
                res.Reason = "Cannot use host licence under Remote Desktop";
                return;
            }

            // An empty or whitespace-only id counts as absent, and one is generated from this
            // machine's hardware instead.
            if (activatedIdString == null || activatedIdString.Trim().Length == 0)
            {
                // Host ID not in activation file, use the method that generates it
                activatedIdString = GetHostIdAsString();
            }

            if (activatedIdString != null)
            {
                activatedIdString = activatedIdString.Trim();
                hostId = LicenseKeyValidator.DecodeKey(activatedIdString);
            }

            bool hostIsValidated = false;
            // An id that cannot be decoded or fails checksum 20A is replaced by this machine's own
            // id. hostIsValidated then records that the saved-versus-current comparison would
            // compare the id with itself, so that comparison is skipped.
            if (hostId == null || !LicenseKeyValidator.ValidateChecksum20A(hostId))
            {
                // Fall back to the host id of the current machine
                hostId = GetCurrentHostId();
                hostIsValidated = true;
            }

            // Every later index assumes 20 bytes. This throw ends in ErrorInternal through
            // Initialize.
            if (hostId == null || hostId.Length != 20)
                throw new System.Exception("Hostid does not have a valid length");

            // The host match is checked before expiry, so a key for another host reports
            // ErrorInvalid even when it has also expired.
            if (!CompareHostLicenseToHostId(licenseKey, hostId)) // license code does not match host id
            {
                res.Status = Status.ErrorInvalid;
                res.Reason = "Invalid Software Activation Key (license key doesn't match host id)";
                return;
            }

            if (!ValidateHostExpiry(licenseKey)) // check that activation hasn't expired
            {
                res.Status = Status.ErrorExpired;
                res.Reason = "Software Activation Key has expired";
                return;
            }

            if (!hostIsValidated)
            {
                if (!CompareSavedHostIdToCurrentHostId(hostId, GetCurrentHostId()))
                {
                    res.Status = Status.ErrorWrongHost;
                    res.Reason = "License has been validated against a different host (e.g. clock tampering, license code file move, host changes)";
                    return;
                }
            }
            SetExpiryDateFromBytes(licenseKey, res);
            SetFeatureSetFromBytes(licenseKey, res);

            // Once the cutoff has passed, the check at the top returns before this point. Before
            // then, a remote session still activates, but with a warning status.
            if (RunningUnderTerminalServer)
            {
                res.Status = Status.WarnTerminalServerNoGroupLock;
                res.Reason = "Cannot use host licence under Remote Desktop";
            }
            else
            {
                res.Status = Status.Activated;
                res.Reason = "Activated";
            }
        }

        /// <summary>
        /// Check License Key for active time limited installation for group of hosts (activation type 3)
        /// </summary>
        /// <param name="licenseKey">License code in binary format</param>
        /// <param name="latestDateSeen">latest date seen for the installation</param>
        /// <param name="res">Activation result</param>
        private static void CheckTheGroupLicense(byte[] licenseKey, DateTime latestDateSeen, ActivationResult res)
        {
            //latestDateSeen - clock tampering;
            //activation serial is valid

            if (latestDateSeen != DateTime.MinValue)
            {
                if (latestDateSeen.Subtract(DateTime.Now).Days > 1 && DateTime.Now < latestDateSeen) // latestDateSeen > DateTime.Now by more than 1 day
                {
                    res.Status = Status.ErrorClock;
                    res.Reason = "System clock or date has been changed. Please correct your clock and try again";
                    return;
                }
            }

            LogInformation("Testing group validation codes against current user groups");
            GroupSidInfo[] groups;
            // This fills groups with the current user's groups whose short hash matches the key.
            // The quantity check below looks only at those groups, so this call must come first.
            if (!AreActivationActiveGroupsAvailableForCurrentUser(licenseKey, out groups))
            {
                res.Status = Status.ErrorNotMember;
                res.Reason = "Current user does not have group permissions for this group validation code (only groups with activation site assigned)";
                return;
            }

            if (!ValidateHostExpiry(licenseKey)) // check that activation hasn't expired
            {
                res.Status = Status.ErrorExpired;
                res.Reason = "Software Activation Key has expired";
                return;
            }

            LogInformation("Testing user quantities against group validation codes limits");
            var rslt = IsCurrentUserGroupQuantityValid(licenseKey, groups);
            if (rslt == GroupLimitResult.ErrorTooManyUsers)
            {
                res.Status = Status.ErrorTooManyUsersInGroup;
                res.Reason = "Group has more users than specified in the group validation code - please obtain an additional code";
                return;
            }
            if (rslt == GroupLimitResult.ErrorDomainUsers)
            {
                res.Status = Status.ErrorDomainUsers;
                res.Reason = "Group validation code requires users from a domain, however the current windows user does not belong to a domain";
                return;
            }

            // This is reached on both Ok and WarningNearLimit. A warning still sets the expiry and
            // features.
            SetExpiryDateFromBytes(licenseKey, res);
            SetFeatureSetFromBytes(licenseKey, res);

            if (rslt == GroupLimitResult.WarningNearLimit)
            {
                res.Status = Status.WarningTooManyUsersInGroup;
                res.Reason = "Group has more users than specified in the group validation code - please obtain an additional code";
            }
            else
            {
                res.Status = Status.Activated;
                res.Reason = "Software is activated for the specified group and user quantity";
            }
        }

        /// <summary>
        /// Check is Group activation is feasible?
        /// </summary>
        /// <param name="licenseKey">License code in binary format</param>
        /// <param name="activatedIdString">host id</param>
        /// <param name="latestDateSeen">latest date seen for the installation</param>
        /// <param name="res">Activation result</param>
        private static void CheckTheHostLicenseForGroup(byte[] licenseKey, string activatedIdString, DateTime latestDateSeen, ActivationResult res)
        {
            byte[] hostId = null;
            //latestDateSeen - clock tampering;
            //activation serial is valid

            if (latestDateSeen != DateTime.MinValue)
            {
                if (latestDateSeen.Subtract(DateTime.Now).Days > 1 && DateTime.Now < latestDateSeen) // latestDateSeen > DateTime.Now by more than 1 day
                {
                    res.Status = Status.ErrorClock;
                    res.Reason = "System clock or date has been changed. Please correct your clock and try again";
                    return;
                }
            }

            if (activatedIdString != null)
            {
                activatedIdString = activatedIdString.Trim();
                hostId = LicenseKeyValidator.DecodeKey(activatedIdString);
            }

            // Unlike host keys, there is no fallback to this machine's id here: a missing, wrongly
            // sized or checksum-failing id throws, and Initialize reports ErrorInternal.
            if (hostId == null || hostId.Length != 20 || !LicenseKeyValidator.ValidateChecksum20C(hostId))
                throw new System.Exception("Activation host id is invalid");

            // license code does not match assigned host-id
            if (!CompareLicenseToHostId(licenseKey, hostId))
            {
                res.Status = Status.ErrorWrongHost;
                res.Reason = "Invalid Software Activation Key (license key doesn't match host id of assigned group validation code code)";
                return;
            }

            if (!ValidateGroupHostExpiry(licenseKey)) // check that activation hasn't expired
            {
                res.Status = Status.ErrorExpired;
                res.Reason = "Software Activation Key has expired";
                return;
            }

            SetExpiryDateForGroupHost(licenseKey, res);
            SetValidationFlagsFromBytes(licenseKey, res);

            res.Status = Status.Activated;
            res.Reason = "Software is activated";
        }

        /// <summary>
        /// Field order and types follow the Win32 OSVERSIONINFOEX layout that GetVersionEx fills.
        /// Changing them changes the marshalled size and the offsets read.
        /// </summary>
        private struct OsVersionInfo
        {
            public int Size;
            public int MajorVersion;
            public int MinorVersion;
            public int BuildNumber;
            public int PlatformId;
            [MarshalAs(System.Runtime.InteropServices.UnmanagedType.ByValTStr, SizeConst = 128)]
            public string CsdVersion;
            public short ServicePackMajor;
            public short ServicePackMinor;
            public ushort SuiteMask;
            public byte ProductType;
            public byte Reserved;
        }

        private const Int32 SM_REMOTESESSION = 0x1000;
        private const Int32 VER_SUITE_TERMINAL = 0x00000010;
        private const Int32 VER_SUITE_SINGLEUSERTS = 0x00000100;

        [DllImport("user32.dll", EntryPoint = "GetSystemMetrics")]
        private static extern Int32 GetSystemMetrics(Int32 nIndex);

        [DllImport("kernel32.dll", EntryPoint = "GetVersionEx")]
        private static extern bool GetVersionEx(ref OsVersionInfo osVersionInfo);

        /// <summary>
        /// This is true only when the OS has the terminal server suite, is not the single-user
        /// kind, and this session is remote (bit 0 of GetSystemMetrics(SM_REMOTESESSION)). A remote
        /// session on a single-user system returns false.
        /// </summary>
        public static bool RunningUnderTerminalServer
        {
            get
            {
                var osVersionInfo = GetOSVersionInfo();

                var isTerminalServer = (osVersionInfo.SuiteMask & VER_SUITE_TERMINAL) == VER_SUITE_TERMINAL;
                var isSingleUser = (osVersionInfo.SuiteMask & VER_SUITE_SINGLEUSERTS) == VER_SUITE_SINGLEUSERTS;
                var isTerminalClient = (GetSystemMetrics(SM_REMOTESESSION) & 1) != 0;

                var hostItselfIsATerminalServer = isTerminalServer && !isSingleUser;

                bool running = hostItselfIsATerminalServer && isTerminalClient;
                return running;
            }
        }

        public static bool TerminalServerInstalled
        {
            get
            {
                var osVersionInfo = GetOSVersionInfo();

                var isTerminalServer = (osVersionInfo.SuiteMask & VER_SUITE_TERMINAL) == VER_SUITE_TERMINAL;
                return isTerminalServer;
            }
        }

        private static OsVersionInfo GetOSVersionInfo()
        {
            var osVersionInfo = new OsVersionInfo();
            osVersionInfo.Size = Marshal.SizeOf(typeof(OsVersionInfo));
            // The return value is not checked. If the call fails, SuiteMask stays 0 and both
            // terminal server properties read false.
            GetVersionEx(ref osVersionInfo);
            return osVersionInfo;
        }

        /// <summary>
        /// Get host id byte data, so that it can be included in an activation client file
        /// </summary>
        /// <returns></returns>
        public static string GetHostIdAsString()
        {
            return LicenseKeyValidator.EncodeKey(GetCurrentHostId());
        }

        /// <summary>
        /// Get the groups of the current user that can be used for site ids.
        /// </summary>
        /// <returns>Array of group names and associated network info.  Will return an empty list if the groups cannot be fetched.</returns>
        public static GroupSidInfo[] GetAvailableGroupsForSiteIds()
        {
            // This never throws: a failure is printed and an empty array is returned, so callers
            // cannot tell it apart from having no groups.
            try
            {
                var groups = GroupDirectory.GetActivationGroups();

                return groups;
            }
            catch (Exception ex)
            {
                System.Console.WriteLine("Exception in Activation.GetAvailableGroupIdsForPrincipal:");
                System.Console.WriteLine(BuildExceptionReport(ex));
                return new GroupSidInfo[0];
            }
        }

        /// <summary>
        /// Get the groups that the CURRENT user is a member of.
        /// </summary>
        /// <returns>Array of group names and associated network info.  Will return an empty list if the groups cannot be fetched.</returns>
        public static GroupSidInfo[] GetCurrentGroupMembership()
        {
            try
            {
                var groups = GroupDirectory.GetGroupMembership(true, null);

                return groups;
            }
            catch (Exception ex)
            {
                System.Console.WriteLine("Exception in Activation.GetCurrentGroupMembership:");
                System.Console.WriteLine(BuildExceptionReport(ex));
                return new GroupSidInfo[0];
            }
        }

        /// <summary>
        /// Get the site id for the specified group
        /// </summary>
        /// <param name="group"></param>
        /// <returns></returns>
        public static string GetSiteIdForGroup(GroupSidInfo group)
        {
            return GroupDirectory.GetSiteIdFromGroup(group);
        }



        /// <summary>
        /// Convert a Guid to a meaningless string (with checksum)
        /// used for licencing
        /// </summary>
        /// <param name="guid"></param>
        /// <returns></returns>
        public static string GetGuidStringFromGuid(Guid guid)
        {
            // Convert the guid to a 16-byte array.
            byte[] inputBytes = guid.ToByteArray();

            // Expand it to 20 bytes with 2 trailing zeros in last
            // 2 bytes so that we can append the checksum later.
            byte[] bytes = new byte[20];

            // Copy the 16 bytes from the guid to the beginning of the 20-byte array.
            System.Array.Copy(inputBytes, bytes, inputBytes.Length);

            // Add up the first 18 bytes of the byte array,
            // 2 bytes at a time.
            ushort checksum = 0;
            // The bytes are read as big-endian 16-bit words, and the sum wraps at 65536. Bytes 16
            // and 17 are still zero here, so only the guid contributes.
            for (int byteIndex = 0; byteIndex < 18; byteIndex += 2)
            {
                ushort highByte = (ushort)(bytes[byteIndex] * 256);
                ushort lowByte = bytes[byteIndex + 1];
                ushort word = (ushort)(highByte + lowByte);
                checksum = (ushort)(checksum + word);
            }

            // Store the checksum in the 20-byte array.
            ushort newword = (ushort)(LicenseKeyValidator.ExpectedChecksum20C() - checksum);
            // Storing ExpectedChecksum20C() minus the sum makes all ten words add up to that value
            // modulo 65536. If the first nine words sum to 0x1234 and the expected value is
            // 0x2000, bytes 18 and 19 become 0x0D and 0xCC.
            bytes[18] = (byte)(newword / 256);
            bytes[19] = (byte)(newword & 0xff);

            // Encrypt the array.
            LicenseKeyValidator.XorMask20C(bytes);

            // Convert the array to a string
            return LicenseKeyValidator.EncodeKey(bytes);
        }
        #endregion

        #region Code checking methods

        /// <summary>
        /// Checks if the group licence code matches the assigned host id.
        /// </summary>
        /// <param name="licenseKey"></param>
        /// <param name="hostId"></param>
        /// <returns></returns>
        private static bool CompareLicenseToHostId(byte[] licenseKey, byte[] hostId)
        {
            if (licenseKey == null)
                return false;
            if (hostId == null || hostId.Length != 20)
                return false;
            if (!LicenseKeyValidator.ValidateChecksum10E(licenseKey))
                return false;

            // Both arrays are restored below before the comparison, so both return paths leave
            // them as they came in.
            LicenseKeyValidator.ApplyMask10D(licenseKey);
            LicenseKeyValidator.ApplyMask20C(hostId);

            // Add up the first 16 bytes of the byte array,
            // 2 bytes at a time.
            ushort checksum = 0;

            // This sums the eight big-endian words in bytes 0 to 15, which is the guid part laid
            // out by GetGuidStringFromGuid, and leaves bytes 16 to 19 out. The sum must equal
            // bytes 2 and 3 of the unmasked key.
            for (int byteIndex = 0; byteIndex < 16; byteIndex += 2)
            {
                ushort highByte = (ushort)(hostId[byteIndex] * 256);
                ushort lowByte = hostId[byteIndex + 1];
                ushort word = (ushort)(highByte + lowByte);
                checksum = (ushort)(checksum + word);
            }

            // Get the checksum from the activation code.
            ushort activationCodeChecksum = (ushort)((licenseKey[2] << 8) + licenseKey[3]);

            LicenseKeyValidator.XorMask10D(licenseKey);
            LicenseKeyValidator.XorMask20C(hostId);

            if (checksum != activationCodeChecksum)
                return false;

            return true;
        }

        /// <summary>
        /// Identify groups the host-Id that belongs to the current user.
        /// </summary>
        /// <param name="licenseKey"></param>
        /// <param name="groups"></param>
        /// <returns></returns>
        private static bool AreActivationActiveGroupsAvailableForCurrentUser(byte[] licenseKey, out GroupSidInfo[] groups)
        {
            groups = null;

            if (licenseKey == null)
                return false;

            LicenseKeyValidator.ApplyMask10A(licenseKey);

            // Get the checksum from the activation code.
            ushort activationCodeChecksum = (ushort)((licenseKey[2] << 8) + licenseKey[3]);

            LicenseKeyValidator.XorMask10A(licenseKey);

            groups = GroupDirectory.GetGroupMembership(true, activationCodeChecksum);
            if (groups != null && groups.Length > 0)
                return true;
            else
                return false;
        }

        private enum GroupLimitResult
        {
            Ok,
            WarningNearLimit,
            ErrorTooManyUsers,
            ErrorDomainUsers
        };

        private static GroupLimitResult IsCurrentUserGroupQuantityValid(byte[] licenseKey, GroupSidInfo[] groups)
        {
            // In the unmasked key, bytes 2-3 hold the group hash compared with
            // GroupDirectory.GetShortHash, and bytes 4-5 hold the licensed user count.
            LicenseKeyValidator.ApplyMask10A(licenseKey);

            // Get the checksum from the activation code.
            ushort activationCodeChecksum = (ushort)((licenseKey[2] << 8) + licenseKey[3]);
            // Get the number of users for group from the activation code.
            ushort activationCodeNoUsers = (ushort)((licenseKey[4] << 8) + licenseKey[5]);

            LicenseKeyValidator.XorMask10A(licenseKey);

            // A count of 0 means there is no user limit.
            if (activationCodeNoUsers == 0)
                return GroupLimitResult.Ok;

            // -1 means no member count was found. Among matching groups, the smallest count is
            // kept.
            int maximumQuantityOfUsers = -1;
            bool foundADGroup = false;

            // Any exception while counting is swallowed and the counts gathered so far are used.
            // If there are none, the result is Ok unless a domain group was seen.
            try
            {
                foreach (var item in groups)
                {
                    if (GroupDirectory.GetShortHash(item.Sid) == activationCodeChecksum)
                    {
                        var ecnt = GroupDirectory.GetActivationCallerCustomerCount(item.Group);
                        if (ecnt == -3)
                        {
                            // must check Active Directory - let's assume that this is really a domain user ?
                            foundADGroup = true;
                        }
                        else if (ecnt == -2)
                        {
                            // error
                        }
                        else
                        {
                            if (ecnt < maximumQuantityOfUsers || maximumQuantityOfUsers == -1)
                                maximumQuantityOfUsers = ecnt;
                        }
                    }
                }
            }
            catch
            { }

            // A domain group with no usable count from any matching group fails as
            // ErrorDomainUsers.
            if ((foundADGroup) && (maximumQuantityOfUsers == -1))
                return GroupLimitResult.ErrorDomainUsers;

            // The result is Ok when the count is within the licence or no count was found.
            if (!(maximumQuantityOfUsers > activationCodeNoUsers && activationCodeNoUsers != 0) || maximumQuantityOfUsers == -1)
                return GroupLimitResult.Ok;

            // Up to 10% plus one user over the limit only warns, using integer division. A limit
            // of 50 allows 56 (5500 / 100 + 1), and a limit of 5 allows 6. Before the hard-coded
            // cutoff, any excess only warns.
            if (maximumQuantityOfUsers <= activationCodeNoUsers * 110 / 100 + 1 || System.DateTime.Now < new DateTime(2013, 1, 1))
                return GroupLimitResult.WarningNearLimit;

            return GroupLimitResult.ErrorTooManyUsers;
        }

        /// <summary>
        /// Checks if the host licence code matches the host id.
        /// </summary>
        /// <param name="licenseKey"></param>
        /// <param name="hostId"></param>
        /// <returns></returns>
        private static bool CompareHostLicenseToHostId(byte[] licenseKey, byte[] hostId)
        {
            if (licenseKey == null)
                return false;

            if (hostId == null)
                return false;

            if (!LicenseKeyValidator.ValidateChecksum10A(licenseKey))
                return false;

            // The masks work in place on the caller's array. Each reader unmasks with an ApplyMask
            // call, copies out what it needs and restores with the matching XorMask call, because
            // later checks read the same array again. Any new return path must restore both arrays
            // first, as the mismatch branch below does.
            LicenseKeyValidator.ApplyMask10A(licenseKey);
            LicenseKeyValidator.ApplyMask20A(hostId);

            // Add up every other word of the byte array,
            // 4 bytes at a time.
            ushort checksum = 0;

            // Only the word at the start of each 4-byte step is summed: bytes 0-1, 4-5, 8-9, 12-13
            // and 16-17, five big-endian words. The sum wraps at 65536. Five words of 0x1000 give
            // 0x5000, while 0xFFFF plus 0x0002 gives 0x0001. hostId needs at least 18 bytes.
            for (int byteIndex = 0; byteIndex < (6 + 4 + 8 + 2); byteIndex += 4)
            {
                ushort highByte = (ushort)(hostId[byteIndex] * 256);
                ushort lowByte = hostId[byteIndex + 1];
                ushort word = (ushort)(highByte + lowByte);
                checksum = (ushort)(checksum + word);
            }

            // Get the checksum from the activation code.
            ushort activationCodeChecksum = (ushort)((licenseKey[2] << 8) + licenseKey[3]);

            if (checksum != activationCodeChecksum)
            {
                LicenseKeyValidator.XorMask10A(licenseKey);
                LicenseKeyValidator.XorMask20A(hostId);
                return false;
            }

            LicenseKeyValidator.XorMask10A(licenseKey);
            LicenseKeyValidator.XorMask20A(hostId);

            return true;
        }

        /// <summary>
        /// Compare the saved host id with the current one: board, processor and drive parts are compared,
        /// and at most one of them may differ.
        /// </summary>
        /// <param name="savedHostId"></param>
        /// <param name="hostId"></param>
        /// <returns></returns>
        private static bool CompareSavedHostIdToCurrentHostId(byte[] savedHostId, byte[] hostId)
        {
            int allowedMismatches = 1;
            int mismatches = 0;

            // The segments follow GetCurrentHostId: board in bytes 0-5, processor in 6-9, drive in
            // 10-17, and the checksum in 18-19 is not compared. A changed drive alone passes,
            // while a changed drive and board fails.
            if (!AreHostIdSegmentsEqual(savedHostId, hostId, 0, 6))
                mismatches++;
            if (!AreHostIdSegmentsEqual(savedHostId, hostId, 6, 10))
                mismatches++;
            if (!AreHostIdSegmentsEqual(savedHostId, hostId, 10, 18))
                mismatches++;

            if (mismatches > allowedMismatches)
                return false;
            else
                return true;
        }

        /// <summary>
        /// end is exclusive. Both arrays are unmasked and restored inside each call, so each of the
        /// three calls above starts from masked input.
        /// </summary>
        private static bool AreHostIdSegmentsEqual(byte[] savedHostId, byte[] hostId, int start, int end)
        {
            LicenseKeyValidator.ApplyMask20A(savedHostId);
            LicenseKeyValidator.ApplyMask20A(hostId);

            for (int index = start; index < end; index++)
            {
                if (savedHostId[index] != hostId[index])
                {
                    LicenseKeyValidator.XorMask20A(savedHostId);
                    LicenseKeyValidator.XorMask20A(hostId);
                    return false;
                }
            }

            LicenseKeyValidator.XorMask20A(savedHostId);
            LicenseKeyValidator.XorMask20A(hostId);
            return true;
        }

        /// <summary>
        /// Check the expiry date compared to date now
        /// </summary>
        /// <param name="licenseKey"></param>
        /// <returns></returns>
        private static bool ValidateHostExpiry(byte[] licenseKey)
        {
            // The expiry is packed into bytes 0 and 1. The top 7 bits of byte 0 are years after
            // 2000 and its low bit is the day's high bit. The top nibble of byte 1 holds the day's
            // low 4 bits and the low nibble holds the month. Bytes 0x1A, 0x3C give year 2000 + 13,
            // day 3, month 12. Years run from 2000 to 2127, and day 0, month 0 or a month above 12
            // can all be encoded.
            LicenseKeyValidator.ApplyMask10A(licenseKey);

            // Get the expiryDate from the activation file.
            int expiryYear = ((licenseKey[0] & 0xFE) >> 1) + 2000;
            int expiryDay = ((licenseKey[0] & 0x01) << 4) + ((licenseKey[1] & 0xF0) >> 4);
            int expiryMonth = (licenseKey[1] & 0x0F);

            LicenseKeyValidator.XorMask10A(licenseKey);

            return IsDateNotPast(expiryYear, expiryDay, expiryMonth);
        }

        /// <summary>
        /// Check the expiry date compared to date now
        /// </summary>
        /// <param name="request"></param>
        /// <returns></returns>
        private static bool ValidateRequestExpiry(byte[] request)
        {
            LicenseKeyValidator.ApplyMask10C(request);

            // Get the expiryDate from the activation file.
            int expiryYear = ((request[0] & 0xFE) >> 1) + 2000;
            int expiryDay = ((request[0] & 0x01) << 4) + ((request[1] & 0xF0) >> 4);
            int expiryMonth = (request[1] & 0x0F);

            LicenseKeyValidator.XorMask10C(request);

            return IsDateNotPast(expiryYear, expiryDay, expiryMonth);
        }

        /// <summary>
        /// Check the expiry date compared to date now
        /// </summary>
        /// <param name="licenseKey"></param>
        /// <returns></returns>
        private static bool ValidateGroupHostExpiry(byte[] licenseKey)
        {
            LicenseKeyValidator.ApplyMask10D(licenseKey);

            // Get the expiryDate from the activation file.
            int expiryYear = ((licenseKey[0] & 0xFE) >> 1) + 2000;
            int expiryDay = ((licenseKey[0] & 0x01) << 4) + ((licenseKey[1] & 0xF0) >> 4);
            int expiryMonth = (licenseKey[1] & 0x0F);

            LicenseKeyValidator.XorMask10D(licenseKey);

            return IsDateNotPast(expiryYear, expiryDay, expiryMonth);
        }

        /// <summary>
        /// Check the expiry date compared to date now
        /// </summary>
        /// <param name="licenseKey"></param>
        /// <returns></returns>
        private static bool ValidateSiteExpiry(byte[] licenseKey)
        {
            LicenseKeyValidator.ApplyMask10B(licenseKey);

            // Get the expiryDate from the activation file.
            int expiryYear = ((licenseKey[0] & 0xFE) >> 1) + 2000;
            int expiryDay = ((licenseKey[0] & 0x01) << 4) + ((licenseKey[1] & 0xF0) >> 4);
            int expiryMonth = (licenseKey[1] & 0x0F);

            LicenseKeyValidator.XorMask10B(licenseKey);

            return IsDateNotPast(expiryYear, expiryDay, expiryMonth);
        }

        /// <summary>
        /// Only calendar fields are compared, so a key stays valid for the whole of its expiry day
        /// and the time of day never matters. The arguments come in year, day, month order, unlike
        /// the DateTime constructor, and every caller passes them that way. Out-of-range values are
        /// not rejected here: month 13 simply counts as later than any real month.
        /// </summary>
        internal static bool IsDateNotPast(int expiryYear, int expiryDay, int expiryMonth)
        {
            if (DateTime.Now.Year > expiryYear)
                return false;

            if (DateTime.Now.Year == expiryYear)
            {
                if (DateTime.Now.Month > expiryMonth)
                    return false;
                if (DateTime.Now.Month == expiryMonth)
                    if (DateTime.Now.Day > expiryDay)
                        return false;
            }

            return true;
        }

        /// <summary>
        /// Check that the activation code isn't too long. 
        /// </summary>
        /// <param name="licenseKey">licence key</param>
        /// <returns>false if the expiry date is too far in the future</returns>
        private static bool DoesActivationHaveValidExpiryDate(byte[] licenseKey)
        {
            LicenseKeyValidator.ApplyMask10B(licenseKey);

            // Convert year, day, month to a DateTime value.
            int expiryYear = ((licenseKey[0] & 0xFE) >> 1) + 2000;
            int expiryDay = ((licenseKey[0] & 0x01) << 4) + ((licenseKey[1] & 0xF0) >> 4);
            int expiryMonth = (licenseKey[1] & 0x0F);

            LicenseKeyValidator.XorMask10B(licenseKey);

            // This throws for day 0, month 0, a month above 12 or a day past the month's end. An
            // already expired date gives negative days and passes this check, leaving it to
            // ValidateSiteExpiry.
            DateTime expiryDate = new DateTime(expiryYear, expiryMonth, expiryDay);

            // Is date too far in the future?
            if (expiryDate.Subtract(DateTime.Now).Days < LicenseKeyValidator.GetMaxLength())
                return true;
            else
                return false;
        }

        private static void SetExpiryDate(byte[] licenseKey, ActivationResult cur)
        {
            LicenseKeyValidator.ApplyMask10B(licenseKey);

            // Convert year, day, month to a DateTime value.
            int expiryYear = ((licenseKey[0] & 0xFE) >> 1) + 2000;
            int expiryDay = ((licenseKey[0] & 0x01) << 4) + ((licenseKey[1] & 0xF0) >> 4);
            int expiryMonth = (licenseKey[1] & 0x0F);

            LicenseKeyValidator.XorMask10B(licenseKey);

            DateTime expiryDate = new DateTime(expiryYear, expiryMonth, expiryDay);
            cur.ExpiryDate = expiryDate.AddDays(1); //NOTE: That computers that are off by up to a day will also work
        }

        private static void SetExpiryDateFromBytes(byte[] licenseKey, ActivationResult cur)
        {
            LicenseKeyValidator.ApplyMask10A(licenseKey);

            // Convert year, day, month to a DateTime value.
            int expiryYear = ((licenseKey[0] & 0xFE) >> 1) + 2000;
            int expiryDay = ((licenseKey[0] & 0x01) << 4) + ((licenseKey[1] & 0xF0) >> 4);
            int expiryMonth = (licenseKey[1] & 0x0F);

            LicenseKeyValidator.XorMask10A(licenseKey);

            // ValidateHostExpiry does not reject impossible dates, so a key with day 0 or month 13
            // can pass it and still throw here, which Initialize reports as ErrorInternal.
            DateTime expiryDate = new DateTime(expiryYear, expiryMonth, expiryDay);
            cur.ExpiryDate = expiryDate.AddDays(1); //NOTE: That computers that are off by up to a day will also work
        }

        private static void SetExpiryDateForRequest(byte[] request, ActivationResult cur)
        {
            LicenseKeyValidator.ApplyMask10C(request);

            // Convert year, day, month to a DateTime value.
            int expiryYear = ((request[0] & 0xFE) >> 1) + 2000;
            int expiryDay = ((request[0] & 0x01) << 4) + ((request[1] & 0xF0) >> 4);
            int expiryMonth = (request[1] & 0x0F);

            LicenseKeyValidator.XorMask10C(request);

            DateTime expiryDate = new DateTime(expiryYear, expiryMonth, expiryDay);
            cur.ExpiryDate = expiryDate.AddDays(1); //NOTE: That computers that are off by up to a day will also work
        }

        private static void SetExpiryDateForGroupHost(byte[] licenseKey, ActivationResult cur)
        {
            LicenseKeyValidator.ApplyMask10D(licenseKey);

            // Convert year, day, month to a DateTime value.
            int expiryYear = ((licenseKey[0] & 0xFE) >> 1) + 2000;
            int expiryDay = ((licenseKey[0] & 0x01) << 4) + ((licenseKey[1] & 0xF0) >> 4);
            int expiryMonth = (licenseKey[1] & 0x0F);

            LicenseKeyValidator.XorMask10D(licenseKey);

            DateTime expiryDate = new DateTime(expiryYear, expiryMonth, expiryDay);
            cur.ExpiryDate = expiryDate.AddDays(1); //NOTE: That computers that are off by up to a day will also work
        }

        /// <summary>
        /// FeatureSet is bytes 4 to 7 of the unmasked key, read big-endian: 0x01, 0x02, 0x03, 0x04
        /// gives 0x01020304.
        /// </summary>
        private static void SetFeatureSet(byte[] activationCode, ActivationResult cur)
        {
            LicenseKeyValidator.ApplyMask10B(activationCode);

            // Raw number
            cur.FeatureSet
                = ((uint)activationCode[4] << 24)
                + ((uint)activationCode[5] << 16)
                + ((uint)activationCode[6] << 8)
                + activationCode[7];

            LicenseKeyValidator.XorMask10B(activationCode);
        }

        private static void SetFeatureSetFromBytes(byte[] licenseKey, ActivationResult cur)
        {
            LicenseKeyValidator.ApplyMask10A(licenseKey);

            // Raw number
            cur.FeatureSet
                = ((uint)licenseKey[4] << 24)
                + ((uint)licenseKey[5] << 16)
                + ((uint)licenseKey[6] << 8)
                + licenseKey[7];

            LicenseKeyValidator.XorMask10A(licenseKey);
        }

        private static void SetFeatureSetForRequest(byte[] request, ActivationResult cur)
        {
            LicenseKeyValidator.ApplyMask10C(request);

            // Raw number
            cur.FeatureSet
                = ((uint)request[4] << 24)
                + ((uint)request[5] << 16)
                + ((uint)request[6] << 8)
                + request[7];

            LicenseKeyValidator.XorMask10C(request);
        }

        /// <summary>
        /// This fills FeatureSet itself, from bytes 4 to 7 under mask 10D.
        /// </summary>
        private static void SetValidationFlagsFromBytes(byte[] licenseKey, ActivationResult cur)
        {
            LicenseKeyValidator.ApplyMask10D(licenseKey);

            // Raw number
            cur.FeatureSet
                = ((uint)licenseKey[4] << 24)
                + ((uint)licenseKey[5] << 16)
                + ((uint)licenseKey[6] << 8)
                + licenseKey[7];


            LicenseKeyValidator.XorMask10D(licenseKey);
        }

        #endregion

        #region Host ID and network identification

        /// <summary>
        /// This builds the 20-byte id: board in bytes 0-5, processor in 6-9, drive in 10-17 and
        /// checksum in 18-19, then masks it with XorMask20A. Readers unmask with ApplyMask20A
        /// before comparing segments.
        /// </summary>
        private static byte[] GetCurrentHostId()
        {
            // Initialize the 20 byte array with the current host id
            byte[] hostIdBytes = new byte[20];

            var hostId = HostInfo.HardwareIdentifiers.GetBoardId();

            byte[] hostBoardIdBytes = new byte[6];
            // The board id needs at least six colon-separated hex parts, each at most FF. Fewer
            // parts or non-hex text throws, and activation ends as ErrorInternal.
            string[] boardBytes = hostId.Split(new char[] { ':' });
            for (int i = 0; i < 6; i++)
                hostBoardIdBytes[i] = byte.Parse(boardBytes[i], NumberStyles.HexNumber);

            // Validation : Host Id cannot be one of the banned ids
            bool HostIdHasBannedValue1 = false;
            if (hostId.ToUpper().Equals(ActivationResult.HOST_ID_BANNED_U))
                HostIdHasBannedValue1 = true;
            if (hostId.ToUpper().Equals(ActivationResult.HOST_ID_BANNED_P))
                HostIdHasBannedValue1 = true;

            // Get processor string.
            var proc = HostInfo.HardwareIdentifiers.GetProcessorId();

            // Convert it from a hex string to a value.
            byte[] processorIdBytes = new byte[4];
            // The processor and drive strings need at least 8 and 16 hex characters respectively,
            // and only that prefix is used.
            for (int i = 0; i < 4; i++)
                processorIdBytes[i] = byte.Parse(proc.Substring(i * 2, 2), NumberStyles.HexNumber);

            // Validation : Processor Id cannot be one of the banned ids
            bool ProcessorHasBannedValue = false;
            if (proc.ToUpper().Equals(ActivationResult.HOST_ID_BANNED_CORE))
                ProcessorHasBannedValue = true;
            if (proc.ToUpper().Equals(ActivationResult.HOST_ID_BANNED_PENTIUM))
                ProcessorHasBannedValue = true;

            var drive = HostInfo.HardwareIdentifiers.GetDriveId();

            byte[] driveIdBytes = new byte[8];
            for (int i = 0; i < 8; i++)
                driveIdBytes[i] = byte.Parse(drive.Substring(i * 2, 2), NumberStyles.HexNumber);

            // Validation : Drive Id cannot be one of the banned ids
            bool DriveHasBannedValue = false;
            if (drive.ToUpper().Equals(ActivationResult.HOST_ID_BANNED_WIN2003))
                DriveHasBannedValue = true;

            if (drive.ToUpper().Equals(ActivationResult.HOST_ID_BANNED_WINXP))
                DriveHasBannedValue = true;

            // This fails only when all three parts match a banned value; a single real hardware
            // value is enough to continue.
            if (HostIdHasBannedValue1
                && ProcessorHasBannedValue
                && DriveHasBannedValue)
                throw new ApplicationException("Server Activation : Detected a banned value for HDD, Processor and Host ID - cannot run");

            // Copy the host information into the new array.
            for (int index = 0; index < 6; index++)
                hostIdBytes[index] = hostBoardIdBytes[index];

            for (int index = 0; index < 4; index++)
                hostIdBytes[6 + index] = processorIdBytes[index];

            for (int index = 0; index < 8; index++)
                hostIdBytes[10 + index] = driveIdBytes[index];

            // Add up the first 18 bytes of the byte array,
            // 2 bytes at a time.
            ushort checksum = 0;
            for (int byteIndex = 0; byteIndex < 18; byteIndex += 2)
            {
                ushort highByte = (ushort)(hostIdBytes[byteIndex] * 256);
                ushort lowByte = hostIdBytes[byteIndex + 1];
                ushort word = (ushort)(highByte + lowByte);
                checksum = (ushort)(checksum + word);
            }

            // Store the checksum in the 20-byte array.
            ushort newword = (ushort)(LicenseKeyValidator.ExpectedChecksum20A() - checksum);
            hostIdBytes[18] = (byte)(newword / 256);
            hostIdBytes[19] = (byte)(newword & 0xff);

            // Encrypt the array.
            LicenseKeyValidator.XorMask20A(hostIdBytes);

            return hostIdBytes;
        }

		#endregion   
    }
}
