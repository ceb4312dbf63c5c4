/*
 * Menu destinations, with Browse as 0 and About as 1 by default numbering.
 */
namespace obleRex
{
    public enum MenuItemType
    {
        Browse,
        About
    }
}
