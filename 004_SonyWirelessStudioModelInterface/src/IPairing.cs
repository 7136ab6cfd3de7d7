/*
 * Pairing runs in steps: InitializePairing and FinalizePairing return Result of IError,
 * StartPairingListScan begins a scan whose task lists PairableTransmitterNames, and StartPairing
 * takes a list index and transmitter name, with progress in an abortable IPairingTask.
 */
using System.Collections.Generic;
using Sony.WirelessStudio.Toolkit;

namespace Sony.WirelessStudio.ModelInterfaces
{
    public interface IPairingOperation : IDeviceOperation, IDeviceFeature
    {
        Result<IError> InitializePairing();
        Result<IError> FinalizePairing();
        bool PairingInitialized { get; }

        bool StartPairingListScan();
        void StopPairingListScan();
        IPairingListScanTask GetPairingListScanTask();

        bool StartPairing(int pairingListIndex, string transmitterName);
        IPairingTask GetPairingTask();
    }

    public interface IPairingListScanTask : ITask<ITaskResult>
    {
        IEnumerable<string> PairableTransmitterNames { get; }
    }

    public interface IPairingTask : Sony.WirelessStudio.Toolkit.ITask, IAbortable
    {
        PairingStatus Status { get; }
        IPairingResult Result { get; }
    }

    /// <summary>
    /// Code and ExtraCode are separate enums, so one result carries both a primary and a secondary
    /// code.
    /// </summary>
    public interface IPairingResult
    {
        PairingResultCode Code { get; }
        PairingResultExtraCode ExtraCode { get; }
    }
}
