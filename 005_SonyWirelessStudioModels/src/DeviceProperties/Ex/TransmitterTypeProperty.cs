/*
 * Keeps the transmitter type of one receiver channel as a selectable device property: it builds
 * the list of offered types, picks the current value from the channel metadata, and derives the
 * no-data and enabled flags from the receiver status. Initialize must run first, because it fills
 * the initial state and only then subscribes to the receiver status and the channel metadata.
 * After that, each event runs its updates inside UpdateAndRaiseAllProperties. Those updates mark
 * the changed names, and the matching change notifications are raised once the lock is released.
 * Cleanup removes the same two subscriptions.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Reflection;
using log4net;
using Sony.WirelessStudio.ModelInterfaces;
using Sony.WirelessStudio.Models.Utilities;
using Sony.WirelessStudio.Toolkit;

using PropertyIDs = Sony.WirelessStudio.ModelInterfaces.TXPropertyIDs;

namespace Sony.WirelessStudio.Models.DeviceProperties.Ex
{
    /// <summary>
    ///     The operator for the transmitter that is currently setup for the receiver.
    /// </summary>
    internal class TransmitterTypeProperty : DevicePropertyBase, ISelectableDeviceProperty<TransmitterTypeInfo>, IDeviceProperty<TransmitterType>, IDevicePropertyEditor<TransmitterTypeInfo>
    {
        /// <summary>
        ///     An instance of Log.
        /// </summary>
        private static readonly ILog Log = LogUtility.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);

        /// <summary>
        ///     Initialize a new instance of the <see cref="TransmitterTypeProperty" /> class.
        /// </summary>
        /// <param name="receiverChannelContext">Target receiver channel context. It cannot be null.</param>
        /// <exception cref="ArgumentNullException">
        ///     <paramref name="receiverChannelContext" /> is null.
        /// </exception>
        internal TransmitterTypeProperty(IReceiverChannelContext receiverChannelContext)
            : this(
                receiverChannelContext,
                ServiceLocator.GetInstance<ITransmitterConfigurationProvider>(),
                ServiceLocator.GetInstance<IOnlineTransmitterTypeNameProvider>())
        {
        }

        /// <summary>
        /// The short constructor forwards here with providers taken from ServiceLocator. The base
        /// constructor has already run with PropertyIDs.TransmitterType before these null checks
        /// throw.
        /// </summary>
        internal TransmitterTypeProperty(
            IReceiverChannelContext receiverChannelContext,
            ITransmitterConfigurationProvider txConfigProvider,
            IOnlineTransmitterTypeNameProvider onlineTxTypeNameProvider)
            : base(PropertyIDs.TransmitterType)
        {
            if (receiverChannelContext == null)
            {
                throw new ArgumentNullException(nameof(receiverChannelContext));
            }

            if (txConfigProvider == null)
            {
                throw new ArgumentNullException(nameof(txConfigProvider));
            }

            if (onlineTxTypeNameProvider == null)
            {
                throw new ArgumentNullException(nameof(onlineTxTypeNameProvider));
            }

            this.ReceiverChannelContext = receiverChannelContext;
            this.TransmitterConfigurationProvider = txConfigProvider;
            this.OnlineTransmitterTypeNameProvider = onlineTxTypeNameProvider;
            // The list starts empty, so UpdateValue yields TransmitterTypeInfo.Empty until
            // UpdateAvailableValues fills it. The same list instance is kept for the life of the
            // object and refilled in place.
            this.InternalAvailableValues = new List<TransmitterTypeInfo>();
        }

        private IReceiverChannelContext ReceiverChannelContext { get; }

        private ITransmitterConfigurationProvider TransmitterConfigurationProvider { get; }

        private IOnlineTransmitterTypeNameProvider OnlineTransmitterTypeNameProvider { get; }

        /// <summary>
        /// This and the next two properties read through the context on every access instead of
        /// caching, so they always return what the context currently holds.
        /// </summary>
        private IReceiverStatus ReceiverStatus
        {
            get
            {
                return this.ReceiverChannelContext.RootStatus;
            }
        }

        private IReceiverChannelStatus ReceiverChannelStatus
        {
            get
            {
                return this.ReceiverChannelContext.Status;
            }
        }

        private IReceiverCommand ReceiverCommand
        {
            get
            {
                return this.ReceiverChannelContext.Command;
            }
        }

        /// <summary>
        /// Used in three places: it is the type written to the metadata at initialization, it
        /// replaces Unknown in the online list, and it is the fallback value when the metadata type
        /// is not offered.
        /// </summary>
        private static TransmitterType DefaultTransmitterType =>
            TransmitterType.Dwtb01N;

        /// <summary>
        ///     Performs initialization. This method is called from <see cref="DevicePropertyBase.Initialize" />.
        /// </summary>
        protected override void InternalInitialize()
        {
            // Order matters. The metadata type is reset first so UpdateValue matches the default
            // type. NoData comes before the list, because CreateAvailableValues returns an empty
            // list while IsNoData is true. The value is then chosen from that list, and enabled is
            // computed last.
            this.InitializeTransmitterType();
            this.UpdateNoData();
            this.UpdateAvailableValues();
            this.UpdateValue();
            this.UpdateEnabled();
            // Drops the names marked during initialization; otherwise the first later
            // UpdateAndRaiseAllProperties would raise them as changes.
            this.ClearPropertiesDirty();

            // Subscribing after the initial state is built means handlers only ever update an
            // already consistent instance. Cleanup must unobserve these exact handler instances.
            PropertyChangedEventHelper.Observe(
                this.ReceiverStatus,
                this.ReceiverStatus_PropertyChanged);

            PropertyChangedEventHelper.Observe(
                this.ReceiverChannelStatus.Metadata,
                this.ReceiverChannelMetadata_PropertyChanged);
        }

        private void InitializeTransmitterType()
        {
            // Overwrites the channel metadata type on every initialization, whatever value it held
            // before.
            this.ReceiverChannelStatus.Metadata.TransmitterType = DefaultTransmitterType;
        }

        /// <summary>
        ///     Releases unmanaged processings when this instance is disposed.
        /// </summary>
        public override void Cleanup()
        {
            PropertyChangedEventHelper.Unobserve(
                this.ReceiverStatus,
                this.ReceiverStatus_PropertyChanged);

            PropertyChangedEventHelper.Unobserve(
                this.ReceiverChannelStatus.Metadata,
                this.ReceiverChannelMetadata_PropertyChanged);
        }

        /// <summary>
        ///     Gets the value of target device property.
        /// </summary>
        public TransmitterTypeInfo Value
        {
            get
            {
                // Takes the same lock as UpdateAndRaiseAllProperties, so a reader never sees a
                // value halfway through an event update.
                lock (this)
                {
                    return this._value;
                }
            }
            private set
            {
                // Compares with the != operator of TransmitterTypeInfo. An equal value marks
                // nothing, and no notification follows; a different value is only marked dirty
                // here and raised later by UpdateAndRaiseAllProperties.
                if (this._value != value)
                {
                    this._value = value;
                    this.MakePropertyDirty(nameof(this.Value));
                    this.OnValueChanged();
                }
            }
        }

        private TransmitterTypeInfo _value = TransmitterTypeInfo.Empty;

        /// <summary>
        ///     Gets the list of values that are available as setting values.
        /// </summary>
        public IEnumerable<TransmitterTypeInfo> AvailableValues
        {
            get
            {
                lock (this)
                {
                    // Returns an array copy taken under the lock, so callers can enumerate it
                    // while an update clears and refills the internal list.
                    return this.InternalAvailableValues.ToArray();
                }
            }
        }

        /// <summary>
        ///     Sets a specified value to the device property.
        /// </summary>
        /// <param name="value">The value that is set a specified value to the device property.</param>
        /// <exception cref="InvalidOperationException">
        ///     The device property is disabled, which means
        ///     <see cref="DevicePropertyBase.IsEnabled" /> is false.
        /// </exception>
        public void SetValue(TransmitterTypeInfo value)
        {
            Log.InfoFormat("value=[{0}]", value.Code);

            // Rejects the call in online mode, which is the same condition under which
            // CheckEnabled reports disabled.
            if (this.ReceiverStatus.OnlineMode)
            {
                throw new InvalidOperationException("The device property is not enabled");
            }

            // The metadata is written only when the TX_TYPE command reports success. Value is not
            // set here; it follows through the metadata TransmitterType handler if the metadata
            // raises that change.
            if (this.ReceiverCommand.TX_TYPE(this.ReceiverChannelContext.ChannelIndex, value.Code))
            {
                this.ReceiverChannelStatus.Metadata.TransmitterType = value.Code;
            }
        }

        /// <summary>
        /// The generic interface exposes only the Code of the current selection.
        /// </summary>
        TransmitterType IDeviceProperty<TransmitterType>.Value
        {
            get
            {
                return this.Value.Code;
            }
        }

        /// <summary>
        ///     Checks whether the device property has been enabled or has been disabled.
        ///     <para>
        ///         This method is called from <see cref="DevicePropertyBase.UpdateEnabled()" />.
        ///     </para>
        /// </summary>
        /// <returns>
        ///     True if the device property has been enabled; otherwise, false.
        /// </returns>
        protected override bool CheckEnabled()
        {
            // Enabled only offline. Base UpdateEnabled forces false when IsNoFunction is true, but
            // CheckNoFunction keeps its base result of false here.
            return !this.ReceiverStatus.OnlineMode;
        }

        protected override bool CheckNoData()
        {
            // Offline there is always data. Online there is no data only while the receiver is
            // alive and the metadata is not yet synced; for example, online with Alive false gives
            // false.
            if (!this.ReceiverStatus.OnlineMode)
            {
                return false;
            }
            return this.ReceiverStatus.Alive && !this.ReceiverChannelStatus.Metadata.MetaSync;
        }

        protected override void OnNoDataChanged()
        {
            // Base recomputes IsEnabled, then the list is rebuilt, because CreateAvailableValues
            // depends on IsNoData.
            base.OnNoDataChanged();
            this.UpdateAvailableValues();
        }

        private void UpdateValue()
        {
            if (this.InternalAvailableValues.Count == 0)
            {
                this.Value = TransmitterTypeInfo.Empty;
            }
            else
            {
                // The metadata type is matched with NearlyEquals rather than ==, and the first
                // matching entry wins.
                var index = this.InternalAvailableValues.FindIndex(
                    x => x.Code.NearlyEquals(
                        this.ReceiverChannelStatus.Metadata.TransmitterType));
                if (index != -1)
                {
                    this.Value = this.InternalAvailableValues[index];
                }
                else
                {
                    // If the metadata type is not offered, falls back to the default type, else to
                    // the first entry; for example with [A, DWT-B01N, B] and metadata C, DWT-B01N is
                    // chosen.
                    index = this.GetDefaultValueIndex();
                    this.Value = index != -1 ? this.InternalAvailableValues[index] : this.InternalAvailableValues[0];
                }
            }
        }

        /// <summary>
        /// Uses exact == on Code, unlike the NearlyEquals match in UpdateValue, and returns -1 when
        /// the default type is not in the list.
        /// </summary>
        private int GetDefaultValueIndex()
        {
            return this.InternalAvailableValues.FindIndex(x => x.Code == DefaultTransmitterType);
        }

        private void OnValueChanged()
        {
            Log.InfoFormat("{0}", this.Value.Code);
        }

        private List<TransmitterTypeInfo> InternalAvailableValues { get; }

        /// <summary>
        /// There are four outcomes: no data gives an empty list; ShouldBeUnknown gives a single
        /// Unknown entry; online running mode gives a single entry for the metadata type; otherwise
        /// the configuration provider supplies every type. For example, online with metadata
        /// Unknown and a non-old flag version yields one entry for the default type, named by the
        /// online provider.
        /// </summary>
        private List<TransmitterTypeInfo> CreateAvailableValues()
        {
            var newList = new List<TransmitterTypeInfo>();

            if (this.IsNoData)
            {
                return newList;
            }

            if (this.ShouldBeUnknown)
            {
                newList.Add(
                    new TransmitterTypeInfo(
                        TransmitterType.Unknown,
                        this.OnlineTransmitterTypeNameProvider.GetTransmitterName(TransmitterType.Unknown)));
                return newList;
            }

            if (this.ReceiverStatus.RunningMode == RunningMode.Online)
            {
                var txType = this.ReceiverChannelStatus.Metadata.TransmitterType;
                if (txType == TransmitterType.Unknown)
                {
                    txType = DefaultTransmitterType;
                }

                var txTypeName = this.OnlineTransmitterTypeNameProvider.GetTransmitterName(txType);

                newList.Add(new TransmitterTypeInfo(txType, txTypeName));
            }
            else
            {
                //offline
                foreach (var (type,name) in
                    this.TransmitterConfigurationProvider.RequestAllTransmitterTypesAndNames())
                {
                    newList.Add(new TransmitterTypeInfo(type, name));
                }
            }

            return newList;
        }

        /// <summary>
        /// Contents are replaced only when they differ element by element. An unchanged list
        /// therefore raises no AvailableValues notification and does not re-run UpdateValue.
        /// </summary>
        private void UpdateAvailableValues()
        {
            var newValues = this.CreateAvailableValues();
            if (!this.ValueCollectionsEqual(newValues, this.InternalAvailableValues))
            {
                this.InternalAvailableValues.Clear();
                this.InternalAvailableValues.AddRange(newValues);
                this.MakePropertyDirty(nameof(this.AvailableValues));
                this.OnAvailableValuesChanged();
            }
        }

        private void OnAvailableValuesChanged()
        {
            this.UpdateValue();
        }

        /// <summary>
        /// Order-sensitive, so the same entries in a different order count as different. Comparison
        /// uses the != operator of TransmitterTypeInfo.
        /// </summary>
        private bool ValueCollectionsEqual(IList<TransmitterTypeInfo> c1, IList<TransmitterTypeInfo> c2)
        {
            if (c1.Count != c2.Count)
            {
                return false;
            }
            for (var i = 0; i < c1.Count; i++)
            {
                if (c1[i] != c2[i])
                {
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        ///     Checks whether a specified value is contained in the collection that is returned by the property
        ///     <see cref="AvailableValues" />.
        /// </summary>
        /// <param name="value">Target value.</param>
        /// <returns>
        ///     True if a specified value is contained in the <see cref="AvailableValues" />; otherwise, false.
        /// </returns>
        protected bool ValueIsAvailable(TransmitterTypeInfo value)
        {
            // Enumerates the locked snapshot from AvailableValues, not the internal list.
            foreach (var availableValue in this.AvailableValues)
            {
                if (availableValue == value)
                {
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// All four conditions must hold. Because CheckNoData is false whenever the metadata is
        /// synced, this case can only appear together with data, and it takes precedence over the
        /// online single-entry list.
        /// </summary>
        private bool ShouldBeUnknown
        {
            get
            {
                return
                    this.ReceiverStatus.OnlineMode
                    && this.ReceiverStatus.Alive
                    && this.ReceiverChannelStatus.Metadata.MetaSync
                    && this.ReceiverChannelStatus.Metadata.OtherRemoteSetting.FlgVersion == OtherRemoteSetting.FlgVersionType.Old1;
            }
        }

        /// <summary>
        /// Only RunningMode and Alive are handled, and every other name is ignored. The nested
        /// switch repeats the same names, because the lambda runs inside the lock while the outer
        /// switch filters events first.
        /// </summary>
        private void ReceiverStatus_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            switch (e.PropertyName)
            {
                case nameof(this.ReceiverStatus.RunningMode):
                case nameof(this.ReceiverStatus.Alive):
                    this.UpdateAndRaiseAllProperties(
                        () =>
                        {
                            switch (e.PropertyName)
                            {
                                // Running mode affects NoData, the list and enabled, so all three
                                // are recomputed in dependency order.
                                case nameof(this.ReceiverStatus.RunningMode):
                                    this.UpdateNoData();
                                    this.UpdateAvailableValues();
                                    this.UpdateEnabled();
                                    break;
                                case nameof(this.ReceiverStatus.Alive):
                                    // NoData is only recomputed when the receiver becomes alive;
                                    // on going offline it keeps its last value. The list is
                                    // rebuilt in both cases, because ShouldBeUnknown reads Alive.
                                    if (this.ReceiverStatus.Alive)
                                    {
                                        this.UpdateNoData();
                                    }
                                    this.UpdateAvailableValues();
                                    break;
                            }
                        });
                    break;
            }
        }

        /// <summary>
        /// nameof yields only the last member name, so e.PropertyName is matched against names such
        /// as MetaSync or TransmitterType.
        /// </summary>
        private void ReceiverChannelMetadata_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            switch (e.PropertyName)
            {
                case nameof(this.ReceiverChannelStatus.Metadata.MetaSync):
                case nameof(this.ReceiverChannelStatus.Metadata.OtherRemoteSettingFlgVersion):
                case nameof(this.ReceiverChannelStatus.Metadata.TransmitterType):
                    this.UpdateAndRaiseAllProperties(
                        () =>
                        {
                            switch (e.PropertyName)
                            {
                                // MetaSync feeds both CheckNoData and ShouldBeUnknown, so both the
                                // flag and the list are refreshed.
                                case nameof(this.ReceiverChannelStatus.Metadata.MetaSync):
                                    this.UpdateNoData();
                                    this.UpdateAvailableValues();
                                    break;
                                case nameof(this.ReceiverChannelStatus.Metadata.OtherRemoteSettingFlgVersion):
                                    this.UpdateAvailableValues();
                                    break;
                                case nameof(this.ReceiverChannelStatus.Metadata.TransmitterType):
                                    // Online, the list holds the metadata type itself and must be
                                    // rebuilt. Offline, the list is fixed and only the selection
                                    // is matched again.
                                    if (this.ReceiverStatus.RunningMode == RunningMode.Online)
                                    {
                                        this.UpdateAvailableValues();
                                    }
                                    this.UpdateValue();
                                    break;
                            }
                        });
                    break;
            }
        }
    }
}
