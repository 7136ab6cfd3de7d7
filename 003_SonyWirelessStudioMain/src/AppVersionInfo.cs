/*
 * Reads the product version of the running assembly once, when an instance is created. It keeps
 * that version both whole and cut down to its first two dot-separated parts. Both values are fixed
 * once the constructor ends.
 */
using System;
using System.Diagnostics;
using System.Reflection;

namespace Sony.WirelessStudio.Main
{
    /// <summary>
    /// アプリケーションのバージョン情報を表すクラス。
    /// </summary>
    internal class AppVersionInfo
    {
        /// <summary>
        /// リビジョン番号。
        /// </summary>
        public const string Revision = "";

        /// <summary>
        /// AppVersionInfo の新しいインスタンスを初期化します。
        /// </summary>
        internal AppVersionInfo()
        {
            // Version has to be set first, because SimpleVersion is derived from it on the next
            // line.
            this.Version = GetVersion();
            this.SimpleVersion = GetSimpleVersion(this.Version);
        }

        /// <summary>
        /// バージョン番号を取得します。
        /// </summary>
        internal string Version { get; }

        /// <summary>
        /// シンプルなバージョン番号（Major.Minor）を取得します。
        /// </summary>
        internal string SimpleVersion { get; }

        /// <summary>
        /// version文字列から、シンプルなバージョン番号（Major.Minor）を返却します。
        /// </summary>
        /// <param name="version">現在のバージョン。</param>
        /// <returns>Major.Minor</returns>
        private static string GetSimpleVersion(string version)
        {
            string[] versionInfo = version.Split('.');
            version = versionInfo[0] + "." + versionInfo[1];
            return version;
        }

        /// <summary>
        /// 現在のバージョン番号を返却します。
        /// </summary>
        /// <returns>Major.Minor.Build.Revision</returns>
        private static string GetVersion()
        {
            // ProductVersion is read from the version resource of the assembly file on disk. It
            // can hold text other than four numbers, and it is null when the file has no version
            // resource.
            return FileVersionInfo.GetVersionInfo(Assembly.GetExecutingAssembly().Location).ProductVersion;
        }
    }
}
