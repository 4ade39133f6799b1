/*
 * Supplies localized text for color and pattern editing, color buttons, hatch choices and
 * date-time format selection as static read-only properties. Each property gets its resource key
 * from StringTable, then asks the lazily created ResourceManager for that key in the culture held
 * by Culture. While Culture is null, ResourceManager falls back to the current UI culture.
 */
namespace ActionEnumeration
{
	[System.Diagnostics.DebuggerNonUserCode, System.CodeDom.Compiler.GeneratedCode("System.Resources.Tools.StronglyTypedResourceBuilder", "17.0.0.0")]
    internal sealed class StringResources4
	{
		/// <summary>
		/// Created on the first read of ResourceManager and reused for every later lookup.
		/// </summary>
		private static System.Resources.ResourceManager _resourceManager;

		/// <summary>
		/// Null until Culture is set; every property getter passes it to GetString.
		/// </summary>
		private static System.Globalization.CultureInfo _culture;

		internal StringResources4()
		{
		}

        internal static string ColorAndPatternEdit_Choose
		{
			get
			{
				// If the resources hold no entry for this key, GetString returns null, so callers
				// can receive null.
				return ResourceManager.GetString(StringTable.GetResourceString(241644), _culture);
			}
		}

		internal static string ColorAndPatternEdit_ColorsAndPattern
		{
			get
			{
				return ResourceManager.GetString(StringTable.GetResourceString(241697), _culture);
			}
		}

        internal static string ColorAndPatternEdit_ExampleText
		{
			get
			{
				return ResourceManager.GetString(StringTable.GetResourceString(241770), _culture);
			}
		}

        internal static string ColorButton_Automatic
		{
			get
			{
				return ResourceManager.GetString(StringTable.GetResourceString(241833), _culture);
			}
		}

        internal static string ColorButton_MoreColors
		{
			get
			{
				return ResourceManager.GetString(StringTable.GetResourceString(241876), _culture);
			}
		}

        internal static string HatchDialog_NoneSolid
		{
			get
			{
				return ResourceManager.GetString(StringTable.GetResourceString(241921), _culture);
			}
		}

		internal static string SelectDateTimeFormatForm_CustomFormat
		{
			get
			{
				return ResourceManager.GetString(StringTable.GetResourceString(241964), _culture);
			}
		}

		internal static string SelectDateTimeFormatForm_FormatSpecifier
		{
			get
			{
				return ResourceManager.GetString(StringTable.GetResourceString(242039), _culture);
			}
		}

		[System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Advanced)]
		internal static System.Resources.ResourceManager ResourceManager
		{
			get
			{
				if (object.ReferenceEquals(_resourceManager, null))
				{
					// The base name of the embedded resources also comes from StringTable, and
					// resources are read from the assembly that defines this class.
					System.Resources.ResourceManager resourceManager = new System.Resources.ResourceManager(StringTable.GetResourceString(241573), typeof(StringResources4).Assembly);
					_resourceManager = resourceManager;
				}
				return _resourceManager;
			}
		}

		[System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Advanced)]
		internal static System.Globalization.CultureInfo Culture
		{
			get
			{
				return _culture;
			}
			// A new culture affects only strings read after the change, not strings already
			// returned.
			set
			{
				_culture = value;
			}
		}
	}
}
