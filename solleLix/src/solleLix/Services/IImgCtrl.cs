/*
 * Contract that captures an image asynchronously and returns its raw bytes.
 */
using System.Threading.Tasks;

namespace solleLix.Services
{
    public interface IImgCtrl
    {
        Task<byte[]> CaptureAsync();
    }
}
