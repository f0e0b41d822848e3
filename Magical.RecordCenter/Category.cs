using Prirolin.SharePoint;

namespace Magical.RecordCenter
{
    /// <summary>
    /// Category type of Logger's diagnostics base. Values are explicit, so reordering members keeps
    /// their numbers.
    /// </summary>
    public enum Category
    {
        /// <summary>
        /// Zero, so a default Category value is None.
        /// </summary>
        None = 0,

        /// <summary>
        /// Issues within installation and deployment
        /// </summary>
        Deployment = 100,

        /// <summary>
        /// SharePoint administration issues
        /// </summary>
        Administration = 200,

        /// <summary>
        /// Issues within creating and manipulating site columns, content types, lists and libraries etc.
        /// </summary>
        Provisioning = 300,

        /// <summary>
        /// Issues within creating and customizing SharePoint sites and site settings
        /// </summary>
        Configuration = 400,

        /// <summary>
        /// Issues within the different web parts
        /// </summary>
        WebPart = 500,
    }
}
