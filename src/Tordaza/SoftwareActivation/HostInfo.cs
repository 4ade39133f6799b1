using System;
using System.IO;
using System.Linq;
using System.Net.NetworkInformation;
using System.Runtime.InteropServices;
using System.Security.Cryptography;
using System.Text;

namespace Tordaza.SoftwareActivation
{
    /// <summary>
    /// The hardware parts of a host id: board (network adapter address), processor and system
    /// drive. An id that cannot be read comes back as the unset value, which
    /// ActivationResult lists among the banned ids.
    /// </summary>
    internal static class HostInfo
    {
        internal static class HardwareIdentifiers
        {
            /// <summary>
            /// Six hex bytes "XX:XX:XX:XX:XX:XX": the address of the first physical network
            /// adapter (ordered by id, so the choice is stable).
            /// </summary>
            public static string GetBoardId()
            {
                try
                {
                    var address = NetworkInterface.GetAllNetworkInterfaces()
                        .Where(n => n.NetworkInterfaceType != NetworkInterfaceType.Loopback)
                        .OrderBy(n => n.Id, StringComparer.Ordinal)
                        .Select(n => n.GetPhysicalAddress().GetAddressBytes())
                        .FirstOrDefault(b => b.Length == 6 && b.Any(x => x != 0));
                    if (address != null)
                        return string.Join(":", address.Select(b => b.ToString("X2")));
                }
                catch (NetworkInformationException)
                {
                }
                return BowTie.ActivationResult.HOST_ID_BANNED_U;
            }

            /// <summary>
            /// Sixteen hex digits made from the processor description (vendor, family, model,
            /// stepping; on ARM implementer, architecture, variant, part, revision).
            /// </summary>
            public static string GetProcessorId()
            {
                string description = Environment.GetEnvironmentVariable("PROCESSOR_IDENTIFIER");
                if (string.IsNullOrEmpty(description) && File.Exists("/proc/cpuinfo"))
                {
                    var keys = new[] { "vendor_id", "cpu family", "model", "stepping", "CPU implementer", "CPU architecture", "CPU variant", "CPU part", "CPU revision" };
                    description = string.Join(",", File.ReadLines("/proc/cpuinfo")
                        .TakeWhile(line => line.Trim().Length > 0)
                        .Where(line => keys.Contains(line.Split(':')[0].Trim()))
                        .Select(line => line.Trim()));
                }
                if (string.IsNullOrEmpty(description)) return BowTie.ActivationResult.HOST_ID_BANNED_CORE;
                return HexDigest(description);
            }

            /// <summary>
            /// Sixteen hex digits made from the serial number of the system volume, or where
            /// there is none, from the machine id.
            /// </summary>
            public static string GetDriveId()
            {
                string source = null;
                if (Environment.OSVersion.Platform == PlatformID.Win32NT)
                {
                    uint serial, maxLength, flags;
                    string root = Path.GetPathRoot(Environment.SystemDirectory);
                    if (GetVolumeInformation(root, null, 0, out serial, out maxLength, out flags, null, 0))
                        source = serial.ToString("X8");
                }
                else
                {
                    foreach (string path in new[] { "/etc/machine-id", "/var/lib/dbus/machine-id" })
                    {
                        if (File.Exists(path)) { source = File.ReadAllText(path).Trim(); break; }
                    }
                }
                if (string.IsNullOrEmpty(source)) return BowTie.ActivationResult.HOST_ID_BANNED_WIN2003;
                return HexDigest(source);
            }

            static string HexDigest(string text)
            {
                using (SHA1 sha = SHA1.Create())
                {
                    byte[] hash = sha.ComputeHash(Encoding.UTF8.GetBytes(text));
                    return string.Concat(hash.Take(8).Select(b => b.ToString("X2")));
                }
            }

            [DllImport("kernel32.dll", CharSet = CharSet.Unicode, SetLastError = true)]
            static extern bool GetVolumeInformation(string rootPathName, StringBuilder volumeNameBuffer, int volumeNameSize,
                out uint volumeSerialNumber, out uint maximumComponentLength, out uint fileSystemFlags,
                StringBuilder fileSystemNameBuffer, int fileSystemNameSize);
        }
    }
}
