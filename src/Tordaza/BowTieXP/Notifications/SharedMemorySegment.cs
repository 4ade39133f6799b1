using System;
using System.Runtime.InteropServices;
using System.ComponentModel;
using System.Security;
using System.IO;

namespace Tordaza.BowTieXP.Notifications {
	/// <summary>
	/// Wraps a named, paging-file-backed Win32 file mapping. Layout: payload length (int), writer
	/// process id (int), then payload bytes.
	/// </summary>
	internal sealed class SharedMemorySegment: IDisposable 
	{
		private class NativeMethods {
			internal const int InvalidHandleValue = -1;
			internal const int ErrorInvalidHandle = 6;
			internal   const int  ErrorAlreadyExists = 183; 
			
			[DllImport("Kernel32.dll", SetLastError=true )]
			internal static extern IntPtr CreateFileMapping( IntPtr fileHandle, IntPtr attributes, MapProtection protection, int maximumSizeHigh, int maximumSizeLow, string name);
			[DllImport("Kernel32.dll", SetLastError=true )]
			internal static extern bool CloseHandle( IntPtr handle);
			[DllImport("Kernel32.dll", SetLastError=true)]
			internal static extern IntPtr MapViewOfFile(IntPtr mappingHandle, MapAccess access, int offsetHigh, int offsetLow, int bytesToMap);
			[DllImport("Kernel32.dll", SetLastError=true )]
			internal static extern bool UnmapViewOfFile( IntPtr address);
			[DllImport("Kernel32.dll", SetLastError=true )]
			internal static extern IntPtr OpenFileMapping(MapAccess access, bool inheritHandle, string name);
			[DllImport("Kernel32.dll")]
			internal static extern uint GetLastError();
			[DllImport("Kernel32.dll")]
			internal static extern void CopyMemory ( IntPtr destination, IntPtr source, uint length );
			[DllImport("kernel32.dll")]
			public static extern int GetCurrentProcessId();
			
			/// <summary>
			/// Values are the Win32 page-protection flags and go straight to CreateFileMapping.
			/// </summary>
			internal enum MapProtection {
				NoAccess = 0x01,
				ReadOnly = 0x02,
				ReadWrite = 0x04,
				WriteCopy = 0x08,
				Execute = 0x10,
			}
			internal enum StandardHandle:int {
				InputHandle = -10,
				OutputHandle = -11,
				ErrorHandle = -12
			}
			/// <summary>
			/// Values are the Win32 file-map access flags used by MapViewOfFile and
			/// OpenFileMapping.
			/// </summary>
			internal enum MapAccess {
				Read = 0x4,
				Write = 0x2,
				CopyOnWrite = 0x1,
				AllAccess = 0xF001F,
			}
		}

		private IntPtr fileMappingHandle = IntPtr.Zero;
		private IntPtr viewPointer = IntPtr.Zero;
		private int size = 0;
		private string name = String.Empty;

		/// <summary>
		/// Private so the only way to get an instance is Create, which hands back an initialized
		/// segment or null.
		/// </summary>
		private SharedMemorySegment ()
		{
		}
		public int Size
		{
			get
				{
				return size;
				}
		}
		public enum SegmentOpenMode {
			Create = 0,
			Open = 1
		}

		/// <summary>
		/// Returns null when the mapping or view cannot be obtained. Throws BowTieException for an
		/// empty name, a non-positive size in Create mode, or a segment already in use.
		/// </summary>
		public static SharedMemorySegment Create(string name, SegmentOpenMode mode, int size)
			{
			SharedMemorySegment segment = new SharedMemorySegment();
			if(segment.Initialize(name,mode,size))
				{
				return segment; }
				else
				{
				segment.Dispose(); return null;}
			}

