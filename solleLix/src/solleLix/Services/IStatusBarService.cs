/*
 * Contract to hide or show the status bar.
 */
namespace solleLix.Services
{
    public interface IStatusBarService
    {
        void HideStatusBar();
        void ShowStatusBar();
    }
}
