/*
 * Looks up users in a directory for ASP.NET membership and supports nothing else. Initialize
 * stores the directory path from appSettings. GetUser and GetUserNameByEmail each hand one
 * attribute and value to FindOne, which runs an equality search and gives the first match or null,
 * and GetProperty reads single values off that match. Initialize has to run before any look-up,
 * since adPath is set nowhere else.
 */
using System;
using System.Collections.Specialized;
using System.Configuration;
using System.DirectoryServices;
using System.Web.Security;

namespace Catalyst.SharePoint.Authentication
{
    /// <summary>
    /// Membership provider over the directory named by the "HybridProvider_ADPath" appSetting; users
    /// are looked up by account name (sAMAccountName) or by e-mail (mail). Only look-ups are supported.
    /// </summary>
    public class HybridProvider : MembershipProvider
    {
        /// <summary>
        /// Null when the appSetting is missing; it is read once, so a later change to the setting
        /// is not seen by this instance.
        /// </summary>
        private string adPath;

        public override void Initialize(string name, NameValueCollection config)
        {
            // ProviderBase.Initialize sets Name, which GetUser passes to MembershipUser, and
            // throws on a null or empty name or on a second call.
            base.Initialize(name, config);
            adPath = ConfigurationManager.AppSettings["HybridProvider_ADPath"];
        }

        public override MembershipUser GetUser(string username, bool userIsOnline)
        {
            // A null username makes FindOne return null without searching, so GetUser then gives
            // null.
            SearchResult result = FindOne("sAMAccountName", username);
            if (result == null)
            {
                return null;
            }
            // UserName comes from the entry, not the argument, and ProviderUserKey is the entry's
            // path. userIsOnline is ignored. MembershipUser throws ArgumentException unless a
            // provider named Name is registered in Membership.Providers.
            return new MembershipUser(Name, GetProperty(result, "sAMAccountName"), result.Path, GetProperty(result, "mail"), "", "", true, false,
                DateTime.MinValue, DateTime.MinValue, DateTime.MinValue, DateTime.MinValue, DateTime.MinValue);
        }

        public override string GetUserNameByEmail(string email)
        {
            SearchResult result = FindOne("mail", email);
            if (result == null)
            {
                return null;
            }
            // Gives null when the matched entry has no sAMAccountName, the same as when no entry
            // matches.
            return GetProperty(result, "sAMAccountName");
        }

        private SearchResult FindOne(string attribute, string value)
        {
            if (value == null)
            {
                return null;
            }
            // The value is escaped (RFC 4515) so that it is matched as text, never as filter syntax.
            string escaped = value.Replace("\\", "\\5c").Replace("*", "\\2a").Replace("(", "\\28").Replace(")", "\\29").Replace("\0", "\\00");

            // No credentials are given, so the search runs as the process itself.
            using (DirectoryEntry entry = new DirectoryEntry(adPath))
            {
                using (DirectorySearcher searcher = new DirectorySearcher(entry, "(" + attribute + "=" + escaped + ")"))
                {
                    // Searches the subtree under adPath, DirectorySearcher's default scope, and
                    // gives one entry even if several match, or null if none. The result keeps its
                    // loaded properties, so they can still be read after the searcher and entry
                    // are disposed.
                    return searcher.FindOne();
                }
            }
        }

        private static string GetProperty(SearchResult result, string name)
        {
            // An attribute the entry lacks gives an empty value collection, so Count is 0 rather
            // than an exception; for a multi-valued attribute only the first value is returned.
            if (result.Properties[name].Count == 0)
            {
                return null;
            }
            return result.Properties[name][0].ToString();
        }

        /// <summary>
        /// Every member from here on throws, so ValidateUser logins, user changes and listings all
        /// fail, and code that reads settings such as ApplicationName gets an exception rather than
        /// a default.
        /// </summary>
        public override string ApplicationName { get { throw new NotSupportedException(); } set { throw new NotSupportedException(); } }
        public override bool EnablePasswordReset { get { throw new NotSupportedException(); } }
        public override bool EnablePasswordRetrieval { get { throw new NotSupportedException(); } }
        public override int MaxInvalidPasswordAttempts { get { throw new NotSupportedException(); } }
        public override int MinRequiredNonAlphanumericCharacters { get { throw new NotSupportedException(); } }
        public override int MinRequiredPasswordLength { get { throw new NotSupportedException(); } }
        public override int PasswordAttemptWindow { get { throw new NotSupportedException(); } }
        public override MembershipPasswordFormat PasswordFormat { get { throw new NotSupportedException(); } }
        public override string PasswordStrengthRegularExpression { get { throw new NotSupportedException(); } }
        public override bool RequiresQuestionAndAnswer { get { throw new NotSupportedException(); } }
        public override bool RequiresUniqueEmail { get { throw new NotSupportedException(); } }
        public override bool ChangePassword(string username, string oldPassword, string newPassword) { throw new NotSupportedException(); }
        public override bool ChangePasswordQuestionAndAnswer(string username, string password, string newPasswordQuestion, string newPasswordAnswer) { throw new NotSupportedException(); }
        public override MembershipUser CreateUser(string username, string password, string email, string passwordQuestion, string passwordAnswer, bool isApproved, object providerUserKey, out MembershipCreateStatus status) { throw new NotSupportedException(); }
        public override bool DeleteUser(string username, bool deleteAllRelatedData) { throw new NotSupportedException(); }
        public override MembershipUserCollection FindUsersByEmail(string emailToMatch, int pageIndex, int pageSize, out int totalRecords) { throw new NotSupportedException(); }
        public override MembershipUserCollection FindUsersByName(string usernameToMatch, int pageIndex, int pageSize, out int totalRecords) { throw new NotSupportedException(); }
        public override MembershipUserCollection GetAllUsers(int pageIndex, int pageSize, out int totalRecords) { throw new NotSupportedException(); }
        public override int GetNumberOfUsersOnline() { throw new NotSupportedException(); }
        public override string GetPassword(string username, string answer) { throw new NotSupportedException(); }
        public override MembershipUser GetUser(object providerUserKey, bool userIsOnline) { throw new NotSupportedException(); }
        public override string ResetPassword(string username, string answer) { throw new NotSupportedException(); }
        public override bool UnlockUser(string userName) { throw new NotSupportedException(); }
        public override void UpdateUser(MembershipUser user) { throw new NotSupportedException(); }
        public override bool ValidateUser(string username, string password) { throw new NotSupportedException(); }
    }
}
