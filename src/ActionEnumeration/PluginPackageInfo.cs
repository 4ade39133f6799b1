/*
 * Describes one plugin package: where it was found, how it was sourced, the names of its zip
 * entries and, when available, the package metadata. Version and activation id are derived from
 * that metadata, while the friendly name, load state and load error are obtained from the
 * PluginManager.Inst singleton. IsSameAs compares two descriptions by source, by whether a package
 * is present, and by the package metadata field by field. The ActivationId getter keeps its first
 * successful result in a field.
 */
namespace ActionEnumeration
{
    using Tordaza.BowTieXP.Data.Plugins;
    using Tordaza.SoftwareActivation.BowTiePlugin;
    using System;
    using System.Collections.Generic;
    using System.Diagnostics;
    using System.IO;
    using System.Linq;

    sealed class PluginPackageInfo
    {
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private string filePath;
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private readonly List<string> zipEntries;
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private BowTieServer.Shared.PluginPackage package;
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        PluginPackageInfo.PluginSource source = PluginPackageInfo.PluginSource.Default;
        /// <summary>
        /// Holds the value found by the ActivationId getter. Once it is not None, it is returned
        /// without looking at Package again.
        /// </summary>
        ActivationResult.PluginId activationId = ActivationResult.PluginId.None;

        public PluginPackageInfo()
        {
            // Created only here, and ZipEntries has no setter, so callers always fill this same
            // list, which is never null.
            zipEntries = new List<string>();
        }

        public string FilePath
        {
            get => filePath;
            set => filePath = value;
        }

        public PluginPackageInfo.PluginSource Source
        {
            get => source;
            set => source = value;
        }

        public List<string> ZipEntries
        {
            get => zipEntries;
        }

        public BowTieServer.Shared.PluginPackage Package
        {
            get => package;
            set => package = value;
        }

        public Version PluginVersion
        {
            get
            {
                // Without a package the result is Version 0.0 rather than null.
                if (Package == null)
                    return new Version();

                return new Version(Package.AssemblyVersion);
            }
        }
        public Version ApiVersion
        {
            get
            {
                if (Package == null)
                    return new Version();

                return new Version(Package.LinkedToApiVersion);
            }
        }

        public ActivationResult.PluginId ActivationId
        {
            get
            {
                // The order of checks matters: a cached value wins, and a missing package, an
                // empty id or "0" all give None without any parsing.
                if (activationId != ActivationResult.PluginId.None)
                    return activationId;
                else if (Package == null)
                    return ActivationResult.PluginId.None;
                else if (String.IsNullOrEmpty(Package.ActivationPluginId) ||
                    Package.ActivationPluginId == "0")
                    return ActivationResult.PluginId.None;
                else
                {
                    // parse the plugin id from the package
                    uint value = Convert.ToUInt32(Package.ActivationPluginId);

                    // find the enum value
                    foreach (var q in Enum.GetValues(typeof(ActivationResult.PluginId)))
                    {
                        // Compares the parsed number with each enum member's numeric value, so "5"
                        // selects the member whose value is 5. If no member matches, None is
                        // returned and the parsing is repeated on the next call.
                        uint key = (uint)q;
                        ActivationResult.PluginId qr = (ActivationResult.PluginId)q;

                        if (value == key)
                        {
                            activationId = qr;
                        }
                    }

                    return activationId;
                }
            }
        }

        public bool HasActivationId
        {
            get
            {
                return ActivationId != ActivationResult.PluginId.None;
            }
        }

        public bool HasPackage
        {
            get
            {
                if (Package == null)
                    return false;
                else
                    return true;
            }
        }

        /// <summary>
        /// FilePath and ZipEntries are not compared, so two descriptions with the same source and
        /// equal metadata count as the same even when their paths differ.
        /// </summary>
        public bool IsSameAs(PluginPackageInfo other)
        {
            if (other == null)
                return false;
            else if (Source != other.Source)
                return false;
            else if (other.HasPackage != HasPackage)
                return false;
            else if (!ArePackagesEqual(Package, other.Package))
                return false;

            return true;
        }

        public bool ArePackagesEqual(BowTieServer.Shared.PluginPackage first,
            BowTieServer.Shared.PluginPackage second)
        {
            // The first three checks settle every case where one or both packages are null, so
            // every later comparison works on two non-null packages.
            if (first == null && second == null)
                return true;
            else if (first != null && second == null)
                return false;
            else if (first == null && second != null)
                return false;
            else if (!first.AssemblyGuid.Equals(second.AssemblyGuid))
                return false;
            else if (first.AssemblyVersion != second.AssemblyVersion)
                return false;
            else if (first.AssemblyTitle != second.AssemblyTitle)
                return false;
            else if (first.Filename != second.Filename)
                return false;
            else if (first.LinkedToApiVersion != second.LinkedToApiVersion)
                return false;
            else if (first.ActivationPluginId != second.ActivationPluginId)
                return false;
            else if (first.AssemblyCompany != second.AssemblyCompany)
                return false;
            else if (first.AssemblyCopyright != second.AssemblyCopyright)
                return false;
            else if (first.AssemblyDescription != second.AssemblyDescription)
                return false;

            return true;
        }

        public string FriendlyName
        {
            get
            {
                string name = "";

                // Without a package the name comes from the path, so ".../MyPlugin.dll" becomes
                // "MyPlugin" before it is passed to MakeFriendlyName.
                if (HasPackage)
                    name = Package.AssemblyTitle;
                else
                    name = Path.GetFileNameWithoutExtension(FilePath);

                return PluginManager.Inst.MakeFriendlyName(name);
            }
        }

        public bool IsLoaded
        {
            get
            {
                if (!HasPackage)
                {
                    return false;
                }

                // The load check is keyed on GUID and version, so a different version of the same
                // assembly does not count as loaded.
                return PluginManager.Inst.IsLoaded(Package.AssemblyGuid, Package.AssemblyVersion);
            }
        }

        public string PluginId
        {
            get
            {
                // Package is read without a HasPackage check, so this property needs a package to
                // be set.
                return PluginManager.Inst.MakePluginId(Package.AssemblyGuid, Package.AssemblyVersion);
            }
        }

        public Exception LoadError
        {
            get
            {
                /* If there isn't information on the package, there is no loading issues to
                 * report. */
                if (!HasPackage)
                    return null;

                /* If the plugin loaded, return no issues. */
                if (IsLoaded)
                    return null;

                Exception ex = null;
                string id = PluginId;

                // && binds tighter than ||, so an error matches either on GUID plus version, or on
                // FilePath alone. The first matching exception is returned, or null if none
                // matches.
                ex = PluginManager.Inst.PluginLoadingErrors
                    .Where(error => error.Key.Guid == Package.AssemblyGuid &&
                        error.Key.Version == Package.AssemblyVersion ||
                        error.Key.FilePath == FilePath)
                    .Select(error => error.Value).FirstOrDefault();

                return ex;
            }
        }

        public enum PluginSource
        {
            /// <summary>
            /// Default is the value a new instance starts with until Source is set.
            /// </summary>
            Default = 0,
            Directory = 1,
            Network = 2,
            Archive = 3
        }
    }
}
