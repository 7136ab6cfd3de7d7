namespace Sony.WirelessStudio.ModelInterfaces
{
    /// <summary>
    /// チャンネルプランのグループを表すインターフェースです。
    /// </summary>
    public interface IChannelPlanGroup : IChannelPlanData
    {
        /// <summary>
        /// グループインデックスを取得します。
        /// </summary>
        byte Index
        {
            // A byte here, while IChannelPlanItem.GroupIndex is a ushort, so narrowing needs a
            // checked cast.
            get;
        }
    }
}
