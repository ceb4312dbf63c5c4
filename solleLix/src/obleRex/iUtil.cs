/*
 * Platform utility contract for toasts, database and file copies, directory creation or lookup,
 * hardware key and app restart, with all but the toast returning clsResponse.
 */
using System.Threading.Tasks;
using Xamarin.Forms;

namespace obleRex
{
	public interface iUtil
    {
        void trToast(string strMsg, bool isLong = false);
        Task<clsResponse> trCopyDB(string strPath, string strHeader);
        Task<clsResponse> trCopyExFile(string strHeader);
        clsResponse trCreateDirectory(string dirName);
        clsResponse trGetDirectory(string dirName);
        clsResponse trGetHardwareKey();
        clsResponse trRestartApp();
    }
}
