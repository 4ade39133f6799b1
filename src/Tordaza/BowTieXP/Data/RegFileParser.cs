using System;
using System.ComponentModel;
using System.IO;
using Microsoft.Win32;
using System.Text;
using System.Collections.Generic;

namespace Tordaza.BowTieXP.Data {
	public class RegFileParser {
		#region Event Arg Classes

		public delegate void ParsedKeyEventHandler(object sender, ParsedKeyEventArgs e);
		public class ParsedKeyEventArgs : CancelEventArgs {
			protected string keyName;
			public ParsedKeyEventArgs(string keyName) { this.keyName = keyName; }
			public string KeyName { get { return keyName; } }
		}
		public delegate void ParsedValueEventHandler(object sender, ParsedValueEventArgs e);
		public class ParsedValueEventArgs : CancelEventArgs {
			protected string valueName;
			protected RegistryValueKind valueKind;
			protected object value;
			public ParsedValueEventArgs(string valueName, RegistryValueKind valueKind, object value) { this.valueName = valueName; this.valueKind = valueKind; this.value = value; }
			public string ValueName { get { return valueName; } }
			public RegistryValueKind ValueKind { get { return valueKind; } }
			public object Value { get { return value; } }
		}

		#endregion

		#region Private Exception Classes

		class RegFileParseException : ApplicationException {
			int line, column;
			public RegFileParseException(int line, int column, string message)
				: base(message) { this.line = line; this.column = column; }
			public int Line { get { return line; } }
			public int Column { get { return column; } }
			/// <summary>
			/// Line and column are stored zero-based, so both are shown plus one.
			/// </summary>
			public override string ToString() { return String.Format("Registry File Parse Exception on line {0} character {1}: \n{2}\n\nStack Trace:\n{3}", Line + 1, Column + 1, Message, base.ToString()); }
		}

		#endregion

		#region Public Methods
		/* Default Constructor */
		public RegFileParser() { }
		public void ParseFile(string filename) {
			string data = File.ReadAllText(filename);
			Parse(data);
		}
		public void Parse(Stream stream) { // From a stream...
			StreamReader reader = new StreamReader(stream);
			string data = reader.ReadToEnd();
			Parse(data);
		}
		/// <summary>
		/// This is the inverse of the escapes ParseString accepts. For example, a"b becomes a\"b.
		/// The extra 128 capacity leaves room for the inserted backslashes.
		/// </summary>
		public static string Escape(string str) { // Insert \ before \ and " will be escaped
			StringBuilder sb = new StringBuilder(str.Length + 128);
			for (int i = 0; i < str.Length; i++) {
				if (str[i] == '\\')
					sb.Append('\\').Append('\\');
				else if (str[i] == '\"') sb.Append('\\').Append('\"');
				else sb.Append(str[i]);
			}
			return sb.ToString();
		}
		#endregion

		#region Events
		public event EventHandler ParseStarted;
		private void OnParseStarted() { OnParseStarted(this, EventArgs.Empty); }

		private void OnParseStarted(object sender, EventArgs e) { // Fire ParseStarted Event
			if (ParseStarted != null) ParseStarted(sender, e);
		}
		public event EventHandler ParseEnded;
		private void OnParseEnded() { OnParseEnded(this, EventArgs.Empty); }

		private void OnParseEnded(object sender, EventArgs e) { // Fire ParseEnded Event
			if (ParseEnded != null) ParseEnded(sender, e);
		}
		public event ParsedKeyEventHandler ParsedKey;
		private bool OnParsedKey(string keyName) { return OnParsedKey(this, new ParsedKeyEventArgs(keyName)); }

