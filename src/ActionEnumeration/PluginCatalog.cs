/*
 * Finds plugin packages in a few folders, reads their JSON metadata from a bare package file or
 * from the package entry inside a zip archive, and picks one version of each plugin to load.
 * GetPlugins combines GetCasePlugins with LoadAppDataPlugins. GetCasePlugins returns the
 * server-supplied plugins limited to the case's mandated IDs, or else the plugins beside the
 * executable. MergePlugins then filters the combined list and removes duplicates. Catalog entries
 * keep only metadata, so GetDllAndPdb reopens the file to decode the binaries. Other zip entries
 * are extracted to temp files on request and cached in a static map shared by all instances.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using ICSharpCode.SharpZipLib.Zip;
using Newtonsoft.Json;
using Tordaza.BowTieXP.Data;
using Tordaza.BowTieXP.Data.Plugins;
using Tordaza.BowTieXP.Data.UI;
using Tordaza.SoftwareActivation.BowTiePlugin;
using BowTieServer.Shared;

namespace ActionEnumeration
{
    internal sealed class PluginCatalog
    {
        /// <summary>
        /// Maps a cache key built in TryGetExtractedFile to the temp file path written for it;
        /// entries are only added or replaced here.
        /// </summary>
        private static Dictionary<string, string> extractedFiles = new Dictionary<string, string>();
        /// <summary>
        /// Filled on first use by CurrentApiVersion and then reused by every instance.
        /// </summary>
        private static Version currentApiVersion = null;
        /// <summary>
        /// Accepts files whose extension ends with the package suffix or equals the archive suffix;
        /// because LoadPluginFile tests the archive suffix first, every file passing this test gets
        /// a non-null result.
        /// </summary>
        private Func<FileInfo, bool> isPluginFile = delegate(FileInfo file) { return (file.Extension.EndsWith(StringTable.GetResourceString(53899), StringComparison.InvariantCultureIgnoreCase) || (string.Compare(file.Extension, StringTable.GetResourceString(53888), StringComparison.InvariantCultureIgnoreCase) == 0)); };
        private Func<string, bool> isPackageFile = delegate(string path) { return (Path.GetExtension(path).EndsWith(StringTable.GetResourceString(53899), StringComparison.InvariantCultureIgnoreCase)); };
        private Func<string, bool> isArchiveFile = delegate(string path) { return (Path.GetExtension(path).EndsWith(StringTable.GetResourceString(53888), StringComparison.InvariantCultureIgnoreCase)); };

        public List<PluginPackageInfo> GetCasePlugins(Tordaza.BowTieXP.Data.BowTieCaseFile caseFile)
        {
            List<PluginPackageInfo> result = new List<PluginPackageInfo>();
            // For server case files the server-supplied set replaces the plugins beside the
            // executable, and LoadAppDataPlugins adds nothing for them.
            if (caseFile != null && caseFile.IsBowTieServerFile)
            {
                result.AddRange(GetServerPlugins(caseFile));
            }
            else
            {
                result.AddRange(GetInstalledPlugins());
            }
            return result;
        }
        private List<PluginPackageInfo> GetServerPlugins(Tordaza.BowTieXP.Data.BowTieCaseFile caseFile)
        {
            List<PluginPackageInfo> result = new List<PluginPackageInfo>();
            string[] mandatedIds = new string[0];
            // When no IDs are mandated the empty array matches nothing, so a server case gets no
            // plugins.
            if (caseFile.ServerMandatedPluginIds != null) mandatedIds = (caseFile.ServerMandatedPluginIds.ToArray());
            string folder = Tordaza.BowTieXP.Config.Inst.GetBowTieServerSuppliedPluginsPath();
            if (Directory.Exists(folder))
            {
                foreach (PluginPackageInfo plugin in (LoadPluginsFromFolder(folder)))
                {
                    // Array.IndexOf uses default string equality, so the ID must match exactly,
                    // including case.
                    if (Array.IndexOf<string>(mandatedIds, plugin.PluginId) >= 0)
                    {
                        plugin.Source = PluginPackageInfo.PluginSource.Archive;
                        result.Add(plugin);
                    }
                }
            }
            return result;
        }
        private List<PluginPackageInfo> GetInstalledPlugins()
        {
            List<PluginPackageInfo> result = new List<PluginPackageInfo>();
            string folder = Tordaza.BowTieXP.Config.GetPluginsFolderNextToExe();
            if (Directory.Exists(folder))
            {
                foreach (PluginPackageInfo plugin in (LoadPluginsFromFolder(folder)))
                {
                    plugin.Source = PluginPackageInfo.PluginSource.Network;
                    result.Add(plugin);
                }
            }
            return result;
        }
        public List<PluginPackageInfo> LoadAppDataPlugins(Tordaza.BowTieXP.Data.BowTieCaseFile caseFile)
        {
            List<PluginPackageInfo> result = new List<PluginPackageInfo>();
            // Server case files return an empty list here, so only the mandated plugins apply to
            // them.
            if (caseFile != null && caseFile.IsBowTieServerFile) return (result);
            string folder = Tordaza.BowTieXP.Config.GetPluginsFolderAppData();
            if (Directory.Exists(folder))
            {
                foreach (PluginPackageInfo plugin in (LoadPluginsFromFolder(folder)))
                {
                    plugin.Source = PluginPackageInfo.PluginSource.Directory;
                    result.Add(plugin);
                }
            }
            return (result);
        }
        private List<PluginPackageInfo> LoadPluginsFromFolder(string folder)
        {
            List<PluginPackageInfo> result = new List<PluginPackageInfo>();
            // GetFiles lists only the top level of the folder; subfolders are not searched.
            foreach (FileInfo file in (new DirectoryInfo(folder).GetFiles()).Where(isPluginFile))
            {
                PluginPackageInfo info = LoadPluginFile(file.FullName);
                // Files whose metadata could not be read or whose type check failed are dropped
                // silently.
                if (info.HasPackage)
                {
                    result.Add(info);
                }
            }
            return result;
        }

        public PluginPackageInfo InstallPlugin(string sourcePath)
        {
            string fileName = Path.GetFileName(sourcePath);
            // Each check throws with the file name inside a resource message, so nothing is copied
            // unless the package metadata reads correctly.
            if (!File.Exists(sourcePath)) throw new FileNotFoundException(StringTable.GetResourceString(6157) + fileName + StringTable.GetResourceString(54509));
            PluginPackageInfo result = LoadPluginFile(sourcePath);
            // LoadPluginFile returns null when the extension matches neither the archive suffix
            // nor the package suffix.
            if (result == null) throw new ApplicationException(StringTable.GetResourceString(6157) + fileName + StringTable.GetResourceString(54542));
            if (!result.HasPackage) throw new ApplicationException(StringTable.GetResourceString(6157) + fileName + StringTable.GetResourceString(54633));
            string targetFolder = Tordaza.BowTieXP.Config.GetPluginsFolderAppData();
            string targetPath = Path.Combine(targetFolder, Path.GetFileName(sourcePath));
            // An existing file of the same name in the AppData plugin folder is overwritten.
            File.Copy(sourcePath, targetPath, true);
            // Resetting attributes clears flags such as read-only that File.Copy carries over from
            // the source.
            File.SetAttributes(targetPath, FileAttributes.Normal);
            // The returned info still points at sourcePath, not at the copy.
            return result;
        }
        private PluginPackageInfo LoadPluginFile(string path)
        {
            if (isArchiveFile(path))
            {
                return ReadArchive(path);
            }
            else if (isPackageFile(path))
            {
                return (ReadPackageFile(path));
            }
            return null;
        }
        private PluginPackageInfo ReadArchive(string path)
        {
            // FileShare.Read lets other readers open the file while it is scanned.
            using (FileStream stream = File.Open(path, (FileMode.Open), (FileAccess.Read), (FileShare.Read)))
            {
                PluginPackageInfo info = new PluginPackageInfo();
                info.FilePath = path;
                ReadArchive(stream, info);
                stream.Close();
                return info;
            }
        }
        private void ReadArchive(FileStream stream, PluginPackageInfo info)
        {
            try
            {
                using (ZipFile zip = new ZipFile(stream))
                {
                    foreach (ZipEntry entry in (zip))
                    {
                        if (!(entry.IsFile))
                        {
                            continue;
                        }
                        string entryName = entry.Name;
                        // Each package entry whose read succeeds replaces info.Package, so with
                        // several package entries the last valid one wins.
                        if (isPackageFile(entryName))
                        {
                            using (Stream entryStream = zip.GetInputStream(entry))
                            {
                                ReadPackage(entryStream, (info));
                            }
                        }
                        else
                        {
                            // Only non-package file entries are recorded; TryReadZipEntry will
                            // serve just these names.
                            info.ZipEntries.Add(entryName);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // Errors such as a corrupt archive are logged and swallowed, so the caller gets
                // info with whatever was read before the failure, often without a package.
                Console.WriteLine(info.FilePath + StringTable.GetResourceString(54662) + ex.Message);
            }
        }
        private PluginPackageInfo ReadPackageFile(string path)
        {
            using (Stream stream = File.Open(path, (FileMode.Open), (FileAccess.Read), (FileShare.Read)))
            {
                PluginPackageInfo info = new PluginPackageInfo();
                info.FilePath = path;
                ReadPackage(stream, info);
                stream.Close();
                return info;
            }
        }
        private void ReadPackage(Stream stream, PluginPackageInfo info)
        {
            BowTieServer.Shared.PluginPackage package = null;
            if (TryReadPackage(stream, out package))
            {
                package.Pdb = null;
                package.Dll = null;
                // Dll and Pdb are cleared just above so that the catalog holds only metadata;
                // ReadDllAndPdb reads the file again when the binaries are needed.
                info.Package = package;
            }
            else
            {
                Console.WriteLine(StringTable.GetResourceString(54735) + info.FilePath);
            }
        }
        private bool TryReadPackage(Stream stream, out BowTieServer.Shared.PluginPackage package)
        {
            package = null;
            try
            {
                // Disposing the reader also closes the stream it wraps.
                using (StreamReader reader = new StreamReader(stream))
                {
                    package = JsonConvert.DeserializeObject<BowTieServer.Shared.PluginPackage>(reader.ReadToEnd());
                    // PluginType must equal the expected resource value, ignoring case. JSON that
                    // deserializes to null makes this line throw too, so both cases end in the
                    // catch and return false.
                    if (string.Compare(package.PluginType, (StringTable.GetResourceString(54810)), StringComparison.InvariantCultureIgnoreCase) != (0))
                    {
                        throw (new ApplicationException(StringTable.GetResourceString(54831)));
                    }
                    return true;
                }
            }
            catch (Exception ex)
            {
                // Failures are logged and reported as false with package reset to null, never
                // rethrown.
                Console.WriteLine(StringTable.GetResourceString(54886) + ex.Message);
                package = null;
                return false;
            }
        }
        public bool TryGetExtractedFile(PluginPackageInfo info, string entryName, out string extractedPath)
        {
            extractedPath = "";
            if (!info.HasPackage) return false;
            // The key is the file path, the assembly version, a separator and the entry name. A
            // file replaced at the same path with a new version therefore misses the cache and is
            // extracted again.
            string cacheKey = info.FilePath + (info.Package.AssemblyVersion) + StringTable.GetResourceString(54965) + entryName;
            string cachedPath = "";
            if (extractedFiles.TryGetValue(cacheKey, out cachedPath))
            {
                // A cached path whose temp file has since been deleted falls through and is
                // extracted again.
                if (File.Exists(cachedPath))
                {
                    extractedPath = cachedPath;
                    return true;
                }
            }
            byte[] data = new byte[0];
            // This fails for names not recorded in ZipEntries, which includes every entry of a
            // bare package file.
            if (!TryReadZipEntry(info, entryName, out data)) return false;
            // The entry's extension is kept on the temp name, so the extracted file still carries
            // its original extension.
            extractedPath = (TempFiles.GetTempFilenameWithoutExtension()) + (Path.GetExtension(entryName));
            try
            {
                using (FileStream stream = new FileStream(extractedPath, (FileMode.Create), (FileAccess.Write)))
                {
                    stream.Write(data, 0, data.Length);
                    stream.Close();
                    extractedFiles[cacheKey] = extractedPath;
                    return true;
                }
            }
            catch { }
            // A write failure is swallowed; the path is reset and nothing is cached.
            extractedPath = "";
            return false;
        }
        private bool TryReadZipEntry(PluginPackageInfo info, string entryName, out byte[] data)
        {
            data = new byte[0];
            // Opening or reading the archive can still throw here; only the unknown-name case
            // returns false.
            if (info.ZipEntries.Contains(entryName))
            {
                using (FileStream stream = File.Open(info.FilePath, (FileMode.Open), (FileAccess.Read), (FileShare.Read)))
                {
                    using (ZipFile zip = new ZipFile(stream))
                    {
                        ICSharpCode.SharpZipLib.Zip.ZipEntry entry = zip.GetEntry(entryName);
                        using (Stream entryStream = zip.GetInputStream(entry))
                        {
                            // The entry is copied in 16 KB chunks into memory, so the whole entry
                            // is held as one array.
                            byte[] buffer = new byte[16384];
                            using (MemoryStream memory = new MemoryStream())
                            {
                                int read;
                                while ((read = entryStream.Read(buffer, 0, buffer.Length)) > 0)
                                {
                                    memory.Write(buffer, 0, read);
                                }
                                data = memory.ToArray();
                                return true;
                            }
                        }
                    }
                }
            }
            return false;
        }

        public bool HasPlugins(Tordaza.BowTieXP.Data.BowTieCaseFile caseFile)
        {
            // Each call reads and parses every plugin file in the relevant folders.
            return (GetPlugins(caseFile).Any());
        }
        public List<PluginPackageInfo> GetPlugins(Tordaza.BowTieXP.Data.BowTieCaseFile caseFile)
        {
            return MergePlugins(GetCasePlugins(caseFile), LoadAppDataPlugins(caseFile));
        }
        public List<PluginPackageInfo> MergePlugins(List<PluginPackageInfo> casePlugins, List<PluginPackageInfo> appDataPlugins)
        {
            List<PluginPackageInfo> result = new List<PluginPackageInfo>();
            // Only packages with a supported API version from both lists are kept, and entries
            // with the Lopa activation ID are always excluded.
            IEnumerable<PluginPackageInfo> candidates = (casePlugins.Where<PluginPackageInfo>(IsLoadable)).Union(appDataPlugins.Where<PluginPackageInfo>(IsLoadable)).Where<PluginPackageInfo>(c => c.ActivationId != Tordaza.SoftwareActivation.BowTiePlugin.ActivationResult.PluginId.Lopa);
            // Sorted by AssemblyGuid, then the highest AssemblyVersion (ordered as a parsed
            // version), then the highest ApiVersion, so the first item of each group below is the
            // one kept.
            IOrderedEnumerable<PluginPackageInfo> ordered = candidates.OrderBy<PluginPackageInfo, Guid>(c => c.Package.AssemblyGuid).ThenByDescending<PluginPackageInfo, Version>(c => ParseAssemblyVersion(c.Package.AssemblyVersion)).ThenByDescending<PluginPackageInfo, Version>(c => c.ApiVersion);
            // GroupBy keeps the sorted order within each group, which is what makes First below
            // the preferred version.
            IEnumerable<IGrouping<Guid, PluginPackageInfo>> groups = ordered.GroupBy<PluginPackageInfo, Guid>(c => c.Package.AssemblyGuid);
            foreach (IGrouping<Guid, PluginPackageInfo> group in groups)
            {
                PluginPackageInfo newest = group.First<PluginPackageInfo>();
                // Logs which version of each AssemblyGuid was chosen.
                Console.WriteLine(string.Format(StringTable.GetResourceString(54968), newest.Package.AssemblyGuid, newest.Package.AssemblyTitle, newest.Package.AssemblyVersion, newest.Package.LinkedToApiVersion));
                result.Add(newest);
            }
            return result;
        }
        private bool IsSupportedApiVersion(Version apiVersion)
        {
            // Versions below the minimum from the resource table are rejected using all four
            // version parts.
            if (apiVersion < new Version(StringTable.GetResourceString(54999))) return false;
            Version majorMinor = new Version(apiVersion.Major, (apiVersion.Minor));
            return (majorMinor <= CurrentApiVersion);
        }
        private static Version CurrentApiVersion
        {
            get
            {
                // The host API version is the assembly version of the library that defines
                // BowTieCaseFile.
                if (currentApiVersion == null) currentApiVersion = typeof(BowTieCaseFile).Assembly.GetName().Version;
                return (currentApiVersion);
            }
        }

        public PluginManager.DllAndPdb GetDllAndPdb(PluginPackageInfo info)
        {
            byte[] dll = new byte[0];
            byte[] pdb = new byte[0];
            // If the package cannot be found or decoded, the arrays stay empty rather than an
            // exception being raised.
            ReadDllAndPdb(info, out dll, out pdb);
            return new PluginManager.DllAndPdb(dll, pdb, info.FilePath, (info.Package.AssemblyTitle), info.Package.AssemblyGuid, info.Package.AssemblyVersion);
        }
        private void ReadDllAndPdb(PluginPackageInfo info, out byte[] dll, out byte[] pdb)
        {
            BowTieServer.Shared.PluginPackage package = null;
            dll = new byte[0];
            pdb = new byte[0];
            using (FileStream stream = File.Open((info.FilePath), (FileMode.Open), (FileAccess.Read), (FileShare.Read)))
            {
                // A bare package file is parsed whole. In an archive, only the first package entry
                // is read, because of the break below.
                if (isPackageFile(info.FilePath))
                {
                    TryReadPackage(stream, out package);
                }
                else if (isArchiveFile(info.FilePath))
                {
                    using (ZipFile zip = new ZipFile(stream))
                    {
                        foreach (ZipEntry entry in (zip))
                        {
                            if (!entry.IsFile)
                            {
                                continue;
                            }
                            string entryName = entry.Name;
                            if (isPackageFile(entryName))
                            {
                                using (Stream entryStream = zip.GetInputStream(entry))
                                {
                                    TryReadPackage(entryStream, out package);
                                }
                                break;
                            }
                        }
                    }
                }
            }
            // A missing package or an empty Dll field leaves both arrays empty.
            if (package == null) return;
            if (string.IsNullOrEmpty(package.Dll)) return;
            // Base64 or length errors from decoding are swallowed here.
            try
            {
                DecodeDllAndPdb(package, out dll, out pdb);
            }
            catch { }
        }
        private void DecodeDllAndPdb(BowTieServer.Shared.PluginPackage package, out byte[] dll, out byte[] pdb)
        {
            dll = Convert.FromBase64String(package.Dll);
            pdb = new byte[0];
            // The PDB is optional; without one, PdbLength must be zero for the check below to
            // pass.
            if (package.Pdb != null && package.Pdb.Length > 0) pdb = Convert.FromBase64String(package.Pdb);
            // The decoded sizes must match the lengths stored in the package, which rejects
            // truncated or altered base64 text.
            if (!(dll.Length == (package.DllLength))) throw new ApplicationException(StringTable.GetResourceString(55010));
            if (!(pdb.Length == (package.PdbLength))) throw new ApplicationException(StringTable.GetResourceString(55079));
        }

        /// <summary>
        /// Used by MergePlugins to drop entries without metadata or built against an unsupported
        /// API version.
        /// </summary>
        private bool IsLoadable(PluginPackageInfo info) => (info.HasPackage && IsSupportedApiVersion(info.ApiVersion));

        private static Version ParseAssemblyVersion(string text)
        {
            Version parsed;
            // Parsing lets "1.10" rank above "1.9", which plain string ordering would reverse.
            // Text that does not parse becomes 0.0 and so sorts last in the descending order.
            return Version.TryParse(text, out parsed) ? parsed : new Version();
        }

    }
}
