/*
 * Wraps a process handle from Kernel32.OpenProcess so that disposing or finalizing the wrapper
 * closes it with Kernel32.CloseHandle.
 */
using Common.Win32.NativeMethods;
using Microsoft.Win32.SafeHandles;

namespace Common.Win32.SafeHandles
{
	/// <summary>
	/// A process handle that is closed when it is disposed.
	/// </summary>
	public sealed class SafeProcessHandle : SafeHandleZeroOrMinusOneIsInvalid
	{
		SafeProcessHandle()
			: base(true)
		{
		}

		public static SafeProcessHandle OpenProcess(uint desiredAccess, bool inheritHandle, int processId)
		{
			SafeProcessHandle handle = new SafeProcessHandle();
			// When the open returns zero, IsInvalid is true and ReleaseHandle is never called for
			// this handle.
			handle.SetHandle(Kernel32.OpenProcess(desiredAccess, inheritHandle, processId));
			return handle;
		}

		protected override bool ReleaseHandle()
		{
			return Kernel32.CloseHandle(handle);
		}
	}
}
