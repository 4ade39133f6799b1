using System;
using System.IO;
using System.Runtime.InteropServices;
using System.Reflection;
using System.Diagnostics;

using ActionEnumeration;

namespace Tordaza.SoftwareActivation.BowTiePlugin
{
    /// <summary>
    /// This is a sealed component that checks the 'Activation code', that is read as a string,
    /// and decodes it into a number of fields. Different types of licences are supported, 
    /// and are given in the <see cref="ActivationResult"/> object returned. 
    /// </summary>
    public sealed class ActivationChecker
    {
        const ushort FeatureSingleSite = (0x00000001);
        const ushort FeatureSiteLicence = (0x00000002);
        const ushort FeatureFreeTrial = (0x00000004);
        const ushort FeatureDomainGroup = (0x00000010);
        const ushort FeatureGroupCard = (0x00000020);
        const ushort FeatureVesselLogic = (0x00000040);
        const ushort FeatureAllDecimalPlaces = (0x00000080);
        const ushort FeatureSoftwareCharacteristic = (0x00000100);
        const ushort FeatureReserved = (0x00000200);
        const ushort FeatureSiteId3_08 = (0x00000400);
        const ushort FeatureTimeTrialInactive = (0x00002000);
        const ushort FeatureBowTieServer = (0x00004000);
        const ushort FeatureUnlimitedGroupMembers = (0x00008000);

        const ushort LicenceKindHost = 1;
        const ushort LicenceKindDomain = 2;
        const ushort LicenceKindDomainGroup = 3;

        [DllImport("user32.dll", EntryPoint = "GetSystemMetrics")]
        private static extern int GetSystemMetrics(int nIndex);

        [DllImport("kernel32.dll", EntryPoint = "GetVersionEx")]
        private static extern bool GetVersionEx(ref OsVersionInfoEx osInfo);

        /// <summary>
        /// Never instantiated; all members are static.
        /// </summary>
        private ActivationChecker()
        {
        }

        /// <summary>
        /// Delegate to allow logging activation exceptions via the Logger framework.
        /// </summary>
        public static Action<string> LogHook { get; set; }

        /// <summary>
        /// Save log file string.
        /// </summary>
        /// <param name="str">The log file string to save.</param>
        private static void LogHookCall(string str)
        {
            // Failures in the hook are swallowed so logging can never change an activation result.
            try
            {
                // The property is read once, so a concurrent reset to null between the test and
                // the call cannot throw.
                var hook = LogHook;
                if (hook != null)
                {
                    hook(str);
                }
            }
            catch (Exception ex)
            {
                Console.WriteLine("Logging Exception while saving log file: {0}", ex.Message);
            }
        }

        /// <summary>
        /// Calculates the activation based on serial numbers that have been entered, and returns
        /// an <see cref="ActivationResult"/> object that reports the results of the calculation.
        /// </summary>
        /// <param name="activatedIdString">The site or host id that the Activation code was issued for.</param>
        /// <param name="activationCodeString">The Activation code given to the customer. It is entered in a dialog between
        /// the BowTie application and the customer.</param>
        /// <param name="latestDateSeen">The latest system date (or zero) known to be valid. This helps bypassing
        /// the mechanism of putting the clock at another time to run the software after trial expiry.</param>
        /// <returns>
        /// An <see cref="ActivationResult"/>.
        /// </returns>
        public static ActivationResult Initialize(
            string activatedIdString,
            string activationCodeString,
            DateTime latestDateSeen)
        {
            ActivationResult result = new ActivationResult();

            try
            {
                byte[] activationCode = null;

                if (activationCodeString != null)
                {
                    // Whitespace at either end is dropped so pasted codes with stray spaces or
                    // line breaks still parse.
                    activationCodeString = activationCodeString.Trim();
                    activationCode = KeyCodec.StringToByteArray(activationCodeString);
                }

                // A null input string and a null result from StringToByteArray both end here as
                // ErrorMissing.
                if (activationCode == null)
                {
                    result.Reason = "The Activation code is missing";
                    result.Status = Status.ErrorMissing;
                    return result;
                }
                else if (activationCode.Length != 10 && activationCode.Length != 70)
                {
                    result.Reason = "The Activation code is not 10 bytes long";
                    result.Status = Status.ErrorInvalid;
                    return result;
                }

                // The branches are tried in this order and the first predicate that accepts the
                // bytes decides the licence kind. Reordering them changes the outcome for any code
                // that more than one predicate accepts.
                if ((activationCode.Length == 10) &&
                    KeyCodec.IsHostDependentExpiringLicenseBytes(activationCode))
                {
                    IsHostDependentExpiringLicenseActivation(activationCode, latestDateSeen, result);
                    return result;
                }
                else if ((activationCode.Length == 10) &&
                    KeyCodec.IsDomainGroupDependentExpiringLicenseBytes(activationCode))
                {
                    IsDomainGroupDependentExpiringLicenseActivation(activationCode, activatedIdString, latestDateSeen, result);
                    return result;
                }
                else if ((activationCode.Length == 10) &&
                    KeyCodec.IsHostFreeLicenseBytes(activationCode))
                {
                    IsHostFreeLicenseActivation(activationCode, latestDateSeen, result);
                    return result;
                }
                else if ((activationCode.Length == 10) &&
                    KeyCodec.IsDomainGroupDependentLicenseBytes(activationCode))
                {
                    IsDomainGroupDependentHosted(activationCode, activatedIdString, latestDateSeen, result);
                    return result;
                }
                else if ((activationCode.Length == 10) &&
                    KeyCodec.IsDomainDependentExpiringLicenseBytes(activationCode))
                {
                    IsDomainDependentExpiringLicenseActivation(activationCode, latestDateSeen, result);
                    return result;
                }
                else
                {
                    result.Reason = "The Activation code is not a valid Activation code";
                    result.Status = Status.ErrorInvalid;
                    return result;
                }
            }
            catch (Exception x)
            {
                // Every exception from the checks ends here as ErrorInternal. That includes the
                // deliberate throws on a bad host or site id, invalid decoded dates and malformed
                // hardware id strings. The detailed report goes only to the console.
                Console.WriteLine("Exception on licensing of BowTie!");
                Console.WriteLine(BuildExceptionReport(x));
                result.Reason = "An internal error occured while checking the Activation code used to Activate this product. Please contact Contoso Labs for further assistance at support@contoso.example.";
                result.Status = Status.ErrorInternal;
                return result;
            }
        }

