namespace Prirolin.SharePoint
{
	/// <summary>
	/// Defines the Diagnostics Ids for the various functionality areas within the framework
	/// </summary>
	public enum Category
	{
		/// <summary>
		/// Values become diagnostics category ids; keep them unique and non-negative.
		/// </summary>
		None = 0,
		Deployment = 100,
		Administration = 200,
		Provisioning = 300,
		Configuration = 400,
		WebPart = 500
	}
}