		private bool OnParsedKey(object sender, ParsedKeyEventArgs e) {
			// Fire ParsedKey Event - returns false by default. If it's cancelled, CancelEventArgs.Cancel becomes true.
			if (ParsedKey != null) ParsedKey(sender, e);
			// With no handler attached, Cancel stays false and parsing continues.
			return e.Cancel;
		}
		public event ParsedValueEventHandler ParsedValue;
		private bool OnParsedValue(string valueName, RegistryValueKind valueKind, object value) {
			return OnParsedValue(this,
				new ParsedValueEventArgs(valueName, valueKind, value));
		}

		private bool OnParsedValue(object sender, ParsedValueEventArgs e) {
			// Fire ParsedValue Event - returns false by default - cancelling the current key sets cancel event argument to true (it's copied to return value)
			if (ParsedValue != null) ParsedValue(sender, e);
			return e.Cancel;
		}
		#endregion

		#region Main Procedures

		public void Parse(string file) {
			string[] lines = file.Split('\n');
			// Splitting on '\n' and then trimming '\r' handles both LF and CRLF line endings.
			for (int i = 0; i < lines.Length; i++) lines[i] = lines[i].Trim('\n', '\r'); // Trim leading and trailing newline chars

			// The header must match exactly, with no leading or trailing spaces.
			if (lines[0] != "Windows Registry Editor Version 5.00") { // Check for valid format
				throw new RegFileParseException(0, 0, "File header not found"); // Not a valid Windows 2000/XP/2003/Vista Registry Editor file
			}

			OnParseStarted(); // Fire pre-parse event

			// Value events carry only the value name, so handlers that need the owning key must
			// remember the last ParsedKey themselves.
			string currentKey = ""; // Key that these values are needed by

			for (int i = 1; i < lines.Length; i++) // Line 0 was Version (which was already checked for)
			{
				if (lines[i].Length == 0) continue; // Empty line - skip!
				// A line counts as a comment only when ';' is its first character.
				if (lines[i][0] == ';') continue; // Comment - next line

				if (lines[i][0] == '[') { // New Current Key
					int close = lines[i].IndexOf(']', 1); // Check for end of keyname (']')
					if (close < 0) throw new RegFileParseException(i, 1, "End of key name (']') not found");

					// For "[HKEY_X]", close is 7, and Substring(1, 6) gives the text between the
					// brackets.
					currentKey = lines[i].Substring(1, close - 1); // Set new current key
					ValidateKeyName(currentKey, i, 1);
					bool cancel = OnParsedKey(currentKey);
					// Cancelling leaves only the loop, so ParseEnded still fires after a handler
					// cancels; the same holds for values below.
					if (cancel) break; // Cancel entire parse
				} else { // Found a new value - could be on this line or following lines.  The key was //    already determined....
					int j = 0;
					string name = "";
					// j is 0 here, so a value name must start in the first column. Leading
					// whitespace is rejected.
					if (lines[i][j] == '\"') { // Start of name
						int close = lines[i].IndexOf('\"', j + 1); // End of name
						if (close < 0) throw new RegFileParseException(i, j, "End of value name (closing quote) not found");
						// The name lies between the quote at index 0 and the closing quote. For
						// "ab"=..., close is 3, which gives Substring(1, 2) = "ab".
						name = lines[i].Substring(1, close - 1); // Set new value name
						j = close + 1;
					} else if (lines[i][j] == '@') { // Default
						// The default value is reported with the name "@".
						name = "@";
						j++;
					} else { throw new RegFileParseException(i, j, "Did not find start of value name (opening quote)"); }

					// Past the name, now check for '='
					if (lines[i][j] != '=') throw new RegFileParseException(i, j, "Did not find assignment operator (equals sign)");
					j++;

					// i is passed by reference because hex data can continue onto following lines.
					// The outer loop then resumes after the last continuation line, so those lines
					// are never read as new values.
					ParseDataAssignment(lines, ref i, ref j, out RegistryValueKind type, out object value);

					// Our value should be complete - call event
					bool cancel = OnParsedValue(name, type, value);
					if (cancel) break; // Cancel entire parse
				}
			}

			OnParseEnded(); // Fire post-parse event
		}
		static void ValidateKeyName(string key, int line, int column) // Check for registry key conventions (unallowed chars, etc)
		{
			// A leading '-' marks a key deletion, which this parser refuses.
			if (key[0] == '-') throw new RegFileParseException(line, column, "Key deletion not supported");

			for (int i = 0; i < key.Length; i++) {
				// Only printable ASCII from 32 to 126 is allowed, and '*' and '?' are excluded.
				if (key[i] < 32 || key[i] >= 127 || key[i] == '*' || key[i] == '?')
					throw new RegFileParseException(line, column + i, "Illegal character found in key name");
			}
		}
		// Parse a data assignment starting at the current position
		// Either on this line or later lines if the ends with '\'
		private void ParseDataAssignment(string[] lines, ref int i, ref int j, out RegistryValueKind type, out object value) {
			if (lines[i][j] == '\"') // String (REG_SZ)
			{
				ParseString(lines, i, ref j, out type, out string st);
				value = st;
			} else if (lines[i].Substring(j).StartsWith("dword"))
			// DWORD (REG_DWORD)
			{
				ParseDword(lines, i, ref j, out type, out uint st);
				value = st;
			} else if (lines[i].Substring(j).StartsWith("hex"))
			// hex(n) - Hex data of certain registry type (types 0 - 11)
			{
				ParseHex(lines, ref i, ref j, out type, out byte[] st);
				value = st;
			} else {
				throw new RegFileParseException(i, j, "Unrecognized value kind - syntax error");
			}
		}
		// Parse REG_SZ
		#region Advanced Data Parsing Procedures
		private void ParseString(string[] lines, int i, ref int j, out RegistryValueKind type, out string value) {
			StringBuilder sb = new StringBuilder(lines[i].Length - j);
            j = j + 1; // Step over the quote

            while (j < lines[i].Length) {
                char c = lines[i][j++];
                // Only \" and \\ are accepted as escapes. Any other backslash sequence is an
                // error.
                if (c == '\\') {
                    if (j < lines[i].Length && lines[i][j] == '\"') {
                        c = '\"';
                        j = j + 1;
                    } else if (j < lines[i].Length && lines[i][j] == '\\') {
                        c = '\\';
                        j = j + 1;
                    } else throw new RegFileParseException(i, j, "Unrecognized escape sequence");
                } else
                if (c == '\"') break; // End of string

                sb.Append(c);
            }
            // If no closing quote is found, the string runs to the end of the line.
            type = RegistryValueKind.String;
      value = sb.ToString();
    }
		// Parse DWORD
		private void ParseDword(string[] lines, int i, ref int j, out RegistryValueKind type, out uint value) {
			// Moves past the five letters of "dword".
			j = j + 5; // Strip off "dword" 
			if (lines[i][j] != ':') throw new RegFileParseException(i, j, "Expected a ':' after a dword type declaration");
            j = j + 1;

            if (lines[i].Length - j <= 6) throw new RegFileParseException(i, j, "Prematurely terminated dword hex string");
            uint st = ReadHexDword(lines, i, ref j); // This helper function advances j to the end of the word entry
            type = RegistryValueKind.DWord;
      value = st;
    }
		// Parse hex(n) - Could be many different types
		private void ParseHex(string[] lines, ref int i, ref int j, out RegistryValueKind type, out byte[] value) {
			j = j + 3; // Strip "hex"
			int n;
			// Only a single hex digit fits between the parentheses, so n is 0 to 15. For example,
			// "hex(7):" is a multi-string and "hex(b):" is a QWord. A bare "hex:" is taken as
			// binary.
			if (lines[i][j] == '(' && lines[i][j + 2] == ')') {
                j = j + 1;
                n = ReadHexNibble(lines, i, ref j); // This advances j
                j = j + 1;
            }
			else n = 3; // Binary (REG_BINARY)
			
			switch (n)
			{
				case 1: type = RegistryValueKind.String; break;
				case 2: type = RegistryValueKind.ExpandString; break;
				case 3: type = RegistryValueKind.Binary; break;
				case 4: type = RegistryValueKind.DWord; break;
				case 7: type = RegistryValueKind.MultiString; break;
				case 11: type = RegistryValueKind.QWord; break;
				// Kinds 0, 5, 6, 8, 9, 10 and 12 to 15 end the parse with an error instead of
				// being skipped.
				default: throw new RegFileParseException(i, j, String.Format("Unsupported hex(n) type {0}", n));
			}

            if (lines[i][j] != ':') throw new RegFileParseException(i, j, "Expected a ':' after a hex(n) type declaration");
            j = j + 1;

            List<byte> data = new List<byte>(2048); 
			// At least two characters must remain to hold one hex byte.
			while ((j + 1) < lines[i].Length) {
                data.Add(ReadHexByte(lines, i, ref j));
                if (j >= lines[i].Length || lines[i][j] != ',')
                    break; // We do not validate that the last character of this line is not a ',' or end-of-file
                j = j + 1;

                // A comma followed by the end of the line or a backslash means the data continues.
                // Parsing moves to column 0 of the next line and skips its leading spaces.
                if (j >= lines[i].Length || (lines[i][j] == '\\')) { // Line continuation
          i = i + 1; j = 0;
                    while (lines[i][j] == ' ')
                        j = j + 1; // Skip leading spaces
                }
            }
            // Every hex kind is returned as raw bytes, even when the kind is String, DWord or
            // QWord. Handlers must decode the bytes themselves, guided by ValueKind.
            value = data.ToArray();
    }

