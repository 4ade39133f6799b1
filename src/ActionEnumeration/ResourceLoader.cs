/*
 * Reads data embedded in the executing assembly's manifest resources: zipped documents, text and
 * binary blobs, SVG icons and whole assemblies. A single lazily created instance serves all
 * callers, and creating it hands three delegates to DpiTools so icon code can list SVG resources,
 * get a cache file name and rasterize SVG through the Svg library. Resource names are built by
 * wrapping a caller's name in prefix and suffix strings from StringTable. The manifest name list,
 * document names and embedded paths are each computed once and cached in fields. ResolveAssembly
 * matches the ResolveEventHandler signature and loads assemblies from zipped or plain resources.
 */
namespace ActionEnumeration
{
    using System;
    using System.Collections.Generic;
    using System.Data;
    using System.Drawing;
    using System.IO;
    using System.Linq;
    using System.Reflection;
    using System.Web;
    using Tordaza;
    using Tordaza.BowTieXP;
    using Tordaza.Windows.Forms;
    using Svg;

    /// <summary>
    /// The constructor is private, so Instance is the only way to obtain an object, and the
    /// DpiTools delegates are set when that object is first created.
    /// </summary>
    public sealed class ResourceLoader
    {
        /// <summary>
        /// Created on the first read of Instance and reused by every later read.
        /// </summary>
        static ResourceLoader instance;
        

		Assembly assembly = null;
        string[] manifestResourceNames = null;
        /// <summary>
        /// documentPrefix and documentSuffix wrap a document name to form its manifest resource
        /// name: OpenResourceOrFile adds them and ResourceNames strips them.
        /// </summary>
        string documentPrefix = StringTable.GetResourceString(315096);
        string documentSuffix = StringTable.GetResourceString(315171);
        string[] resourceNames = null;
        /// <summary>
        /// embeddedPrefix marks a path as embedded and is stripped by ToManifestName, while
        /// manifestPrefix is prepended to form the real manifest resource name.
        /// </summary>
        string embeddedPrefix = StringTable.GetResourceString(315180);
        string manifestPrefix = StringTable.GetResourceString(315197);
        
		string[] embeddedPaths = null;
		string libraryResourcePrefix = StringTable.GetResourceString(315284);
        /// <summary>
        /// A requested assembly name starting with assemblyNamePrefix and ending with
        /// assemblyNameSuffix is looked up under zippedAssemblyPrefix + name +
        /// zippedAssemblySuffix.
        /// </summary>
        string assemblyNamePrefix = StringTable.GetResourceString(315373);
        string assemblyNameSuffix = StringTable.GetResourceString(315460);
        string zippedAssemblyPrefix = StringTable.GetResourceString(315527);
        string zippedAssemblySuffix = StringTable.GetResourceString(315650);
        string textResourcePrefix = StringTable.GetResourceString(315677);
        string binaryResourcePrefix = StringTable.GetResourceString(315754);
        string defaultResourcePrefix = StringTable.GetResourceString(315833);

		ResourceLoader()
        {
            InitializeDpiTools();
        }

