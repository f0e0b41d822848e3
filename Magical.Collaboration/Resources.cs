/*
 * Internal alias of Magical_Collaboration_Resources, inheriting its static string accessors
 * unchanged.
 */
namespace Magical.Collaboration
{
    internal class Resources : Magical_Collaboration_Resources
    {
    }
}
