/*
 * Keys are handled as groups of eight characters from a 32-symbol alphabet, and each group packs
 * into five bytes; DecodeKey and EncodeKey convert in opposite directions. Byte blocks of 10, 20
 * or 70 bytes are checked in four steps: unmask them in place with an XOR mask, sum them as
 * big-endian 16-bit words, mask them again, and compare the sum with a stored constant. XOR undoes
 * itself, so each Apply method just calls its matching Xor method. ValidateKeyFormat returns a
 * readable message for a malformed key, while DecodeKey only returns null. The static constructor
 * loads the alphabet, and every conversion depends on it.
 */
using System;
using System.Security.Cryptography;

namespace ActionEnumeration
{
public sealed class LicenseKeyValidator
    {
        /// <summary>
        /// Symbol set for key characters: a character's position here is its 5-bit value, so the
        /// conversions need at least 32 entries.
        /// </summary>
        private static char[] alphabet;

        /// <summary>
        /// Runs once, before any static member is used, so the alphabet is filled before DecodeKey,
        /// EncodeKey, ValidateKeyFormat or IndexOfChar reads it.
        /// </summary>
        static LicenseKeyValidator() =>

            alphabet = StringTable.GetResourceString(505388).ToCharArray();
        /// <summary>
        /// 加密
        /// </summary>
        public static void XorMask20A(byte[] data)
        {
            // 每个字节与掩码字节异或
            byte[] cb = new byte[20]; // placeholder
            // Only the first 20 bytes change, so a longer array keeps its tail. A shorter array
            // throws IndexOutOfRangeException partway through, and the bytes before that point
            // stay masked.
            for (int i = 0; i < 20; i++)
            {
                // XOR with the same byte twice gives back the original byte, which is why
                // ApplyMask20A can reuse this method to undo it.
                data[i] = (byte)(data[i] ^ cb[i]);
            }
        }

        /// <summary>
        /// 解密
        /// </summary>
        public static void ApplyMask20A(byte[] data)
        {
            // 还原异或
            XorMask20A(data);
        }

        /// <summary>
        /// 加密
        /// </summary>
        public static void XorMask20B(byte[] data)
        {
            // 每个字节与掩码字节异或
            byte[] cb = new byte[20]; // placeholder
            // Same 20-byte in-place XOR as XorMask20A, with its own mask array;
            // ValidateChecksum20B uses it.
            for (int i = 0; i < 20; i++)
            {
                data[i] = (byte)(data[i] ^ cb[i]);
            }
        }

        /// <summary>
        /// 解密
        /// </summary>
        public static void ApplyMask20B(byte[] data)
        {
            // 还原异或
            XorMask20B(data);
        }

        /// <summary>
        /// 加密
        /// </summary>
        public static void XorMask20C(byte[] data)
        {
            // 每个字节与掩码字节异或
            byte[] cb = new byte[20]; // placeholder
            // Same 20-byte in-place XOR, used by ValidateChecksum20C.
            for (int i = 0; i < 20; i++)
            {
                data[i] = (byte)(data[i] ^ cb[i]);
            }
        }

        /// <summary>
        /// 解密
        /// </summary>
        public static void ApplyMask20C(byte[] data)
        {
            // 还原异或
            XorMask20C(data);
        }

        /// <summary>
        /// 加密
        /// </summary>
        public static void XorMask10A(byte[] data)
        {
            // 每个字节与掩码字节异或
            byte[] cb = new byte[10]; // placeholder
            // Ten-byte variant that changes only data[0] to data[9]. ValidateChecksum10A and
            // ValidateChecksum10B both use it and both require exactly 10 bytes.
            for (int i = 0; i < 10; i++)
            {
                data[i] = (byte)(data[i] ^ cb[i]);
            }
        }

        /// <summary>
        /// 解密
        /// </summary>
        public static void ApplyMask10A(byte[] data)
        {
            // 还原异或
            XorMask10A(data);
        }

        /// <summary>
        /// 加密
        /// </summary>
        public static void XorMask10B(byte[] data)
        {
            // 每个字节与掩码字节异或
            byte[] cb = new byte[10]; // placeholder
            // ValidateChecksum10C uses this to unmask and remask its block.
            for (int i = 0; i < 10; i++)
            {
                data[i] = (byte)(data[i] ^ cb[i]);
            }
        }

        /// <summary>
        /// 解密
        /// </summary>
        public static void ApplyMask10B(byte[] data)
        {
            // 还原异或
            XorMask10B(data);
        }

