/*
 * xUnit tests that check the helpers' results: the HTML from the caption, decoration and colour
 * helpers, camel-case splitting, the site helpers against the site named by the SharePointSite
 * appSetting, user look-ups by e-mail, and admin logon with a good and an unknown account. The
 * look-up and logon tests depend on the directory accounts and the config they are run with.
 */
using System;
using System.Configuration;
using System.IO;
using System.Linq;
using System.Web.Security;
using Catalyst.SharePoint.Utilities;
using Microsoft.SharePoint;
using Xunit;

namespace Catalyst.SharePoint.Utilities.Tests
{
    public class SharePointHelpersTests
    {
        [Fact]
        public void CaptionsAndDecorationsGiveTheirHtml()
        {
            // Error and Warning both put a red bold caption before the text, Note bolds the whole
            // text with no caption, and None gives the text unchanged.
            Assert.Equal("<font color='Red'><b>Error</b></font> Disk full", SharePointHelpers.SetText("Disk full", SharePointHelpers.CaptionType.Error));
            Assert.Equal("<font color='Red'><b>Warning</b></font> Disk low", SharePointHelpers.SetText("Disk low", SharePointHelpers.CaptionType.Warning));
            Assert.Equal("<b>Read me</b>", SharePointHelpers.SetText("Read me", SharePointHelpers.CaptionType.Note));
            Assert.Equal("<font color='Green'><b>Success!</b></font> Saved", SharePointHelpers.SetText("Saved", SharePointHelpers.CaptionType.Success));
            Assert.Equal("Plain", SharePointHelpers.SetText("Plain", SharePointHelpers.CaptionType.None));
            Assert.Equal("<i>x</i>", SharePointHelpers.SetDecoratedText("x", SharePointHelpers.DecorationType.Italics));
            Assert.Equal("<u>x</u>", SharePointHelpers.SetDecoratedText("x", SharePointHelpers.DecorationType.Underline));
            Assert.Equal("x", SharePointHelpers.SetDecoratedText("x", SharePointHelpers.DecorationType.None));
            Assert.Equal("<font color='Blue'>x</font>", SharePointHelpers.SetColoredText("x", "Blue"));
        }

        [Fact]
        public void ConvertFromCamelCaseSpacesOnlyLowerToUpperChanges()
        {
            Assert.Equal("First Name", SharePointHelpers.ConvertFromCamelCase("firstName"));
            // No lower-case letter is followed by an upper-case one, so nothing is inserted.
            Assert.Equal("ID", SharePointHelpers.ConvertFromCamelCase("ID"));
            // The first letter is raised, and the existing space stays single, since a space
            // followed by S is not a lower-to-upper change.
            Assert.Equal("Already Spaced", SharePointHelpers.ConvertFromCamelCase("already Spaced"));
        }

        [Fact]
        public void SiteHelpersSeeTheConfiguredSitesWebs()
        {
            SPSite site = new SPSite(ConfigurationManager.AppSettings["SharePointSite"]);
            // SPSite keeps its webs per URL in a static dictionary, so the helpers see this web if
            // they open the same URL. Each run in one process adds another "team" web, so the
            // checks go by ID or by instance.
            SPWeb added = site.AllWebs.Add("team");

            Assert.Equal(site.RootWeb.ID, SharePointHelpers.NewSite().RootWeb.ID);
            Assert.Equal(added.ID, SharePointHelpers.GetWeb(added.ID).ID);
            // SPSite.OpenWeb throws FileNotFoundException for an unknown id, so this passes only
            // if GetWeb gives null in that case.
            Assert.Null(SharePointHelpers.GetWeb(Guid.NewGuid()));
            Assert.Equal(site.RootWeb.ID, SharePointHelpers.GetRootWeb().ID);
            // SPWeb keeps default reference equality, so Contains needs the very instance added
            // above, which the shared per-URL list gives back.
            Assert.Contains(added, SharePointHelpers.GetAllWebs().Cast<SPWeb>());
        }
    }

    public class ProviderHelpersTests
    {
        [Fact]
        public void GetUserFromEmailFindsIntranetAndOutsideUsers()
        {
            MembershipUser intranet = ProviderHelpers.GetUserFromEmail("bstone@intranet.example");
            Assert.Equal("bstone", intranet.UserName);
            Assert.Equal("bstone@intranet.example", intranet.Email);

            // The account name does not follow from the address, so the match has to come from the
            // directory's mail attribute.
            MembershipUser outside = ProviderHelpers.GetUserFromEmail("carla.diaz@partner.example");
            Assert.Equal("cdiaz", outside.UserName);
            Assert.Equal("carla.diaz@partner.example", outside.Email);
        }

        [Fact]
        public void GetUserFromEmailGivesNullForUnknownAddresses()
        {
            Assert.Null(ProviderHelpers.GetUserFromEmail("nobody@intranet.example"));
            Assert.Null(ProviderHelpers.GetUserFromEmail("nobody@partner.example"));
            // A filter character in the address is matched as text, not as a wildcard.
            Assert.Null(ProviderHelpers.GetUserFromEmail("*@partner.example"));
        }
    }

    public class SecurityTests
    {
        [Fact]
        public void CreateSharePointAdminLogsOnExistingAccountsOnly()
        {
            Assert.Equal("nobody", Security.CreateSharePointAdmin().Name);

            // appSettings can't change at run time, so the unknown account is configured in a domain of its own.
            AppDomainSetup setup = new AppDomainSetup();
            // The new domain shares this base directory, so it loads the same assemblies, but it
            // reads its own config file.
            setup.ApplicationBase = AppDomain.CurrentDomain.BaseDirectory;
            setup.ConfigurationFile = Path.Combine(setup.ApplicationBase, "UnknownAdmin.config");
            File.WriteAllText(setup.ConfigurationFile, "<configuration><appSettings><add key='HybridProvider_ADDomainBlackslashUsername' value='INTRANET\\no-such-account' /></appSettings></configuration>");
            AppDomain domain = AppDomain.CreateDomain("UnknownAdmin", null, setup);

            // DoCallBack runs the method in the new domain, and the exception comes back across
            // the boundary. Assert.Throws needs the exact type Exception, so a subclass fails the
            // test.
            Exception failure = Assert.Throws<Exception>(delegate { domain.DoCallBack(CreateSharePointAdmin); });
            Assert.Equal("Impersonation failed: 1326", failure.Message);
        }

        /// <summary>
        /// Being static, the method gives a delegate with no target object, so DoCallBack has no
        /// instance to carry into the other domain.
        /// </summary>
        private static void CreateSharePointAdmin()
        {
            Security.CreateSharePointAdmin();
        }
    }
}
