/*
 * Contract for a platform implementation that returns a hardware key as a string.
 */
namespace obleRex
{
    public interface IHardwareInfo
    {
        string trGetHardwareKey();
    }
}
