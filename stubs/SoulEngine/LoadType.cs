// Replacement for the maker's SoulEngine framework (not available here): where a panel's view is loaded from.
namespace SoulEngine
{
    public enum LoadType
    {
        Resources
    }
}