        /// <summary>
        /// Builds a report of the machine and the exception, including all inner exceptions.
        /// </summary>
        /// <param name="innerException">The exception to report.</param>
        /// <returns>The report as text.</returns>
        internal static string BuildExceptionReport(Exception innerException)
        {
            // innerException must not be null, because its members are read without a check.
            StringWriter sw = new StringWriter();

            sw.WriteLine("The BowTie Enterprise Server plugin failed with an unknown error. Please report this error to Fabrikam Labs on support@fabrikam.example and enter the displayed text.");

            sw.WriteLine(string.Format("OS version: {0}", Environment.OSVersion));

            sw.WriteLine(string.Format("OS domain: {0}, user: {1}, machine: {2}",
                                                    Environment.GetEnvironmentVariable("USERDOMAIN"),
                                                    Environment.UserName,
                                                    Environment.MachineName));
            sw.WriteLine();
            
            sw.WriteLine("Exception type:");
            sw.WriteLine(innerException.GetType().ToString());
            sw.WriteLine();
            
            sw.WriteLine("Exception message:");
            sw.WriteLine(innerException.Message);
            sw.WriteLine();

            string targetSite = null;
            if (innerException.TargetSite != null)
                targetSite = innerException.TargetSite.ToString();

            sw.WriteLine("Exception target site:");
            sw.WriteLine(targetSite ?? "");
            sw.WriteLine();

            sw.WriteLine("Exception stack trace:");
            sw.WriteLine(innerException.StackTrace != null ? innerException.StackTrace : "");
            sw.WriteLine();

            Exception x = innerException.InnerException;

            while (x != null)
            {
                sw.WriteLine("Inner exception:");
                sw.WriteLine(x != null ? x.ToString() : "(null)");
                sw.WriteLine();

                if (x is ReflectionTypeLoadException)
                {
                    sw.WriteLine("Loader exceptions:");

                    ReflectionTypeLoadException rx = (ReflectionTypeLoadException)x;

                    foreach (Exception l in rx.LoaderExceptions)
                    {
                        sw.WriteLine("Type resolve error:");
                        sw.WriteLine(l.ToString());
                        sw.WriteLine();
                    }

                    sw.WriteLine("End of loader exceptions.");
                    sw.WriteLine();
                }

                x = x.InnerException;
            }

            // The outermost exception is handled after the inner chain, so its loader exceptions
            // appear after all inner exceptions in the report.
            if (innerException is ReflectionTypeLoadException)
            {
                ReflectionTypeLoadException rx = (ReflectionTypeLoadException)innerException;

                foreach (Exception l in rx.LoaderExceptions)
                {
                    sw.WriteLine("Type resolve error:");
                    sw.WriteLine(l.ToString());
                    sw.WriteLine();
                }

                sw.WriteLine("End of loader exceptions.");
                sw.WriteLine();
            }

            sw.WriteLine("Loaded assemblies:");
            Assembly[] assemblies = AppDomain.CurrentDomain.GetAssemblies();
            foreach (Assembly a in assemblies)
                sw.WriteLine(string.Format("Loaded assembly: {0}", a.FullName));
            sw.WriteLine();

            return sw.ToString();
        }

        /// <summary>
        /// Returns a file name in the folder that is not used by an existing file.
        /// </summary>
        /// <param name="firstPartOfName">The fixed part of the name that is to be used.</param>
        /// <param name="extension">The extension that is to be used.</param>
        /// <param name="folder">The folder in which to store the result.</param>
        /// <returns>The file name for the log.</returns>
        private static string GetFileNameInFolder(string firstPartOfName, string extension, string folder)
        {
            string storeName = firstPartOfName;
            // The first candidate ends in "_00" and later ones in "_2", "_3" and so on, because i
            // is raised before its first use. If BowTieHost_00.txt exists, the result is
            // BowTieHost_2.txt.
            string fileName = storeName + "_00";
            int i = 1;
            while (File.Exists(Path.Combine(folder, fileName + extension)))
            {
                i++;
                fileName = storeName + "_" + i.ToString(System.Globalization.CultureInfo.InvariantCulture);
            }

            return Path.Combine(folder, fileName + ".txt");
        }

        /// <summary>
        /// The folder where the activation log files are stored.
        /// </summary>
        private static string GetFolderActivationLog()
        {
            // Each level under the roaming application data folder is created if absent:
            // BowTiePlugin, then log, then activation.
            string folder = Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData);
            folder = Path.Combine(folder, "BowTiePlugin");
            if (!Directory.Exists(folder))
                Directory.CreateDirectory(folder);

            folder = Path.Combine(folder, "log");
            if (!Directory.Exists(folder))
            {
                var sites = Directory.CreateDirectory(folder);
            }

            folder = Path.Combine(folder, "activation");
            if (!Directory.Exists(folder))
                Directory.CreateDirectory(folder);

            return folder;
        }

        private static string GetFileNameForNewActivationLogFile()
        {
            return GetFileNameInFolder("BowTieHost", ".txt", GetFolderActivationLog());
        }

        private static void IsHostDependentExpiringLicenseActivation(byte[] activationCode, DateTime latestDateSeen, ActivationResult result)
        {
            // Check for cheaters that tries to step back time
            if (latestDateSeen != DateTime.MinValue)
            {
                // TimeSpan.Days truncates, so this trips only when the last date seen is at least
                // two whole days after the current clock; 1 day 23 hours ahead still passes.
                // DateTime.MinValue switches the check off.
                if (latestDateSeen.Subtract(DateTime.Now).Days > 1)
                {
                    result.Status = Status.ErrorClock;
                    result.Reason = "The Clock of the server is not running. Use this until we find what is wrong with the clock: ";
                    return;
                }
            }

            if (!IsExpirySetWithinAbuseLimit(activationCode))
            {
                result.Status = Status.ErrorExpiryTooLong;
                result.Reason = "The expiry date of this Activation code is too far into the future to be a valid.";
            }
            else
            if (!IsNotExpiredHardwareLock(activationCode))
            {
                result.Status = Status.ErrorExpired;
                result.Reason = "The expiry date of this Activation code has expired.";
            }
            else
            {
                // Expiry and features are decoded only on success, so error results leave them at
                // their defaults.
                DecodeExpiryDateHostLock(activationCode, result);
                DecodeFeaturesAndCodeHostLock(activationCode, result);
                result.Status = Status.Activated;
                result.Reason = "The Activation code is valid until ";
            }
        }

