using System.Collections.Generic;

namespace Sony.WirelessStudio.Toolkit
{
    /// <summary>
    /// ツリー構造体
    /// Sony.WirelessStudio.Toolkit 以下のツリー操作に関する機能は、
    /// ツリー状にしたいアイテムがこのインターフェイスを実装している
    /// ことを期待しているので注意。
    /// </summary>
    public interface ITreeNode<T> 
    {
        #region プロパティ

        /// <summary>
        /// ノードに出現する全ての子項目を取得します。
        /// </summary>
        IEnumerable<T> Children { get; }

        #endregion
    }
}
