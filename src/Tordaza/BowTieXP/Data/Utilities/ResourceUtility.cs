using System;
using System.IO;
using System.Reflection;
using System.Text;
using System.Xml;

using System.Security.Cryptography;
using System.Security.Cryptography.Xml;



namespace Tordaza.BowTieXP.Data.Utilities{
    public class ResourceUtility {

        public  ResourceUtility() {
            
        }

        /// <summary>
        /// Gets Key from the specified parameter
        /// </summary>
        /// <param name="pswKey"></param>
        /// <returns>A string byte array representation of the Password.</returns>
        public static String GetPassword(string pswKey) {
            String secret = GetSecret(pswKey);
            var pdb = new PasswordDeriveBytes(secret,new  byte[0]);
            byte[] key128;
            try {
                key128 = pdb.CryptDeriveKey("RC2", "MD5", 128, new byte[8]);
            } catch (NotSupportedException) {
                // Without CryptoAPI (Mono) the same key is made by hand: a 128-bit key derived
                // from an MD5 hash is the hash of the secret's UTF-8 bytes itself.
                using (var md5 = MD5.Create())
                    key128 = md5.ComputeHash(Encoding.UTF8.GetBytes(secret));
            }
            for (int i = 0; i < key128.Length; i++){
                // Clearing the top bit maps every byte to ASCII, so GetString gives one character
                // per byte. For example, 0xC1 becomes 0x41, 'A'. The result is 16 characters.
                key128[i] = (byte) (key128[i] & 0x7f);
            }
            return System.Text.ASCIIEncoding.ASCII.GetString(key128);
        }

        /// <summary>
        /// Gets the value associate with the Key
        /// </summary>
        /// <param name="pswKey"></param>
        /// <returns></returns>
        public static string GetSecret(string pswKey) {

            // Null and empty both throw ArgumentNullException.
            if (string.IsNullOrEmpty(pswKey))
                throw new ArgumentNullException("pswKey");

            String secret = getValueForNameValuePairNode("key", pswKey);
            if (secret == null) {
                throw new Exception("The value associated with the specified key '" + pswKey + "' does not exist!");
            }
            return secret;
        }

        /// <summary>
        /// Returns the Value from a Name Value Pairs element
        /// </summary>
        /// <param name="secretAttName"></param>
        /// <param name="secretValue"></param>
        /// <returns>A string value</returns>
        private static string getValueForNameValuePairNode(String secretAttName, String secretValue) {

	        using (Stream rs = getResourceStream()) {
		        using (var reader = XmlReader.Create(rs, new XmlReaderSettings(){CheckCharacters = false} ) ) {
                    
			        // get the document
			        var doc = new XmlDocument();
			        // The whole document is decrypted before searching, because secrets inside
			        // EncryptedData are only visible afterwards.
			        doc.Load(reader);
                    
			        // Decrypt its contents
			        DecryptXmlDocument(doc);

			        // Proceed with  the "normal operation"
			        foreach (XmlElement node in doc.GetElementsByTagName("Secret")) {
				        // Exact, case-sensitive match on the "key" attribute. The first match
				        // wins.
				        if (node.GetAttribute(secretAttName) == secretValue) {

					        return node.InnerText;
				        }
			        }
			        return null;
		        }
	        }
        }
	
        private static Stream getResourceStream() {
            System.Reflection.Assembly assembly = Assembly.GetExecutingAssembly();
            // The name must match the namespace and folder exactly; otherwise null is returned.
            Stream resourceStream = assembly.GetManifestResourceStream("Tordaza.BowTieXP.Data.Utilities.Resources.xml");
            if (resourceStream == null) {
                throw new Exception("Embedded resource 'Tordaza.BowTieXP.Data.Utilities.Resources.xml' not found.");
            }
            return resourceStream;
        }
	
        private const string base64EncodedKey = "REPLACE_WITH_BASE64_AES256_KEY";


        /// <summary>
        /// Finds any "EncryptedData" in the loaded document and decrypt them.
        /// </summary>
        private static void DecryptXmlDocument(XmlDocument xmlDoc) {
            if (xmlDoc == null) throw new ArgumentNullException("xmlDoc");
            // A resource shipped in plain text has nothing to decrypt and needs no key.
            if (xmlDoc.GetElementsByTagName("EncryptedData").Count == 0) return;
 
            using (Aes Key = CreateCryptoProvider()) {
           

            int n = xmlDoc.GetElementsByTagName("EncryptedData").Count;
            for (int i = 0; i < n; i++) {
                    
                // Index 0 each time, because ReplaceData removes the element from the live node
                // list. n is counted before the loop.
                var encryptedElement = xmlDoc.GetElementsByTagName("EncryptedData")[0] as XmlElement;

                // Find the EncryptedData element in the XmlDocument.
                var encryptedData = new EncryptedData();
        
                encryptedData.LoadXml(encryptedElement);

                var encXml = new EncryptedXml();
                var rgbIV = encXml.DecryptData(encryptedData, Key);
                
                // Replace the encrypted keyName within the document with decrypted data
                encXml.ReplaceData(encryptedElement, rgbIV);
            }
        }
        }
        private static Aes CreateCryptoProvider() {
            var aes = Aes.Create(); // Instantiate Key

            // Must decode to 16, 24 or 32 bytes, or the Key setter throws.
            aes.Key = Convert.FromBase64String(base64EncodedKey);

            aes.IV = new byte[16]; // Fixed 16 Length IV

            
            return aes;
        }

    }

}
