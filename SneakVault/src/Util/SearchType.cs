/*
 * Enumerates six search categories, five content kinds plus Custom, with implicit values zero
 * through five.
 */
namespace SneakVault.Util
{
    public enum SearchType
    {
        Audio,
        Video,
        Image,
        Software,
        Document,
        Custom
    }
}
