/*
 * Describes a link found in wiki text by key, name, URI and hash strings. Json.NET maps each of
 * them to a JSON property of the same name.
 */
using Newtonsoft.Json;
using System;
using System.Reflection;

namespace BowTieDb {
  [Obfuscation(Exclude = true, ApplyToMembers = true)]
  public class WikiTextLink {
    [JsonProperty("Key")]
    public string Key { get; set; }

    [JsonProperty("Name")]
    public string Name { get; set; }

    [JsonProperty("Uri")]
    public string Uri { get; set; }

    [JsonProperty("Hash")]
    public string Hash { get; set; }
  }
}
