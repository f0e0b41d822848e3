using Microsoft.SharePoint;
using System;

namespace Prirolin.SharePoint
{
    /// <summary>
    /// Defines extension methods over <see cref="SPUserCollection"/>
    /// </summary>
    public static class SPUserCollectionExtensions
    {
        /// <summary>
        /// Finds a specific user by login name
        /// </summary>
        /// <returns>an SPUser instance if exists, else null</returns>
        /// <param name="users">the hosting <see cref="SPUserCollection"/></param>
        /// <param name="login">login name</param>
        public static SPUser FindByLogin(this SPUserCollection users, string login)
        {
            if (users == null)
            {
                throw new ArgumentNullException("users");
            }

            // An empty login is rejected the same way as a null one.
            if (String.IsNullOrEmpty(login))
            {
                throw new ArgumentNullException("login");
            }

            // Any exception from the indexer, not only an unknown login, is reported as null.
            try
            {
                return users[login];
            }
            catch (Exception)
            {
                return null;
            }
        }

        /// <summary>
        /// Adds user if not exists
        /// </summary>
        /// <param name="users">the hosting SPUserCollection</param>
        /// <param name="login">login name</param>
        /// <returns>an SPUser instance</returns>
        public static SPUser Add(this SPUserCollection users, string login)
        {
            if (users == null)
            {
                throw new ArgumentNullException("users");
            }

            if (String.IsNullOrEmpty(login))
            {
                throw new ArgumentNullException("login");
            }

            // An existing user is returned unchanged; only a failed lookup leads to adding.
            try
            {
                return users[login];
            }
            catch (Exception)
            {
                // The four-argument instance Add is called here, not this extension, so there is
                // no recursion; email, name and notes stay unset.
                users.Add(login, null, null, null);
                Logger.L.AddInformation(Category.Administration, "Adding user {0}", login);
                // Read back through the indexer so the caller gets the stored SPUser instance.
                return users[login];
            }
        }

        /// <summary>
        /// Synchronizes this SPUserCollection with another
        /// </summary>
        /// <param name="users">the first SPUserCollection</param>
        /// <param name="target">the second SPUserCollection</param>
        /// <param name="siteAdmin">site administrator status of the users to synchronize</param>
        public static void Synchronize(this SPUserCollection users, SPUserCollection target, bool siteAdmin)
        {
            // Only users whose admin status equals siteAdmin are copied; a matching target user is
            // forced to that status.
            foreach (SPUser user in users)
            {
                if (user.IsSiteAdmin == siteAdmin)
                {
                    SPUser tu = target.Add(user.LoginName);
                    tu.IsSiteAdmin = siteAdmin;
                    tu.Update();
                }
            }

            // Removals are gathered first so target is not changed while it is being enumerated.
            var removeList = new System.Collections.Generic.List<SPUser>();
            foreach (SPUser user in target)
            {
                // Only target users with the same admin status that are missing from users are
                // removed; the others are kept.
                if (user.IsSiteAdmin == siteAdmin && users.FindByLogin(user.LoginName) == null)
                {
                    removeList.Add(user);
                }
            }

            foreach (SPUser user in removeList)
            {
                target.Remove(user.LoginName);
            }
        }
    }
}
