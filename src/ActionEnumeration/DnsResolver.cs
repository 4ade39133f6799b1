using System;
using System.ComponentModel;
using System.Collections.Generic;
using System.Runtime.InteropServices;

namespace ActionEnumeration
{

	// http://www.pinvoke.net/default.aspx/dnsapi/DnsRecordListFree.html
	// http://www.pinvoke.net/default.aspx/dnsapi/DnsQuery.html
	// http://www.pinvoke.net/default.aspx/Enums.DNS_RECORD_TYPE
	// http://www.pinvoke.net/default.aspx/Enums.DNS_QUERY_OPTIONS
	// http://www.pinvoke.net/default.aspx/Structures/DnsSrvData.html
	// http://www.pinvoke.net/default.aspx/Structures/DnsRecord.html
	public sealed class DnsResolver
	{
		[DllImport ("dnsapi", EntryPoint = "DnsQuery_W", CharSet = CharSet.Unicode, ExactSpelling = true, SetLastError = true)]
		private static extern int DnsQuery ([MarshalAs (UnmanagedType.VBByRefStr)] ref string domain, DnsRecordType types, DnsQueryOptions options, int DnsServerIpAddressesArray, ref IntPtr poRecord, int reserved);

		[DllImport ("dnsapi", CharSet = CharSet.Auto, SetLastError = true)]
		static extern void DnsRecordListFree (IntPtr pRecordList, int freeType);

		/// <summary>
		/// Field order and types must match the native record layout, because PtrToStructure and
		/// the StringArray offset rely on it.
		/// </summary>
		[StructLayout (LayoutKind.Sequential)]
		private struct DnsRecord
		{
			public IntPtr Next;
			public string Name;
			public short Type;
			public short DataLength;
			public int Flags;
			public int Ttl;
			public int Reserved;
			public int StringCount;
			public IntPtr StringArray;
		};

		private enum DnsRecordType : int
		{
			Txt = 16
		};

		private enum DnsQueryOptions : int
		{
			Standard = 0,
			AcceptTruncatedResponse = 1,
			UseTcpOnly = 2,
			NoRecursion = 4,
			BypassCache = 8,
			NoWireQuery = 0x10,
			NoLocalName = 0x20,
			NoHostsFile = 0x40,
			NoNetbt = 0x80,
			WireOnly = 0x100,
			ReservedHigh = 0x200,
			TreatAsFqdn = 0x1000,
			DontResetTtl = 0x100000,
			ReservedMask = -16777216
		};

		/// <summary>
		/// Attempt to get all of the TXT records for the specified domain name.
		/// If the system does not support this, an empty array is returned.
		/// </summary>
		/// <returns>The TXT records attached to the given domain name.</returns>
		public static string[] GetTextRecords(string dnsName)
		{
			if(Environment.OSVersion.Platform != PlatformID.Win32NT)
				return new string[0];

			var records = new List<string>();
			var ptr = IntPtr.Zero;

			try
			{
				const int success = 0;
				// These results mean the name does not exist or has no such record, so an empty
				// array is returned instead of throwing.
				const int recordNotFound = 9003;
				const int noRecords = 9501;
				// BypassCache forces a fresh lookup on each call, and 0 selects the system's
				// configured servers.
				var res = DnsQuery (ref dnsName, DnsRecordType.Txt, DnsQueryOptions.BypassCache, 0, ref ptr, 0);
				if(res != success)
				{
					if(res == recordNotFound || res == noRecords)
						return new string[0];
					throw new Win32Exception(res);
				}

				var current = ptr;
				var stringArrayOffset = (int)Marshal.OffsetOf (typeof(DnsRecord), "StringArray");

				while(current != IntPtr.Zero)
				{
					var rec = (DnsRecord)Marshal.PtrToStructure (current, typeof(DnsRecord));
					// The returned list can hold other record types, which are skipped.
					if(rec.Type == (int)DnsRecordType.Txt)
					{
						for(int i = 0; i < rec.StringCount; i++)
						{
							// The string pointers sit inline in the record, starting at the
							// StringArray field, so the i-th pointer is read at that offset plus i
							// pointer widths.
							var strAddr = Marshal.ReadIntPtr (current, stringArrayOffset + (i * IntPtr.Size));
							var str = Marshal.PtrToStringAuto (strAddr);
							records.Add (str);
						}
					}
					current = rec.Next;
				}
			}
			finally
			{
				// Runs on every exit, including the not-found return and the thrown error.
				DnsRecordListFree (ptr, 0);
			}

			return records.ToArray ();
		}
	}

}