        private static void IsHostFreeLicenseActivation(byte[] activationCode, DateTime latestDateSeen, ActivationResult result)
        {
            // Check for cheaters that tries to step back time
            if (latestDateSeen != DateTime.MinValue)
            {
                if (latestDateSeen.Subtract(DateTime.Now).Days > 1)
                {
                    result.Status = Status.ErrorClock;
                    result.Reason = "The Clock of the server is not running. Use this until we find what is wrong with the clock: ";
                    return;
                }
            }

            if (!IsCustomerLicenseNotExpired(activationCode))
            {
                result.Status = Status.ErrorExpired;
                result.Reason = "The Activation code is a Free trial activation, that allows a 30 day use";
            }
            else
            {
                DecodeExpiryDateCustomerLock(activationCode, result);
                DecodeFeaturesAndCodeCustomerLock(activationCode, result);

                // The customer id is the top ten bits of FeatureSet, that is all of byte 4 and the
                // two high bits of byte 5. Example: FeatureSet 0x00C00001 gives id 3. Zero means
                // the code carries no id.
                if (((result.FeatureSet & (uint)0xFFC00000) >> 22) == 0)
                {
                    result.Status = Status.ErrorInternal;
                    result.Reason = "The Activation code does not contain a customer id";
                }
                else if (!Enum.IsDefined(typeof(CustomerId), (result.FeatureSet & (uint)0xFFC00000) >> 22))
                {
                    result.Status = Status.ErrorInternal;
                    result.Reason = "The customer id of the Activation code is not known";
                }
                else
                {
                    CustomerId larCustomerId =
                        (CustomerId)((result.FeatureSet & (uint)0xFFC00000) >> 22);

                    // Only the BowTieServer id is tied to the calling assembly. Every other known
                    // id activates with UseCustomerLock set and no further check.
                    if (larCustomerId == CustomerId.BowTieServer)
                    {
                        if (!IsCallerBowTieSoftwareLock())
                        {
                            result.Status = Status.ErrorInternal;
                            result.Reason = "Caller does not have access to a time limited licence";
                            return;
                        }
                    }

                    result.Status = Status.Activated;
                    result.UseCustomerLock = true;
                    result.Reason = string.Empty;
                }
            }
        }

        private static bool IsCallerBowTieSoftwareLock()
        {
            // Every frame on the current stack is inspected, including this assembly's own frames
            // and those of whatever called Initialize, so a match anywhere on the stack grants
            // access.
            StackTrace larStackTrace = new StackTrace();
            StackFrame[] larStackFrames = larStackTrace.GetFrames();
            byte[] larBowTieSoftwareLock = new byte[] { 0x7d, 0xfb, 0x65, 0xbf, 0x60, 0x0b, 0xc7, 0xad };

            bool leHasAccess = false;
            // Use the stackframe to check if the caller is allowed
            foreach (StackFrame lsStackFrame in larStackFrames)
            {
                // Public key tokens are 8 bytes. An assembly without a strong name yields an empty
                // token, which fails the length test in IsByteArraysEqual.
                byte[] larPublicKeyToken = lsStackFrame.GetMethod().DeclaringType.Assembly.GetName().GetPublicKeyToken();
                bool leHasAccessControl = IsByteArraysEqual(larBowTieSoftwareLock, larPublicKeyToken);
                if (leHasAccessControl)
                {
                    leHasAccess = true;
                    break;
                }
            }

            if (leHasAccess)
            {
                return true;
            }
            else
            {
                return false;
            }
        }

        private static bool IsByteArraysEqual(byte[] A, byte[] B)
        {
            // Two null arrays also compare as unequal.
            if (A == null || B == null)
                return false;

            if (A.Length != B.Length)
                return false;

            for (int i = 0; i < A.Length; i++)
            {
                if (A[i] != B[i])
                    return false;
            }

            return true;
        }

        private static void IsDomainGroupDependentHosted(byte[] activationCode, string activatedIdString, DateTime latestDateSeen, ActivationResult result)
        {
            // Expiry and features are decoded before any check, so the result carries them even
            // when a later check sets an error status.
            DecodeExpiryDate(activationCode, result);
            DecodeFeaturesAndCode(activationCode, result);

            byte[] siteCode = null;

            // Check for cheaters that tries to step back time
            if (latestDateSeen != DateTime.MinValue)
            {
                if (latestDateSeen.Subtract(DateTime.Now).Days > 1 && DateTime.Now < latestDateSeen)
                {
                    result.Status = Status.ErrorClock;
                    result.Reason = "The Clock of the server is not running. Use this until we find what is wrong with the clock: ";
                    return;
                }
            }

            // Past a fixed cutoff date a Terminal Server host is refused outright. Before that
            // date it gets through and ends with WarnTerminalServerNoGroupLock below.
            if (RunningUnderTerminalServer &&
                DateTime.Now > new DateTime(2013, 01, 01))
            {
                result.Status = Status.ErrorTerminalServerNoGroupLock;
                result.Reason = "Windows Terminal Server is not supported";
            }
            else
            {
                // A blank id falls back to this machine's host id string.
                if (activatedIdString == null ||
                    activatedIdString.Trim().Length == 0)
                {
                    activatedIdString = GetHostIdAsString();
                }

                if (activatedIdString != null)
                {
                    activatedIdString = activatedIdString.Trim();
                    siteCode = KeyCodec.StringToByteArray(activatedIdString);
                }

                var existingSiteId = false;
                // An id that is not GUID-style site id bytes is replaced by this machine's encoded
                // host id. existingSiteId then skips the host comparison below.
                if (siteCode == null || 
                    !KeyCodec.IsGuidBytes(siteCode))
                {
                    siteCode = GetEncodedHostId();
                    existingSiteId = true;
                }

                // Host ids and site ids are 20 bytes. Any other length throws, which Initialize
                // reports as ErrorInternal.
                if (siteCode == null ||
                    siteCode.Length != 2*10) // length in bytes = 2 bytes per sublength of string, 10 sublengths
                {
                    throw new Exception("The encoded host id is invalid length, report this error to the Fabrikam Labs support");
                }

                if (!IsMatchingDomainGroup(activationCode, siteCode))
                {
                    result.Status = Status.ErrorInvalid;
                    result.Reason = "The Host id part of the Activation code does not match the host id of the server.";
                }
                else
                if (!IsNotExpired(activationCode))
                {
                    result.Status = Status.ErrorExpired;
                    result.Reason = "The expiry date of the Activation code has expired.";
                }
                else
                {
                    if (existingSiteId == false)
                    {
                        // A supplied GUID-style id must also agree with this machine's host id in
                        // at least two of the three segments IsMatchingHost compares.
                        if (!IsMatchingHost(siteCode, GetEncodedHostId()))
                        {
                            result.Status = Status.ErrorWrongHost;
                            result.Reason = "This ActivitationCode and HostId combination was not created for this domain and group-name";
                            return;
                        }
                    }

                    // Activate server
                    DecodeExpiryDate(activationCode, result);
                    DecodeFeaturesAndCode(activationCode, result); 

                    // A Terminal Server host reaches this point only before the cutoff date above,
                    // and then activates with a warning status.
                    if (RunningUnderTerminalServer)
                    {
                        result.Status = Status.WarnTerminalServerNoGroupLock;
                        result.Reason = "Windows Terminal Server is not supported";
                    }
                    else
                    {
                        result.Status = Status.Activated;
                        result.Reason = string.Empty;
                    }
                }
            }
        }

