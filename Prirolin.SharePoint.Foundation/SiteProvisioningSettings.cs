/*
 * Per-web-application settings that hold the allowed web templates, the registered authentication
 * provider type names and the one active provider. Work is done on in-memory lists. Update encodes
 * them into the persisted string fields, and OnDeserialization rebuilds the lists from those
 * fields, so a change is stored only after Update is called. The constructor, the provider setter
 * and deserialization each add back the two built-in providers. Create gets or makes the named
 * child of a web application, and CreateAuthenticationProvider creates the active provider from
 * its assembly-qualified name.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using System.Runtime.InteropServices;

using Microsoft.SharePoint;
using Microsoft.SharePoint.Utilities;
using Microsoft.SharePoint.Administration;
using Microsoft.SharePoint.Administration.Claims;

namespace Prirolin.SharePoint
{
	[Guid("21EF60E0-9162-4414-AD96-8A0BF3DD2857")]
	public class SiteProvisioningSettings : SPPersistedObject
	{
		private const string ObjectName = "SOLLAZA.SiteProvisioningSettings";
		private const string Seperator = ";";

		/// <summary>
		/// Only these string fields are stored; the lists below are derived from them and are lost
		/// unless Update encodes them.
		/// </summary>
		[Persisted]
		private string _authenticationProvidersEncoded = string.Empty;

		[Persisted]
		private string _webTemplatesEncoded = string.Empty;

		[Persisted]
		private string _activeAuthenticationProvider = string.Empty;

		/// <summary>
		/// Filled lazily on first read of DefaultAuthenticationProvidersList.
		/// </summary>
		private List<string> _defaultAuthenticationProvidersList = null;
		private List<string> _authenticationProvidersList = null;
		private List<string> _webTemplatesList = null;

		/// <summary>
		/// The full name (as a string) of the 'built-in' authentication providers
		/// 
		/// During construction and deserialization we make sure these are part of the elemnts in the list 
		/// </summary>
		private List<string> DefaultAuthenticationProvidersList
		{
			get
			{
				if (_defaultAuthenticationProvidersList == null)
				{
					_defaultAuthenticationProvidersList = new List<string>();
					_defaultAuthenticationProvidersList.Add(typeof(EveryoneSiteProvisioningAuthenticationProvider).AssemblyQualifiedName);
					_defaultAuthenticationProvidersList.Add(typeof(MemberSiteProvisioningAuthenticationProvider).AssemblyQualifiedName);
				}

				return _defaultAuthenticationProvidersList;
			}
		}

		public string[] AuthenticationProviders
		{
			get
			{
				return _authenticationProvidersList.ToArray();
			}

			set
			{
				// The active provider may not be dropped: with "A" active, assigning ["B"] throws.
				// When no provider is active, any list is accepted.
				if (string.IsNullOrEmpty(ActiveAuthenticationProvider) == false && value.ToList().Contains(ActiveAuthenticationProvider) == false)
				{
					throw new InvalidOperationException("Cannot remove the currently active Authentication provider");
				}

				_authenticationProvidersList = new List<string>(value);
				// Adds back any built-in provider missing from the new value, so assigning ["X"]
				// gives [X, Everyone, Member].
				_authenticationProvidersList.AddRange(DefaultAuthenticationProvidersList.Except(_authenticationProvidersList).ToList());
			}
		}

		public string[] WebTemplates
		{
			get
			{
				return _webTemplatesList.ToArray();
			}

			set
			{
				//	Create the list from the new values
				_webTemplatesList = new List<string>(value);
			}
		}

		public string ActiveAuthenticationProvider
		{
			get
			{
				return _activeAuthenticationProvider;
			}

			set
			{
				// The value must already be in the provider list, so register a custom provider
				// through AuthenticationProviders before making it active.
				if (_authenticationProvidersList.Contains(value) == false)
				{
					throw new InvalidOperationException(string.Format("Cannot assign {0} as the active authentication provide since it's not part of the available providers", value));
				}

				_activeAuthenticationProvider = value;
			}
		}

		/// <summary>
		/// A new object starts with no allowed templates and only the two built-in providers.
		/// </summary>
		internal SiteProvisioningSettings(string name, SPPersistedObject parent)
			: base(name, parent)
		{
			_webTemplatesList = new List<string>();
			_authenticationProvidersList = new List<string>();
			_authenticationProvidersList.AddRange(DefaultAuthenticationProvidersList);
		}

		/// <summary>
		/// Used when we need to create the settings from a persisted aspx file
		/// 
		/// It's obsolete since it should NEVER be used except by the serialization framework
		/// </summary>
		[Obsolete("This should only be used by the serialization engine", true)]
		public SiteProvisioningSettings()
			: base()
		{
		}

		/// <summary>
		/// Called when the serialized settings have been read. 
		/// </summary>
		protected override void OnDeserialization()
		{
			base.OnDeserialization();

			// The lists are not persisted, so they are rebuilt here from the encoded strings.
			_authenticationProvidersList = _authenticationProvidersEncoded.CreateList(Seperator);
			_webTemplatesList = _webTemplatesEncoded.CreateList(Seperator);

			_authenticationProvidersList.AddRange(DefaultAuthenticationProvidersList.Except(_authenticationProvidersList).ToList());
		}

		internal static SiteProvisioningSettings Create(SPWebApplication application)
		{
			if (application == null)
			{
				throw new ArgumentNullException("application");
			}

			// Looks up the existing object by its fixed name; on first use it is created and saved
			// at once, so later calls find it.
			SiteProvisioningSettings settings = application.GetChild<SiteProvisioningSettings>(ObjectName);
			if (settings == null)
			{
				settings = new SiteProvisioningSettings(ObjectName, application);
				settings.Update();
			}

			return settings;
		}

		public ISiteProvisioningAuthenticationProvider CreateAuthenticationProvider()
		{
			if (string.IsNullOrEmpty(ActiveAuthenticationProvider))
			{
				// With no active provider the caller gets null and must handle it.
				return null;
			}

			return ProvisioningUtilities.CreateObjectFromString<ISiteProvisioningAuthenticationProvider>(ActiveAuthenticationProvider);
		}

		public override void Update()
		{
			// Encoding runs before base.Update so the stored strings match the current lists.
			_webTemplatesEncoded = _webTemplatesList.CreateSeperatedString(Seperator);
			_authenticationProvidersEncoded = _authenticationProvidersList.CreateSeperatedString(Seperator);

			base.Update();
		}
	}
}
