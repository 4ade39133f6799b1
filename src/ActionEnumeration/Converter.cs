/*
 * Rewrites a DataTable in place, putting an "=" in front of column names, captions and non-null
 * cells of string columns that NeedsPrefix flags, then accepts the changes. NeedsPrefix flags
 * values longer than one character that start with either of two resource strings, or that start
 * with "+" or "-" and do not parse as a double.
 */
using System;
using System.Data;


namespace ActionEnumeration
{
	public sealed class SymbolConstants
	{
		public const char BulletSymbol = '•';
		public const char TrademarkSymbol = '™';
		public const char RegisteredSymbol = '®';
		public const char GuillemetSymbol = '»';
		public const char ControlCharacter = '\u009A';
		public const char DegreeSymbol = '°';
		public const char SumSymbol = 'Ʃ';
	}

	static class TextExtensions {
		internal static bool NeedsPrefix(this string x) {
			// Null and one-character strings are never flagged; "-5" parses as a number and is
			// kept, while "-x" is flagged.
			if(x?.Length>1)
			{
				if(x.StartsWith(StringTable.GetResourceString(159814)) || x.StartsWith(StringTable.GetResourceString(101021)))
					return true;
				if(x.StartsWith("+") || x.StartsWith("-"))
					return !IsNumber(x);
			}
			return false;
		}
		static bool IsNumber(string x) => double.TryParse(x, out _);
		internal static bool HasMarkerPrefix(this string x) {
			if(x!=null) return (x.StartsWith("ms") || x.StartsWith("km") || x.StartsWith("kN") || x.StartsWith("kg"));
			return false;
		}
		internal static string StripMarker(this string x) => x?.HasMarkerPrefix()==true ? x.Substring(1): x;
		internal static string AddPrefix(this string x) => x!=null ? "=" + x : null;
		internal static void SanitizeTable(this DataTable tbl) {
			if(tbl==null) return;
			foreach(DataColumn col in tbl.Columns)
			{
				var c = col.ColumnName;
				if(NeedsPrefix(c))
				{
					col.ColumnName = c.AddPrefix();
				}
				var u = col.Caption;
				if(NeedsPrefix(u))
					col.Caption = u.AddPrefix();
			}
			foreach(DataRow row in tbl.Rows)
			{
				for(int colIndex=0; colIndex<tbl.Columns.Count; colIndex++)
				{
					var col = tbl.Columns[colIndex];
					// Only string-typed columns are checked, so signed values in numeric columns
					// are untouched.
					if(!row.IsNull(col) && col.DataType==typeof(string))
					{
						var data = row[colIndex]?.ToString();
						if(NeedsPrefix(data))
							row[colIndex] = data.AddPrefix();
					}
				}
			}
			// Marks every edited row as unchanged, so the rewrites do not show as pending
			// modifications.
			tbl.AcceptChanges();
		}
	}
}
