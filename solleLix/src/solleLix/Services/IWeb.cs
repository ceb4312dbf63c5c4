/*
 * Contract with one call that clears web cookies.
 */
namespace solleLix.Services
{
    public interface IWeb
    {
        void trClearCookies();
    }
}
