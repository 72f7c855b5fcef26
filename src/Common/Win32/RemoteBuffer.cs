/*
 * Commits one 4096-byte read-write block in another process for a message to fill, then copies it
 * back with ReadProcessMemory as a struct or a string. Each read goes through a temporary
 * unmanaged buffer, which is freed before returning. The process handle stays the caller's, and
 * Dispose releases only the block.
 */
using System;
using System.Runtime.InteropServices;

namespace Common.Win32.NativeMethods
{
	/// <summary>
	/// A block of memory in another process, which messages to that process's windows can write
	/// to, and reads of it into this process.
	/// </summary>
	public sealed class RemoteBuffer : IDisposable
	{
		const int Size = 4096;
		const uint MEM_COMMIT = 0x1000;
		const uint MEM_RELEASE = 0x8000;
		const uint PAGE_READWRITE = 0x04;

		readonly IntPtr _Process;

		public RemoteBuffer(IntPtr hProcess)
		{
			_Process = hProcess;
			Address = Kernel32.VirtualAllocEx(hProcess, IntPtr.Zero, Size, MEM_COMMIT, PAGE_READWRITE);
			if (Address == IntPtr.Zero)
			{
				throw new ApplicationException("Failed to allocate memory in the explorer process.");
			}
		}

		public IntPtr Address { get; private set; }

		public T Read<T>() where T : struct
		{
			IntPtr local = ReadLocal(Marshal.SizeOf(typeof(T)));
			try
			{
				return (T)Marshal.PtrToStructure(local, typeof(T));
			}
			finally
			{
				Marshal.FreeHGlobal(local);
			}
		}

		/// <summary>
		/// Reads a zero-terminated UTF-16 string.
		/// </summary>
		public string ReadString()
		{
			IntPtr local = ReadLocal(Size);
			try
			{
				// 4096 bytes are 2048 UTF-16 characters, and only the text before the first zero
				// is kept, so "Mail\0junk" gives "Mail".
				return Marshal.PtrToStringUni(local, Size / 2).Split('\0')[0];
			}
			finally
			{
				Marshal.FreeHGlobal(local);
			}
		}

		IntPtr ReadLocal(int size)
		{
			IntPtr local = Marshal.AllocHGlobal(size);
			// A short read also counts as failure. The local buffer is freed here because the
			// caller's finally is never reached.
			if (!Kernel32.ReadProcessMemory(_Process, Address, local, size, out int read) || read != size)
			{
				Marshal.FreeHGlobal(local);
				throw new ApplicationException("Failed to read the explorer process's memory.");
			}
			return local;
		}

		public void Dispose()
		{
			if (Address != IntPtr.Zero)
			{
				// With MEM_RELEASE the size must be 0 and the whole block is freed. Zeroing
				// Address makes a second Dispose do nothing.
				Kernel32.VirtualFreeEx(_Process, Address, 0, MEM_RELEASE);
				Address = IntPtr.Zero;
			}
		}
	}
}
