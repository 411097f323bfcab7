/*
 * Declares an empty internal class with no members.
 */
namespace wangka
{
    internal class FileName
    {
    }
}