        private static void IsDomainDependentExpiringLicenseActivation(byte[] activationCode, DateTime latestDateSeen, ActivationResult result)
        {
            // Decoded first for the same reason as in IsDomainGroupDependentHosted.
            DecodeExpiryDate(activationCode, result);
            DecodeFeaturesAndCode(activationCode, result);

            // Check for cheaters that tries to step back time
            if (latestDateSeen != DateTime.MinValue)
            {
                if (latestDateSeen.Subtract(DateTime.Now).Days > 1 && DateTime.Now < latestDateSeen)
                {
                    result.Status = Status.ErrorClock;
                    result.Reason = "The Clock of the server is not running. Use this until we find what is wrong with the clock: ";
                    return;
                }
            }

            LogHookCall("BowTie domain specific project");

            // Get client groups
            GroupSidInfo[] sgroups = null;

            // Membership is tested before expiry, so a host outside every matching group gets
            // ErrorNotMember even when the code has also expired.
            if (!GetGroupsForSiteIds(activationCode, out sgroups))
            {
                result.Status = Status.ErrorNotMember;
                result.Reason = "Host does not have membership to a domain group that is also a member of the BowTie group";
            }
            else
            if (!IsNotExpired(activationCode))
            {
                result.Status = Status.ErrorExpired;
                result.Reason = "The expiry date of the Activation code has expired.";
            }
            else
            {
                LogHookCall("BowTie decoded");

                GroupCheckResult rm = CountGroupMembership(activationCode, sgroups);

                if (rm == GroupCheckResult.ErrorTooManyUsers)
                {
                    result.Status = Status.ErrorTooManyUsersInGroup;
                    result.Reason = "More than than one domain name is using this BowTie group, this is not supported";
                }
                else
                if (rm == GroupCheckResult.ErrorDomainUsers)
                {
                    result.Status = Status.ErrorDomainUsers;
                    result.Reason = "Too many users from this domain group";
                }
                else
                {
                    // Activate server
                    DecodeExpiryDate(activationCode, result);
                    DecodeFeaturesAndCode(activationCode, result); 

                    // A group slightly over its licensed size still activates, but with a warning
                    // status.
                    if (rm == GroupCheckResult.WarningTooManyUsers)
                    {
                        result.Status = Status.WarningTooManyUsersInGroup;
                        result.Reason = "More than than one domain name is using this BowTie group, this is not supported";
                    }
                    else
                    {
                        result.Status = Status.Activated;
                        result.Reason = "The Activation code is valid until ";
                    }
                }
            }
        }

        private static void IsDomainGroupDependentExpiringLicenseActivation(byte[] activationCode, string activatedIdString, DateTime latestDateSeen, ActivationResult result)
        {
            DecodeExpiryDateSiteLock(activationCode, result);
            DecodeFeaturesAndCodeSiteLock(activationCode, result);

            byte[] siteCode = null;

            // Check for cheaters that tries to step back time
            if (latestDateSeen != DateTime.MinValue)
            {
                if (latestDateSeen.Subtract(DateTime.Now).Days > 1 && DateTime.Now < latestDateSeen)
                {
                    result.Status = Status.ErrorClock;
                    result.Reason = "The Clock of the server is not running. Use this until we find what is wrong with the clock: ";
                    return;
                }
            }

            // Get the siteid given as a string and compare to what was encoded in the Activation code
            if (activatedIdString != null)
            {
                activatedIdString = activatedIdString.Trim();
                siteCode = KeyCodec.StringToByteArray(activatedIdString);
            }

            // Besides having 20 bytes, the id must pass IsValidSiteIdBytes. Either failure throws,
            // and Initialize reports it as ErrorInternal.
            if (!(siteCode != null && siteCode.Length == 2*10) || // length in bytes = 2 bytes per sublength of string, 10 sublengths
                !KeyCodec.IsValidSiteIdBytes(siteCode))
            {
                throw new Exception("The encoded host id is invalid length, report this error to the Fabrikam Labs support");
            }

            if (!IsConsistentDomainAndAdGroup(activationCode, siteCode))
            {
                result.Status = Status.ErrorWrongHost;
                result.Reason = "This ActivitationCode and HostId combination was not created for this domain and group-name";
            }
            else
            if (!IsSiteLicenseNotExpired(activationCode))
            {
                result.Status = Status.ErrorExpired;
                result.Reason = "The expiry date of the Activation code has expired.";
            }
            else
            {
                // Activate server
                DecodeExpiryDateSiteLock(activationCode, result);
                DecodeFeaturesAndCodeSiteLock(activationCode, result); 

                result.Status = Status.Activated;
                result.Reason = "The Activation code is valid until ";
            }
        }

        private static bool IsConsistentDomainAndAdGroup(byte[] activationcode, byte[] siteCode)
        {
            if (activationcode == null)
                return false;

            if (siteCode == null || siteCode.Length != 2 * 10)
                return false;

            if (!KeyCodec.IsDomainGroupDependentExpiringLicenseBytes(activationcode))
                return false;

            // The early returns above come before this decoding, and both arrays are re-encoded
            // before the result is returned, so no path leaves them decoded.
            KeyCodec.DecodeSiteLockCode(activationcode);
            KeyCodec.DecodeSiteId(siteCode);

            // Sums the first eight big-endian words of the decoded site id, bytes 0..15, wrapping
            // at 65536. The result is compared with bytes 2..3 of the site-lock-decoded code.
            // Bytes 16..19, the padding and checksum written by GetGuidStringFromGuid, are left
            // out. Example: words 0x0102 and 0xFFFF alone sum to 0x0101.
            ushort uiSum = 0;
            for (int x = 0; x < 2 * 8; x += 2)
            {
                ushort ui2 = (ushort)(siteCode[x] * 256);
                ushort ui3 = siteCode[x + 1];
                ushort res2 = (ushort)(ui2 + ui3);
                uiSum = (ushort)(uiSum + res2);
            }

            ushort cchecksum = (ushort)((activationcode[2] << 8) + activationcode[3]);

            KeyCodec.EncodeSiteLockCode(activationcode);
            KeyCodec.EncodeSiteId(siteCode);

            if (uiSum != cchecksum) return false;
            else return true;
        }

