using System.Linq;

namespace Prirolin.SharePoint
{
	/// <summary>
	/// Tells a control that is loaded on the meta-data page to update itself
	/// </summary>
	public interface ISiteMetadataControl
	{
		/// <summary>
		/// Demands that the control update the content with data from the metadata object
		/// </summary>
		void UpdateControls(SiteMetadata metadata);

		/// <summary>
		/// Demands that the control updates the metadata object based on the site content
		/// </summary>
		void UpdateMetadata(SiteMetadata metadata);
	}
}
