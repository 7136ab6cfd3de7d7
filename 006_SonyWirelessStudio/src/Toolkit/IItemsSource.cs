using System.Collections.Generic;

namespace Sony.WirelessStudio.Toolkit
{
    /// <summary>
    /// アイテムのコレクションを提供することを示す。
    /// </summary>
    public interface IItemsSource<T>
    {
        /// <summary>
        /// アイテムのコレクションを取得する。
        /// </summary>
        IEnumerable<T> Items { get; }
    }
}
