using System;
using System.Linq;
using Microsoft.SharePoint;
using Microsoft.SharePoint.Administration.Claims;

namespace Prirolin.SharePoint
{
	public static class UserUtilites
	{
		/// <summary>
		/// Extracts the domain user name (domain\user) from a web based user string (for instance i:0#.w|domain\user)
		/// </summary>
		public static string ExtractDomainUser(string userName)
		{
			int splitPos = userName.IndexOf('|');

			if (splitPos > 0)
			{
				return userName.Substring(splitPos + 1);
			}

			return userName;
		}

		/// <summary>
		/// Adds claims prefix to a username if it's missing
		/// </summary>
		public static string AddClaimsPrefix(string userName)
		{
			// Same '|' rule as ExtractDomainUser, so both methods agree on which names are already
			// claims-encoded.
			if (userName.IndexOf('|') > 0)
			{
				// We can assume it's claims
				return userName;
			}

			// Anything else is read as a Windows SAM account name.
			SPClaimProviderManager cpm = new SPClaimProviderManager();
			SPClaim claim = cpm.ConvertIdentifierToClaim(userName, SPIdentifierTypes.WindowsSamAccountName);

			return cpm.EncodeClaim(claim);
		}
	}
}
