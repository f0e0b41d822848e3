namespace Prirolin.SharePoint
{
	/// <summary>
	/// Defines the Diagnostics Ids for the various functionality areas within the framework
	/// </summary>
	public enum Category
	{
		None = 0x00,
		Deployment = 0x64,
		Administration = 0xc8,
		Provisioning = 0x12c,
		Configuration = 0x190,
		WebPart = 0x1f4
	}
}
