/*
 * Wraps a group property that has already been obtained as a channel-plan data source. The factory
 * rejects null, constructs the instance, then initializes it.
 */
using System;
using Sony.WirelessStudio.ModelInterfaces;
using Sony.WirelessStudio.ViewModels.Utilities;

namespace Sony.WirelessStudio.ViewModels.DataSources.Ex
{
    /// <summary>
    /// グループ数を管理します。
    /// </summary>
    public class GroupPropertySource : ChannelPlanDataSourceBase<IChannelPlanGroup>
    {
        #region ファクトリーメソッド

        /// <summary>
        /// インスタンスを生成します。
        /// </summary>
        /// <param name="deviceProperty">プロパティ情報</param>
        /// <returns>インスタンス</returns>
        public static GroupPropertySource Create(ISelectableDeviceProperty<IChannelPlanGroup> deviceProperty)
        {
            if (deviceProperty == null)
            {
                throw new ArgumentNullException(nameof(deviceProperty));
            }

            var instance = new GroupPropertySource(deviceProperty);
            instance.Initialize();
            return instance;
        }

        #endregion

        #region コンストラクター

        /// <summary>
        /// コンストラクター
        /// </summary>
        protected GroupPropertySource(ISelectableDeviceProperty<IChannelPlanGroup> deviceProperty)
            : base(deviceProperty)
        {
            // Swaps in ChannelPlanDataUtility.Equals for value comparison. It is set in the
            // constructor, so it is in place before the factory calls Initialize.
            ValuesEqual = (v1, v2) => { return ChannelPlanDataUtility.Equals(v1, v2); };
        }

        #endregion
    }
}
