using System.Linq;
using Microsoft.SharePoint;

namespace Prirolin.SharePoint
{
	/// <summary>
	/// This classs Reads/Writes Metadata from the SPSite definition and it's underlying RootWeb Properties Bag
	/// </summary>
	public class SiteMetadata
	{
		/// <summary>
		/// Holds the SPSite RootWeb Key
		/// </summary>
		private const string OwnerKey = "SOLLAZA.Owner";

		/// <summary>
		/// Holds the underlying SPWeb object RootWeb 
		/// </summary>
		private SPWeb _web;

		/// <summary>
		/// Gets and Sets the Owner Property
		/// </summary>
		public string Owner { get; set; }

		/// <summary>
		/// Instantiates and populates the SiteMetadata class from the SPSite
		/// </summary>
		/// <param name="site">The SPSite that will be used to populate this class</param>
		public SiteMetadata(SPSite site)
		{
			// All reads and writes go through the root web's property bag, which is captured once
			// here.
			_web = site.RootWeb;

			// Read is virtual, so an override runs here before a derived class's constructor body
			// has set its own fields.
			Owner = Read(SiteMetadata.OwnerKey, "");
		}

		/// <summary>
		/// Writes all of the values from the SharepointSite to the underlying PropertyBag.
		/// </summary>
		public void Update()
		{
			// Check to see if we have updated any of the values
			if (TransferValues())
			{
				// if they are dirty commit
				Commit();
			}
		}

		/// <summary>
		/// Transfers all of the value from the class to the Property Bag
		/// </summary>
		/// <returns>True is the property value was updated and will now require a Commit call.</returns>
		protected virtual bool TransferValues()
		{
			// This result alone decides whether Commit runs. Overrides that add keys must combine
			// every Write result without short-circuiting, or later writes are skipped.
			return
				Write(OwnerKey, Owner);
		}

		/// <summary>
		/// Reads from the SPProperty
		/// </summary>
		/// <param name="key">THe key to read from the SPProperty</param>
		/// <param name="defaultValue">The default is a value was not found</param>
		/// <returns>The value read for sharepoint metadata</returns>
		protected virtual string Read(string key, string defaultValue)
		{
			return _web.Properties.Read(key, defaultValue);
		}

		/// <summary>
		/// Writes to the SharePoint Metadata Propery bag.
		/// </summary>
		/// <param name="key">The key to write to</param>
		/// <param name="value">The value to write</param>
		/// <returns>True if the object was changed and will required a commit call</returns>
		protected virtual bool Write(string key, object value)
		{
			return _web.Properties.Write(key, value);
		}

		/// <summary>
		/// Commit all of the changes made to the Property Bag
		/// </summary>
		protected virtual void Commit()
		{
			// Nothing written to the bag is saved until this single Update call.
			_web.Properties.Update();
		}
	}
}