		private bool Initialize(string name, SegmentOpenMode mode, int size) {
			if(null==name || name==String.Empty)
				throw new BowTieException("You must supply a segment name");
			if(size <= 0 && mode == SegmentOpenMode.Create) 
				throw new BowTieException("Size must be postive and non-zero");

			if(mode == SegmentOpenMode.Create){

				// An invalid file handle backs the mapping with the paging file. The name lets
				// other processes open it. The two header ints are added to the size: size 1024
				// gives a 1032-byte mapping.
				fileMappingHandle = NativeMethods.CreateFileMapping( 
					(IntPtr)NativeMethods.InvalidHandleValue,
					IntPtr.Zero, 
					NativeMethods.MapProtection.ReadWrite, 
					0, 
					size + 2*Marshal.SizeOf(typeof(int)),
					name);
				
				// Read straight after the call so no other call overwrites the last error.
				uint createError = NativeMethods.GetLastError();
			
				// Any non-zero last error makes Create return null.
				if(createError != 0) return false; // Return false, means we failed to lock/nor create shared memory
				if(fileMappingHandle != IntPtr.Zero && createError == NativeMethods.ErrorAlreadyExists){
					// an instance of the shared memory already exists, this is considered a failure because the shared memory already belongs to another instance
					NativeMethods.CloseHandle(fileMappingHandle);
					throw new BowTieException("Shared memory segment already in use");
					}
			}
			else{
				// Open mode ignores size, so an opened segment keeps Size 0.
				fileMappingHandle = NativeMethods.OpenFileMapping(
					NativeMethods.MapAccess.AllAccess,
					true,
					name);
				} 

			if(fileMappingHandle == IntPtr.Zero) {
				// There has been a problem getting the handle for the shared memory segment
				uint openError = NativeMethods.GetLastError();
				// Error 6 on a failed create or open is reported as an in-use segment. Every other
				// failure returns false.
				if(openError == NativeMethods.ErrorInvalidHandle) // The shared memory is already in use, we are not allowed to use it
					throw new BowTieException("Shared memory segment already in use");
				return false; // some other error
				}

			// A byte count of 0 maps the whole mapping.
			viewPointer = NativeMethods.MapViewOfFile(
				fileMappingHandle,
				NativeMethods.MapAccess.AllAccess,
				0,
				0,
				0);
			
			if(viewPointer == IntPtr.Zero){
				NativeMethods.GetLastError();					
				// The handle is closed and zeroed here, so Dispose does not close it a second
				// time.
				NativeMethods.CloseHandle(fileMappingHandle);
				fileMappingHandle = IntPtr.Zero;
				return false;
				}

			this.size = size;
			this.name = name;
			return true;
			}


		~SharedMemorySegment() {
			Dispose(false);
		}

		public void Dispose() {
			GC.SuppressFinalize(this);
			Dispose(true);
		}

		private void Dispose(bool disposing) {
			//Looking for managed resources to release
			if (disposing) {
			}
			//Looking for file-based resources to release.
			if(viewPointer != IntPtr.Zero) NativeMethods.UnmapViewOfFile(viewPointer);
			// Dispose only releases what Initialize obtained. Each handle is checked against zero
			// first, so a segment that failed part way still disposes.
			if(fileMappingHandle != IntPtr.Zero) {
				NativeMethods.CloseHandle(fileMappingHandle);
				}
			}

		public void Write(byte[] data) {
			int length = data.Length;
			Marshal.WriteInt32(viewPointer, length );
			// The writer's process id goes into the second int so Read(out bool) can tell this
			// process's writes from another copy's.
			Marshal.WriteInt32(viewPointer + Marshal.SizeOf(typeof(int)), NativeMethods.GetCurrentProcessId() );
			Marshal.Copy (data, 0, viewPointer + 2*Marshal.SizeOf(typeof(int)), length); 
		}
		private int ReadLength() {
			int length = Marshal.ReadInt32(viewPointer );
			// When size is 0, as for an opened segment, only a negative length is rejected.
			if(length < 0 || (size > 0 && length > size))
				throw new BowTieException("Shared memory segment holds an invalid data length");
			return length;
		}

		public byte[] Read() {
			// Reads first 4 bytes of shared memory (length of buffer) then allocates a buffer of that size and populates it with
			// data from shared memory then returns read buffer.
			int length = ReadLength();
			byte[] buffer =  new byte[ length ];
			Marshal.Copy (viewPointer + 2*Marshal.SizeOf(typeof(int)), buffer, 0, length);
			return buffer;
		}

		/// <summary>
		/// Same layout as Read(), and also reports whether the current process wrote the data.
		/// </summary>
		public byte[] Read( out bool writtenByThisProcess) {
			// Reads first 4 bytes of shared memory (length of buffer) then allocates a buffer of that size and populates it with
			// data from shared memory then returns read buffer. It also outputs a boolean specifying if the data was written by
			// this process
			int length = ReadLength();
			int writerProcessId = Marshal.ReadInt32(viewPointer + Marshal.SizeOf(typeof(int)) );
			writtenByThisProcess = ( writerProcessId == NativeMethods.GetCurrentProcessId() );
			byte[] buffer =  new byte[ length ];
			Marshal.Copy (viewPointer + 2*Marshal.SizeOf(typeof(int)), buffer, 0, length );
			return buffer;
			}
	}
}
