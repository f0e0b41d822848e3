// Stand-in for SharePoint Server publishing's field ids (Microsoft.SharePoint.Publishing).
using System;

namespace Microsoft.SharePoint.Publishing
{
    public static class FieldId
    {
        public static readonly Guid AverageRatings = new Guid("5a14d1ab-1513-48c7-97b3-657a5ba6c742");
        public static readonly Guid RatingsCount = new Guid("b1996002-9167-45e5-a4df-b2c41c6723c7");
    }
}

// namespaces of SharePoint that the parts name without using a type of them
namespace Microsoft.SharePoint.Security { internal static class Namespace { } }
namespace Microsoft.SharePoint.Workflow { internal static class Namespace { } }
namespace Microsoft.SharePoint.Diagnostics { internal static class Namespace { } }
