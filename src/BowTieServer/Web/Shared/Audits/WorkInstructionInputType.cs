using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using System.Collections.Generic;

namespace BowTieServer.Web.Shared.Audits
{
    /// <summary>
    /// What should the user select a single value from in the WI
    /// </summary>
    [JsonConverter(typeof(StringEnumConverter))]
    [TypeScriptDTO]
    public enum WorkInstructionInputType
    {
        /// <summary>
        /// Stored by name, so renaming a member breaks saved data while reordering does not.
        /// </summary>
        Text,
        Choice,
        List
    }
}
