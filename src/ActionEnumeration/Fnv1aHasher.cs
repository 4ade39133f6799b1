/*
 * Computes a 32-bit hash of a string by XOR-ing in each UTF-16 char, then multiplying, with
 * overflow wrapping; null gives 0.
 */
using System;

namespace ActionEnumeration {
    internal sealed class Fnv1aHasher {
        internal static UInt32 ComputeHash(string text) {
            unchecked {
                if (text != null) {
                    UInt32 hash = (UInt32)2166136261;

                    for (int i = 0; i < text.Length; i++) hash = (text[i] ^ hash) * (UInt32)16777619;

                    return hash;
                }

                return 0;
            }
        }
    }
}
