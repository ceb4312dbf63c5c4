/*
 * Contract to close the app and read its version, package and device version.
 */
namespace solleLix.Services
{
    public interface IAppCtrl
    {
        void trCloseApp();

        int trGetDevVer();
        string trGetAppVer();
        string trGetAppPackage();
        string GetDevVersion();
    }
}
