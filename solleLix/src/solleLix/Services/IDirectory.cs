/*
 * File-system contract to get base paths, create, rename or remove directories, delete files and
 * write text, with every path and name passed as a string.
 */
namespace solleLix.Services
{
    public interface IDirectory
    {
        string trGetPath();
        string trCreateDir(string dirName);
        string trGetPathWithDir(string dirName);
        void trDelFile(string source);
        void trRemoveDir(string strPath);
        string trRenameDir(string oriDirName, string newDirName);
        void trWriteFile(string strInput);
        void trWriteTextFile(string strOpt, string strInput, string strExc);
    }
}