        /// <summary>
        /// 加密
        /// </summary>
        public static void XorMask10C(byte[] data)
        {
            // 每个字节与掩码字节异或
            byte[] cb = new byte[10]; // placeholder
            for (int i = 0; i < 10; i++)
            {
                data[i] = (byte)(data[i] ^ cb[i]);
            }
        }

        /// <summary>
        /// 解密
        /// </summary>
        public static void ApplyMask10C(byte[] data)
        {
            // 还原异或
            XorMask10C(data);
        }

        /// <summary>
        /// 加密
        /// </summary>
        public static void XorMask70(byte[] data)
        {
            // 每个字节与掩码字节异或
            byte[] cb = new byte[70]; // placeholder
            // Covers a 70-byte block and pairs with ValidateChecksum70.
            for (int i = 0; i < 70; i++)
            {
                data[i] = (byte)(data[i] ^ cb[i]);
            }
        }

        /// <summary>
        /// 解密
        /// </summary>
        public static void ApplyMask70(byte[] data)
        {
            // 还原异或
            XorMask70(data);
        }

        /// <summary>
        /// 加密
        /// </summary>
        public static void XorMask10D(byte[] data)
        {
            // 每个字节与掩码字节异或
            byte[] cb = new byte[10]; // placeholder
            // ValidateChecksum10E uses this.
            for (int i = 0; i < 10; i++)
            {
                data[i] = (byte)(data[i] ^ cb[i]);
            }
        }

        /// <summary>
        /// 解密
        /// </summary>
        public static void ApplyMask10D(byte[] data)
        {
            // 还原异或
            XorMask10D(data);
        }

        /// <summary>
        /// 验证校验和
        /// </summary>
        public static bool ValidateChecksum20A(byte[] data)
        {
            // 验证长度
            if (data.Length != 20) return false;

            // 还原为原始数据
            ApplyMask20A(data);

            // 计算校验和
            ushort sum = 0;
            // At this point the array is unmasked and is read as ten big-endian 16-bit words. The
            // length check above keeps data[i + 1] in range, and a null array throws on
            // data.Length before anything changes.
            for (int i = 0; i < 20; i += 2)
            {
                // Example: bytes 0x12 and 0x34 give high 0x1200 and low 0x34, so value is 0x1234
                // (4660).
                ushort high = (ushort)(data[i] << 8);
                ushort low = data[i + 1];
                ushort value = (ushort)(high + low);
                // The compound assignment narrows back to ushort, so the total wraps modulo 65536
                // instead of growing: 0xFFFF plus 0x0002 leaves 0x0001.
                sum += value;
            }

            // 重新加密回去
            XorMask20A(data);

            // 验证校验和
            if (sum == ExpectedChecksum20A()) return true;
            else return false;
        }

        /// <summary>
        /// 返回期望校验和
        /// </summary>
        public static ushort ExpectedChecksum20A()
        {
            // The sum the unmasked 20-byte block must produce for ValidateChecksum20A to return
            // true.
            return 45022;
        }

        /// <summary>
        /// 验证校验和
        /// </summary>
        public static bool ValidateChecksum20B(byte[] data)
        {
            // 验证长度
            if (data.Length != 20) return false;

            // 还原为原始数据
            ApplyMask20B(data);

            // 计算校验和
            ushort sum = 0;
            // Same word sum as ValidateChecksum20A, taken after unmasking with the 20B mask. The
            // array is masked again before the result is returned, so the caller gets its bytes
            // back unchanged.
            for (int i = 0; i < 20; i += 2)
            {
                ushort high = (ushort)(data[i] << 8);
                ushort low = data[i + 1];
                ushort value = (ushort)(high + low);
                sum += value;
            }

            // 重新加密回去
            XorMask20B(data);

            // 验证校验和
            if (sum ==ExpectedChecksum20B()) return true;
            else return false;
        }

        /// <summary>
        /// 返回期望校验和
        /// </summary>
        public static ushort ExpectedChecksum20B()
        {
            // Target sum for ValidateChecksum20B.
            return 35164;
        }

        /// <summary>
        /// 验证校验和
        /// </summary>
        public static bool ValidateChecksum20C(byte[] data)
        {
            // 验证长度
            if (data.Length != 20) return false;

            // 还原为原始数据
            ApplyMask20C(data);

            // 计算校验和
            ushort sum = 0;
            // Same word sum, over the block unmasked with the 20C mask.
            for (int i = 0; i < 20; i += 2)
            {
                ushort high = (ushort)(data[i] << 8);
                ushort low = data[i + 1];
                ushort value = (ushort)(high + low);
                sum += value;
            }

            // 重新加密回去
            XorMask20C(data);

            // 验证校验和
            if (sum == ExpectedChecksum20C()) return true;
            else return false;
        }