		public static ResourceLoader Instance
        {
            get
            {
                if (instance == null)
                    instance = new ResourceLoader();
                return instance;
            }
        }
        Assembly ExecutingAssembly
        {
            get
            {
                if (assembly == null)
                    assembly = Assembly.GetExecutingAssembly();
                return assembly;
            }
        }
        string[] ManifestResourceNames
        {
            get
            {
                if (manifestResourceNames == null)
                    manifestResourceNames = ExecutingAssembly.GetManifestResourceNames();
                return manifestResourceNames;
            }
        }
        void InitializeDpiTools()
        {
            DpiTools.GetIconCacheFilename = () => { return GetIconCacheFilename(); };
            DpiTools.GetSvgResources = () => { return GetSvgResources(); };
            DpiTools.RenderSvg = (stream, width, height) => { return RenderSvgToImage(stream, width, height); };           
        }
        /// <summary>
        /// Keeps only resource names ending with the suffix, checked after lowercasing the name,
        /// and returns tuples of assembly, full resource name and short name; when two resources
        /// give the same short name, the first one is kept.
        /// </summary>
        static IEnumerable<Tuple<Assembly, string, string>> GetSvgResources()
        {
            List<Tuple<Assembly, string, string>> vsList = new List<Tuple<Assembly, string, string>>();
            string prefix = StringTable.GetResourceString(313261);
            string suffix = StringTable.GetResourceString(313336);
            Assembly a = Assembly.GetExecutingAssembly();
            string[] resources = a.GetManifestResourceNames();
            foreach (string ri in resources)
            {
                if (!ri.ToLower().EndsWith(StringTable.GetResourceString(313336)))
                    continue;
                // The prefix is not matched, only its length is cut; for example, with a
                // 4-character prefix and a 4-character suffix, a 20-character name yields the 12
                // characters from index 4. A name shorter than prefix plus suffix makes Substring
                // throw ArgumentOutOfRangeException.
                string name = ri.Substring(prefix.Length, (ri.Length - prefix.Length) - suffix.Length);
                if (!vsList.Any(x => x.Item2 == name))
                    vsList.Add(new Tuple<Assembly, string, string>(a, ri, name));
            }
            return vsList;
        }
        static string GetIconCacheFilename()
        {
            return Config.GetIconCacheFilename();
        }

        /// <summary>
        /// Parses the SVG, sets the document's width and height to the requested size, then draws a
        /// bitmap of that same size.
        /// </summary>
        protected internal static Image RenderSvgToImage(Stream stream, int width, int heigth)
        {
            var svgDocument = SvgDocument.Open<SvgDocument>(stream);
            var size = new Size(width, heigth);
            svgDocument.Width = size.Width;
            svgDocument.Height = size.Height;
            var bitmap = svgDocument.Draw(size.Width, size.Height);
            return bitmap as Image;
        }

		/// <summary>
		/// Lists every manifest name that starts with documentPrefix, with the prefix and a
		/// suffix-length tail removed, so each result can be passed back to OpenResourceOrFile; the
		/// suffix itself is not checked.
		/// </summary>
		public string[] ResourceNames
        {
            get
            {
                if (resourceNames == null)
                {
                    List<string> vbc = new List<string>();
                    foreach (string s in ManifestResourceNames)
                        if (s.StartsWith(documentPrefix))
                        {
                            string w = s.Substring(documentPrefix.Length);
                            string w2 = w.Substring(0, w.Length - documentSuffix.Length);
                            vbc.Add(w2);
                        }
                    resourceNames = vbc.ToArray();
                }
                return resourceNames;
            }
        }

		/// <summary>
		/// When a resource with the wrapped name exists, the result is a zip stream whose reads
		/// give the first entry's uncompressed data; otherwise name is opened as a file path,
		/// read-only with shared reading, and FileStream throws if the file is missing. The caller
		/// owns and must dispose the stream.
		/// </summary>
		public Stream OpenResourceOrFile(string name)
        {
            string vse = documentPrefix + name + documentSuffix;
            ManifestResourceInfo vmri = ExecutingAssembly.GetManifestResourceInfo(vse);
            if (vmri != null)
            {
                Stream vi = ExecutingAssembly.GetManifestResourceStream(documentPrefix + name + documentSuffix);
                // Sets SharpZipLib's static code page for entry names, which affects every zip
                // reader in the process, before the stream is opened.
                ICSharpCode.SharpZipLib.Zip.ZipStrings.CodePage = 850;
                ICSharpCode.SharpZipLib.Zip.ZipInputStream vz = new ICSharpCode.SharpZipLib.Zip.ZipInputStream(vi);
                // Moves to the first entry, so the returned stream starts at that entry's data.
                vz.GetNextEntry();
                return vz;
            }
            else
            {
                return new FileStream(name, FileMode.Open, FileAccess.Read, FileShare.Read);
            }
        }

