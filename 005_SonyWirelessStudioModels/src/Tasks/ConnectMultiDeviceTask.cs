/*
 * Connects a list of devices one after another: it waits for each device's connect task to finish
 * before starting the next, and merges their errors into one result. A portable base unit is
 * connected through its own connector task, started asynchronously; every other device uses its
 * connect operation. The result code is Error if any device's task ended in Error, otherwise
 * Complete. Progress rises by an equal share per device and is set to 1.0 at the end.
 */
namespace Sony.WirelessStudio.Models.Tasks
{
    using System;
    using System.Collections.Generic;
    using System.Diagnostics.CodeAnalysis;
    using System.Linq;
    using ModelInterfaces;
    using Models.Utilities;
    using Utilities;

    /// <summary>
    /// 一括接続を行うタスク.
    /// </summary>
    internal class ConnectMultiDeviceTask : TaskBase<ITaskResult>
    {
        /// <summary>
        /// ロガー.
        /// </summary>
        private static readonly log4net.ILog Log = LogUtility.GetLogger(System.Reflection.MethodBase.GetCurrentMethod().DeclaringType);

        /// <summary>
        /// <see cref="ConnectMultiDeviceTask"/>クラスの新しいインスタンスを初期化する.
        /// </summary>
        /// <param name="devices">機器一覧.</param>
        /// <param name="engine">エンジンへのインターフェイス.</param>
        /// <exception cref="ArgumentNullException">引数のどれかが Null の時</exception>
        public ConnectMultiDeviceTask(IEnumerable<IDevice> devices, IEngine engine)
        {
            if (devices == null)
            {
                throw new ArgumentNullException("devices");
            }

            if (engine == null)
            {
                throw new ArgumentNullException("engine");
            }

            this.Devices = devices;
            // Every device is processed unless DisconnectedDeviceOnly is set to true. It is read
            // for each device during the loop.
            this.DisconnectedDeviceOnly = false;
            this.Engine = engine;
        }

        /// <summary>
        /// 機器一覧を取得する.
        /// </summary>
        private IEnumerable<IDevice> Devices { get; set; }

        /// <summary>
        /// 機器とのインターフェイスを取得する。
        /// </summary>
        private IEngine Engine { get; set; }

        /// <summary>
        /// 未接続の機器のみに限定するかどうかを表わす値を入力する。
        /// <see langword="true"/> なら <see cref="IDevice.Alive"/> が <see langword="false"/> の機器だけ処理する。
        /// </summary>
        public bool DisconnectedDeviceOnly
        {
            get
            {
                lock (this)
                {
                    return this.disconnectedDeviceOnly;
                }
            }

            set
            {
                lock (this)
                {
                    if (this.disconnectedDeviceOnly != value)
                    {
                        this.disconnectedDeviceOnly = value;
                    }
                }
            }
        }

        /// <summary>
        /// DisconnectedDeviceOnly の値。
        /// </summary>
        private bool disconnectedDeviceOnly;

        /// <inheritdoc />
        protected override ITaskResult Process(bool async)
        {
            Log.Debug("ENTER");

            var resultTemp = new TaskResult();

            var resultCodeTemp = TaskResultCode.Complete;

            // Example: 4 devices give 0.25 each, and an empty list gives 0, an empty loop and a
            // Complete result. The sequence is enumerated by both Count calls and again by the
            // loop.
            var deviceChangeRatio = this.Devices.Count() > 0 ? 1.0 / this.Devices.Count() : 0.0;

            foreach (var device in this.Devices)
            {
                // Skipped devices add no progress, so the running total can stay below 1.0; the
                // assignment after the loop sets it to 1.0 anyway.
                if (this.DisconnectedDeviceOnly && device.Alive)
                {
                    continue;
                }

                ITask<ITaskResult> connectTask;
                if (device.Type == DeviceType.PB)
                {
                    // The device is cast to the internal portable base unit type. The connector
                    // task is started asynchronously and then waited on below like the others.
                    PortableBaseUnitConnectorTask task = new PortableBaseUnitConnectorTask(device as Models.Internal.IPortableBaseUnit, null);
                    Log.Debug("PBConnectorTask ExecuteAsync() Start");
                    task.ExecuteAsync();
                    Log.Debug("PBConnectorTask ExecuteAsync() End");
                    connectTask = task;
                }
                else
                {
                    connectTask = device.ConnectOperation.Execute(null);
                }

                Log.Debug("WaitUntilDone() Start");
                // Blocks until this device's task is done, so devices connect strictly one at a
                // time.
                connectTask.WaitUntilDone();
                Log.Debug("WaitUntilDone() End");

                // Only an Error code is collected. Aborted or any other code leaves the overall
                // code and the error list unchanged.
                if (connectTask.Result.ResultCode == TaskResultCode.Error)
                {
                    resultCodeTemp = TaskResultCode.Error;

                    foreach (var error in connectTask.Result.Errors)
                    {
                        resultTemp.AddError(error);
                    }
                }

                this.InternalStatus.Progress += deviceChangeRatio;
            }

            this.InternalStatus.Progress = 1.0;
            resultTemp.ResultCode = resultCodeTemp;

            Log.Debug("LEAVE");
            return resultTemp;
        }
    }
}