        /// <summary>
        /// 返回期望校验和
        /// </summary>
        public static ushort ExpectedChecksum20C()
        {
            // Target sum for ValidateChecksum20C.
            return 38537;
        }

        /// <summary>
        /// 验证校验和
        /// </summary>
        public static bool ValidateChecksum10A(byte[] data)
        {
            // 验证长度
            if (data.Length != 10) return false;

            // 还原为原始数据
            ApplyMask10A(data);

            // 计算校验和
            ushort sum = 0;
            // Five big-endian words from a 10-byte block. The comparison below tests for
            // inequality but gives the same result as the 20-byte methods.
            for (int i = 0; i < 10; i += 2)
            {
                ushort high = (ushort)(data[i] << 8);
                ushort low = data[i + 1];
                ushort value = (ushort)(high + low);
                sum += value;
            }

            // 重新加密回去
            XorMask10A(data);

            // 验证校验和
            if (sum != ExpectedChecksum10A()) return false;
            else return true;
        }

        /// <summary>
        /// 返回期望校验和
        /// </summary>
        public static ushort ExpectedChecksum10A()
        {
            // Target sum for ValidateChecksum10A.
            return 18454;
        }

        /// <summary>
        /// 验证校验和
        /// </summary>
        public static bool ValidateChecksum10B(byte[] data)
        {
            // 验证长度
            if (data.Length != 10) return false;

            // 还原为原始数据
            ApplyMask10A(data);

            // 计算校验和
            ushort sum = 0;
            // Unmasks and remasks with the 10A mask, the same one ValidateChecksum10A uses; only
            // the expected sum differs.
            for (int i = 0; i < 10; i += 2)
            {
                ushort high = (ushort)(data[i] << 8);
                ushort low = data[i + 1];
                ushort value = (ushort)(high + low);
                sum += value;
            }

            // 重新加密回去
            XorMask10A(data);

            // 验证校验和
            if (sum != ExpectedChecksum10B()) return false;
            else return true;
        }

        /// <summary>
        /// 返回期望校验和
        /// </summary>
        public static ushort ExpectedChecksum10B()
        {
            return 35755;
        }

        /// <summary>
        /// 验证校验和
        /// </summary>
        public static bool ValidateChecksum10C(byte[] data)
        {
            // 验证长度
            if (data.Length != 10) return false;

            // 还原为原始数据
            ApplyMask10B(data);

            // 计算校验和
            ushort sum = 0;
            // This check uses the 10B mask, not a mask named after itself.
            for (int i = 0; i < 10; i += 2)
            {
                ushort high = (ushort)(data[i] << 8);
                ushort low = data[i + 1];
                ushort value = (ushort)(high + low);
                sum += value;
            }

            // 重新加密回去
            XorMask10B(data);

            // 验证校验和
            if (sum != ExpectedChecksum10C()) return false;
            else return true;
        }

        /// <summary>
        /// 返回期望校验和
        /// </summary>
        public static ushort ExpectedChecksum10C()
        {
            return 21913;
        }

        /// <summary>
        /// 验证校验和
        /// </summary>
        public static bool ValidateChecksum10D(byte[] data)
        {
            // 验证长度
            if (data.Length != 10) return false;

            // 还原为原始数据
            ApplyMask10C(data);

            // 计算校验和
            ushort sum = 0;
            // Here the block is unmasked with the 10C mask.
            for (int i = 0; i < 10; i += 2)
            {
                ushort high = (ushort)(data[i] << 8);
                ushort low = data[i + 1];
                ushort value = (ushort)(high + low);
                sum += value;
            }

            // 重新加密回去
            XorMask10C(data);

            // 验证校验和
            if (sum != ExpectedChecksum10D()) return false;
            else return true;
        }

        /// <summary>
        /// 返回期望校验和
        /// </summary>
        public static ushort ExpectedChecksum10D()
        {
            return 35587;
        }

