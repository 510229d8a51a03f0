/*
 * Wraps the kernel32 _lopen call so its integer file handle comes back as an IntPtr, which can be
 * compared with HFILE_ERROR (-1) on failure and passed to CloseHandle; the OF_ constants are flag
 * values for iReadWrite.
 */
using System;
using System.Runtime.InteropServices;

namespace IMComm
{
   public class CommFileHelper
   {
       [DllImport("kernel32.dll", EntryPoint = "_lopen")]
       private extern static int _lopenNative(string lpPathName, int iReadWrite);
       public static IntPtr _lopen(string lpPathName, int iReadWrite)
       {
           return new IntPtr(_lopenNative(lpPathName, iReadWrite));
       }
       [DllImport("kernel32.dll")]
       public extern static bool CloseHandle(IntPtr hObject);
       public static readonly IntPtr HFILE_ERROR = new IntPtr(-1);
       public const int OF_READWRITE = 2;
       public const int OF_SHARE_DENY_NONE = 0x40;
   }
}