        private static byte[] GetEncodedHostId()
        {
            // Layout of the 20 bytes before encoding: 0..5 the MAC address, 6..9 the first four
            // bytes of the machine SID string, 10..17 the first eight bytes of the processor id,
            // and 18..19 a checksum word.
            byte[] result = new byte[20];

            // Get the mac adress
            string lMacAdressstring = SystemInfo.HardwareIds.GetMacAddress();

            byte[] mac = new byte[6];

            string pattern = lMacAdressstring;
            // The MAC string must hold at least six colon-separated hex pairs. Fewer pieces throw
            // IndexOutOfRangeException and a non-hex piece throws FormatException; both end as
            // ErrorInternal when reached from Initialize.
            string[] dashPieces = pattern.Split(':');

            for (int i = 0; i < 6; i++)
                mac[i] = Byte.Parse(dashPieces[i], System.Globalization.NumberStyles.HexNumber);

            // Disallow certain mac adresses
            bool lAMac = false;
            if (lMacAdressstring.ToUpper().Equals("008000FF0000"))
                lAMac = true;
            if (lMacAdressstring.ToUpper().Equals("089B09000000"))
                lAMac = true;

            // Get the machine SID
            string lMachineSidstring = SystemInfo.HardwareIds.GetMachineSid();

            // The machine SID string needs at least eight hex digits and the processor id sixteen,
            // otherwise Substring throws.
            byte[] machine = new byte[4];
            for (int i = 0; i < 4; i++)
                machine[i] = Byte.Parse(lMachineSidstring.Substring(i * 2, 2), System.Globalization.NumberStyles.HexNumber);

            // Disallow certain machine ids
            bool lAMachine = false;
            if (lMachineSidstring.ToUpper().Equals("617574686F72"))
                lAMachine = true;
            if (lMachineSidstring.ToUpper().Equals("617574686F72765F6763"))
                lAMachine = true;

            // Get the processor id
            string lProcessoridstring = SystemInfo.HardwareIds.GetProcessorId();

            byte[] processor = new byte[8];
            for (int i = 0; i < 8; i++)
                processor[i] = Byte.Parse(lProcessoridstring.Substring(i * 2, 2), System.Globalization.NumberStyles.HexNumber);

            // Disallow certain processor id's
            bool lAProcessor = false;
            if (lProcessoridstring.ToUpper().Equals("363836506C75732E"))
                lAProcessor = true;
            if (lProcessoridstring.ToUpper().Equals("3735647020706C75"))
                lAProcessor = true;

            // If we should disallow all
            if (lAMac && lAMachine && lAProcessor)
                throw new System.ApplicationException("encountered error building PIN, contact support@contoso.example");

            // result the combined mac adress, machine id, and partial processor id as an encoded host id
            for (int i = 0; i < 6; i++) result[i] = mac[i];
            for (int i = 0; i < 4; i++) result[6 + i] = machine[i];
            for (int i = 0; i < 8; i++) result[10 + i] = processor[i];

            // Sums the nine big-endian words in bytes 0..17, wrapping at 65536.
            ushort ui1 = 0;
            for (int x = 0; x < 2 * 9; x += 2)
            {
                ushort ui2 = (ushort)(result[x] * 256);
                ushort ui3 = result[x + 1];
                ushort res2 = (ushort)(ui2 + ui3);
                ui1 = (ushort)(ui1 + res2);
            }

            // The stored word is the base minus that sum, so all ten words together add up to
            // GetHostIdChecksumBase modulo 65536. Example: a sum of 0x1234 against a base of
            // 0x1000 stores 0xFDCC.
            ushort checkSum = (ushort)(KeyCodec.GetHostIdChecksumBase() - ui1);

            result[2 * 9] = (byte)(checkSum / 256);
            result[2 * 9 + 1] = (byte)(checkSum % 256);

            // Encoded in place, so callers receive the encoded form and must decode it before
            // reading bytes.
            KeyCodec.EncodeHostId(result);

            return result;
        }

        /// <summary>
        /// Indicates if license was done on a machine that is running in Terminal Server mode.
        /// </summary>
        public static bool RunningUnderTerminalServer
        {
            get
            {
                OsVersionInfoEx osInfo = GetOSVersionInfo();

                // Suite bit 16 is VER_SUITE_TERMINAL and 256 is VER_SUITE_SINGLEUSERTS, and metric
                // 4096 is SM_REMOTESESSION. The result is true only for a multi-user Terminal
                // Services install with the current session remote; a single-user Remote Desktop
                // setup does not count.
                bool VER_SERVER_NT = ((osInfo.SuiteMask & 16) == 16);
                bool VER_WORKSTATION_NT = ((osInfo.SuiteMask & 256) == 256);
                bool TS_SUPPORTED = ((GetSystemMetrics(4096) & 1) != 0);

                bool result = VER_SERVER_NT && !VER_WORKSTATION_NT && TS_SUPPORTED;

                return result;
            }
        }

        /// <summary>
        /// Indicates if the Terminal Server role is installed on the OS.
        /// </summary>
        public static bool TerminalServerInstalled
        {
            get
            {
                OsVersionInfoEx osInfo = GetOSVersionInfo();

                // Only the VER_SUITE_TERMINAL bit is tested, so whether the session is remote is
                // ignored.
                bool VER_SERVER_NT = ((osInfo.SuiteMask & 16) == 16);

                return VER_SERVER_NT;
            }
        }

        private static OsVersionInfoEx GetOSVersionInfo()
        {
            OsVersionInfoEx osInfo = new OsVersionInfoEx();

            // GetVersionEx reads the size field to tell which structure it was given, so the field
            // must be set before the call. If the call fails the structure stays zeroed, SuiteMask
            // reads 0, and both Terminal Server properties report false.
            osInfo.OsVersionInfoSize = Marshal.SizeOf(typeof(OsVersionInfoEx));

            bool bOsVersionInfoEx = GetVersionEx(ref osInfo);

            return osInfo;
        }

        /// <summary>
        /// Return a constant string describing the host. This string is expanded to identify the host Activation code.
        /// This should only be used when a domain group is used.
        /// </summary>
        /// <returns>A string reprentation of the host id.</returns>
        public static string GetHostIdAsString()
        {
            // The string holds the encoded host id bytes, the form the host-dependent checks
            // decode back.
            return KeyCodec.ByteArrayToString(GetEncodedHostId());
        }

        /// <summary>
        /// Returns an array of <see cref="GroupSidInfo"/> that are the groups that can be assigned to the 
        /// active directory group. These are the site ids for ActiveDirectory group based licences.
        /// </summary>
        /// <remarks>
        /// <para>The function can fail without a warning, it will just return an empty array instead.
        /// </para>
        /// </remarks>
        public static GroupSidInfo[] GetAvailableGroupsForSiteIds()
        {
            try
            {
                GroupSidInfo[] result = GroupLookup.GetAvailableGroupsWithinTimeLimit();
                return result;
            }
            catch (Exception x)
            {
                Console.WriteLine("Exception while getting groups!");
                Console.WriteLine(BuildExceptionReport(x));
                // A lookup failure returns an empty array rather than throwing, so callers cannot
                // tell an error from having no groups.
                return new GroupSidInfo[0];
            }
        }

        /// <summary>
        /// Gets the active directory groups that the calling user is member of. Each group contains the domain name, group
        /// name and group sid.
        /// </summary>
        /// <returns>The groups of the caller as the <see cref="GroupSidInfo"/> structure</returns>
        public static GroupSidInfo[] GetCurrentGroupMembership()
        {
            try
            {
                GroupSidInfo[] result = GroupLookup.GetGroupsWithinTimeLimit(true, null);

                return result;
            }
            catch (Exception x)
            {
                Console.WriteLine("Exception while getting groups!");
                Console.WriteLine(BuildExceptionReport(x));
                return new GroupSidInfo[0];
            }
        }

        /// <summary>
        /// Extracts the host part of the group name and uses it as a string.
        /// </summary>
        /// <param name="group">The <see cref="GroupSidInfo"/> structure containing information about the group.</param>
        /// <returns>A string of the host part of the group name</returns>
        public static string GetSiteIdForGroup(GroupSidInfo group)
        {
            string result = GroupLookup.GetHostPartOfGroupName(group);
            return result;
        }

