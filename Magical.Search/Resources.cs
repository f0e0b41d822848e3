/*
 * Gives code in this assembly the inherited GetString lookup under the shorter name Resources.
 */
namespace Magical.Search
{
    internal class Resources : Magical_Search_Resources
    {
    }
}
