/*
 * Presents the receiver channel's group selection as a selectable property, both as channel-plan
 * group objects and as GroupInfo index/name pairs. It also acts as the provider of a channel data
 * context for the chosen group. The choices come from the group data context provider, and the
 * selection is the choice whose Index matches a source byte, the receiver's GP by default. Updates
 * cascade: group infos, then available values, then Value, then the channel context, each step
 * only when something differs. After initialization, a GP change or the provider's
 * DataContextChanged starts that cascade inside UpdateAndRaiseAllProperties.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Reflection;
using log4net;

using Sony.WirelessStudio.Toolkit;
using Sony.WirelessStudio.ModelInterfaces;
using Sony.WirelessStudio.Models.DeviceProperties.Ex;
using Sony.WirelessStudio.Models.Utilities;

namespace Sony.WirelessStudio.Models.DeviceProperties
{
    internal class GroupProperty : DevicePropertyBase,
        ISelectableDeviceProperty<IChannelPlanGroup>, ISelectableDeviceProperty<GroupInfo>, IChannelPlanDataContextProvider<IChannelPlanChannelDataContext>
    {
        private static readonly ILog Log = LogUtility.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);

        // コンストラクタ
        // OFDM_BLOCK_100（正しくは高速同期受信状態だが親方針による）の場合の空プロパティであるため初期値はEmpty
        internal GroupProperty(IReceiverChannelStatus receiverChannelStatus, IChannelPlanDataContextProvider<IChannelPlanGroupDataContext> groupDataContextProvider) :
            base(string.Empty)
        {
            if (receiverChannelStatus == null)
            {
                throw new ArgumentNullException("receiverChannelStatus");
            }
            if (groupDataContextProvider == null)
            {
                throw new ArgumentNullException("groupDataContextProvider");
            }
            ReceiverChannelStatus = receiverChannelStatus;
            GroupDataContextProvider = groupDataContextProvider;
            // Both lists are created empty here and refilled in place later, which is why their
            // properties need no setters.
            ChannelPlanGroupInfos = new List<ChannelPlanGroupInfo>();
            InternalAvailableValues = new List<IChannelPlanGroup>();
        }

        // レシーバチャンネルステータスへのアクセス
        private IReceiverChannelStatus ReceiverChannelStatus { get; }

        // グループコンテキストプロバイダへのアクセス
        private IChannelPlanDataContextProvider<IChannelPlanGroupDataContext> GroupDataContextProvider { get; }
        
        // オーバーライド
        protected override void InternalInitialize()
        {
            // Group infos are loaded first so that Value is resolved before a context is built. If
            // Value stays the empty group (for example when the provider offers no groups),
            // OnValueChanged never fires, so the explicit call is what gives channelDataContext
            // its first value.
            UpdateChannelPlanGroupInfos();
            UpdateChannelDataContext();

            // ここまでの操作による変更を Dirty なしとする
            ClearPropertiesDirty();

            // Handlers are attached only after the initial state has been built and its dirty
            // marks cleared.
            PropertyChangedEventHelper.Observe(
                ReceiverChannelStatus.RxStatus, ReceiverChannelRxStatus_PropertyChanged);
            GroupDataContextProvider.DataContextChanged
                += GroupDataContextProvider_DataContextChanged;
        }

        // オーバーライド
        public override void Cleanup()
        {
            // Detaches the same two handlers that InternalInitialize attached.
            PropertyChangedEventHelper.Unobserve(
                ReceiverChannelStatus.RxStatus, ReceiverChannelRxStatus_PropertyChanged);
            GroupDataContextProvider.DataContextChanged
                -= GroupDataContextProvider_DataContextChanged;
        }

        #region プロパティ群
        #region Value

        /// <summary>
        /// The static InvalidValue is already set when this initializer runs, because static fields
        /// are initialized before any instance is created.
        /// </summary>
        private IChannelPlanGroup _value = InvalidValue;
        private static readonly IChannelPlanGroup InvalidValue = ChannelPlanGroup.Empty;

        // プロパティ
        // 目的値
        public IChannelPlanGroup Value
        {
            get
            {
                lock (this)
                {
                    return _value;
                }
            }

            // Only UpdateValue assigns this. An equal reference returns early, so it creates no
            // dirty mark and no channel context rebuild.
            private set
            {
                if (ValuesEqual(_value, value))
                {
                    return;
                }

                _value = value;
                MakePropertyDirty("Value");
                OnValueChanged();
            }
        }

        // IDevicProperty<GroupInfo> 実装
        GroupInfo IDeviceProperty<GroupInfo>.Value
        {
            // 原則として VALUE プロパティ参照の表現に任せる
            get { return ValueToGroupInfo(Value); }
        }

        #endregion
        #region AvailableValues

        // プロパティ
        // 設定可能値
        public IEnumerable<IChannelPlanGroup> AvailableValues
        {   
            get
            {
                // 外部による変更を防ぐためコピーを返す
                lock (this)
                {
                    return InternalAvailableValues.ToArray();
                }
            }
        }

        // IDevicProperty<GroupInfo> 実装
        IEnumerable<GroupInfo> ISelectableDeviceProperty<GroupInfo>.AvailableValues
        {   
            get
            {
                lock (this)
                {
                    // The GroupInfo list is built lazily and cached until UpdateAvailableValues
                    // resets it to null. Building it inside the lock means two readers of this
                    // getter cannot build it at the same time.
                    if (ReadOnlyAvailableGroupInfos == null)
                    {
                        var blockInfos = new List<GroupInfo>();
                        foreach (IChannelPlanGroup channelPlanGroup in InternalAvailableValues)
                        {
                            blockInfos.Add(ValueToGroupInfo(channelPlanGroup));
                        }
                        ReadOnlyAvailableGroupInfos = new ReadOnlyCollection<GroupInfo>(blockInfos);
                    }
                    return ReadOnlyAvailableGroupInfos;
                }
            }
        }

        // プロパティ
        // 設定可能値
        protected IReadOnlyCollection<GroupInfo> ReadOnlyAvailableGroupInfos { get; set; }

        // Value プロパティ更新
        protected virtual void UpdateValue()
        {   
            // 設定可能値がない場合空とする
            if (InternalAvailableValues.Count == 0)
            {
                Value = InvalidValue;
                return;
            }

            // The source byte is compared with each choice's Index. For example, with choices
            // indexed 1, 2, 3 and a source of 2, index is 1 and the second choice is taken; a
            // source of 5 gives -1 and falls back to the first choice.
            int index = InternalAvailableValues.FindIndex(x => x.Index == GetSourceValue());

            // 更新元値が設定可能値に含まれていない場合
            if (index == -1)
            {
                // 補正
                // 通常ここには来ないはずだが Index 遷移上来る可能性はある
                Value = InternalAvailableValues[0];
            }
            else
            {
                // 更新元値が有効な場合はそれを採用する
                Value = InternalAvailableValues[index];
            }
        }

        // Value プロパティ更新のための情報取得
        protected virtual byte GetSourceValue()
        {
            // 基本的には存在チェックは不要
            // 基本的には何もなくてもデフォルトで存在することを保障としている
            // レシーバチャンネルグループが OFDM_BLOCK_100 の場合 0xFF となる
            return ReceiverChannelStatus.RxStatus.GP;
        }
        
        // 変更通知
        private void OnValueChanged()
        {
            // Every Value change recreates the channel context for the new group's Index, which
            // keeps what RequestDataContext returns in step with the selection.
            UpdateChannelDataContext();
        }

        // 参照型プロパティ値の同値性判定
        protected static bool ValuesEqual(IChannelPlanGroup value1, IChannelPlanGroup value2)
        {
            // This is reference comparison, since == on interface types is not overloaded. Two
            // distinct group objects with the same Index therefore count as different.
            return value1 == value2;
        }

        // GroupInfo 変換
        private static GroupInfo ValueToGroupInfo(IChannelPlanGroup value)
        {
            // Only the Index and Name of the group are copied into the new GroupInfo.
            return new GroupInfo(value.Index, value.Name);
        }

        private List<IChannelPlanGroup> InternalAvailableValues { get; }

        // 設定可能値の作成
        private IList<IChannelPlanGroup> CreateAvailableValues()
        {
            // The provider's order is kept, which matters because ValueCollectionsEqual compares
            // position by position.
            var channelPlanGroups = new List<IChannelPlanGroup>();
            foreach(ChannelPlanGroupInfo availableGroupInfo in ChannelPlanGroupInfos)
            {
                channelPlanGroups.Add(availableGroupInfo);
            }
            return channelPlanGroups;
        }

        // 設定可能値の更新
        private void UpdateAvailableValues()
        {
            var availableValues = CreateAvailableValues();

            // 内容に変化があった場合に見えている表示を更新（元々の主な処理）
            if (ValueCollectionsEqual(availableValues, InternalAvailableValues) == false)
            {
                // The list is refilled in place. Nulling the cached GroupInfo view forces the
                // explicit-interface getter to rebuild it on the next read.
                InternalAvailableValues.Clear();
                InternalAvailableValues.AddRange(availableValues);
                ReadOnlyAvailableGroupInfos = null;
                MakePropertyDirty("AvailableValues");

                // A new set of choices can leave the current selection missing or stale, so Value
                // is re-resolved against the new list.
                OnAvailableValuesChanged();
            }
        }
        
        // 設定可能値変更の入り口
        private void OnAvailableValuesChanged()
        {
            UpdateValue();
        }

        // 設定可能値の比較
        private bool ValueCollectionsEqual(IList<IChannelPlanGroup> c1, IList<IChannelPlanGroup> c2)
        {
            // The lists are equal only when they have the same length and the same references at
            // every position. For example, the same groups in a different order count as a change.
            if (c1.Count != c2.Count)
            {
                return false;
            }

            for (int i = 0; i < c1.Count; i++)
            {
                if (ValuesEqual(c1[i], c2[i]) == false)
                {
                    return false;
                }
            }

            return true;
        }
        #endregion
        #region ChannelPlanGroupInfos

        // プロパティ
        // チャンネルプラングループ情報群
        private List<ChannelPlanGroupInfo> ChannelPlanGroupInfos { get; }

        /// <summary>
        /// ChannelPlanGroupInfos の更新
        /// </summary>
        private void UpdateChannelPlanGroupInfos()
        {
            // The list is cleared and refilled from the provider's current context each time. The
            // result is then pushed down to the available values.
            ChannelPlanGroupInfos.Clear();

            IChannelPlanGroupDataContext groupDataContext = GroupDataContextProvider.RequestDataContext();
            ChannelPlanGroupInfos.AddRange(groupDataContext.AvailableGroupInfos);
            OnChannelPlanGroupInfosChanged();
        }
        // ChannelPlanGroupInfos が変更されました
        private void OnChannelPlanGroupInfosChanged()
        {
            UpdateAvailableValues();
        }
        #endregion
        #region ChannelDataContext

        private IChannelPlanChannelDataContext channelDataContext;

        // IChannelPlanDataContextProvider 実装
        // チャンネルコンテキストの取得
        public IChannelPlanChannelDataContext RequestDataContext()
        {
            // This returns the cached context, which stays null until InternalInitialize has run.
            return ChannelDataContext;
        }

        // IChannelPlanDataContextProvider 実装
        public event EventHandler DataContextChanged;

        // プロパティ
        // チャンネルコンテキスト
        private IChannelPlanChannelDataContext ChannelDataContext
        {
            get
            {
                lock (this)
                {
                    return channelDataContext;
                }
            }

            set
            {
                lock (this)
                {
                    // Only a different reference marks ChannelDataContext dirty, and
                    // RaiseAllPropertiesChanged looks for that name to decide whether to raise
                    // DataContextChanged.
                    if (channelDataContext != value)
                    {
                        channelDataContext = value;
                        MakePropertyDirty("ChannelDataContext");
                    }
                }
            }
        }

        // サブクラス可能ファクトリメソッド
        protected virtual IChannelPlanChannelDataContext CreateChannelDataContext()
        {
            // 有効な IChannelPlanGroupDataContext のインデックスを持つ指定で作成する
            return GroupDataContextProvider.RequestDataContext().CreateChannelDataContext(Value.Index);
        }

        /// <summary>
        /// IChannelPlanChannelDataContextを更新
        /// </summary>
        private void UpdateChannelDataContext()
        {
            ChannelDataContext = CreateChannelDataContext();
        }
        #endregion
        #endregion

        // オーバーライド
        // プロパティ値の一括通知
        protected override void RaiseAllPropertiesChanged(string[] changedPropertyNames)
        {
            // The base notifications go out first. DataContextChanged is then raised once in this
            // call, and only if ChannelDataContext is among the changed names.
            base.RaiseAllPropertiesChanged(changedPropertyNames);

            // ChannelDataContext が変更されていたら通知
            if (changedPropertyNames.Contains("ChannelDataContext"))
            {
                DataContextChanged?.Invoke(this, EventArgs.Empty);
            }
        }

        #region レシーバのグループ状態の許可状態の変更通知に関する入口
        // 通知対象プロパティは GP、一通りの更新
        private void ReceiverChannelRxStatus_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName != "GP") // GC(C_GGRP0) 変更ではユーザー操作通知にならないため扱わない
            {
                return;
            }
            UpdateAndRaiseAllProperties(() =>
                {
                    if (e.PropertyName == "GP")
                    {
                        UpdateValue();
                    }
                });
        }
        #endregion
        #region ChannelPlanGroup の許可情報が更新された場合・アクティブ化の状態が変化した場合の通知に関する入口
        protected virtual void GroupDataContextProvider_DataContextChanged(object sender, EventArgs e)
        {
            // Group infos are reloaded before the channel context is recreated, so the context
            // uses the Value resolved from the new choices. The explicit rebuild still runs when
            // Value did not change, because the provider's context may be a new one.
            UpdateAndRaiseAllProperties(() =>
                {
                    UpdateChannelPlanGroupInfos();
                    UpdateChannelDataContext();
                });
        }
        #endregion
    }
}