        /// <summary>
        /// Convert a guid to a string that can be distributed
        /// </summary>
        /// <param name="guid"></param>
        /// <returns></returns>
        public static string GetGuidStringFromGuid(Guid guid)
        {
            // Guid.ToByteArray gives 16 bytes with its first three fields little-endian. Bytes
            // 16..17 stay zero and take part in the sum. Bytes 18..19 get a checksum word built as
            // for the host id, but against GetGuidChecksumBase.
            byte[] dbytes = guid.ToByteArray();
            byte[] bytes = new byte[20];
            Array.Copy(dbytes, bytes, dbytes.Length);

            ushort ui1 = 0;
            for (int x = 0; x < 2 * 9; x += 2)
            {
                ushort ui2 = (ushort)(bytes[x] * 256);
                ushort ui3 = bytes[x + 1];
                ushort res2 = (ushort)(ui2 + ui3);
                ui1 = (ushort)(ui1 + res2);
            }

            ushort checkSum = (ushort)(KeyCodec.GetGuidChecksumBase() - ui1);

            bytes[2 * 9] = (byte)(checkSum / 256);
            bytes[2 * 9 + 1] = (byte)(checkSum % 256);

            KeyCodec.EncodeSiteId(bytes);

            return KeyCodec.ByteArrayToString(bytes);
        }

        /// <summary>
        /// Gets the groups matching the checksum in the Activation code; returns true if any were found.
        /// </summary>
        /// <param name="bytes"></param>
        private static bool GetGroupsForSiteIds(byte[] bytes, out GroupSidInfo[] outGroups)
        {
            // On a null code outGroups stays null. Callers must test the return value before using
            // the array.
            outGroups = null;

            if (bytes == null)
                return false;

            KeyCodec.DecodeGroupLockCode(bytes);

            // The group-lock checksum in bytes 2..3 selects which groups GroupLookup returns.
            ushort cchecksum = (ushort)((bytes[2] << 8) + bytes[3]);

            KeyCodec.EncodeGroupLockCode(bytes);

            outGroups = GroupLookup.GetGroupsWithinTimeLimit(true, cchecksum);

            // Return the count
            if (outGroups != null && outGroups.Length > 0)
                return true;
            else return false;
        }

        /// <summary>
        /// The intended use for this function is to stop others from trying to cheat the copy
        /// protection scheme by using a group with more members than licensed.
        /// </summary>
        /// <param name="activationCode"></param>
        /// <param name="outGroups"></param>
        /// <returns>Count or result</returns>
        private static GroupCheckResult CountGroupMembership(byte[] activationCode, GroupSidInfo[] outGroups)
        {
            KeyCodec.DecodeGroupLockCode(activationCode);

            ushort cchecksum = (ushort)((activationCode[2] << 8) + activationCode[3]);
            // Bytes 4..5 of the decoded code hold the licensed member count. These are the same
            // bytes that form the top half of FeatureSet in DecodeFeaturesAndCode.
            ushort nofPossibles = (ushort)((activationCode[4] << 8) + activationCode[5]);

            KeyCodec.EncodeGroupLockCode(activationCode);

            if (nofPossibles == 0) return GroupCheckResult.Ok; // Unlimited

            int nofGroupUsers = -1; // None of the users was member of the group

            bool isDomainUsers = false;

            // An exception from GroupLookup stops the loop but keeps what was counted so far. A
            // null outGroups throws at once and leaves the count at -1.
            try
            {
                // Check the assigned site id's

                foreach (GroupSidInfo sh in outGroups)
                {
                    // Only groups whose site id checksum matches the code are counted. -3 marks
                    // the domain users group and -2 a group that could not be expanded; neither
                    // takes part in the minimum.
                    if (GroupLookup.ComputeCheckSumForSiteId(sh.Sid) == cchecksum)
                    {
                        int nofGroupUsers1 = GroupLookup.CountGroupMembersInDomainGroup(sh.Group);

                        if (nofGroupUsers1 == -3) // Domain users
                        {
                            isDomainUsers = true;
                        }
                        else
                        {
                            if (nofGroupUsers1 == -2) // Cannot expand the domain group
                            {
                                // Do not count 
                            }
                            else
                            {
                                // The smallest count among matching groups is kept.
                                if (nofGroupUsers1 < nofGroupUsers || nofGroupUsers == -1)
                                    nofGroupUsers = nofGroupUsers1;
                            }   
                        }
                    }
                }
            }
            catch
            {
                // Ignore errors countering other user groups we are not part of
            }

            // Domain users alone is an error. If a countable group also matched, its count decides
            // instead.
            if (isDomainUsers && nofGroupUsers == -1)
                return GroupCheckResult.ErrorDomainUsers;

            bool tooManyUsers = nofGroupUsers > nofPossibles
                                && nofPossibles != 0;

            bool couldNotDetermine = nofGroupUsers == -1;

            // A licence whose member count could not be determined is accepted.
            if (!tooManyUsers || couldNotDetermine) return GroupCheckResult.Ok;

            // Up to ten percent plus one over the limit is only a warning, with integer division.
            // Example: a limit of 50 allows 56 (50*110/100+1) with a warning and fails from 57.
            // Before a fixed cutoff date any excess is only a warning. nofPossibles is promoted to
            // int, so 65535*110 cannot overflow.
            if (nofGroupUsers <= nofPossibles * 110 / 100 + 1 || DateTime.Now < new DateTime(2013, 01, 01))
            {
                return GroupCheckResult.WarningTooManyUsers; // Within range or time trial
            }

            return GroupCheckResult.ErrorTooManyUsers; // Out of range
        }

        /// <summary>
        /// Returns true if the checksum of the host id matches the checksum in the Activation code.
        /// </summary>
        /// <param name="activationCode"></param>
        /// <param name="hostId"></param>
        /// <returns>True valid, false somethinig wrong</returns>
        private static bool IsMatchingDomainGroup(byte[] activationCode, byte[] hostId)
        {
            if (activationCode == null)
                return false;

            if (hostId == null)
                return false;

            if (!KeyCodec.IsDomainGroupDependentLicenseBytes(activationCode))
                return false;

            // Both arrays are decoded in place here and restored below. The null and type checks
            // come first, so no early return leaves either array decoded.
            KeyCodec.DecodeGroupLockCode(activationCode);
            KeyCodec.DecodeHostId(hostId);

            ushort uiSum = 0;
            // x steps by 4, so only five big-endian words are summed: bytes 0..1, 4..5, 8..9,
            // 12..13 and 16..17. The other host id bytes, checksum word included, do not affect
            // the match. The sum wraps at 65536 and is compared with bytes 2..3 of the
            // group-lock-decoded code.
            for (int x = 0; x < 2 * 10; x += 4)
            {
                ushort ui2 = (ushort)(hostId[x] * 256);
                ushort ui3 = hostId[x + 1];
                ushort res2 = (ushort)(ui2 + ui3);
                uiSum = (ushort)(uiSum + res2);
            }

            ushort cchecksum = (ushort)((activationCode[2] << 8) + activationCode[3]);

            KeyCodec.EncodeGroupLockCode(activationCode);
            KeyCodec.EncodeHostId(hostId);

            if (uiSum != cchecksum) return false;
            else return true;
        }

