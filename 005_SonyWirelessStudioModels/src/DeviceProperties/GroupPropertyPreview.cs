/*
 * Turns the group property into an editable preview by resolving the selection from a locally held
 * group index instead of the receiver's live GP byte. The index starts from the receiver's GP at
 * construction. SetValue, given a group, a GroupInfo or a raw byte, replaces the index and then
 * re-resolves Value against the available choices.
 */
using System;
using Sony.WirelessStudio.ModelInterfaces;

namespace Sony.WirelessStudio.Models.DeviceProperties
{
    internal class GroupPropertyPreview : GroupProperty,
        IDevicePropertyEditor<IChannelPlanGroup>, IDevicePropertyEditor<GroupInfo>
    {
        // コンストラクタ
        internal GroupPropertyPreview(IReceiverChannelStatus receiverChannelStatus, IChannelPlanDataContextProvider<IChannelPlanGroupDataContext> groupDataContextProvider) :
            base(receiverChannelStatus, groupDataContextProvider)
        {
            InternalValue = receiverChannelStatus.RxStatus.GP;
        }
        
        // 内部的に管理する値
        private byte InternalValue { get; set; }

        // オーバーライド
        protected override byte GetSourceValue()
        {
            return InternalValue;
        }

        // IDevicePropertyEditor<T> 実装
        public void SetValue(IChannelPlanGroup value)
        {
            SetValue(value.Index);
        }

        // IDevicePropertyEditor<T> 実装
        public void SetValue(GroupInfo value)
        {
            SetValue(value.Index);
        }

        // 値の設定
        public void SetValue(byte groupIndex)
        {
            bool valueChanged = false;
            lock (this)
            {
                // The compare-and-set happens under the lock, but the update runs after the lock
                // is released and only when the index actually changed. Setting the same index
                // twice does nothing the second time.
                if (InternalValue != groupIndex)
                {
                    InternalValue = groupIndex;
                    valueChanged = true;
                }
            }
            if (valueChanged)
            {
                UpdateAndRaiseAllProperties(() =>
                    {
                        UpdateValue();
                    });
            }
        }
    }
}
