/*
 * Builds the path of a per-day subdirectory from a base path and a date. Both are guarded by one
 * lock, so a timer thread can move the date while other threads read Path. Setting Date drops the
 * time of day, and setting a null base path stores an empty string, which makes Path empty.
 */
using System;

namespace Sony.WirelessStudio.Toolkit
{
    /// <summary>
    /// 基準ディレクトリの下の、日付 (yyyyMMdd) の名前のディレクトリ。
    /// 日付は作成した日で、<see cref="DateDirectoryUpdater"/> に登録すると日付が変わるたびに進む。
    /// </summary>
    public class DateDirectory
    {
        private readonly object sync = new object();
        private string baseDirectoryPath = string.Empty;
        /// <summary>
        /// Starts at the local date on which the object is created.
        /// </summary>
        private DateTime date = DateTime.Today;

        /// <summary>
        /// 基準ディレクトリのパス。
        /// </summary>
        public string BaseDirectoryPath
        {
            get { lock (this.sync) { return this.baseDirectoryPath; } }
            set { lock (this.sync) { this.baseDirectoryPath = value ?? string.Empty; } }
        }

        /// <summary>
        /// ディレクトリの日付。
        /// </summary>
        public DateTime Date
        {
            get { lock (this.sync) { return this.date; } }
            // Keeps only the date part, so 2024-01-05 23:59 becomes 2024-01-05 00:00.
            set { lock (this.sync) { this.date = value.Date; } }
        }

        /// <summary>
        /// 基準ディレクトリ\yyyyMMdd (例 20240105)。基準ディレクトリが空なら空文字列。ディレクトリは作らない。
        /// </summary>
        public string Path
        {
            get
            {
                lock (this.sync)
                {
                    // Reads the base path and the date under one lock, so both come from the same
                    // moment even while another thread changes them.
                    return this.baseDirectoryPath.Length == 0
                        ? string.Empty
                        : System.IO.Path.Combine(this.baseDirectoryPath, this.date.ToString("yyyyMMdd", System.Globalization.CultureInfo.InvariantCulture));
                }
            }
        }
    }
}
