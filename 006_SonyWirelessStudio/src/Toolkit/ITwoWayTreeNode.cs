namespace Sony.WirelessStudio.Toolkit
{
    /// <summary>
    /// 双方向ツリー構造体
    /// Sony.WirelessStudio.Toolkit 以下のツリー操作に関する機能は、
    /// ツリー状にしたいアイテムがこのインターフェイスを実装している
    /// ことを期待しているので注意。
    /// </summary>
    public interface ITwoWayTreeNode<T> : ITreeNode<T>
    {
        #region プロパティ

        /// <summary>
        /// 親階層の項目を取得します。
        /// </summary>
        T Parent { get; }

        #endregion
    }
}
