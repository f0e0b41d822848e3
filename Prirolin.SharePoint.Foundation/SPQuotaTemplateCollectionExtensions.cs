using Microsoft.SharePoint.Administration;
using System;

namespace Prirolin.SharePoint
{
    /// <summary>
    /// Defines extension methods over <see cref="SPQuotaTemplateCollection"/>
    /// </summary>
    public static class SPQuotaTemplateCollectionExtensions
    {
        /// <summary>
        /// Registers the template using default values
        /// </summary>
        /// <param name="templates">the hosting <see cref="SPQuotaTemplateCollection"/></param>
        /// <param name="name">template name</param>
        /// <param name="storageMax">maximum storage in megabytes</param>
        /// <param name="storageWarning">storage warning level in megabytes</param>
        public static void Register(
            this SPQuotaTemplateCollection templates,
            string name,
            long storageMax,
            long storageWarning)
        {
            if (templates == null)
            {
                throw new ArgumentNullException("templates");
            }

            if (String.IsNullOrEmpty(name))
            {
                throw new ArgumentNullException("name");
            }

            // User code levels default to 300 maximum and 200 warning.
            const double UserCodeMax = 300d;
            const double UserCodeWarning = 200d;
            Register(templates, name, storageMax, storageWarning, UserCodeMax, UserCodeWarning);
        }

        /// <summary>
        /// Registers the template using default values
        /// </summary>
        /// <param name="templates">the hosting <see cref="SPQuotaTemplateCollection"/></param>
        /// <param name="userCodeMax">maximum user code level</param>
        /// <param name="userCodeWarning">user code warning level</param>
        /// <param name="name">template name</param>
        /// <param name="storageMax">maximum storage in megabytes</param>
        /// <param name="storageWarning">storage warning level in megabytes</param>
        public static void Register(
            this SPQuotaTemplateCollection templates,
            string name,
            long storageMax,
            long storageWarning,
            double userCodeMax,
            double userCodeWarning)
        {
            if (templates == null)
            {
                throw new ArgumentNullException("templates");
            }

            if (String.IsNullOrEmpty(name))
            {
                throw new ArgumentNullException("name");
            }

            // Invited users default to 0.
            const int InvitedUsers = 0;
            Register(templates, name, storageMax, storageWarning, userCodeMax, userCodeWarning, InvitedUsers);
        }

        /// <summary>
        /// Registers the template
        /// </summary>
        /// <param name="userCodeMax">maximum user code level</param>
        /// <param name="userCodeWarning">user code warning level</param>
        /// <param name="invitedUsers">maximum number of invited users</param>
        /// <param name="name">template name</param>
        /// <param name="storageMax">maximum storage in megabytes</param>
        /// <param name="storageWarning">storage warning level in megabytes</param>
        /// <param name="templates">the hosting <see cref="SPQuotaTemplateCollection"/></param>
        public static void Register(
            this SPQuotaTemplateCollection templates,
            string name,
            long storageMax,
            long storageWarning,
            double userCodeMax,
            double userCodeWarning,
            int invitedUsers)
        {
            if (templates == null)
            {
                throw new ArgumentNullException("templates");
            }

            if (String.IsNullOrEmpty(name))
            {
                throw new ArgumentNullException("name");
            }
            
            // Storage arguments are megabytes, converted here to bytes. Example: storageMax 100
            // gives 104857600.
            const int MegaByte = 1048576;
            // An existing template with this name is updated in place. Only a new one is added to
            // the collection.
            SPQuotaTemplate template = templates[name];
            bool isNew = template == null;
            if (isNew)
            {
                template = new SPQuotaTemplate();
            }

            template.Name = name;
            template.StorageMaximumLevel = storageMax * MegaByte;
            template.StorageWarningLevel = storageWarning * MegaByte;
            template.UserCodeMaximumLevel = userCodeMax;
            template.UserCodeWarningLevel = userCodeWarning;
            template.InvitedUserMaximumLevel = invitedUsers;

            Logger.L.AddInformation(
                Category.Administration,
                "Creating quota template:{0} StorageWarningLevel:{1} StorageMaximumLevel:{2} UserCodeWarningLevel:{3} UserCodeMaximumLevel: {4} InvitedUserMaximumLevel:{5}",
                template.Name,
                template.StorageWarningLevel,
                template.StorageMaximumLevel,
                template.UserCodeWarningLevel,
                template.UserCodeMaximumLevel,
                template.InvitedUserMaximumLevel);

            if (isNew)
            {
                templates.Add(template);
            }
        }
    }
}