		/// <summary>
		/// Uses the same StringTable string that ToManifestName substitutes for its two special
		/// path values.
		/// </summary>
		public string EmbeddedRootPath
        {
            get
            {
                return embeddedPrefix + StringTable.GetResourceString(97530);
            }
        }

		/// <summary>
		/// Builds one path per non-empty culture name and verifies each as it goes; if any is
		/// missing, the ApplicationException leaves embeddedPaths null, so the next read rebuilds
		/// the whole list.
		/// </summary>
		public string[] EmbeddedPaths
        {
            get
            {
                if (embeddedPaths == null)
                {
                    List<string> vbc = new List<string>();
                    foreach (string s in CultureRegistry.Instance.CultureNames)
                    {
                        if (s.Length > 0)
                        {
                            // ToManifestName later strips embeddedPrefix and this trailing string
                            // from exactly this shape.
                            string n = embeddedPrefix + StringTable.GetResourceString(313345) + s + StringTable.GetResourceString(2215);
                            VerifyEmbeddedPath(n);
                            vbc.Add(n);
                        }
                    }
                    embeddedPaths = vbc.ToArray();
                }
                return embeddedPaths;
            }
        }

		/// <summary>
		/// GetManifestResourceStream returns null for a missing resource, so Close throws and the
		/// catch reports it as an ApplicationException naming both the path and the manifest name.
		/// An exception from ToManifestName is raised before the try and propagates unchanged.
		/// </summary>
		void VerifyEmbeddedPath(string path)
        {
            string vm7 = ToManifestName(path);
            try
            {
                Stream ve = ExecutingAssembly.GetManifestResourceStream(vm7);
                ve.Close();
            }
            catch
            {
                throw new ApplicationException(StringTable.GetResourceString(313362) + path + StringTable.GetResourceString(313409) + vm7 + StringTable.GetResourceString(9883));
            }
        }

		public bool IsEmbeddedPath(string path)
        {
            return path.StartsWith(embeddedPrefix);
        }

		/// <summary>
		/// Throws unless path starts with embeddedPrefix, drops that prefix, replaces a tail as
		/// long as the StringTable string appended in EmbeddedPaths with another ending, maps two
		/// special values to the root name, then prepends manifestPrefix.
		/// </summary>
		string ToManifestName(string path) 
        {
            if (!path.StartsWith(embeddedPrefix))
                throw new ApplicationException(StringTable.GetResourceString(313478));
            path = path.Substring(embeddedPrefix.Length);
            // For a path built by EmbeddedPaths as embeddedPrefix + A + culture + S, this leaves A
            // + culture before the new ending is appended; the tail is cut by length and its text
            // is not compared.
            path = path.Substring(0, path.Length - StringTable.GetResourceString(2215).Length) + StringTable.GetResourceString(313569);
            if (path == StringTable.GetResourceString(313588) || path == StringTable.GetResourceString(313627))
                path = StringTable.GetResourceString(97530);
            return manifestPrefix + path;
        }
		/// <summary>
		/// Returns null when no resource has the computed name; the caller disposes a returned
		/// stream.
		/// </summary>
		public Stream OpenManifestStream(string path)
        {
            string n = ToManifestName(path);
            Stream vi = ExecutingAssembly.GetManifestResourceStream(n);
            return vi;
        }       

