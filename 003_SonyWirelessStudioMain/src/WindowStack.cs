using System.Collections.Generic;
using System.Windows;

namespace Sony.WirelessStudio.Main
{
    /// <summary>
    /// Window型の Stack コレクションをシングルトンで実装したクラスです。
    /// </summary>
    internal static class WindowStack
    {
        /// <summary>
        /// インスタンスを取得します。
        /// </summary>
        public static Stack<Window> Instance { get; }

        /// <summary>
        /// 静的コンストラクタです。
        /// 静的コンストラクタの処理は、型ごとに一度だけ実行される事が保証されています。
        /// </summary>
        static WindowStack()
        {
            // One stack is shared by the whole process; it is not thread-safe, so access is
            // expected from the UI thread.
            Instance = new Stack<Window>();
        }
    }
}
