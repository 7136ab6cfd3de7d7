/*
 * Device subclass for DeviceType.RMU, plus the blueprint that builds it. The device accepts only
 * model RMU_01, supports only the CommunicationTimeout alert and exposes only a DeviceName
 * property. Its connect operation wraps ConnectRemoteControlUnitTask. Under lock(this), the
 * blueprint creates a fresh status, constructs and initializes the device, then copies its model
 * and core device handle onto it.
 */
using System;
using System.Net;
using Sony.WirelessStudio.ModelInterfaces;
using Sony.WirelessStudio.Models.DeviceOperations;
using Sony.WirelessStudio.Models.DeviceProperties;
using Sony.WirelessStudio.Models.Tasks;

namespace Sony.WirelessStudio.Models
{
    class RemoteControlUnit : Device, IRemoteControlUnit
    {
        private static readonly DeviceAlertType[] SupportedAlertTypes = new DeviceAlertType[]
        { DeviceAlertType.CommunicationTimeout };

        public RemoteControlUnit(IPAddress ipAddress, IRemoteControlUnitStatus status,
            IEngine engine, IConfiguration configuration)
            : base(DeviceType.RMU, ipAddress, status, engine, configuration)
        {
            if (status == null)
            {
                throw new ArgumentNullException("status");
            }

            Status = status;
        }

        public IRemoteControlUnitStatus Status { get; }

        DeviceAlertUpdater AlertUpdater { get; set; }

        protected override DeviceAlertType[] GetSupportedAlertTypes()
        {
            return SupportedAlertTypes;
        }

        protected override ConnectOperation CreateConnectOperation()
        {
            return new ConnectOperation(Status, (coreDeviceHandle, deviceStatus, option) =>
            {
                return new ConnectRemoteControlUnitTask(coreDeviceHandle, deviceStatus, option);
            });
        }

        /// <summary>
        /// Any model other than RMU_01 returns false. Adding a model needs a case here and an entry
        /// in the blueprint's model list.
        /// </summary>
        protected override bool CanSetModel(DeviceModel model)
        {
            // モデル一覧にそって判定してだめなら処理を抜ける
            switch (model)
            {
                case DeviceModel.RMU_01: return true;
            }

            return false;
        }

        /// <summary>
        /// Returns null for every property ID except DeviceName.
        /// </summary>
        protected override IDeviceProperty CreateProperty(string propertyID)
        {
            if (propertyID == DevicePropertyIDs.DeviceName)
                return new RemoteControlUnitNameProperty(Status);
            else
                return null;
        }

        /// <summary>
        /// Core devices of any other type are ignored, leaving Status unchanged.
        /// </summary>
        protected override void UpdateAllStatus(GalsaVo.WseDevice coreDevice)
        {
            // RemoteControlUnit タイプ で無ければ何もしない
            var rmu = coreDevice as GalsaVo.WseDeviceRMU;
            if (rmu == null)
            {
                return;
            }

            // 拡張メソッド呼び出しをしている
            Status.Update(rmu);
        }
    }

    /// <summary>
    /// <see cref="Device"/>クラスのサブクラスである<see cref="RemoteControlUnit"/>クラスの<see cref="IDevice"/>
    /// ファクトリー実装です。
    /// </summary>
    public class RemoteControlUnitBlueprint : DeviceBlueprint
    {
        /// <summary>
        /// <see cref="RemoteControlUnitBlueprint"/>の新しいインスタンスを初期化します。
        /// </summary>
        public RemoteControlUnitBlueprint()
            : base(DeviceType.RMU)
        {
        }

        protected override IDeviceModelInfo[] CreateAvailableDeviceModelInfos()
        {
            // モデル追加時に new を忘れないように注意
            return new IDeviceModelInfo[]
            {
                new DeviceModelInfo(DeviceModel.RMU_01, "RMU-01"),
            };
        }

        protected override IDevice CreateDeviceInternal()
        {
            // Each call builds a new status object, so devices created by one blueprint share no
            // status. The model and core handle are applied only after Initialize has run.
            lock (this)
            {
                var status = new RemoteControlUnitStatus(new DeviceAlertStatus());
                var device = new RemoteControlUnit(IPAddress, status, Engine, Configuration);
                device.Initialize();

                ((IDevice)device).Model = DeviceModel;

                //  WSM 接続時（未接続の段階）では core Engine の Device Search(WSE より) でしか core DeviceHandle は生成されない。
                device.CoreDeviceHandle = this.CoreDeviceHandle;

                return device;
            }
        }
    }
}
