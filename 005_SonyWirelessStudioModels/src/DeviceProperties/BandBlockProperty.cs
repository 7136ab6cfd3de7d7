/*
 * Exposes a receiver's band-block selection as a device property. It keeps the selectable band
 * blocks, the current selection, the enabled and no-function state, and a derived band data
 * context in step with the receiver status and the band-block data context provider.
 * Initialization computes these in dependency order, then subscribes to the receiver status, its
 * common status and the provider. Each notification runs its update through
 * UpdateAndRaiseAllProperties, and a BandDataContext dirty mark also fires DataContextChanged.
 * Requests go through ChangeValue or Load, which send BAND_BLOCK_SELECT, but Value is never set
 * from a request: UpdateValue derives it from the reported code and the available list.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Collections.ObjectModel;
using System.Linq;
using System.Reflection;
using Sony.WirelessStudio.ModelInterfaces;
using Sony.WirelessStudio.Models.Constants;
using Sony.WirelessStudio.Models.DeviceProperties.Ex;
using Sony.WirelessStudio.Models.Tasks;
using Sony.WirelessStudio.Models.Utilities;
using Sony.WirelessStudio.Toolkit;

namespace Sony.WirelessStudio.Models.DeviceProperties
{
    /// <summary>
    /// バンド+ブロックのプロパティです。
    /// </summary>
    internal class BandBlockProperty : DevicePropertyBase,
        ISelectableDeviceProperty<IChannelPlanBandBlock>, ISelectableDeviceProperty<BandBlockInfo>, IDeviceProperty<BandBlockCode>,
        IDevicePropertyEditor<BandBlockCode>, IDevicePropertyAsyncEditor<BandBlockCode>, IDevicePropertyAsyncEditor<BandBlockInfo>,
        IDevicePropertySettingLoader<BandBlockCode>,
        IDevicePropertySettingLoader<BandBlockInfo>,
        IChannelPlanDataContextProvider<IChannelPlanBandDataContext>,
        IBandBlockProperty
    {
        /// <summary>
        /// BandBlockProperty の新しいインスタンスを初期化します。
        /// </summary>
        /// <param name="receiverCommand">受信機コマンド。</param>
        /// <param name="receiverStatus">受信機ステータス。</param>
        /// <param name="bandBlockDataContextProvider">バンドブロックデータコンテキスト プロバイダ。</param>
        public BandBlockProperty(IReceiverCommand receiverCommand, IReceiverStatus receiverStatus, IChannelPlanDataContextProvider<IChannelPlanBandBlockDataContext> bandBlockDataContextProvider)
            : base(RXPropertyIDs.BandBlock)
        {
            // All three dependencies are dereferenced later without checks (for example
            // ReceiverStatus.CommonStatus in InternalInitialize and Cleanup), so a null is
            // rejected here instead of failing at first use.
            if (receiverCommand == null)
            {
                throw new ArgumentNullException("receiverCommand");
            }
            if (receiverStatus == null)
            {
                throw new ArgumentNullException("receiverStatus");
            }
            if (bandBlockDataContextProvider == null)
            {
                throw new ArgumentNullException("bandBlockDataContextProvider");
            }

            this.ReceiverCommand = receiverCommand;
            this.ReceiverStatus = receiverStatus;
            this.BandBlockDataContextProvider = bandBlockDataContextProvider;
            // Both lists start empty and are first filled in InternalInitialize; afterwards they
            // are only cleared and refilled, never replaced, so the get-only properties stay valid
            // for the object's lifetime.
            this.ChannelPlanBandBlockInfos = new List<ChannelPlanBandBlockInfo>();
            this.InternalAvailableValues = new List<IChannelPlanBandBlock>();
        }

        /// <summary>
        /// 受信機コマンドを取得します。
        /// </summary>
        private IReceiverCommand ReceiverCommand
        {
            get;
        }

        /// <summary>
        /// 受信機ステータスを取得します。
        /// </summary>
        private IReceiverStatus ReceiverStatus
        {
            get;
        }

        /// <summary>
        /// バンドブロックデータコンテキストプロバイダを取得します。
        /// </summary>
        private IChannelPlanDataContextProvider<IChannelPlanBandBlockDataContext> BandBlockDataContextProvider
        {
            get;
        }

        /// <summary>
        /// 初期化処理を実装します。
        /// </summary>
        protected override void InternalInitialize()
        {
            base.InternalInitialize();

            // Order matters: IsNoFunction must be known before the infos are copied, because
            // CreateAvailableValues returns an empty list without the function; the infos then
            // drive the available values and Value; CheckEnabled reads IsNoFunction; and the band
            // data context is built last from the settled Value.Code.
            this.UpdateNoFunction();
            this.UpdateChannelPlanBandBlockInfos();
            this.UpdateEnabled();
            this.UpdateBandDataContext();
            // The dirty marks left by this first computation (Value, AvailableValues,
            // BandDataContext) are cleared before any observer is attached, so the starting state
            // becomes the baseline.
            this.ClearPropertiesDirty();

            // Subscriptions are made only after the state is computed, so no handler runs against
            // half-filled lists; Cleanup detaches these same three handlers before the base
            // cleanup.
            PropertyChangedEventHelper.Observe(this.ReceiverStatus, this.ReceiverStatus_PropertyChanged);
            PropertyChangedEventHelper.Observe(this.ReceiverStatus.CommonStatus, this.ReceiverCommonStatus_PropertyChanged);
            this.BandBlockDataContextProvider.DataContextChanged += this.BandBlockDataContextProvider_DataContextChanged;
        }

        /// <summary>
        /// クリーンアップ処理を実装します。
        /// </summary>
        public override void Cleanup()
        {
            PropertyChangedEventHelper.Unobserve(this.ReceiverStatus, this.ReceiverStatus_PropertyChanged);
            PropertyChangedEventHelper.Unobserve(this.ReceiverStatus.CommonStatus, this.ReceiverCommonStatus_PropertyChanged);
            this.BandBlockDataContextProvider.DataContextChanged -= this.BandBlockDataContextProvider_DataContextChanged;

            base.Cleanup();
        }

        /// <summary>
        /// 無効値。
        /// </summary>
        private static readonly IChannelPlanBandBlock InvalidValue = ChannelPlanBandBlock.Empty;
        /// <summary>
        /// 現在の値を取得します。
        /// </summary>
        public IChannelPlanBandBlock Value
        {
            get
            {
                // Monitor locks are reentrant, so this getter can also be read from
                // RequestDataContext, which already holds the same lock.
                lock (this)
                {
                    return this._value;
                }
            }

            private set
            {
                // Equality is by Code only, so a different object with the same code is ignored:
                // _value keeps the old object, and neither OnValueChanging nor the band data
                // context rebuild runs.
                if (!ValuesEqual(this._value, value))
                {
                    // The hook runs before _value is replaced, so in offline mode the command for
                    // the new code is sent while the old value is still current.
                    this.OnValueChanging(this._value, value);
                    this._value = value;
                    this.MakePropertyDirty("Value");
                    // OnValueChanged rebuilds BandDataContext from the new code, so a value change
                    // also marks BandDataContext dirty whenever the rebuilt context is a different
                    // object.
                    this.OnValueChanged();
                }
            }
        }
        /// <summary>
        /// Starts as the empty band block so Code can be read before initialization; UpdateValue
        /// falls back to the same object when no values are available.
        /// </summary>
        IChannelPlanBandBlock _value = InvalidValue;

        /// <summary>
        /// The explicit implementations adapt the one stored value: the BandBlockInfo view builds a
        /// new BandBlockInfo from Code and Name on every read, and the BandBlockCode view returns
        /// only the code.
        /// </summary>
        BandBlockInfo IDeviceProperty<BandBlockInfo>.Value
        {
            get
            {
                return ValueToBandBlockInfo(Value);
            }
        }
        BandBlockCode IDeviceProperty<BandBlockCode>.Value
        {
            get
            {
                return this.Value.Code;
            }
        }

        /// <summary>
        /// 有効値の配列を取得します。
        /// </summary>
        public IEnumerable<IChannelPlanBandBlock> AvailableValues
        {
            get
            {
                lock (this)
                {
                    // Returns a copy taken under the lock, so callers can enumerate it while
                    // handlers clear and refill the internal list.
                    return this.InternalAvailableValues.ToArray();
                }
            }
        }
        IEnumerable<BandBlockInfo> ISelectableDeviceProperty<BandBlockInfo>.AvailableValues
        {
            get
            {
                lock (this)
                {
                    // The converted collection is built lazily and cached; UpdateAvailableValues
                    // sets it back to null whenever the available list changes, so the next read
                    // rebuilds it from the new list.
                    if (this.ReadOnlyAvailableBandBlockInfos == null)
                    {
                        var list = new List<BandBlockInfo>();
                        foreach (var value in this.InternalAvailableValues)
                        {
                            list.Add(ValueToBandBlockInfo(value));
                        }
                        this.ReadOnlyAvailableBandBlockInfos = new System.Collections.ObjectModel.ReadOnlyCollection<BandBlockInfo>(list);
                    }
                    return this.ReadOnlyAvailableBandBlockInfos;
                }
            }
        }
        /// <summary>
        /// 読み取り専用の有効なバンドブロック情報を取得または設定します。
        /// </summary>
        protected IReadOnlyCollection<BandBlockInfo> ReadOnlyAvailableBandBlockInfos
        {
            get;
            set;
        }

        /// <summary>
        /// 値を設定します。
        /// </summary>
        /// <param name="value">値。</param>
        public void SetValue(BandBlockCode value)
        {
            // Blocking form of ChangeValue: it starts the same request and then waits on whatever
            // task ChangeValue returned.
            var task = this.ChangeValue(value, null);
            if (task == null)
            {
                return;
            }

            task.WaitUntilDone();
        }
        /// <summary>
        /// 値を設定します。
        /// </summary>
        /// <param name="value">値。</param>
        public void SetValue(IChannelPlanBandBlock value)
        {
            // The IChannelPlanBandBlock and BandBlockInfo overloads forward only the code; the
            // other fields of the passed object play no part.
            this.SetValue(value.Code);
        }
        /// <summary>
        /// 値を設定します。
        /// </summary>
        /// <param name="value">値。</param>
        public void SetValue(BandBlockInfo value)
        {
            this.SetValue(value.Code);
        }

        /// <summary>
        /// 値の変更タスクを作成して実行します。
        /// </summary>
        /// <param name="value">値。</param>
        /// <param name="additionalInfo">追加情報。</param>
        /// <returns>変更タスク。</returns>
        public ITask<ITaskResult> ChangeValue(BandBlockCode value, object additionalInfo)
        {
            // Checks run in this order, so an unavailable code is reported as an undefined error
            // even while another task is running, and a busy state is reported before a disabled
            // one. Without the function the available list is empty, so every code fails the first
            // check.
            lock (this)
            {
                // 無効値ならエラー。
                if (!this.ValueIsAvailable(value))
                {
                    return PseudoTaskConstants.UndefinedErrorTask;
                }

                // Busyならエラー。
                if (this.TaskContainer.RunningTask != null)
                {
                    return PseudoTaskConstants.BusyErrorTask;
                }

                // Disabled covers no function, a receiver that is online but not alive, and the
                // auto frequency change restriction in CheckEnabled.
                if (!this.IsEnabled)
                {
                    return PseudoTaskConstants.UndefinedErrorTask;
                }

                // 現在の値と等しいなら即終了(成功)。
                if (this.ValueIsCurrentValue(value))
                {
                    // The comparison is with the code the receiver status reports, not with
                    // this.Value, so a request equal to the device's code completes at once
                    // without sending a command.
                    return PseudoTaskConstants.CompleteTask;
                }

                // 設定タスク作成。
                var task = this.CreateChangeTask(value, additionalInfo);
                // CreateChangeTask throws InvalidOperationException for a running mode other than
                // Offline or Online; the exception leaves this method and the lock statement
                // releases the lock.
                if (task == null)
                {
                    return PseudoTaskConstants.ErrorTask;
                }

                // タスクを実行。TaskStatusがStartedに移行するまでブロックされます。
                if (!this.TaskContainer.ExecuteTask(() =>
                {
                    ((IAsyncExecutableTask)task).ExecuteAsync();
                    return task;
                }))
                {
                    // A false from ExecuteTask is reported as a generic error, and the created
                    // task is not handed back to the caller.
                    return PseudoTaskConstants.ErrorTask;
                }

                return task;
            }
        }
        /// <summary>
        /// 値の変更タスクを作成して実行します。
        /// </summary>
        /// <param name="value">値。</param>
        /// <param name="additionalInfo">追加情報。</param>
        /// <returns>変更タスク。</returns>
        public ITask<ITaskResult> ChangeValue(IChannelPlanBandBlock value, object additionalInfo)
        {
            return this.ChangeValue(value.Code, additionalInfo);
        }
        /// <summary>
        /// 値の変更タスクを作成して実行します。
        /// </summary>
        /// <param name="value">値。</param>
        /// <param name="additionalInfo">追加情報。</param>
        /// <returns>変更タスク。</returns>
        public ITask<ITaskResult> ChangeValue(BandBlockInfo value, object additionalInfo)
        {
            return this.ChangeValue(value.Code, additionalInfo);
        }

        /// <summary>
        /// 値のロードタスクを作成して実行します。
        /// </summary>
        /// <param name="value">値。</param>
        /// <param name="additionalInfo">追加情報。</param>
        /// <returns>ロードタスク。</returns>
        public ITask<ITaskResult> Load(BandBlockCode value, object additionalInfo)
        {
            // Unlike ChangeValue, Load requires online mode, skips the enabled and current-value
            // checks, and sends BAND_BLOCK_SELECT synchronously under the lock instead of starting
            // a polling task; the outcome is wrapped in a pseudo task.
            lock (this)
            {
                // オンライン中でなければエラー。
                if (!this.ReceiverStatus.OnlineMode)
                {
                    return PseudoTaskConstants.UndefinedErrorTask;
                }

                // Busyならエラー。
                if (this.TaskContainer.RunningTask != null)
                {
                    return PseudoTaskConstants.BusyErrorTask;
                }

                // 無効値ならエラー。
                if (!this.ValueIsAvailable(value))
                {
                    return PseudoTaskConstants.UndefinedErrorTask;
                }

                // ロード。
                var result = this.ReceiverCommand.BAND_BLOCK_SELECT(value);
                // On failure the command's result content becomes the task result; on success
                // nothing waits for the status, so Value changes only when the common status later
                // reports the new code.
                if (result.IsFailure())
                {
                    return new PseudoTask<ITaskResult>(TaskResultUtility.Create(result.Content));
                }

                return PseudoTaskConstants.CompleteTask;
            }
        }
        /// <summary>
        /// 値のロードタスクを作成して実行します。
        /// </summary>
        /// <param name="value">値。</param>
        /// <param name="additionalInfo">追加情報。</param>
        /// <returns>ロードタスク。</returns>
        public ITask<ITaskResult> Load(BandBlockInfo value, object additionalInfo)
        {
            return this.Load(value.Code, additionalInfo);
        }

        /// <summary>
        /// チャンネルプラン情報を取得します。
        /// </summary>
        /// <returns>チャンネルプラン情報。</returns>
        public IChannelPlanBandDataContext RequestDataContext()
        {
            lock (this)
            {
                // Builds a fresh band context from the provider on each call instead of returning
                // the cached BandDataContext, using the same rule as CreateBandDataContext: no
                // code is passed when there is no function.
                var bandBlockDataContext = this.BandBlockDataContextProvider.RequestDataContext();
                if (this.IsNoFunction)
                {
                    return bandBlockDataContext.CreateBandDataContext();
                }
                return bandBlockDataContext.CreateBandDataContext(this.Value.Code);
            }
        }

        /// <summary>
        /// データ コンテキストが変更されたときに発生します。
        /// </summary>
        public event EventHandler DataContextChanged;

        /// <summary>
        /// 有効かどうかのチェック処理を実装します。
        /// </summary>
        /// <returns>有効ならTrue。</returns>
        protected override bool CheckEnabled()
        {
            // Conditions are tested in order and the first match wins. Example: an online, alive
            // DWR_R02DN with AutoFreqChangeSetting Host is disabled, the same receiver with
            // another setting is enabled, and a receiver that has the function is enabled in
            // offline mode whatever Alive says.
            if (this.IsNoFunction)
            {
                return false;
            }

            // オフライン中は有効。
            if (!this.ReceiverStatus.OnlineMode)
            {
                return true;
            }

            // 生存中以外は無効。
            if (!this.ReceiverStatus.Alive)
            {
                return false;
            }

            // ARX-2では自動制約ありで無効。
            if (this.ReceiverStatus.DeviceModel == DeviceModel.DWR_R02DN)
            {
                var autoFreqChange = this.ReceiverStatus.CommonStatus.AutoFreqChangeSetting;
                if (autoFreqChange == AutoFreqChangeSetting.Client ||
                    autoFreqChange == AutoFreqChangeSetting.Host)
                {
                    return false;
                }
            }

            return true;
        }

        /// <summary>
        /// 機能の有無のチェック処理を実装します。
        /// </summary>
        /// <returns>機能がない場合は <see langword="true"/>。</returns>
        protected override bool CheckNoFunction()
        {
            // Only DWR_R02DN and DWR_R03D have this setting. Any other or unknown model is treated as
            // having no function.
            switch (this.ReceiverStatus.DeviceModel)
            {
                case DeviceModel.DWR_R02DN:
                case DeviceModel.DWR_R03D:
                    return false;
                default:
                    return true;
            }
        }
        /// <summary>
        /// 機能の有無が変更されたときに呼び出されます。
        /// </summary>
        protected override void OnNoFunctionChanged()
        {
            base.OnNoFunctionChanged();
            // CreateAvailableValues depends on IsNoFunction, so a flip rebuilds the list; losing
            // the function empties it, and UpdateValue then falls back to the empty band block.
            this.UpdateAvailableValues();
        }

        /// <summary>
        /// 値が現在値と等しいかを取得します。
        /// </summary>
        /// <param name="value">値。</param>
        /// <returns>値が現在値と等しいなら true。</returns>
        private bool ValueIsCurrentValue(BandBlockCode value)
        {
            // Compares with the receiver's reported code, not this.Value; the two differ when the
            // reported code is not in the available list and UpdateValue picked a default instead.
            return value == this.ReceiverStatus.CommonStatus.BandBlockCode;
        }
        /// <summary>
        /// 値が有効値内にあるかを取得します。
        /// </summary>
        /// <param name="value">値。</param>
        /// <returns>値が有効値内にあるなら true。</returns>
        private bool ValueIsAvailable(BandBlockCode value)
        {
            // Scans the copy from AvailableValues, taking the lock again; because the lock is
            // reentrant, calls from ChangeValue and Load, which already hold it, do not block.
            foreach (var availableValue in this.AvailableValues)
            {
                if (availableValue.Code == value)
                {
                    return true;
                }
            }
            return false;
        }
        /// <summary>
        /// 値を更新します。
        /// </summary>
        private void UpdateValue()
        {
            // Selection order: an empty list gives the empty band block; otherwise the entry
            // matching the reported code; otherwise the entry with the lowest channel-plan Index;
            // otherwise the first entry. Example: reported code absent and infos with Index 4, 2,
            // 2 select position 1.
            if (this.InternalAvailableValues.Count == 0)
            {
                this.Value = InvalidValue;
                return;
            }

            var index = this.InternalAvailableValues.FindIndex(x => x.Code == this.ReceiverStatus.CommonStatus.BandBlockCode);
            if (index != -1)
            {
                this.Value = this.InternalAvailableValues[index];
                return;
            }

            // The index is a position in ChannelPlanBandBlockInfos but is used on
            // InternalAvailableValues. This holds because, with the function,
            // CreateAvailableValues copies the infos in the same order and only a list with
            // different codes replaces the old one; without the function the list is empty and the
            // method already returned.
            index = this.GetDefaultValueIndex();
            if (index != -1)
            {
                this.Value = this.InternalAvailableValues[index];
            }
            else
            {
                // With the two lists matching, this is reached only when every Index equals
                // int.MaxValue, because the minimum test in GetDefaultValueIndex is strict.
                this.Value = this.InternalAvailableValues[0];
            }
        }
        /// <summary>
        /// デフォルト値のインデックスを取得します。
        /// </summary>
        /// <returns>デフォルト値のインデックス。</returns>
        private int GetDefaultValueIndex()
        {
            var retIndex = -1;

            // The strict less-than keeps the first entry among equal minimums; -1 remains only
            // when the list is empty or no Index is below int.MaxValue.
            var minIndex = int.MaxValue;
            var index = 0;
            foreach (var info in this.ChannelPlanBandBlockInfos)
            {
                if (info.Index < minIndex)
                {
                    minIndex = info.Index;
                    retIndex = index;
                }
                index++;
            }

            return retIndex;
        }
        /// <summary>
        /// 値が変更された際(変更前)に呼び出されます。
        /// </summary>
        /// <param name="currentValue">現在の値。</param>
        /// <param name="newValue">新しい値。</param>
        private void OnValueChanging(IChannelPlanBandBlock currentValue, IChannelPlanBandBlock newValue)
        {
            // Only offline mode pushes the selection to the receiver from the setter; online the
            // setter sends nothing, because Value follows the receiver's reported code.
            if (this.ReceiverStatus.RunningMode == RunningMode.Offline)
            {
                this.ReceiverCommand.BAND_BLOCK_SELECT(newValue.Code);
            }
        }
        /// <summary>
        /// 値が変更された際(変更後)に呼び出されます。
        /// </summary>
        private void OnValueChanged()
        {
            this.UpdateBandDataContext();
        }
        /// <summary>
        /// 値同士が等しいかを比較します。
        /// </summary>
        /// <param name="value1">値1。</param>
        /// <param name="value2">値2。</param>
        /// <returns>等しいなら true。</returns>
        private static bool ValuesEqual(IChannelPlanBandBlock value1, IChannelPlanBandBlock value2)
        {
            return value1.Code == value2.Code;
        }
        /// <summary>
        /// 値をバンドブロック情報に変換します。
        /// </summary>
        /// <param name="value">値。</param>
        /// <returns>バンドブロック情報。</returns>
        protected static BandBlockInfo ValueToBandBlockInfo(IChannelPlanBandBlock value)
        {
            return new BandBlockInfo(value.Code, value.Name);
        }

        /// <summary>
        /// 有効値。
        /// </summary>
        private List<IChannelPlanBandBlock> InternalAvailableValues
        {
            // Selectable band blocks in channel-plan order: empty when there is no function,
            // otherwise position for position the same codes as ChannelPlanBandBlockInfos.
            get;
        }
        /// <summary>
        /// 有効値を作成します。
        /// </summary>
        /// <returns>有効値。</returns>
        private List<IChannelPlanBandBlock> CreateAvailableValues()
        {
            var newValues = new List<IChannelPlanBandBlock>();
            if (this.IsNoFunction)
            {
                return newValues;
            }

            foreach (var item in this.ChannelPlanBandBlockInfos)
            {
                newValues.Add(item);
            }
            return newValues;
        }
        /// <summary>
        /// 有効値を更新します。
        /// </summary>
        private void UpdateAvailableValues()
        {
            var newValues = this.CreateAvailableValues();
            // The list is replaced only when the codes differ in count or order; a rebuild with
            // identical codes keeps the old objects and the cached infos, marks nothing dirty and
            // does not run UpdateValue again.
            if (!this.ValueCollectionsEqual(newValues, this.InternalAvailableValues))
            {
                this.InternalAvailableValues.Clear();
                this.InternalAvailableValues.AddRange(newValues);
                this.ReadOnlyAvailableBandBlockInfos = null;
                this.MakePropertyDirty("AvailableValues");
                this.OnAvailableValuesChanged();
            }
        }
        /// <summary>
        /// 有効値コレクションが変更された際に呼び出されます。
        /// </summary>
        private void OnAvailableValuesChanged()
        {
            this.UpdateValue();
        }
        /// <summary>
        /// 値のコレクション同士が等しいかを取得します。
        /// </summary>
        /// <param name="c1">値のコレクション1。</param>
        /// <param name="c2">値のコレクション2。</param>
        /// <returns>等しいなら true。</returns>
        private bool ValueCollectionsEqual(IList<IChannelPlanBandBlock> c1, IList<IChannelPlanBandBlock> c2)
        {
            // Order-sensitive: [A, B] and [B, A] have equal counts but differ at position 0, so
            // they count as a change.
            if (c1.Count != c2.Count)
            {
                return false;
            }

            for (int i = 0; i < c1.Count; i++)
            {
                if (!ValuesEqual(c1[i], c2[i]))
                {
                    return false;
                }
            }

            return true;
        }

        /// <summary>
        /// バンドブロック情報コレクション。
        /// </summary>
        private List<ChannelPlanBandBlockInfo> ChannelPlanBandBlockInfos
        {
            get;
        }
        /// <summary>
        /// チャンネルプラン情報を更新します。
        /// </summary>
        private void UpdateChannelPlanBandBlockInfos()
        {
            // The infos are refreshed even without the function, so they are ready if the function
            // later appears; CreateAvailableValues decides whether they become selectable.
            this.ChannelPlanBandBlockInfos.Clear();
            var bandBlockDataContext = this.BandBlockDataContextProvider.RequestDataContext();
            this.ChannelPlanBandBlockInfos.AddRange(bandBlockDataContext.AvailableBandBlockInfos);
            this.OnChannelPlanBandBlockInfosChanged();
        }
        /// <summary>
        /// チャンネルプラン情報が変更された際に呼び出されます。
        /// </summary>
        private void OnChannelPlanBandBlockInfosChanged()
        {
            this.UpdateAvailableValues();
        }

        /// <summary>
        /// チャンネルプラン情報を取得します。
        /// </summary>
        private IChannelPlanBandDataContext BandDataContext
        {
            get
            {
                lock (this)
                {
                    return this.bandDataContext;
                }
            }

            set
            {
                lock (this)
                {
                    // Reference comparison: any new context object counts as a change, and the
                    // BandDataContext mark is what later raises DataContextChanged.
                    if (this.bandDataContext != value)
                    {
                        this.bandDataContext = value;
                        this.MakePropertyDirty("BandDataContext");
                    }
                }
            }
        }
        /// <summary>
        /// チャンネルプラン情報。
        /// </summary>
        private IChannelPlanBandDataContext bandDataContext;
        /// <summary>
        /// チャンネルプラン情報を作成します。
        /// </summary>
        /// <returns>チャンネルプラン情報。</returns>
        private IChannelPlanBandDataContext CreateBandDataContext()
        {
            var bandBlockDataContext = this.BandBlockDataContextProvider.RequestDataContext();
            if (this.IsNoFunction)
            {
                // Without the function no code is passed; otherwise the context is built for the
                // selected code, so this must run only after Value is settled.
                return bandBlockDataContext.CreateBandDataContext();
            }
            return bandBlockDataContext.CreateBandDataContext(this.Value.Code);
        }
        /// <summary>
        /// チャンネルプラン情報を更新します。
        /// </summary>
        private void UpdateBandDataContext()
        {
            this.BandDataContext = this.CreateBandDataContext();
        }

        /// <summary>
        /// 強制コーデックモード1かを取得します。
        /// </summary>
        /// <param name="code">バンドブロックコード。</param>
        /// <returns>強制コーデックモード1なら true。</returns>
        public bool IsForcibilityCodecMode1(BandBlockCode code)
        {
            // バンドブロックがBLOCK32でなければfalse。
            if (code != BandBlockCode.Code32)
            {
                return false;
            }

            // オンラインモードでなければfalse。
            if (!this.ReceiverStatus.OnlineMode)
            {
                return false;
            }

            // 生存していなければfalse。
            if (!this.ReceiverStatus.Alive)
            {
                return false;
            }

            // DAW-ARXでなければfalse。
            if (this.ReceiverStatus.DeviceModel != DeviceModel.DWR_R03D)
            {
                return false;
            }

            // システムバージョンが1.12未満でなければfalse。
            if (!SystemVersionUtility.LessThan(this.ReceiverStatus.SystemVersion, 1.12f))
            {
                return false;
            }

            // Reached only when all five conditions hold. Example: BandBlockCode.Code32 on an
            // online, alive DWR_R03D whose system version SystemVersionUtility reports as below
            // 1.12 gives true; any other code, model or state gives false.
            return true;
        }

        /// <summary>
        /// 変更したプロパティ名に対してプロパティの再計算を行います。
        /// </summary>
        /// <param name="changedPropertyNames">変更したプロパティ名の配列。</param>
        protected override void RaiseAllPropertiesChanged(string[] changedPropertyNames)
        {
            base.RaiseAllPropertiesChanged(changedPropertyNames);
            if (changedPropertyNames.Contains("BandDataContext"))
            {
                // DataContextChanged fires only when BandDataContext is among the changed names,
                // after the base handling of the same names.
                this.DataContextChanged?.Invoke(this, EventArgs.Empty);
            }
        }

        /// <summary>
        /// 受信機ステータスのプロパティ変更イベントハンドラ。
        /// </summary>
        /// <param name="sender">送信者。</param>
        /// <param name="e">イベント引数。</param>
        private void ReceiverStatus_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Only three receiver status properties matter here; each update runs inside
            // UpdateAndRaiseAllProperties, and the inner switch picks the update for the property
            // that changed.
            switch (e.PropertyName)
            {
                case "RunningMode":
                case "DeviceModel":
                case "Alive":
                    this.UpdateAndRaiseAllProperties(() =>
                    {
                        switch (e.PropertyName)
                        {
                            case "RunningMode":
                                this.UpdateEnabled();
                                break;
                            case "DeviceModel":
                                // A model change can flip IsNoFunction; when it does,
                                // OnNoFunctionChanged rebuilds the available values and, through
                                // UpdateValue, the selection.
                                this.UpdateNoFunction();
                                break;
                            case "Alive":
                                this.UpdateEnabled();
                                break;
                        }
                    });
                    break;
            }
        }
        /// <summary>
        /// 受信機ステータスの共通ステータスのプロパティ変更イベントハンドラ。
        /// </summary>
        /// <param name="sender">送信者。</param>
        /// <param name="e">イベント引数。</param>
        private void ReceiverCommonStatus_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            switch (e.PropertyName)
            {
                case "BandBlockCode":
                case "AutoFreqChangeSetting":
                    this.UpdateAndRaiseAllProperties(() =>
                    {
                        switch (e.PropertyName)
                        {
                            case "BandBlockCode":
                                // A new reported code re-derives Value; if the chosen entry's code
                                // changes, the setter also rebuilds BandDataContext.
                                this.UpdateValue();
                                break;
                            case "AutoFreqChangeSetting":
                                this.UpdateEnabled();
                                // The return only leaves the lambda, so here it acts like the
                                // break in the other case.
                                return;
                        }
                    });
                    break;
            }
        }
        /// <summary>
        /// バンドブロックデータコンテキストのデータコンテキスト変更イベントハンドラ。
        /// </summary>
        /// <param name="sender">送信者。</param>
        /// <param name="e">イベント引数。</param>
        private void BandBlockDataContextProvider_DataContextChanged(object sender, EventArgs e)
        {
            this.UpdateAndRaiseAllProperties(() =>
            {
                // Infos are reloaded first so the available list and Value settle;
                // UpdateBandDataContext then rebuilds the context from the provider's new data
                // even when Value kept its code and the setter skipped the rebuild.
                this.UpdateChannelPlanBandBlockInfos();
                this.UpdateBandDataContext();
            });
        }

        /// <summary>
        /// 値変更タスクを作成します。
        /// </summary>
        /// <param name="value">値。</param>
        /// <param name="additionalInfo">追加情報。</param>
        /// <returns>値変更タスク。</returns>
        private ITask<ITaskResult> CreateChangeTask(BandBlockCode value, object additionalInfo)
        {
            // Any running mode other than Offline or Online throws InvalidOperationException,
            // which propagates out of ChangeValue.
            switch (this.ReceiverStatus.RunningMode)
            {
                case RunningMode.Offline:
                    return this.CreateChangeTaskForOffline(value);
                case RunningMode.Online:
                    return this.CreateChangeTaskForOnline(value, additionalInfo);
                default:
                    throw new InvalidOperationException("Invalid running mode");
            }
        }
        /// <summary>
        /// オフライン中用の値変更タスクを作成します。
        /// </summary>
        /// <param name="value">値。</param>
        /// <returns>値変更タスク。</returns>
        private ITask<ITaskResult> CreateChangeTaskForOffline(BandBlockCode value)
        {
            var command = this.ReceiverCommand;
            var receiverStatus = this.ReceiverStatus;
            // Unlike the online task, nothing waits for the receiver to report the code: on
            // command success the task writes it into the common status itself, and BandBlockCode
            // is the property ReceiverCommonStatus_PropertyChanged watches to update Value.
            return new SimpleOfflineChangeDevicePropertyTask(
                this.PropertyID, () =>
                {
                    // 受信機にバンドブロック設定コマンドを送り、受信機ステータスの共通ステータスの該当プロパティを更新します。
                    if (command.BAND_BLOCK_SELECT(value).IsFailure())
                    {
                        return false;
                    }
                    receiverStatus.CommonStatus.BandBlockCode = value;
                    return true;
                });
        }
        /// <summary>
        /// 値変更タスクを作成する(オンライン中)。
        /// </summary>
        /// <param name="value">値。</param>
        /// <param name="additionalInfo">追加情報。</param>
        /// <returns>値変更タスク。</returns>
        protected virtual ITask<ITaskResult> CreateChangeTaskForOnline(BandBlockCode value, object additionalInfo)
        {
            int? waitStatusTimeout = null;
            // Only a ChangeDevicePropertyOption carries a timeout; null or any other
            // additionalInfo leaves WaitStatusTimeout unset on the task.
            if (additionalInfo is ChangeDevicePropertyOption)
            {
                waitStatusTimeout = (additionalInfo as ChangeDevicePropertyOption).WaitStatusTimeout;
            }
            return this.CreateChangeTaskForOnline(value, waitStatusTimeout);
        }
        /// <summary>
        /// 値変更タスクを作成する(オンライン中)。
        /// </summary>
        /// <param name="value">値。</param>
        /// <param name="waitStatusTimeout">ステータス変更待ちのタイムアウト秒。</param>
        /// <returns>値変更タスク。</returns>
        private ITask<ITaskResult> CreateChangeTaskForOnline(BandBlockCode value, int? waitStatusTimeout)
        {
            var command = this.ReceiverCommand;
            var receiverStatus = this.ReceiverStatus;
            // The task sends the command and then uses the second delegate to decide when the
            // polled status has reached the requested code; the error bag is passed as an editor,
            // or null if it does not implement IErrorBagEditor.
            var task = new SimpleOnlineChangeDevicePropertyTask(
                this.PropertyID,
                () =>
                {
                    // 受信機にバンドブロック設定コマンドを送ります。
                    return command.BAND_BLOCK_SELECT(value).IsSuccess();
                },
                () =>
                {
                    // 受信機ステータスの共通ステータスの該当プロパティが指定の値になったかをチェック(Pollingでチェックするので)。
                    return receiverStatus.CommonStatus.BandBlockCode == value;
                },
                this.GetErrorBag() as IErrorBagEditor);
            if (waitStatusTimeout != null)
            {
                task.WaitStatusTimeout = (int)waitStatusTimeout;
            }
            return task;
        }

        /// <summary>
        /// Logger for this class: in a static field initializer GetCurrentMethod is the type
        /// initializer, whose DeclaringType is BandBlockProperty.
        /// </summary>
        private static readonly log4net.ILog Log = LogUtility.GetLogger(MethodInfo.GetCurrentMethod().DeclaringType);
    }
}
