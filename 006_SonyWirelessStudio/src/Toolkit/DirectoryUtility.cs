/*
 * Creates a directory under the parent with a name that no file or directory uses yet, adding a
 * numeric suffix until a free name is found. Returns null instead of throwing for IO, access,
 * path-format and unsupported-path errors.
 */
using System;
using System.IO;

namespace Sony.WirelessStudio.Toolkit
{
    /// <summary>
    /// ディレクトリの作成。
    /// </summary>
    public static class DirectoryUtility
    {
        /// <summary>
        /// parent 以下に name のディレクトリを新しく作る。既にあれば name_2、name_3 … の最初の空き名で作る。
        /// </summary>
        /// <returns>作ったディレクトリのパス。作れなかった場合は null。</returns>
        public static string CreateNewDirectoryWithSuffix(string parentDirectoryPath, string name)
        {
            try
            {
                var path = Path.Combine(parentDirectoryPath, name);
                // Checks for files as well as directories, since a file with the same name would
                // block the directory. Example: with "Log" and "Log_2" present, the loop tries
                // "Log_3" and creates it.
                for (var n = 2; Directory.Exists(path) || File.Exists(path); n++)
                {
                    path = Path.Combine(parentDirectoryPath, name + "_" + n);
                }
                Directory.CreateDirectory(path);
                return path;
            }
            catch (Exception ex) when (ex is IOException || ex is UnauthorizedAccessException || ex is ArgumentException || ex is NotSupportedException)
            {
                return null;
            }
        }
    }
}
