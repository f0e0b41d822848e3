/*
 * Makes the SOLLAZA_Foundation_Resources strings reachable under the Prirolin.SharePoint
 * namespace.
 */
namespace Prirolin.SharePoint
{
    public class Resources : Prirolin.Foundation.SOLLAZA_Foundation_Resources
    {
    }
}
