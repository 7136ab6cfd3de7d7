/*
 * Creates a channel-plan data source over a receiver's Destination property. The factory validates
 * the receiver, reads the property, and requires it to be a selectable IChannelPlanSimuke property
 * before constructing and initializing the instance.
 */
using System;
using Sony.WirelessStudio.ModelInterfaces;
using Sony.WirelessStudio.ViewModels.Utilities;

namespace Sony.WirelessStudio.ViewModels.DataSources.Ex
{
    /// <summary>
    /// 送信先を管理します。
    /// </summary>
    public class DestinationSource : ChannelPlanDataSourceBase<IChannelPlanSimuke>
    {
        #region ファクトリーメソッド

        /// <summary>
        /// インスタンスを生成します。
        /// </summary>
        /// <param name="receiver">受信機</param>
        /// <returns>インスタンス</returns>
        public static DestinationSource Create(IReceiver receiver)
        {
            if (receiver == null)
            {
                throw new ArgumentNullException(nameof(receiver));
            }

            var deviceProperty =
                receiver.GetProperty(RXPropertyIDs.Destination) as ISelectableDeviceProperty<IChannelPlanSimuke>;

            // A property that is missing or of another type fails the cast, and the receiver is
            // rejected.
            if (deviceProperty == null)
            {
                throw new ArgumentException(@"Invalid receiver");
            }

            var instance = new DestinationSource(deviceProperty);
            // Initialize runs after construction, and the protected constructor keeps creation on
            // this path.
            instance.Initialize();
            return instance;
        }

        #endregion

        #region コンストラクター

        /// <summary>
        /// コンストラクター
        /// </summary>
        protected DestinationSource(ISelectableDeviceProperty<IChannelPlanSimuke> deviceProperty) : base(deviceProperty)
        {
        }

        #endregion
    }
}
