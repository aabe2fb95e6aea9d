// Stand-in for SharePoint, the host program, which can't be had here: a site is a list of webs
// kept in memory per URL. Only the members that the library, the example and the tests call.
// A disposed site or web throws ObjectDisposedException on use; webs are shared by every SPSite
// of a URL, so a disposed web stays disposed.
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
        private bool disposed;

        public SPSite(string url)
        {
            // In this stub any URL gets a new site that holds only a root web; SharePoint throws
            // FileNotFoundException when no site exists at the URL.
            if (!sites.TryGetValue(url, out webs))
            {
                webs = new SPWebCollection(url);
                sites.Add(url, webs);
            }
            // In this stub the application pool's name is the URL's host; in SharePoint it is the
            // pool's own configured name.
            WebApplication = new SPWebApplication(new Uri(url).Host);
        }

        public bool AllowUnsafeUpdates { get; set; }

        public SPWebApplication WebApplication { get; private set; }

        public SPWeb RootWeb
        {
            get { CheckDisposed(); return webs.Root; }
        }

        public SPWebCollection AllWebs
        {
            get { CheckDisposed(); return webs; }
        }

        public SPWeb OpenWeb(Guid id)
        {
            CheckDisposed();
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
            disposed = true;
        }

        private void CheckDisposed()
        {
            if (disposed)
            {
                throw new ObjectDisposedException("SPSite");
            }
        }
    }

    public class SPWeb : IDisposable
    {
        private Guid id;
        private string url;
        private bool disposed;

        internal SPWeb(string url)
        {
            id = Guid.NewGuid();
            this.url = url;
        }

        public Guid ID
        {
            get { CheckDisposed(); return id; }
        }

        public string Url
        {
            get { CheckDisposed(); return url; }
        }

        public bool AllowUnsafeUpdates { get; set; }

        public void Dispose()
        {
            disposed = true;
        }

        private void CheckDisposed()
        {
            if (disposed)
            {
                throw new ObjectDisposedException("SPWeb");
            }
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
