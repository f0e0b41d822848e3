// Stand-in for SharePoint's claims (Microsoft.SharePoint.Administration.Claims): Windows accounts as encoded claims.
using System;

namespace Microsoft.SharePoint.Administration.Claims
{
    public enum SPIdentifierTypes { WindowsSamAccountName, FormsUser, EncodedClaim }

    public class SPClaim
    {
        public SPClaim(string claimType, string value, string valueType, string originalIssuer)
        {
            ClaimType = claimType;
            Value = value;
            ValueType = valueType;
            OriginalIssuer = originalIssuer;
        }

        public string ClaimType { get; private set; }
        public string Value { get; private set; }
        public string ValueType { get; private set; }
        public string OriginalIssuer { get; private set; }
    }

    public class SPClaimProviderManager
    {
        const string LogonName = "logonname";

        public SPClaim ConvertIdentifierToClaim(string identifier, SPIdentifierTypes identifierType)
        {
            // Identifier types other than Windows accounts throw in this stub, while SharePoint
            // also converts encoded claims.
            if (identifierType != SPIdentifierTypes.WindowsSamAccountName)
                throw new ArgumentException("Only Windows accounts are converted", "identifierType");
            return new SPClaim(LogonName, identifier, "string", "windows");
        }

        /// <summary>An identity claim: i:0, # for the logon name, . for a string, w for Windows, then |value.</summary>
        public string EncodeClaim(SPClaim claim)
        {
            // Unmapped parts come out as '?' here, whereas SharePoint gives each its own
            // character.
            return string.Format("i:0{0}{1}{2}|{3}", claim.ClaimType == LogonName ? '#' : '?', claim.ValueType == "string" ? '.' : '?', claim.OriginalIssuer == "windows" ? 'w' : '?', claim.Value);
        }
    }
}