        /// <summary>
        /// Names with the assembly prefix and suffix are loaded from zipped resource bytes.
        /// Otherwise the text before a separator is compared with seven known names, each mapped to
        /// a library resource. Any other name is logged and returns null, so the runtime's
        /// resolution fails. Exceptions are logged and rethrown.
        /// </summary>
        public Assembly ResolveAssembly(object sender, ResolveEventArgs args)
        {
            try
            {            
                if (args.Name.StartsWith(assemblyNamePrefix) && args.Name.EndsWith(assemblyNameSuffix))
                {
                    // dllName is the text between the prefix and the first occurrence of the
                    // suffix; the EndsWith check guarantees IndexOf finds one.
                    string dllName = args.Name.Substring(assemblyNamePrefix.Length, args.Name.IndexOf(assemblyNameSuffix) - assemblyNamePrefix.Length);
                    byte[] dllBytes = ReadZippedBytes(dllName);
                    if (dllBytes != null)
                        return Assembly.Load(dllBytes);
                    else
                    {
                        // Two names are left out of the not-found log, but they still return null.
                        if (dllName != StringTable.GetResourceString(90814) && dllName != StringTable.GetResourceString(237397))
                            Console.WriteLine(StringTable.GetResourceString(313660) + args.Name);
                        return null;
                    }
                }

                Console.WriteLine(StringTable.GetResourceString(313753) + args.Name);

                // When the separator is absent, IndexOf returns -1 and Substring throws; the catch
                // logs that and rethrows.
                string assemblyName = args.Name.Substring(0, args.Name.IndexOf(StringTable.GetResourceString(313802)));

                // Both names load the same library resource.
                if (assemblyName == StringTable.GetResourceString(313823) || assemblyName == StringTable.GetResourceString(313862))
                    return LoadAssemblyFromResource(libraryResourcePrefix + StringTable.GetResourceString(314201));
                if (assemblyName == StringTable.GetResourceString(313911))
                    return LoadAssemblyFromResource(libraryResourcePrefix + StringTable.GetResourceString(314258));
                if (assemblyName == StringTable.GetResourceString(313966))
                    return LoadAssemblyFromResource(libraryResourcePrefix + StringTable.GetResourceString(314321));
                if (assemblyName == StringTable.GetResourceString(314033))
                    return LoadAssemblyFromResource(libraryResourcePrefix + StringTable.GetResourceString(314396));
                if (assemblyName == StringTable.GetResourceString(314078))
                    return LoadAssemblyFromResource(libraryResourcePrefix + StringTable.GetResourceString(314449));
                if (assemblyName == StringTable.GetResourceString(314143))
                    return LoadAssemblyFromResource(libraryResourcePrefix + StringTable.GetResourceString(314522));
                if (assemblyName == StringTable.GetResourceString(314174))
                    return LoadAssemblyFromResource(libraryResourcePrefix + StringTable.GetResourceString(314561));

                Console.WriteLine(StringTable.GetResourceString(314596) + args.Name);

                return null;
            }
            catch (Exception e)
            {
                Console.WriteLine(StringTable.GetResourceString(314665) + args.Name);
                Console.WriteLine(e.ToString());
                throw;
            }
        }

		/// <summary>
		/// Logs before and after loading, including the byte count; a missing resource makes
		/// ReadResourceBytes throw before Assembly.Load runs.
		/// </summary>
		Assembly LoadAssemblyFromResource(string resourceName)
        {
            Console.WriteLine(StringTable.GetResourceString(314754) + resourceName);
            byte[] controlBytes = ReadResourceBytes(resourceName);
            Console.WriteLine(string.Format(StringTable.GetResourceString(314809), controlBytes.Length, resourceName));
            Assembly controlAssembly = Assembly.Load(controlBytes);
            Console.WriteLine(StringTable.GetResourceString(314876) + resourceName);
            return controlAssembly;
        }

