/*
 * Opens the process whose id is read from Glob.ExplorerProcessId, calling Glob.Reset just before
 * the read, and wraps the resulting handle in a RemoteBuffer. GetRemoteBuffer rejects handles that
 * are invalid or already closed, so it expects one still open from OpenProcess.
 */
using System;
using Common.Win32.NativeMethods;
using Common.Win32.SafeHandles;
using Common.Win32.Structs;


namespace TaskbarMaster
{
    internal static class ExplorerProcess
    {
        /// <summary>
        /// 打开并返回一个安全句柄进程
        /// </summary>
        /// <returns></returns>
        public static SafeProcessHandle OpenProcess()
        {
            Glob.Reset();

            // all access rights
            uint flagsProcessAccess = 0x1F0FFF;

            SafeProcessHandle hProcess = SafeProcessHandle.OpenProcess(//     打开进程 
                flagsProcessAccess,
                false,
                Glob.ExplorerProcessId
            );

            // A failed open yields an invalid handle, and it is turned into an exception so
            // callers only ever receive a usable handle.
            if (hProcess.IsInvalid)
                throw new ApplicationException("Failed to open explorer process.");

            return hProcess;
        }

        /// <summary>
        /// explorer创建一个目标带有安全句柄的进程的内存。
        /// </summary>
        /// <param name="hProcess"></param>
        /// <returns></returns>
        public static RemoteBuffer GetRemoteBuffer(SafeProcessHandle hProcess)
        {
            if (hProcess.IsInvalid)
                throw new ArgumentException("hProcess is invalid.");

            if (hProcess.IsClosed)
                throw new ArgumentException("hProcess is closed.");

            // DangerousGetHandle hands over the raw value without adding a reference, so the
            // SafeProcessHandle's lifetime still governs the handle.
            return new RemoteBuffer(hProcess.DangerousGetHandle());
            
        }
    }
}