		// DWORD only - 4 bytes * two chars per byte = 8 chars
		uint ReadHexDword(string[] lines, int i, ref int j) {
			if (j + 8 > lines[i].Length) throw new RegFileParseException(i, j, "Parse error - early terminated dword - length should be 8 chars");

			// Big Endian ordering of these bytes
			uint highest = ReadHexByte(lines, i, ref j);  // This is the left most hex value - by nature, it is the highest
			uint higher = ReadHexByte(lines, i, ref j); // second
			uint lower = ReadHexByte(lines, i, ref j); // third
			uint lowest = ReadHexByte(lines, i, ref j); // fourth and last

			// Shift into place
			highest <<= 24;
			higher <<= 16;
			lower <<= 8;

			// Add together
			return highest + higher + lower + lowest;
		}
		// Single byte hex value - two nibbles
		byte ReadHexByte(string[] lines, int i, ref int j) {
			if (j + 2 > lines[i].Length) throw new RegFileParseException(i, j, "Parse error - early terminated byte - length should be 2 chars");

			byte upper = ReadHexNibble(lines, i, ref j); // This is the left most hex value - by nature, it is the highest (ie. hex 30 == 48)
			byte lower = ReadHexNibble(lines, i, ref j); // Next least significant value
			// For example, "2c" gives 2 * 16 + 12 = 44.
			return (byte)((upper * 16) + lower);
		}
		// Part of a byte, or hex character (can be 0-9, A-F, or a-f, and convert to integer 0-15)
		byte ReadHexNibble(string[] lines, int i, ref int j) {
			byte b = 0x00;
			if (lines[i][j] >= '0' && lines[i][j] <= '9') b = (byte)(lines[i][j] - '0');
			else if (lines[i][j] >= 'A' && lines[i][j] <= 'F') b = (byte)((lines[i][j] - 'A') + 10);
			else if (lines[i][j] >= 'a' && lines[i][j] <= 'f') b = (byte)((lines[i][j] - 'a') + 10);
			else throw new RegFileParser.RegFileParseException(i, j, "Parse error in hex nibble");
			j = j + 1; // Advance
			return b;
		}

		#endregion
		#endregion
	}
}
