/*
 * Declares the Win32 kernel32 entry points for named semaphores and events, waiting on a handle,
 * closing handles and reading the last error, together with the constants and the attribute
 * structure they take. Handles travel as int throughout, and ERROR_ALREADY_EXISTS is the value
 * GetLastError reports after a create call opens a named object that already existed.
 */
using System;
using System.Runtime.InteropServices;

namespace COMM
{
    public class API
    {
        #region Windows API Constants

        /// <summary>
        /// unchecked is required because 0xFFFFFFFF is outside int's range; the cast keeps the bit
        /// pattern, giving -1, which WaitForSingleObject treats as waiting with no timeout.
        /// </summary>
        public const int INFINITE = unchecked((int)0xFFFFFFFF);
        public const int ERROR_ALREADY_EXISTS = 183;

        #endregion

        #region Windows API Structures
        /// <summary>
        /// Fields follow the native structure's order; nLength is meant to hold the structure's
        /// size, and a zero lpSecurityDescriptor asks for default security.
        /// </summary>
        public struct SECURITY_ATTRIBUTES
        {
            public Int32 nLength;
            public Int32 lpSecurityDescriptor;
            public Int32 bInheritHandle;
        }
        #endregion

        #region Windows API Methods

        [DllImport("kernel32.dll", EntryPoint = "CreateSemaphore")]
        public static extern int CreateSemaphore(ref SECURITY_ATTRIBUTES lpSemaphoreAttributes, int lInitialCount, int lMaximumCount, string lpName);

        [DllImport("kernel32.dll", EntryPoint = "ReleaseSemaphore")]
        public static extern int ReleaseSemaphore(int hSemaphore, int lReleaseCount, ref int lpPreviousCount);

        [DllImport("kernel32.dll", EntryPoint = "WaitForSingleObject")]
        public static extern int WaitForSingleObject(int hHandle, int dwMilliseconds);

        [DllImport("kernel32.dll", EntryPoint = "CreateEvent")]
        public static extern int CreateEvent(ref SECURITY_ATTRIBUTES lpEventAttributes, int bManualReset, int bInitialState, string lpName);

        [DllImport("kernel32.dll", EntryPoint = "SetEvent")]
        public static extern int SetEvent(int hEvent);

        [DllImport("kernel32.dll", EntryPoint = "ResetEvent")]
        public static extern int ResetEvent(int hEvent);

        [DllImport("kernel32.dll", EntryPoint = "CloseHandle")]
        public static extern int CloseHandle(int hObject);

        [DllImport("kernel32.dll", EntryPoint = "GetLastError")]
        public static extern int GetLastError();

        #endregion

    }
}