        /// <summary>
        /// 验证校验和
        /// </summary>
        public static bool ValidateChecksum70(byte[] data)
        {
            // 验证长度
            if (data.Length != 70) return false;

            // 还原为原始数据
            ApplyMask70(data);

            // 计算校验和
            ushort sum = 0;
            // Thirty-five words from the 70-byte block. The ushort wrap matters most here, because
            // 35 words can easily add up to more than 65535.
            for (int i = 0; i < 70; i += 2)
            {
                ushort high = (ushort)(data[i] << 8);
                ushort low = data[i + 1];
                ushort value = (ushort)(high + low);
                sum += value;
            }

            // 重新加密回去
            XorMask70(data);

            // 验证校验和
            if (sum != ExpectedChecksum70()) return false;
            else return true;
        }

        /// <summary>
        /// 返回期望校验和
        /// </summary>
        public static ushort ExpectedChecksum70()
        {
            return 54081;
        }

        /// <summary>
        /// 验证校验和
        /// </summary>
        public static bool ValidateChecksum10E(byte[] data)
        {
            // 验证长度
            if (data.Length != 10) return false;

            // 还原为原始数据
            ApplyMask10D(data);

            // 计算校验和
            ushort sum = 0;
            // Here the block is unmasked with the 10D mask.
            for (int i = 0; i < 10; i += 2)
            {
                ushort high = (ushort)(data[i] << 8);
                ushort low = data[i + 1];
                ushort value = (ushort)(high + low);
                sum += value;
            }

            // 重新加密回去
            XorMask10D(data);

            // 验证校验和
            if (sum != ExpectedChecksum10E()) return false;
            else return true;
        }

        /// <summary>
        /// 返回期望校验和
        /// </summary>
        public static ushort ExpectedChecksum10E()
        {
            // Target sum for ValidateChecksum10E.
            return 43781;
        }

        /// <summary>
        /// 返回标签文本
        /// </summary>
        public static string GetLabel()
        {
            // Looks the text up in the string table by numeric id on each call and does not cache
            // it.
            return StringTable.GetResourceString(396833);
        }

        /// <summary>
        /// Returns a fixed value; nothing in this class checks keys against it.
        /// </summary>
        public static int GetMaxLength()
        {
            return 366;
        }

        // 获取Base32字符所在的索引
        private static uint IndexOfChar(char ch)
        {
            // Linear scan over the first 32 alphabet entries. The first match wins, so a repeated
            // character always maps to its earlier position.
            for (int i = 0; i < 32; i++)
                if (alphabet[i] == ch)
                    return (uint)i;
            // A character that is not found gives 0, the same as the first alphabet entry, so
            // callers must check membership first, as DecodeKey does.
            return 0;
        }

        /// <summary>
        /// 将Base32字符串转换为Base32字符的索引组成的字节数组
        /// 每八个Base32字符转换为5字节
        /// </summary>
        /// <param name="key"></param>
        /// <returns></returns>
        public static byte[] DecodeKey(string key)
        {
            // Trims outer whitespace and upper-cases letters before lookup; a null key throws
            // here.
            key = key.Trim().ToUpper();

            // 判断输入密匙是否合法
            string[] s = key.Split(' ');

            //每组有8个字符
            foreach (string item in s)
            {
                // Any group that is not exactly eight characters makes the whole key invalid. Two
                // adjacent spaces produce an empty group, so they also give null.
                if (item.Length != 8)
                    return null;
            }

            // 输出5*输入匙串的组数
            byte[] bytes = new byte[5 * s.Length];
            // Example: a group whose eight characters all sit at index 31 decodes to five 0xFF
            // bytes, since b0 = (31 << 3) + (28 >> 2) = 248 + 7 = 255.
            for (int i = 0; i < s.Length; i++)
            {
                // 判断字符串中是否存在非法字符
                for (int j = 0; j < 8; j++)
                    if (Array.IndexOf<char>(alphabet, s[i][j]) < 0)
                        return null;
                // The eight 5-bit indices form a 40-bit run, read most significant bit first. b0
                // takes all five bits of the first index and the top three bits of the second.
                uint b0 = ((IndexOfChar(s[i][0]) & 0x1F) << 3) + ((IndexOfChar(s[i][1]) & 0x1C) >> 2);
                // b1 spans three characters: the last two bits of the second, all five of the
                // third and the top bit of the fourth.
                uint b1 = ((IndexOfChar(s[i][1]) & 0x03) << 6) + ((IndexOfChar(s[i][2]) & 0x1F) << 1) + ((IndexOfChar(s[i][3]) & 0x10) >> 4);
                uint b2 = ((IndexOfChar(s[i][3]) & 0x0F) << 4) + ((IndexOfChar(s[i][4]) & 0x1E) >> 1);
                // b3 takes the last bit of the fifth, five bits of the sixth and the top two of
                // the seventh. That leaves three bits of the seventh plus all of the eighth for
                // b4.
                uint b3 = ((IndexOfChar(s[i][4]) & 0x01) << 7) + ((IndexOfChar(s[i][5]) & 0x1F) << 2) + ((IndexOfChar(s[i][6]) & 0x18) >> 3);
                uint b4 = ((IndexOfChar(s[i][6]) & 0x07) << 5) + ((IndexOfChar(s[i][7]) & 0x1F));
                // 每个字符串的转换成的字节数组
                bytes[i * 5] = (byte)b0;
                bytes[i * 5 + 1] = (byte)b1;
                bytes[i * 5 + 2] = (byte)b2;
                bytes[i * 5 + 3] = (byte)b3;
                bytes[i * 5 + 4] = (byte)b4;
            }
            // Groups are stored in order, with group i filling bytes 5i to 5i+4. The result is
            // never empty, because Split always yields at least one group.
            return bytes;
        }

