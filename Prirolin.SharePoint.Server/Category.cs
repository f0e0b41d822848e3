namespace Prirolin.SharePoint.Server
{
    /// <summary>
    /// Definition of diagnostics categories. 
    /// </summary>
    public enum Category
    {
        /// <summary>
        /// None is zero, the enum default; the other categories step by 100.
        /// </summary>
        None = 0,
        Deployment = 100,
        Administration = 200,
        Provisioning = 300,
        Configuration = 400,
        WebPart = 500,
    }
}
