namespace Sony.WirelessStudio.ModelInterfaces
{
    /// <summary>
    /// アンテナ入力レベル調整のブランチを指定します。
    /// </summary>
    public enum AntAttBranch
    {
        /// <summary>
        /// ブランチ A
        /// </summary>
        A = 0,

        /// <summary>
        /// ブランチ B
        /// </summary>
        B,

        /// <summary>
        /// ブランチ C
        /// </summary>
        C,

        /// <summary>
        /// ブランチ D
        /// </summary>
        D,
    }


    /// <summary>
    /// アンテナ入力レベル調整プロパティを表します。
    /// </summary>
    public interface IAntAttProperty : Sony.WirelessStudio.ModelInterfaces.IDeviceProperty
    {
        /// <summary>
        /// 指定したブランチのプロパティを取得します。
        /// </summary>
        /// <param name="branch">ブランチ</param>
        /// <returns>ブランチプロパティ</returns>
        ISelectableDeviceProperty<byte> Branch(AntAttBranch branch);

        /// <summary>
        /// 指定したブランチのプロパティの値を設定します。
        /// </summary>
        /// <remarks>このメソッドは ISelectableDeviceProperty&lt;T&gt;.SetValue に対応するもので、 ブランチプロパティオブジェクトに対して操作することでも同様の動作を可能とします。</remarks>
        /// <param name="branch">プロパティの値を設定するブランチ</param>
        /// <param name="value">設定するプロパティ値</param>
        void SetValue(AntAttBranch branch, byte value);

        /// <summary>
        /// 指定したブランチのプロパティの値を編集し、開始したタスクを返却します。
        /// </summary>
        /// <remarks>このメソッドは IDevicePropertyAsyncEditor&lt;T&gt;.EditAsync に対応するもので、ブランチプロパティオブジェクトに対して操作することでも同様の動作を可能とします。</remarks>
        /// <param name="branch">プロパティ値を編集するブランチ</param>
        /// <param name="value">編集値</param>
        /// <returns>非同期実行タスク</returns>
        ITask<ITaskResult> EditAsync(AntAttBranch branch, byte value);

    }
}
