using System;
using System.Collections.Generic;

namespace Sony.WirelessStudio.ModelInterfaces
{
    /// <summary>
    /// ニュースの内容を表わす＝＝メッセージ書式設定に使う
    /// </summary>
    public class News
    {
        /// <summary>
        /// <see cref="News"/>を初期化する。
        /// </summary>
        /// <param name="content">メッセージそのもの</param>
        /// <param name="dateTime">キャプチャ日時</param>
        public News(DateTime dateTime, string content)
        {
            if (content == null)
            {
                throw new ArgumentNullException(nameof(content));
            }

            DateTime = dateTime;
            Content = content;
            // The list is created here, so every constructor chain starts with an empty, non-null
            // SubContents.
            InternalSubContents = new List<string>();
        }

        /// <summary>
        /// News のプロパティ メインのソース名
        /// メインのソース名がない場合は string.Empty
        /// </summary>
        public string MainSourceName { get; } = string.Empty;

        /// <summary>
        /// News のプロパティ サブのソース名
        /// サブのソース名がない場合は string.Empty
        /// </summary>
        public string SubSourceName { get; } = string.Empty;

        /// <summary>
        /// <see cref="News"/>を初期化する。
        /// Event Logging: メインソースネームを入れる
        /// </summary>
        /// <param name="content">メッセージそのもの</param>
        /// <param name="dateTime">キャプチャ日時</param>
        /// <param name="sourceName">メインのソース名</param>
        public News(DateTime dateTime, string content, string sourceName)
            : this(dateTime, content)
        {
            // Runs after the base constructor has already checked content, so a null content
            // throws before sourceName is examined.
            if (sourceName == null)
            {
                throw new ArgumentNullException(nameof(sourceName));
            }

            // The source names are get-only auto-properties, so they can only be set in a
            // constructor; otherwise they stay string.Empty.
            MainSourceName = sourceName;
        }

        /// <summary>
        /// <see cref="News"/>を初期化する。
        /// Event Logging: サブソースネームを入れる
        /// </summary>
        /// <param name="content">メッセージそのもの</param>
        /// <param name="dateTime">キャプチャ日時</param>
        /// <param name="mainSourceName">メインのソース名</param>
        /// <param name="subSourceName">サブのソース名</param>
        public News(DateTime dateTime, string content, string mainSourceName, string subSourceName)
          : this(dateTime, content, mainSourceName)
        {
            if (subSourceName == null)
            {
                throw new ArgumentNullException(nameof(subSourceName));
            }

            SubSourceName = subSourceName;
        }

        /// <summary>
        /// ニュースの発生した日時を取得する。
        /// </summary>
        public DateTime DateTime { get; }

        /// <summary>
        /// ニュースの内容を取得する。
        /// </summary>
        public string Content { get; }

        /// <summary>
        /// ニュースの内容の付加記述を取得する。
        /// </summary>
        public IEnumerable<string> SubContents
        {
            get
            {
                // Returns the live list, not a copy, so a caller enumerating it while
                // AddSubContent runs on another thread can get an exception, because reads take no
                // lock.
                return InternalSubContents;
            }
        }

        private List<string> InternalSubContents { get; }

        /// <summary>
        /// <see cref="SubContents"/>に文字列を追加する。
        /// </summary>
        /// <param name="subContent">追加する文字列。</param>
        public void AddSubContent(string subContent)
        {
            // The lock is on this instance, so outside code that locks the same News object
            // contends with this add; a null subContent is accepted.
            lock (this)
            {
                InternalSubContents.Add(subContent);
            }
        }
    }
}