        /// <summary>
        /// Compare the expiry date with the current date
        /// </summary>
        /// <param name="siteCode"></param>
        /// <returns>True if date is in the future</returns>
        private static bool IsNotExpired(byte[] siteCode)
        {
            // The array is decoded in place, read, and re-encoded before returning. Later checks
            // and the DecodeExpiryDate and DecodeFeatures methods decode the same array again, so
            // it must be left in its encoded form.
            KeyCodec.DecodeGroupLockCode(siteCode);

            // The first two decoded bytes pack the expiry date. Bits 7..1 of byte 0 are the year
            // offset from 2000, and bit 0 of byte 0 is the top bit of the day. The high nibble of
            // byte 1 holds the low four day bits and its low nibble the month. Example: 0x0B, 0x26
            // give year 2000+5, day 16+2 = 18, month 6.
            int l = (((siteCode[0]&0xfe)>>1) + 2000);
            int d = ((siteCode[0]&0x01)<<4) + ((siteCode[1]&0xf0)>>4);
            int m = (siteCode[1]&0x0f);

            KeyCodec.EncodeGroupLockCode(siteCode);

            // Arguments go in year, day, month order to match IsDateWithinLimit, not year, month,
            // day.
            return IsDateWithinLimit(l,d,m);
        }

        /// <summary>
        /// Compare the expiry date with the current date
        /// </summary>
        /// <param name="customerCode"></param>
        /// <returns>True if date is in the future</returns>
        private static bool IsCustomerLicenseNotExpired(byte[] customerCode)
        {
            KeyCodec.DecodeCustomerLockCode(customerCode);

            int l = (((customerCode[0]&0xfe)>>1) + 2000);
            int d = ((customerCode[0]&0x01)<<4) + ((customerCode[1]&0xf0)>>4);
            int m = (customerCode[1]&0x0f);

            KeyCodec.EncodeCustomerLockCode(customerCode);

            if (DateTime.Now.Year > l) return false;
            if (DateTime.Now.Year == l)
            {
                if (DateTime.Now.Month > m) return false;
                if (DateTime.Now.Month == m)
                    if (DateTime.Now.Day > d) return false;
            }

            return true;
        }

        /// <summary>
        /// Compare the expiry date with the current date
        /// </summary>
        /// <param name="siteCode"></param>
        /// <returns>True if date is in the future</returns>
        private static bool IsSiteLicenseNotExpired(byte[] siteCode)
        {
            KeyCodec.DecodeSiteLockCode(siteCode);

            int l = (((siteCode[0]&0xfe)>>1) + 2000);
            int d = ((siteCode[0]&0x01)<<4) + ((siteCode[1]&0xf0)>>4);
            int m = (siteCode[1]&0x0f);

            KeyCodec.EncodeSiteLockCode(siteCode);

            return IsDateWithinLimit(l,d,m);
        }

        /// <summary>
        /// Check the expiry date of the activation code against the current date. 
        /// </summary>
        /// <returns>True if the expiry date was within range</returns>
        internal static bool IsDateWithinLimit(int year, int day, int month)
        {
            // The expiry day itself still counts as valid. With expiry day 15 of the current month
            // this returns true through day 15 and false from day 16. Fields are compared as plain
            // numbers, so an out-of-range month such as 13 never throws here.
            if (DateTime.Now.Year > year) return false;
            if (DateTime.Now.Year == year)
            {
                if (DateTime.Now.Month > month) return false;
                if (DateTime.Now.Month == month)
                    if (DateTime.Now.Day > day) return false;
            }

            return true;
        }

        /// <summary>
        /// Returns true if the expiry date is not too far into the future
        /// </summary>
        /// <param name="siteCode"></param>
        /// <returns></returns>
        private static bool IsExpirySetWithinAbuseLimit(byte[] siteCode)
        {
            KeyCodec.DecodeHostLockCode(siteCode);

            int l = (((siteCode[0]&0xfe)>>1) + 2000);
            int d = ((siteCode[0]&0x01)<<4) + ((siteCode[1]&0xf0)>>4);
            int m = (siteCode[1]&0x0f);

            KeyCodec.EncodeHostLockCode(siteCode);

            // A day of 0, a month of 0 or 13..15, or a day past the month's end makes this
            // constructor throw ArgumentOutOfRangeException, which Initialize reports as
            // ErrorInternal. This runs before the expiry test, so a malformed date never reaches
            // IsNotExpiredHardwareLock.
            DateTime exp = new DateTime(l,m,d);

            // TimeSpan.Days truncates toward zero and the expiry is taken at midnight, so an
            // expiry 399 days and 20 hours ahead counts as 399. The limit is exclusive: a span
            // equal to GetMaximumExpiryDays is refused.
            if (exp.Subtract(DateTime.Now).Days < KeyCodec.GetMaximumExpiryDays())
                return true;

            return false;
        }

        /// <summary>
        /// Compare the expiry date with the current date
        /// </summary>
        /// <param name="hardwareLockCode"></param>
        /// <returns>True if date is in the future</returns>
        private static bool IsNotExpiredHardwareLock(byte[] hardwareLockCode)
        {
            KeyCodec.DecodeHostLockCode(hardwareLockCode);

            int l = (((hardwareLockCode[0]&0xfe)>>1) + 2000);
            int d = ((hardwareLockCode[0]&0x01)<<4) + ((hardwareLockCode[1]&0xf0)>>4);
            int m = (hardwareLockCode[1]&0x0f);

            KeyCodec.EncodeHostLockCode(hardwareLockCode);

            if (DateTime.Now.Year > l) return false;
            if (DateTime.Now.Year == l)
            {
                if (DateTime.Now.Month > m) return false;
                if (DateTime.Now.Month == m)
                    if (DateTime.Now.Day > d) return false;
            }

            return true;
        }

        /// <summary>
        /// Set the expiry date into the <see cref="ActivationResult"/> result.
        /// </summary>
        /// <param name="codeBytes">The decryption codes</param>
        /// <param name="result">The result that receives the expiry date</param>
        private static void DecodeExpiryDateHostLock(byte[] codeBytes, ActivationResult result)
        {
            KeyCodec.DecodeHostLockCode(codeBytes);

            int l = (((codeBytes[0]&0xfe)>>1) + 2000);           // Year 2000..2127
            int d = ((codeBytes[0]&0x01)<<4) + ((codeBytes[1]&0xf0)>>4); // Day 1..31
            int m = (codeBytes[1]&0x0F);  // Month 1..12

            KeyCodec.EncodeHostLockCode(codeBytes);

            DateTime dt = new DateTime(l,m,d);

            result.ExpiryDate = dt.AddDays(1);	// always add one day so that, if today is the expiry day, all clients can start up
        }

