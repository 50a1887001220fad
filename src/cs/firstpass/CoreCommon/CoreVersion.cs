/*
 * Exposes a fixed core version number, 155, as a read-only property.
 */
namespace Core
{
public static class CoreVersion
{
    public static int version
    {
        get { return 155; }
    }
}

}
