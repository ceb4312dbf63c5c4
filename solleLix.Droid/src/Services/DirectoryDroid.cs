/*
 * Android file helpers: they build paths under the app's external files directory, create and
 * empty folders there, delete single files and write a text file named s8.txt. The strPath field
 * points at the public Downloads folder instead. Only trRenameDir and trWriteFile use that field,
 * so those two work on a different root from the other methods. In trCreateDir, trGetPath,
 * trGetPathWithDir and trWriteTextFile, a local variable with the same name hides the field.
 */
using System;
using System.IO;
using Android.Widget;
using Android;
using Android.Media;
using Android.Content;
using obleRex;
using solleLix.Services;
using Java.Interop;

namespace solleLix.Droid.Services
{
    public class DirectoryDroid : IDirectory
    {
        /// <summary>
        /// Computed once, when the instance is constructed.
        /// </summary>
        public string strPath = global::Android.OS.Environment.GetExternalStoragePublicDirectory(global::Android.OS.Environment.DirectoryDownloads).AbsolutePath;
        
        public string trCreateDir(string dirName)
        {
            // With an empty dirName the result is the files directory itself; CreateDirectory is
            // skipped when the folder exists, so repeated calls return the same path.
            string strPath = Path.Combine(global::Android.App.Application.Context.GetExternalFilesDir("").AbsolutePath, dirName);

            if (!Directory.Exists(strPath))
            {
                Directory.CreateDirectory(strPath);
            }

            g1Util.trDebug("create dir path : " + strPath);

            return strPath;
        }

        public void trDelFile(string source)
        {
            if (File.Exists(source))
            {
                File.Delete(source);
            }
        }

        public string trGetPath()
        {
            string strPath = System.IO.Path.Combine(new string[] { global::Android.App.Application.Context.GetExternalFilesDir("").AbsolutePath });
            return strPath;
        }

        public string trGetPathWithDir(string dirName)
        {
            string strPath = Path.Combine(global::Android.App.Application.Context.GetExternalFilesDir("").AbsolutePath, dirName);

            return strPath;
        }

        public void trRemoveDir(string strPath)
        {
            // Deletes each subfolder recursively, but files directly in strPath and the folder
            // itself stay; a strPath that does not exist makes GetDirectories throw.
            DirectoryInfo parentDir = new DirectoryInfo(strPath);
            foreach (DirectoryInfo subDir in parentDir.GetDirectories())
            {
                subDir.Delete(true);
            }
        }

        public string trRenameDir(string oriDirName, string newDirName)
        {
            // Both names are resolved under the Downloads root, not the app files directory used
            // by trCreateDir.
            string strPathOri = Path.Combine(strPath, oriDirName);
            string strPathNew = Path.Combine(strPath, newDirName);

            if (Directory.Exists(strPathOri))
            {
                Directory.Move(strPathOri, strPathNew);
            }
            // The new path is returned even when the source folder was missing and nothing moved;
            // Directory.Move throws if the target already exists.
            return strPathNew;
        }

        public void trWriteTextFile(string strOpt, string strInput, string strExc)
        {
            string strPath = Android.App.Application.Context.GetExternalFilesDir(null).ToString();
            var filename = Path.Combine(strPath,"s8.txt");
            try
            {
                // Each call replaces the file with one entry: option text, timestamp, a dashed
                // separator, the input, a blank line and the exception text. Any failure below is
                // swallowed, so a failed write gives no signal.
                var strAll = strOpt + "\n" + DateTime.Now.ToString("yyyy/MM/dd HH:mm:ss") +"\n-------------------------\n"+ strInput + "\n\n"+strExc;

                if (File.Exists(filename))
                {
                    // Create truncates, so the file holds only the new entry.
                    using (var txtfs = File.Create(filename))
                    {
                        // This branch turns the text into bytes through g1Util.ASCiiToByteArray,
                        // while a new file gets it through a StreamWriter; the two branches do not
                        // share one encoder.
                        var txtFileContent = g1Util.ASCiiToByteArray(strAll ?? "");
                        txtfs.Write(txtFileContent);
                    }
                }
                else
                {
                    using (var txtOutputFile = File.CreateText(filename))
                        txtOutputFile.Write(strAll ?? "");
                }
            }
            catch (Exception ex)
            {
                //txt save error
            }
        }

        public void trWriteFile(string strInput)
        {
            // Overwrites s8.txt in the Downloads folder, a different file from the one
            // trWriteTextFile writes.
            File.WriteAllText(Path.Combine(strPath, "s8.txt"), strInput);
        }

    }
}
