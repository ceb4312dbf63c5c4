/*
 * Keyboard contract with one member, trHideCtrl, taking no arguments and returning nothing.
 */
namespace solleLix.Services
{
    public interface IKeyboard
    {
        void trHideCtrl();
    }
}
