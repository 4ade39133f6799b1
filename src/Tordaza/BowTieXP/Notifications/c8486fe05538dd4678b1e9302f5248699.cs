/*
 * Holds one string constant, named as an encryption key, for this assembly.
 */
namespace Tordaza.BowTieXP.Notifications {
internal class 
CryptoConstants
{
public const string EncryptionKey = "REPLACE_WITH_BASE64_AES256_KEY";

}

}