		/// <summary>
		/// Returns null when the resource is absent; otherwise returns the decompressed bytes of
		/// the first zip entry only.
		/// </summary>
		public byte[] ReadZippedBytes(string name)
        {
            string ven = zippedAssemblyPrefix + name + zippedAssemblySuffix;
            ManifestResourceInfo vmri = ExecutingAssembly.GetManifestResourceInfo(ven);
            if (vmri != null)
            {
                Stream vd = ExecutingAssembly.GetManifestResourceStream(ven);
                ICSharpCode.SharpZipLib.Zip.ZipStrings.CodePage = 850;
                using (ICSharpCode.SharpZipLib.Zip.ZipInputStream vzis = new ICSharpCode.SharpZipLib.Zip.ZipInputStream(vd))
                {
                    ICSharpCode.SharpZipLib.Zip.ZipEntry vze = vzis.GetNextEntry();
                    // The current entry is copied to its end, and only the first
                    // entry is read.
                    byte[] bytes = null;
                    using (System.IO.MemoryStream ms = new System.IO.MemoryStream())
                    {
                        vzis.CopyTo(ms);
                        bytes = ms.ToArray();
                    }
                    return bytes;
                }
            }
            return null;
        }
       
        /// <summary>
        /// Chooses one of two text resources by FeatureFlags.Options.UseAlternateTheme and returns
        /// that resource's full text; hash receives its SHA-512 digest when computeHash is true and
        /// stays an empty string otherwise.
        /// </summary>
        public string GetThemePath(bool computeHash, out string hash)
        {
            hash = "";
            string sig = "";
            if (FeatureFlags.Options.UseAlternateTheme)
            {
                sig = ReadResourceText(textResourcePrefix + StringTable.GetResourceString(314945));
            }
            else
            {
                sig = ReadResourceText(textResourcePrefix + StringTable.GetResourceString(314986));
            }
            if (computeHash)
            {
                hash = ComputeSha512Hex(sig);
            }
            return sig;
        }

		/// <summary>
		/// Encoding.ASCII turns each non-ASCII character into '?', so texts that differ only in
		/// such characters hash the same. Each of the 64 digest bytes is appended in turn using a
		/// format string from StringTable.
		/// </summary>
		static string ComputeSha512Hex(string text)
        {
            System.Security.Cryptography.SHA512CryptoServiceProvider sha512CSP = new System.Security.Cryptography.SHA512CryptoServiceProvider();
            byte[] hashval = sha512CSP.ComputeHash(System.Text.Encoding.ASCII.GetBytes(text));
            System.Text.StringBuilder sb = new System.Text.StringBuilder();
            for (int i = 0; i < hashval.Length; i++)
                sb.Append(hashval[i].ToString(StringTable.GetResourceString(307352)));
            return sb.ToString();
        }
		
		public string ReadTextResource()
        {
            return ReadResourceText(textResourcePrefix + StringTable.GetResourceString(315019));
        }

		public byte[] ReadBinaryResource()
        {
            return ReadResourceBytes(binaryResourcePrefix + StringTable.GetResourceString(315052));
        }

		public byte[] ReadDataResource()
        {
            return ReadResourceBytes(binaryResourcePrefix + StringTable.GetResourceString(315071));
        }

		public Stream OpenDefaultResource()
        {
            Stream controlStream = ExecutingAssembly.GetManifestResourceStream(defaultResourcePrefix + StringTable.GetResourceString(97505));
            return controlStream;
        }
		
		/// <summary>
		/// Copies the whole resource into memory and closes it; a missing resource gives a null
		/// stream, so CopyTo throws.
		/// </summary>
		byte[] ReadResourceBytes(string resourceName)
        {
            Stream controlStream = ExecutingAssembly.GetManifestResourceStream(resourceName);
            byte[] controlBytes = null;
            using (System.IO.MemoryStream ms = new System.IO.MemoryStream())
            {
                controlStream.CopyTo(ms);
                controlBytes = ms.ToArray();
            }
            controlStream.Close();
            return controlBytes;
        }

		/// <summary>
		/// StreamReader throws ArgumentNullException for a missing resource, and disposing the
		/// reader also closes the resource stream.
		/// </summary>
		string ReadResourceText(string resourceName)
        {
            Stream mas = ExecutingAssembly.GetManifestResourceStream(resourceName);
            using (System.IO.StreamReader mar = new System.IO.StreamReader(mas))
            {
                string u = mar.ReadToEnd();
                mar.Close();
                return u;
            }
        }
    }
}
