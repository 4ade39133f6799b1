/*
 * Sets the static BowTieCaseFile.isPluginContext flag and computes an FNV-1a style 32-bit string
 * hash.
 */
using Tordaza.BowTieXP.Data;

namespace Tordaza.BowTieXP.Notifications {
  public class CaseFileFlagSetter {
    public CaseFileFlagSetter() { }
    /// <summary>
    /// The flag is static, so setting it affects every case file in the process.
    /// </summary>
    public static void EnableFlag() { BowTieCaseFile.isPluginContext = true; }
  }

  internal sealed class Fnv1aHasher {
    /// <summary>
    /// Returns 0 for null. Otherwise it XORs each 16-bit char into the hash and multiplies,
    /// wrapping modulo 2^32 in an unchecked context. An empty string returns the start value.
    /// </summary>
    internal static uint ComputeHash(string text) {
      uint hash = default;
      if (text != null) {
        hash = 2166136261u;
        for (int i = 0; i < text.Length; i++) {
          hash = (text[i] ^ hash) * 16777619u;
        }
      }
      return hash;
    }
  }

}
