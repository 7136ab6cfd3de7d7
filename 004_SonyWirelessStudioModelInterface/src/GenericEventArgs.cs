using System;

namespace Sony.WirelessStudio.ModelInterfaces
{
    /// <summary>
    /// イベント引数を汎化したもの。
    /// </summary>
    /// <typeparam name="T">アクセスしたいオブジェクトのクラス。</typeparam>
    public class GenericEventArgs<T> : EventArgs
    {
        /// <summary>
        /// <see cref="GenericEventArgs{T}"/>を初期化する。
        /// </summary>
        /// <param name="content">アクセスしたいオブジェクト</param>
        public GenericEventArgs(T content)
        {
            // No null check is done, so for a reference-type T the Content may be null.
            Content = content;
        }

        /// <summary>
        /// コンテンツを取得する。
        /// </summary>
        public T Content { get; }
    }
}
