/*
 * Turns terminology tokens in text into this case file's active type and property wording, and
 * manages the user data key definitions kept per entity type in userDataKeysByType. ToTerm scans
 * the text with termPattern and splits each match into a type name plus either a property name or
 * a one-letter wording specifier. It then looks up the type's TypeDescription through
 * GetTypeDescriptionObject and substitutes the resulting wording into a copy of the text. The user
 * data methods compare key names after trimming trailing white space, through KeyNamesEqual.
 * Reordering rewrites the stored list in place, records a ReorderUserDataKeysCommand with
 * CommandManager and then raises OnUserDataKeyOrderChanged; adding a key goes through
 * InsertUserDataKey to InternalAddUserDataDefinition.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using Tordaza.BowTieXP.Notifications;

namespace Tordaza.BowTieXP.Data
{
    public partial class BowTieCaseFile
	{
		#region Methods

		#region ToTerm
		public string ToTerm(string text)
		{
			return ToTerm(text, false);
		}
		/// <summary>
		/// Returns a new string and leaves text unchanged. When throwResolvingExceptions is false,
		/// an unresolved type or property is written to the console as a warning and its token
		/// stays in the result.
		/// </summary>
		public string ToTerm(string text, bool throwResolvingExceptions)
		{
			string result = text;

			// Per-call cache, so a type named by many tokens has its description fetched only
			// once.
			var typeDescriptionDic = new Dictionary<Type, TypeDescription>();

			foreach (Match m in termPattern.Matches(text))
			{
                // Reset for every match. It is set by the "@pl:" form, or by an 'l' after the
                // short specifier, and makes the replacement lowercase unless keepTermCase is set.
                bool propertyInitialChar = false;
                foreach (Capture c in m.Groups[0].Captures)
				{
					// get the data from the regex element
					string wholePatternString = c.Value;
					string entityTypeName = "";
					string propertyName = "";
					string typePropertyName = "";
					string typePropertyNameSpecifier = "";

					if (wholePatternString.IndexOf("@pl:") >= 0)
					{
						int split = wholePatternString.LastIndexOf("@pl:"); // skip if '@' is part of a type name
						// Both substrings drop the first and last character of the match, which
						// enclose the token. Example: a 20-character match with "@pl:" at index 7
						// gives a type name from indices 1 to 6 and an 8-character property name
						// from indices 11 to 18.
						propertyName = wholePatternString.Substring(split + 4, wholePatternString.Length - split - 5);
						entityTypeName = wholePatternString.Substring(1, split - 1);
						propertyInitialChar = true;
						typePropertyNameSpecifier = "";
					}
					else if (wholePatternString.IndexOf("@p:") >= 0)
					{
						int split = wholePatternString.LastIndexOf("@p:"); // skip if '@' is part of a type name
						// Same cut as the "@pl:" form, shifted by one for the shorter marker; no
						// lowercase request comes from this form.
						propertyName = wholePatternString.Substring(split + 3, wholePatternString.Length - split - 4);
						entityTypeName = wholePatternString.Substring(1, split - 1);
						typePropertyNameSpecifier = "";
					}
					else
					{
						// Short form: the character right after the last '@' selects the wording
						// ("m" plural, "s" singular, "a" abbreviated), and the character after it
						// asks for lowercase when it is 'l'.
						int split = wholePatternString.LastIndexOf("@"); // skip if '@' is part of a type name
						typePropertyNameSpecifier = wholePatternString[split + 1].ToString();
						entityTypeName = wholePatternString.Substring(1, split - 1);
						propertyName = "";
						typePropertyNameSpecifier = wholePatternString[split + 1].ToString();
						propertyInitialChar = wholePatternString[split + 2] == 'l';  // true if property is lowercase
					}

					// get the type by name
					TypeDescription typeDescription = null;
					Type type = AllEntityTypes.GetTypeByName(entityTypeName);
					if (type == null)
					{
						if (throwResolvingExceptions) throw new ApplicationException(String.Format("Cannot resolve type '{0}' in terminology", entityTypeName));
						Console.WriteLine("WARNING ToTerm can't resolve type '{0}'.",entityTypeName);
					}
					else
					{
						if (typeDescriptionDic.ContainsKey(type))
						{
							typeDescription = typeDescriptionDic[type];
						}
						else
						{
							// GetTypeDescriptionObject throws for a type the store has no
							// description for. This call is outside any try, so that case throws
							// even when throwResolvingExceptions is false.
							typeDescription = GetTypeDescriptionObject(type);
							typeDescriptionDic.Add(type, typeDescription);
						}
					}
					// Fallback value. If the type or property cannot be resolved, or the specifier
					// is not m, s or a, the token is replaced by its own text.
					typePropertyName = c.Value;
					if (typeDescription != null)
					{
						if (typePropertyNameSpecifier != "")
						{
							switch (typePropertyNameSpecifier)
							{
								case "m":
									typePropertyName = typeDescription.ActivePluralDescription;
									break;
								case "s":
									typePropertyName = typeDescription.ActiveDescription;
									break;
								case "a":
									typePropertyName = typeDescription.ActiveAbbreviatedDescription;
									break;
							}
						}
						else
						{
							try
							{
								typePropertyName = typeDescription.GetPropertyDescription(propertyName);
							}
							catch (Exception e)
							{
								if (throwResolvingExceptions) throw;
								Console.WriteLine("WARNING ToTerm can't resolve property '{0}.{1}': {2}", entityTypeName, propertyName, e.Message);
							}
						}
					}

					if (propertyInitialChar)
					{
						// Also applies to the fallback, so a kept token text can come out
						// lowercased.
						if (!keepTermCase) typePropertyName = typePropertyName.ToLower();
					}

					// String.Replace swaps every occurrence. A token that appears twice is
					// therefore replaced at its first match, and the later identical match finds
					// nothing left to change.
					result = result.Replace(c.Value, typePropertyName);
				}
			}
			typeDescriptionDic.Clear();
			typeDescriptionDic = null;
			return result;
		}
		#endregion
		
		#region UserDataKeyExists
		public bool UserDataKeyExists(Type entityType, string keyName)
		{
			// TrimEnd with an empty array strips trailing white space, so "Owner " and "Owner"
			// count as the same key; a null name stays null.
			string trimmedKeyName = keyName?.TrimEnd(Array.Empty<char>());
			// A type with no registered definitions has no keys.
			if (!userDataKeysByType.TryGetValue(entityType, out List<UserDataDefinition> defs)) return false;
			foreach (var def in defs)
			{
				if (KeyNamesEqual(def.KeyName, trimmedKeyName)) return true;
			}
			return false;
		}

		/// <summary>
		/// Internal access to skipUserDataKeyExistChecks; only this class can change it.
		/// </summary>
		internal bool SkipUserdataKeyExistAsserts {
			get
			{
				return skipUserDataKeyExistChecks;
			}
			private set
			{
				skipUserDataKeyExistChecks = value;
			}
		}
		#endregion
		
		#region GetUserDataKeys
		/// <summary>
		/// Key names come out in the stored list order, which GetUserDataKeyIndex counts against.
		/// An unregistered type yields an empty array.
		/// </summary>
		public string[] GetUserDataKeys(Type t)
		{
			if (userDataKeysByType.ContainsKey(t))
			{
				var types = userDataKeysByType[t];
				var keys = new List<string>();
				foreach (var def in types) keys.Add(def.KeyName);
				return keys.ToArray();
			}
			else
			{
				return new string[0];
			}
		}
		#endregion

		#region GetUserDataDefinitions
		public UserDataDefinition[] GetUserDataDefinitions(Type t)
		{
			if (userDataKeysByType.ContainsKey(t))
			{
				var defs = userDataKeysByType[t];
				// ToArray returns a new array, so callers cannot reorder or resize the stored
				// list, although they share the definition objects.
				return defs.ToArray();
			}
			else
			{
				return new UserDataDefinition[0];
			}
		}
		#endregion
		
		#region GetUserDataDisplayNameFor
		public string GetUserDataDisplayNameFor(Type t, string userDataKeyName)
		{
			string trimmedKeyName = userDataKeyName?.TrimEnd(Array.Empty<char>());
			var userDataDefinitions = GetUserDataDefinitions(t);
			foreach (var def in userDataDefinitions)
			{
				if (KeyNamesEqual(def.KeyName, trimmedKeyName)) return def.DisplayName;
			}
			// Also thrown for an unregistered type, since its definition array is empty. The
			// message shows the key as passed in, before trimming.
			throw new ApplicationException("UserDataKeyName '" + userDataKeyName + "' does not exist for type '" + t.Name + "'");
		}

		public string GetUserDataDisplayNameFor(Entity e, string userDataKeyName)
		{
			// Uses the entity's runtime type, so a subclass is looked up under its own
			// registration.
			Type t = e.GetType();
			return GetUserDataDisplayNameFor(t, userDataKeyName);

		}
		#endregion

		#region GetUserDataKeyIndex
		/// <summary>
		/// Finds the index of a specific userdata entry. If userdatakey isn't found, -1 is returned
		/// </summary>
		/// <param name="key">The UserDataKey string to find</param>
		/// <param name="t">Which type to find the UserDataKey in</param>
		/// <returns></returns>
		internal int GetUserDataKeyIndex(string key, Type t)
		{
			// Trailing white space is ignored here as well, so the index of "Owner " equals that
			// of "Owner".
			string trimmedKeyName = key?.TrimEnd(Array.Empty<char>());
			var defs = GetUserDataKeys(t);
			for (int i = 0; i < defs.Length; i++)
			{
				if (KeyNamesEqual(trimmedKeyName, defs[i])) return i;
			}
			return -1;
		}
		#endregion

		#region SetUserDataKeyOrderForType
		public void SetUserDataKeyOrderForType(Type t, List<string> newKeyOrder)
		{
			AssertKeyExists();
			if (!userDataKeysByType.ContainsKey(t)) throw new ApplicationException("Type not registered in UserData keys");
			var defs = userDataKeysByType[t];
			var oldOrder = new List<string>();
			// Count check plus containment. With keys A, B, C the order C, A, B passes, while A, B
			// or A, B, D is rejected.
			if (newKeyOrder.Count != defs.Count) throw new ApplicationException("user data keys - cannot reorder, not all keys given");
			foreach (var def in defs)
			{
				oldOrder.Add(def.KeyName);
				if (!newKeyOrder.Contains(def.KeyName))
					throw new ApplicationException("user data keys - cannot reorder, not all keys given");
			}

			// The stored list is cleared and refilled in place, so the dictionary keeps the same
			// list object, and the snapshot supplies the definitions to re-add. Example: A, B, C
			// with new order C, A, B leaves the list as C, A, B and oldOrder as A, B, C.
			var origDefList = new List<UserDataDefinition>(defs);
			defs.Clear();
			//Now create the new list
			foreach (string s in newKeyOrder)
			{
				foreach (var def in origDefList)
				{
					if (def.KeyName == s) defs.Add(def);
				}
			}
			// The command gets both orders only after the list has changed; listeners are notified
			// last.
			Command command =
				new ReorderUserDataKeysCommand(this, t, oldOrder, newKeyOrder);
			CommandManager.Inst.AddCommand(command);

			OnUserDataKeyOrderChanged(t, oldOrder, newKeyOrder);
		}
		#endregion
		
		#region AddUserDataKey
		public  void AddUserDataKey(Type entityType, string  keyName, string defaultValue = "", bool hideFromUI = false, string displayName = "")
		{
			// Passes -1 as the index; whatever InternalAddUserDataDefinition does with it decides
			// where the key lands.
			InsertUserDataKey(entityType, keyName, -1, defaultValue, hideFromUI, displayName);
		}

		public  int InsertUserDataKey(Type entityType, string key, int index, string defaultValue = "", bool hideFromUI = false, string displayName = "")
		{
			// Builds a definition from the arguments and returns the value
			// InternalAddUserDataDefinition gives back.
			AssertKeyExists();
			var def = new UserDataDefinition(entityType,key);
			def.HideFromUI = hideFromUI;
			def.DisplayName = displayName;
			def.DefaultValue = defaultValue;
			return InternalAddUserDataDefinition(def, index);
		}
		#endregion
		
		#endregion
	}
}
