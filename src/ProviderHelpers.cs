/*
 * Creates HybridProvider instances for membership lookups, and reads, protects or unprotects the
 * appSettings or connectionStrings section of a SharePoint web application's root web.config. Each
 * method opens its own provider or configuration object, so the calls share no state and can come
 * in any order. The three configuration methods catch every exception and write it to the Windows
 * event log. Callers then get false or no change instead of an error.
 */
using System;
using Catalyst.SharePoint.Authentication;
using Microsoft.SharePoint.Administration;
using System.Collections.Specialized;
using System.Web.Security;
using System.Web.Configuration;
using System.Diagnostics;
using System.Configuration;

namespace Catalyst.SharePoint.Utilities
{
    public static class ProviderHelpers
    {
        /// <summary>
        /// Passes an empty settings collection under the name HybridProvider, and each call builds
        /// a new instance.
        /// </summary>
        public static HybridProvider NewProvider()
        {
            HybridProvider provider = new HybridProvider();
            provider.Initialize("HybridProvider", new NameValueCollection());

            return provider;
        }

        public static MembershipUser GetUserFromEmail(string email)
        {
            HybridProvider provider = NewProvider();

            // Addresses in the fixed domain checked here skip the email lookup: the user name is
            // everything before the first '@', so local part 'abc' gives user 'abc'. Any other
            // address is first turned into a user name by the provider. A null email throws
            // NullReferenceException at EndsWith. The false argument asks for the user without
            // marking them online.
            if (email.EndsWith("@intranet.example"))
                return provider.GetUser(email.Substring(0, email.IndexOf("@")), false);
            return provider.GetUser(provider.GetUserNameByEmail(email), false);
        }

        /// <summary>
        /// Returns whether the chosen section is protected. Any failure, such as an unreadable
        /// configuration, is logged and reported as false, which looks the same as an unencrypted
        /// section.
        /// </summary>
        public static bool IsSectionEncrypted(SPWebApplication app, bool trueForAppSettingsFalseForConnectionStrings)
        {
            try
            {

                Configuration config;

                // The second argument is the IIS site name, taken here from the application pool's
                // name, so the file opened is the one at "/" of the site with that name.
                config = WebConfigurationManager.OpenWebConfiguration("/", app.ApplicationPool.Name);

                if (trueForAppSettingsFalseForConnectionStrings)
                    return config.AppSettings.SectionInformation.IsProtected;
                else
                    return config.ConnectionStrings.SectionInformation.IsProtected;
            }
            catch (Exception x) { EventLog.WriteEntry("Hybrid Provider - Web.Config Encryption Checker", x.ToString()); return false; }
        }

        public static void EncryptWebConfigSection(SPWebApplication app, bool trueForAppSettingsFalseForConnectionStrings)
        {
            try
            {

                Configuration config;

                config = WebConfigurationManager.OpenWebConfiguration("/", app.ApplicationPool.Name);

                if (trueForAppSettingsFalseForConnectionStrings)
                {
                    // Protecting only an unprotected section means a repeat call does not encrypt
                    // it again. The named provider encrypts with Windows DPAPI.
                    if (!config.AppSettings.SectionInformation.IsProtected)
                        config.AppSettings.SectionInformation.ProtectSection("DataProtectionConfigurationProvider");
                }
                else
                {
                    if (!config.ConnectionStrings.SectionInformation.IsProtected)
                        config.ConnectionStrings.SectionInformation.ProtectSection("DataProtectionConfigurationProvider");
                }

                // Without Save the protection exists only in the in-memory configuration object
                // and never reaches the file.
                config.Save();

            }
            catch (Exception x) { EventLog.WriteEntry("Hybrid Provider - Web.Config Encryptor", x.ToString()); }
        }

        public static void DecryptWebConfigSection(SPWebApplication app, bool trueForAppSettingsFalseForConnectionStrings)
        {
            try
            {

                Configuration config;

                config = WebConfigurationManager.OpenWebConfiguration("/", app.ApplicationPool.Name);

                if (trueForAppSettingsFalseForConnectionStrings)
                {
                    // Unprotecting only a protected section makes the call do nothing on a plain
                    // section. Errors are logged under a source name separate from the
                    // encryptor's.
                    if (config.AppSettings.SectionInformation.IsProtected)
                        config.AppSettings.SectionInformation.UnprotectSection();
                }
                else
                {
                    if (config.ConnectionStrings.SectionInformation.IsProtected)
                        config.ConnectionStrings.SectionInformation.UnprotectSection();
                }

                config.Save();

            }
            catch (Exception x) { EventLog.WriteEntry("Hybrid Provider - Web.Config Decryptor", x.ToString()); }
        }
    }
}