        /// <summary>
        /// 验证钥匙字符串的正确性（返回 null 表示正确, 否则为错误信息）
        /// </summary>
        /// <param name="key"></param>
        /// <returns></returns>
        public static string ValidateKeyFormat(string key)
        {
            // Normalises and splits the same way as DecodeKey, so a key passes here exactly when
            // DecodeKey accepts its group lengths and characters.
            key = key.Trim().ToUpper();

            string[] s = key.Split(' ');
            foreach (string item in s)
            {
                // On the first pass this tests the first group, so a bad first group gets this
                // general message rather than the length-specific one.
                if (item.Length != 8) return StringTable.GetResourceString(505181);
                // During the first outer pass this inner loop checks every group and either
                // returns or finishes; later outer passes repeat the same checks.
                for (int i = 0; i < s.Length; i++)
                {
                    // Reached when a later group has the wrong length; its actual length goes into
                    // the message.
                    if (s[i].Length != 8)
                        return string.Format(StringTable.GetResourceString(505256), s[i].Length);
                    for (int j = 0; j < 8; ++j)
                    {
                        // Reported positions are 1-based: a bad third character in the second
                        // group gives 2 and 3.
                        if (Array.IndexOf<char>(alphabet, s[i][j]) < 0)
                            return string.Format(StringTable.GetResourceString(505309), i + 1, j + 1);
                    }
                }
            }
            // Callers must test for null, not for an empty string, to detect a valid key.
            return null;
        }

        /// <summary>
        /// 字节数组转换为传统钥匙字符串
        /// </summary>
        /// <param name="data"></param>
        /// <returns></returns>
        public static string EncodeKey(byte[] data)
        {
            // Only whole 5-byte groups can be encoded. An empty array passes this check, and the
            // loop then returns an empty string.
            if (data == null || data.Length % 5 != 0) return "";

            string s = "";
            for (int i = 0; i < data.Length; i += 5)
            {
                int b0 = data[i + 0];
                int b1 = data[i + 1];
                int b2 = data[i + 2];
                int b3 = data[i + 3];
                int b4 = data[i + 4];
                // Reverses DecodeKey's packing: the 40 bits of five bytes are cut into eight 5-bit
                // indices, most significant first. Five 0xFF bytes give eight indices of 31.
                int idx1 = (int)(b0 & 0xF8) >> 3;
                int idx2 = (int)((b0 & 0x07) << 2) + (int)(b1 >> 6);
                int idx3 = (int)(b1 & 0x3E) >> 1;
                int idx4 = (int)((b1 & 0x01) << 4) + (int)(b2 >> 4);
                int idx5 = (int)((b2 & 0x0F) << 1) + (int)(b3 >> 7);
                int idx6 = (int)(b3 & 0x7C) >> 2;
                int idx7 = (int)((b3 & 0x03) << 3) + (int)(b4 >> 5);
                int idx8 = (int)(b4 & 0x1F);
                // Each index is below 32 by construction, so it stays within the 32 alphabet
                // entries the conversions rely on.
                s += alphabet[idx1].ToString();
                s += alphabet[idx2].ToString();
                s += alphabet[idx3].ToString();
                s += alphabet[idx4].ToString();
                s += alphabet[idx5].ToString();
                s += alphabet[idx6].ToString();
                s += alphabet[idx7].ToString();
                s += alphabet[idx8].ToString();
                // A separator from the string table is appended after every group, including the
                // last.
                s += StringTable.GetResourceString(3451);
            }
            return s;
        }
    }
}