        private static void DecodeExpiryDate(byte[] siteCode, ActivationResult acr)
        {
            KeyCodec.DecodeGroupLockCode(siteCode);

            int l = (((siteCode[0]&0xfe)>>1) + 2000);           // Year 2000..2127
            int d = ((siteCode[0]&0x01)<<4) + ((siteCode[1]&0xf0)>>4); // Day 1..31
            int m = (siteCode[1]&0x0f);  // Month 1..12

            KeyCodec.EncodeGroupLockCode(siteCode);

            DateTime dt = new DateTime(l,m,d);

            acr.ExpiryDate = dt.AddDays(1);	// always add one day so that, if today is the expiry day, all clients can start up
        }

        private static void DecodeExpiryDateCustomerLock(byte[] siteCode, ActivationResult acr)
        {
            KeyCodec.DecodeCustomerLockCode(siteCode);

            int l = (((siteCode[0]&0xfe)>>1) + 2000);           // Year 2000..2127
            int d = ((siteCode[0]&0x01)<<4) + ((siteCode[1]&0xf0)>>4); // Day 1..31
            int m = (siteCode[1]&0x0f);  // Month 1..12

            KeyCodec.EncodeCustomerLockCode(siteCode);

            DateTime dt = new DateTime(l,m,d);

            acr.ExpiryDate = dt.AddDays(1);	// always add one day so that, if today is the expiry day, all clients can start up
        }

        private static void DecodeExpiryDateSiteLock(byte[] siteCode, ActivationResult acr)
        {
            KeyCodec.DecodeSiteLockCode(siteCode);

            int l = (((siteCode[0]&0xfe)>>1) + 2000);           // Year 2000..2127
            int d = ((siteCode[0]&0x01)<<4) + ((siteCode[1]&0xf0)>>4); // Day 1..31
            int m = (siteCode[1]&0x0f);  // Month 1..12

            KeyCodec.EncodeSiteLockCode(siteCode);

            DateTime dt = new DateTime(l,m,d);

            acr.ExpiryDate = dt.AddDays(1);	// always add one day so that, if today is the expiry day, all clients can start up
        }

        /// <summary>
        /// Sets the feature set into the <see cref="ActivationResult"/> result.
        /// </summary>
        /// <param name="siteCode">The decryption codes</param>
        /// <param name="acr">The result that receives the feature set</param>
        private static void DecodeFeaturesAndCode(byte[] siteCode, ActivationResult acr)
        {
            KeyCodec.DecodeGroupLockCode(siteCode);

            acr.FeatureSet = (((uint)siteCode[4])<<24) + (((uint)siteCode[5])<<16)
                + (((uint)siteCode[6])<<8) + siteCode[7];

            KeyCodec.EncodeGroupLockCode(siteCode);
        }

        private static void DecodeFeaturesAndCodeCustomerLock(byte[] siteCode, ActivationResult acr)
        {
            KeyCodec.DecodeCustomerLockCode(siteCode);

            acr.FeatureSet = (((uint)siteCode[4])<<24) + (((uint)siteCode[5])<<16)
                + (((uint)siteCode[6])<<8) + siteCode[7];

            KeyCodec.EncodeCustomerLockCode(siteCode);
        }

        private static void DecodeFeaturesAndCodeHostLock(byte[] codeBytes, ActivationResult result)
        {
            KeyCodec.DecodeHostLockCode(codeBytes);

            result.FeatureSet = (((uint)codeBytes[4])<<24) + (((uint)codeBytes[5])<<16)
                                + (((uint)codeBytes[6])<<8) + codeBytes[7];

            KeyCodec.EncodeHostLockCode(codeBytes);
        }

        private static void DecodeFeaturesAndCodeSiteLock(byte[] siteCode, ActivationResult acr)
        {
            KeyCodec.DecodeSiteLockCode(siteCode);

            acr.FeatureSet = (((uint)siteCode[4])<<24) + (((uint)siteCode[5])<<16)
                + (((uint)siteCode[6])<<8) + siteCode[7];

            KeyCodec.EncodeSiteLockCode(siteCode);
        }

        /// <summary>
        /// This returns true if the two bytes arrays given contains the same data up to a point. 
        /// This allow us some slack for hardware changes when not all the bytes in the key are used.
        /// </summary>
        /// <param name="firstArray"></param>
        /// <param name="secondArray"></param>
        /// <returns>True if a sufficent match is found</returns>
        private static bool IsMatchingHost(byte[] firstArray, byte[] secondArray)
        {
            // Three segments are compared: MAC bytes 0..5, machine bytes 6..9 and processor bytes
            // 10..17. One differing segment is tolerated, two are not, and bytes 18..19 are never
            // compared.
            int perfectMatch = 1;
            int errorMargin = 0;

            if (!EqualsConstStringHex(firstArray, secondArray, 0, 6)) errorMargin++;
            if (!EqualsConstStringHex(firstArray, secondArray, 6, 10)) errorMargin++;
            if (!EqualsConstStringHex(firstArray, secondArray, 10, 18)) errorMargin++;

            if (errorMargin > perfectMatch) return false;

            return true;
        }

        /// <summary>
        /// Returns true if the two host ids hold the same bytes from start up to end.
        /// </summary>
        private static bool EqualsConstStringHex(byte[] firstArray, byte[] secondArray, int start, int end)
        {
            // Each call decodes and re-encodes both arrays on every return path, which lets
            // IsMatchingHost call this three times on the same arrays.
            KeyCodec.DecodeHostId(firstArray);
            KeyCodec.DecodeHostId(secondArray);

            for (int i = start; i < end; i++)
            {
                if (firstArray[i] != secondArray[i])
                {
                    KeyCodec.EncodeHostId(firstArray);
                    KeyCodec.EncodeHostId(secondArray);
                    return false;
                }
            }

            KeyCodec.EncodeHostId(firstArray);
            KeyCodec.EncodeHostId(secondArray);
            return true;
        }

        /// <summary>
        /// Status of a license based on the ActiveDirectory information about groups and domain membership
        /// </summary>
        private enum GroupCheckResult : int
        {
            Ok = 0,
            WarningTooManyUsers = 1,
            ErrorTooManyUsers = 2,
            ErrorDomainUsers = 3,
        }

        /// <summary>
        /// Field order and types mirror the native OSVERSIONINFOEX. With the default ANSI character
        /// set the 128-char ByValTStr marshals as 128 bytes, which Marshal.SizeOf includes.
        /// Reordering or resizing fields breaks the call.
        /// </summary>
        private struct OsVersionInfoEx
        {
            public int OsVersionInfoSize;
            public int MajorVersion;
            public int MinorVersion;
            public int BuildNumber;
            public int PlatformId;

            [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 128)]
            public string CsdVersion;  // Maintenance string for PSS usage
            public short ServicePackMajor;
            public short ServicePackMinor;
            public ushort SuiteMask;
            public byte ProductType;
            public byte Reserved;
        }
    }
}
