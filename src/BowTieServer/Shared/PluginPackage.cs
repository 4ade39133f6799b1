/*
 * Holds a plugin assembly's descriptive metadata together with its Dll and Pdb contents as strings
 * and their lengths, all in public fields. ToString gives a one-line summary from the file name
 * and version. GetDetails produces a labelled line for every field except the Dll and Pdb
 * contents, which are represented only by their lengths.
 */
using BowTieServer;
using BowTieServer.Shared;
using BowTieServer.Shared.Cfe;
using System;
using System.IO;
using System.Runtime.Serialization.Json;
using System.Net.NetworkInformation;
using Newtonsoft.Json;

namespace BowTieServer.Shared {
	[System.Reflection.Obfuscation(Exclude=true, ApplyToMembers=true)]
    public class PluginPackage {

        public string PluginType;
        public string Filename;
        public string AssemblyTitle;
        public string AssemblyDescription;
        public string AssemblyCompany;
        public string AssemblyCopyright;
        public string AssemblyVersion;
        public Guid AssemblyGuid;
        public string LinkedToApiVersion;   
        /// <summary>
        /// Stored separately from the Dll and Pdb strings. Nothing in this class derives one from
        /// the other.
        /// </summary>
        public int DllLength;
        public int PdbLength;
        public string Dll;
        public string Pdb;
        public string ActivationPluginId;
        public override string ToString()
        {
            return String.Format("PluginPackage: {0} {1}", Filename, AssemblyVersion);
        }
        public string GetDetails() {
            // StringWriter builds the text and is disposed after its contents are returned. Each
            // WriteLine ends with Environment.NewLine, so the result also ends with a newline.
            using (StringWriter sw = new StringWriter()) {
                sw.WriteLine("PluginType:          {0}", PluginType);
                sw.WriteLine("Filename:            {0}", Filename);
                sw.WriteLine("AssemblyTitle:       {0}", AssemblyTitle);
                sw.WriteLine("AssemblyDescription: {0}", AssemblyDescription);
                sw.WriteLine("AssemblyCompany:     {0}", AssemblyCompany);
                sw.WriteLine("AssemblyCopyright:   {0}",AssemblyCopyright);
                sw.WriteLine("AssemblyVersion:     {0}", AssemblyVersion);
                sw.WriteLine("AssemblyGuid:        {0}", AssemblyGuid);
                sw.WriteLine("LinkedToApiVersion:  {0}", LinkedToApiVersion);
                sw.WriteLine("Dll Length:          {0}", DllLength);
                sw.WriteLine("Pdb Length           {0}", PdbLength);
                sw.WriteLine("ActivationPluginId   {0}", ActivationPluginId);
                return sw.ToString();
            }
        }
    }
}
