/*
 * Logs on a domain account through the Win32 LogonUser call, using the
 * HybridProvider_ADDomainBlackslashUsername and HybridProvider_ADPassword app settings. It returns
 * either a raw token or a WindowsIdentity built from one. CreateSharePointAdmin first calls
 * GetSharePointAdminToken, closes that token and then logs on again itself. Both expect the user
 * setting in domain-backslash-user form, and both throw an exception carrying the Win32 error code
 * when logon fails.
 */
using System;
using System.Runtime.InteropServices;
using System.Security.Principal;
using System.Configuration;

namespace Catalyst.SharePoint.Utilities
{
    public class Security
    {
        [DllImport("advapi32.dll", SetLastError = true)]
        private static extern bool LogonUser(String principal, String authority, String password, LogonSessionType logonType, LogonProvider logonProvider, out IntPtr token);

        [DllImport("kernel32.dll", SetLastError = true)]
        private static extern bool CloseHandle(IntPtr handle);

        public static WindowsIdentity CreateSharePointAdmin()
        {
            // This token is closed, and the handle overwritten by the LogonUser out parameter below.
            IntPtr spPtr = GetSharePointAdminToken();
            CloseHandle(spPtr);
            WindowsIdentity wid = null;

            string adUsername = ConfigurationManager.AppSettings["HybridProvider_ADDomainBlackslashUsername"];
            string adPassword = ConfigurationManager.AppSettings["HybridProvider_ADPassword"];
            // The split is at the last backslash, so CORP\svc gives user svc and domain CORP. With
            // no backslash LastIndexOf returns -1, so the user becomes the whole value and the
            // domain Substring with length -1 throws ArgumentOutOfRangeException.
            string username = adUsername.Substring(adUsername.LastIndexOf("\\") + 1);
            string domain = adUsername.Substring(0, adUsername.LastIndexOf("\\"));

            // This is an interactive logon (type 2) with the default provider. SetLastError on the
            // import lets GetLastWin32Error report why it failed.
            bool result = LogonUser(username, domain, adPassword, LogonSessionType.Interactive, LogonProvider.Default, out spPtr);

            try
            {
                if (result)
                {
                    // On success the identity is built from the new token. The finally below then
                    // closes that handle whatever the outcome.
                    wid = new WindowsIdentity(spPtr);
                }
                else
                {
                    throw new Exception("Impersonation failed: " + Marshal.GetLastWin32Error().ToString());
                }
            }
            catch (Exception)
            {
                throw;
            }
            finally
            {
                if (spPtr != IntPtr.Zero)
                    CloseHandle(spPtr);
            }

            return wid;
        }

        /// <summary>
        /// Returns an open logon token that the caller must release with CloseHandle. On failure it
        /// throws, so no token is returned.
        /// </summary>
        public static IntPtr GetSharePointAdminToken()
        {
            IntPtr spPtr = IntPtr.Zero;

            string adUsername = ConfigurationManager.AppSettings["HybridProvider_ADDomainBlackslashUsername"];
            string adPassword = ConfigurationManager.AppSettings["HybridProvider_ADPassword"];
            string username = adUsername.Substring(adUsername.LastIndexOf("\\") + 1);
            string domain = adUsername.Substring(0, adUsername.LastIndexOf("\\"));

            bool result = LogonUser(username, domain, adPassword, LogonSessionType.Interactive, LogonProvider.Default, out spPtr);

            try
            {
                if (!result)
                {
                    throw new Exception("Impersonation failed: " + Marshal.GetLastWin32Error().ToString());
                }
            }
            catch (Exception)
            {
                throw;
            }
            finally
            {
                // The token is closed here only when the logon failed; on success the caller owns it.
                if (!result && spPtr != IntPtr.Zero)
                    CloseHandle(spPtr);
            }

            return spPtr;
        }

        /// <summary>
        /// Members after an explicit value count up from it, so Network is 3, Batch 4, Service 5
        /// and NewCredentials 9. These are the Win32 logon type numbers passed straight to
        /// LogonUser.
        /// </summary>
        enum LogonSessionType : uint
        {
            Interactive = 2,
            Network,
            Batch,
            Service,
            NetworkCleartext = 8,
            NewCredentials
        }
        /// <summary>
        /// Default is 0 and the rest follow as 1, 2 and 3. The uint base gives the 32-bit value
        /// that LogonUser takes.
        /// </summary>
        enum LogonProvider : uint
        {
            Default = 0,
            WinNT35,
            WinNT40,
            WinNT50
        }

    }
}
