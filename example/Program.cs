/*
 * Prints what each library helper gives: the text formatters first, then the site and web look-ups
 * over a site that gets one extra web, then user look-ups by e-mail, an encrypt and decrypt round
 * trip on the site's web application, and the admin helpers.
 */
using System;
using System.Web.Security;
using Catalyst.SharePoint.Authentication;
using Catalyst.SharePoint.Utilities;
using Microsoft.SharePoint;
using Microsoft.SharePoint.Administration;

namespace Example
{
    /// <summary>
    /// Does the host's part (a site with one added web) and calls each job of the library once.
    /// </summary>
    class Program
    {
        static void Main()
        {
            // Enum.GetValues walks every CaptionType value, so a caption added to the enum is
            // printed without changing this loop.
            foreach (SharePointHelpers.CaptionType caption in Enum.GetValues(typeof(SharePointHelpers.CaptionType)))
            {
                Console.WriteLine("SetText " + caption + ": " + SharePointHelpers.SetText("Saved 3 items", caption));
            }
            Console.WriteLine("SetDecoratedText: " + SharePointHelpers.SetDecoratedText("notes", SharePointHelpers.DecorationType.Italics));
            Console.WriteLine("SetColoredText: " + SharePointHelpers.SetColoredText("overdue", "Orange"));
            // By the rule the tests check, a space goes only where a lower-case letter meets an
            // upper-case one, so "ByID" keeps "ID" whole.
            Console.WriteLine("ConvertFromCamelCase: " + SharePointHelpers.ConvertFromCamelCase("lastModifiedByID"));

            SPSite site = SharePointHelpers.NewSite();
            // The web is added before the look-ups below so they have a second web to list and to
            // find by its ID.
            SPWeb team = site.AllWebs.Add("team");
            Console.WriteLine("NewSite: root web " + site.RootWeb.Url + ", unsafe updates " + site.AllowUnsafeUpdates);
            Console.WriteLine("GetRootWeb: " + SharePointHelpers.GetRootWeb().Url);
            foreach (SPWeb web in SharePointHelpers.GetAllWebs())
            {
                Console.WriteLine("GetAllWebs: " + web.Url);
            }
            Console.WriteLine("GetWeb(team): " + SharePointHelpers.GetWeb(team.ID).Url);
            // A fresh Guid matches no web, so this line shows what GetWeb gives on a miss.
            Console.WriteLine("GetWeb(unknown id) is null: " + (SharePointHelpers.GetWeb(Guid.NewGuid()) == null));

            HybridProvider provider = ProviderHelpers.NewProvider();
            Console.WriteLine("NewProvider: " + provider.Name);
            foreach (string email in new string[] { "alee@intranet.example", "carla.diaz@partner.example", "nobody@partner.example" })
            {
                MembershipUser user = ProviderHelpers.GetUserFromEmail(email);
                // GetUserFromEmail gives null for an address nobody has, as with the third one
                // here, so the result is checked before UserName is read.
                Console.WriteLine("GetUserFromEmail(" + email + "): " + (user == null ? "null" : user.UserName + ", " + user.Email));
            }

            SPWebApplication app = site.WebApplication;
            // The check runs before, between and after the two calls, so the three lines show the
            // round trip ending where it began.
            Console.WriteLine("IsSectionEncrypted(appSettings): " + ProviderHelpers.IsSectionEncrypted(app, true));
            ProviderHelpers.EncryptWebConfigSection(app, true);
            Console.WriteLine("after EncryptWebConfigSection: " + ProviderHelpers.IsSectionEncrypted(app, true));
            ProviderHelpers.DecryptWebConfigSection(app, true);
            Console.WriteLine("after DecryptWebConfigSection: " + ProviderHelpers.IsSectionEncrypted(app, true));

            Console.WriteLine("CreateSharePointAdmin: " + Security.CreateSharePointAdmin().Name);
            Console.WriteLine("GetSharePointAdminToken: " + Security.GetSharePointAdminToken());
        }
    }
}
