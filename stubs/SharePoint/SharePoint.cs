// Stand-in for SharePoint, the host program, which can't be had here: a site is a list of webs
// kept in memory per URL. Only the members that the library, the example and the tests call.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using Microsoft.SharePoint.Administration;

namespace Microsoft.SharePoint
{
    public class SPSite : IDisposable
    {
        private static Dictionary<string, SPWebCollection> sites = new Dictionary<string, SPWebCollection>();
        private SPWebCollection webs;

        public SPSite(string url)
        {
            if (!sites.TryGetValue(url, out webs))
            {
                webs = new SPWebCollection(url);
                sites.Add(url, webs);
            }
            WebApplication = new SPWebApplication(new Uri(url).Host);
        }

        public bool AllowUnsafeUpdates { get; set; }

        public SPWebApplication WebApplication { get; private set; }

        public SPWeb RootWeb
        {
            get { return webs.Root; }
        }

        public SPWebCollection AllWebs
        {
            get { return webs; }
        }

        public SPWeb OpenWeb(Guid id)
        {
            foreach (SPWeb web in webs)
            {
                if (web.ID == id)
                {
                    return web;
                }
            }
            throw new FileNotFoundException("No web with id " + id + " in this site.");
        }

        public void Dispose()
        {
        }
    }

    public class SPWeb : IDisposable
    {
        internal SPWeb(string url)
        {
            ID = Guid.NewGuid();
            Url = url;
        }

        public Guid ID { get; private set; }

        public string Url { get; private set; }

        public bool AllowUnsafeUpdates { get; set; }

        public void Dispose()
        {
        }
    }

    public class SPWebCollection : IEnumerable
    {
        private List<SPWeb> webs = new List<SPWeb>();
        private string siteUrl;

        internal SPWebCollection(string siteUrl)
        {
            this.siteUrl = siteUrl.TrimEnd('/');
            webs.Add(new SPWeb(this.siteUrl));
        }

        internal SPWeb Root
        {
            get { return webs[0]; }
        }

        public int Count
        {
            get { return webs.Count; }
        }

        public SPWeb Add(string url)
        {
            SPWeb web = new SPWeb(siteUrl + "/" + url.Trim('/'));
            webs.Add(web);
            return web;
        }

        public IEnumerator GetEnumerator()
        {
            return webs.GetEnumerator();
        }
    }

    public class SPItemEventProperties
    {
    }

    public class SPItemEventReceiver
    {
        public virtual void ItemCheckedIn(SPItemEventProperties properties)
        {
        }

        public virtual void ItemAdded(SPItemEventProperties properties)
        {
        }

        public virtual void ItemAdding(SPItemEventProperties properties)
        {
        }
    }
}

namespace Microsoft.SharePoint.Administration
{
    public class SPApplicationPool
    {
        public string Name { get; internal set; }
    }

    public class SPWebApplication
    {
        internal SPWebApplication(string applicationPoolName)
        {
            ApplicationPool = new SPApplicationPool();
            ApplicationPool.Name = applicationPoolName;
        }

        public SPApplicationPool ApplicationPool { get; private set; }
    }
}
