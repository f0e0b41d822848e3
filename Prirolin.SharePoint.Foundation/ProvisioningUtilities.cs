using System;
using System.Reflection;

namespace Prirolin.SharePoint
{
	/// <summary>
	/// Provides static methods related to object creation and management
	/// </summary>
	public static class ProvisioningUtilities
	{
		/// <summary>
		/// Creates an object based on the assembly qualified type located in the 'fullName' parameter
		/// </summary>
		public static T CreateObjectFromString<T>(string fullName) where T : class
		{
			// A null or empty name fails here with ArgumentNullException before any parsing.
			if (string.IsNullOrEmpty(fullName))
			{
				throw new ArgumentNullException("fullName");
			}

			// Splits at the first comma only, so "Ns.Type, Asm, Version=..." gives type "Ns.Type"
			// and assembly " Asm, Version=...". A name without a comma makes Substring throw
			// ArgumentOutOfRangeException.
			int seperatorIndex = fullName.IndexOf(',');
			string typeString = fullName.Substring(0, seperatorIndex);
			string assemblyString = fullName.Substring(seperatorIndex + 1);

			Assembly assembly = Assembly.Load(assemblyString);  
			// Unknown types throw rather than return null; the type name match is case-sensitive.
			Type type = assembly.GetType(typeString, true, false);

			// A type that exists but is not a T gives null here, not an exception.
			return Activator.CreateInstance(type) as T;
		}


		/// <summary>
		/// Creates an object based on the assembly qualified type located in the 'fullName' parameter
		/// </summary>
		public static T CreateObjectFromString<T>(string fullName, params object[] args) where T : class
		{
			if (string.IsNullOrEmpty(fullName))
			{
				throw new ArgumentNullException("fullName");
			}

			int seperatorIndex = fullName.IndexOf(',');
			string typeString = fullName.Substring(0, seperatorIndex);
			string assemblyString = fullName.Substring(seperatorIndex + 1);

			Assembly assembly = Assembly.Load(assemblyString);
			Type type = assembly.GetType(typeString, true, false);

			return Activator.CreateInstance(type, args) as T;
		}
   }
}
