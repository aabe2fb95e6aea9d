/*
 * An item event receiver whose check-in, added and adding handlers are empty overrides, so these
 * events reach it and nothing happens.
 */
using Microsoft.SharePoint;
using System.Linq.Expressions;
using System.Net.Mail;

namespace Catalyst.SharePoint.Utilities
{
    class SharePointEvents : SPItemEventReceiver
    {
        public override void ItemCheckedIn(SPItemEventProperties properties)
        {
        }

        public override void ItemAdded(SPItemEventProperties properties)
        {
        }

        public override void ItemAdding(SPItemEventProperties properties)
        {
        }
    }
}
