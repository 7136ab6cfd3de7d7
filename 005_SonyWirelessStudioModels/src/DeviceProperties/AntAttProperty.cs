/*
 * Manages a receiver's antenna attenuation across four branches, A to D. Each branch is backed by
 * its own selectable property, and the public methods read and write through those branch
 * properties. EditAsync changes one branch at a time. It refuses to start while another task is
 * running, builds an offline or online change task depending on the running mode, and starts that
 * task through the shared TaskContainer. Each edit merges the new value with the current values so
 * that all four branches are written together. Load sends a complete set directly, and only while
 * online.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using log4net;
using Sony.WirelessStudio.Models.Constants;
using Sony.WirelessStudio.Models.Tasks;
using Sony.WirelessStudio.Models.Utilities;
using Sony.WirelessStudio.ModelInterfaces;

namespace Sony.WirelessStudio.Models.DeviceProperties
{
  /// <summary>
  /// Serves as both the per-branch property view and the loader for a full attenuation set. Every
  /// public entry point locks on this instance.
  /// </summary>
  internal class AntAttProperty : ReceiverPropertyBase, IRXAntAttProperty, IRXAntAttSettingLoader
  {
    private static readonly ILog Log = LogUtility.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);

    /// <summary>
    /// Builds the four branch properties from the same dependencies this instance uses, so each
    /// branch reads the same command and status objects.
    /// </summary>
    public AntAttProperty(
      IConfiguration configuration,
      IReceiverCommand receiverCommand,
      IReceiverStatus receiverStatus,
      IDeviceProperty<DiversitySetting> diversitySettingProperty)
      : this(configuration, receiverCommand, receiverStatus, MakeBranches(configuration, receiverCommand, receiverStatus, diversitySettingProperty))
    {
      // This is assigned after the chained constructor has run. The other constructor leaves it
      // null, and GetAllBranchValues then reads the setting from the status.
      DiversitySettingProperty = diversitySettingProperty;
    }

    /// <summary>
    /// Branch() indexes this list by the enum's integer value, so the list must be filled in the A,
    /// B, C, D order shown.
    /// </summary>
    private static IEnumerable<ISelectableDeviceProperty<byte>> MakeBranches(
      IConfiguration configuration,
      IReceiverCommand receiverCommand,
      IReceiverStatus receiverStatus,
      IDeviceProperty<DiversitySetting> diversitySettingProperty)
    {
      List<ISelectableDeviceProperty<byte>> selectableDevicePropertyList = new List<ISelectableDeviceProperty<byte>>();
      AntAttBranch[] collection = new AntAttBranch[4] { AntAttBranch.A, AntAttBranch.B, AntAttBranch.C, AntAttBranch.D };
      foreach (AntAttBranch branch in collection)
      {
        AntAttBranchProperty prop = new AntAttBranchProperty(branch, configuration, receiverCommand, receiverStatus, diversitySettingProperty);
        // Each branch is initialized before it is stored. Callers of Branch() therefore never see
        // an uninitialized property.
        prop.Initialize();
        selectableDevicePropertyList.Add((ISelectableDeviceProperty<byte>) prop);
      }
      return (IEnumerable<ISelectableDeviceProperty<byte>>) selectableDevicePropertyList;
    }

    /// <summary>
    /// The branches are copied into a new list, so later changes to the caller's sequence do not
    /// affect this instance. A null sequence throws. The count is not checked here; Branch()
    /// rejects any index past the end.
    /// </summary>
    public AntAttProperty(
      IConfiguration configuration,
      IReceiverCommand receiverCommand,
      IReceiverStatus receiverStatus,
      IEnumerable<ISelectableDeviceProperty<byte>> branches)
      : base(configuration, receiverCommand, receiverStatus)
    {
      if (branches == null)
        throw new ArgumentNullException(nameof (branches));
      Branches = new List<ISelectableDeviceProperty<byte>>(branches);
    }

    /// <summary>
    /// Each branch property is cleaned up before the base class runs its own cleanup.
    /// </summary>
    public override void Cleanup()
    {
      foreach (ISelectableDeviceProperty<byte> branch in Branches)
        CleanupUtility.Cleanup(branch);
      base.Cleanup();
    }

    private List<ISelectableDeviceProperty<byte>> Branches { get; }

    private IDeviceProperty<DiversitySetting> DiversitySettingProperty { get; }

    /// <summary>
    /// A branch whose integer value falls outside 0 to Count-1 raises ArgumentException instead of
    /// an index-out-of-range error.
    /// </summary>
    public ISelectableDeviceProperty<byte> Branch(AntAttBranch branch)
    {
      lock (this)
      {
        int num = (int) branch;
        if (0 <= num && num < Branches.Count)
          return Branches[num];
        throw new ArgumentException("Invalid branch", nameof (branch));
      }
    }

    /// <summary>
    /// The task is created under the lock, but the wait happens after the lock is released. Other
    /// callers can still use this property while the change is in progress.
    /// </summary>
    public void SetValue(AntAttBranch branch, byte value)
    {
      ITask<ITaskResult> task = (ITask<ITaskResult>) null;
      lock (this)
        task = EditAsync(branch, value);
      if (task == null)
        return;
      task.WaitUntilDone();
    }

    /// <summary>
    /// Each call to Branch() takes the lock separately, so the four reads are four separate
    /// acquisitions.
    /// </summary>
    public AntAttSet Value
    {
      get
      {
        return new AntAttSet()
        {
          A = Branch(AntAttBranch.A).Value,
          B = Branch(AntAttBranch.B).Value,
          C = Branch(AntAttBranch.C).Value,
          D = Branch(AntAttBranch.D).Value
        };
      }
    }

    /// <summary>
    /// The checks run in this order: a running task returns BusyErrorTask, a disabled branch
    /// returns UnspecifiedErrorTask, and only then is a change task created. If ExecuteTask refuses
    /// the delegate, the caller gets UnspecifiedErrorTask, not the created task.
    /// </summary>
    public ITask<ITaskResult> EditAsync(AntAttBranch branch, byte value)
    {
      lock (this)
      {
        if (TaskContainer.RunningTask != null)
          return PseudoTaskConstants.BusyErrorTask;
        ISelectableDeviceProperty<byte> antAttBranchProperty = Branch(branch);
        if (antAttBranchProperty == null || !antAttBranchProperty.IsEnabled)
          return PseudoTaskConstants.UnspecifiedErrorTask;
        ITask<ITaskResult> task = CreateChangeTask(branch, value);
        return task == null ? PseudoTaskConstants.UnspecifiedErrorTask : (TaskContainer.ExecuteTask(() =>
        {
          ((task as IAsyncExecutableTask)).ExecuteAsync();
          return (ITask<ITaskResult>) task;
        }) ? task : PseudoTaskConstants.UnspecifiedErrorTask);
      }
    }

    /// <summary>
    /// Runs synchronously and bypasses TaskContainer. It returns CompleteTask as soon as the write
    /// command succeeds, without checking the status afterward. Outside Online mode it returns
    /// UndefinedErrorTask.
    /// </summary>
    public ITask<ITaskResult> Load(byte a, byte b, byte c, byte d, DiversitySetting diversitySetting)
    {
      lock (this)
      {
        if (DeviceStatus.RunningMode != RunningMode.Online)
          return PseudoTaskConstants.UndefinedErrorTask;
        if (TaskContainer.RunningTask != null)
          return PseudoTaskConstants.BusyErrorTask;
        AntAttSet antAttSetToSendV2Command = GetAntAttSetToSendV2Command(a, b, c, d, diversitySetting);
        return !SendWriteCommand(ReceiverCommand, ReceiverStatus, antAttSetToSendV2Command) ? PseudoTaskConstants.ConnectionErrorTask : (ITask<ITaskResult>) PseudoTaskConstants.CompleteTask;
      }
    }

    /// <summary>
    /// Any running mode other than Offline or Online throws. EditAsync does not catch this
    /// exception, so it reaches the caller while the lock is held.
    /// </summary>
    private ITask<ITaskResult> CreateChangeTask(AntAttBranch branch, byte value)
    {
      switch (DeviceStatus.RunningMode)
      {
        case RunningMode.Offline:
          return CreateChangeTaskForOffline(branch, value);
        case RunningMode.Online:
          return CreateChangeTaskForOnline(branch, value);
        default:
          throw new InvalidOperationException("Invalid running mode");
      }
    }

    private ITask<ITaskResult> CreateChangeTask(byte branchAValue, byte branchBValue, byte branchCValue, byte branchDValue)
    {
      switch (DeviceStatus.RunningMode)
      {
        case RunningMode.Offline:
          return CreateChangeTaskForOffline(branchAValue, branchBValue, branchCValue, branchDValue);
        case RunningMode.Online:
          return CreateChangeTaskForOnline(branchAValue, branchBValue, branchCValue, branchDValue);
        default:
          throw new InvalidOperationException("Invalid running mode");
      }
    }

    /// <summary>
    /// Expands the single-branch edit into all four values, then builds the four-value offline
    /// task.
    /// </summary>
    private ITask<ITaskResult> CreateChangeTaskForOffline(AntAttBranch branch, byte value)
    {
      byte[] branchValues = GetAllBranchValues(branch, value);
      return CreateChangeTaskForOffline(branchValues[0], branchValues[1], branchValues[2], branchValues[3]);
    }

    /// <summary>
    /// The command and status are captured in locals, and the delegate uses those. The delegate
    /// sends the command first, then writes the same values into the status. C and D are written
    /// only on V2 models. The first failure stops the sequence and reports false.
    /// </summary>
    private ITask<ITaskResult> CreateChangeTaskForOffline(byte branchAValue, byte branchBValue, byte branchCValue, byte branchDValue)
    {
      IReceiverCommand receiverCommand = ReceiverCommand;
      IReceiverStatus receiverStatus = ReceiverStatus;
      return (ITask<ITaskResult>) new SimpleOfflineChangeDevicePropertyTask(RXPropertyIDs.AntAtt, () =>
      {
        if (!SendWriteCommand(receiverCommand, receiverStatus, branchAValue, branchBValue, branchCValue, branchDValue))
          return false;
        if (!AntAttUtility.SetValue(receiverStatus, AntAttBranch.A, branchAValue))
          return false;
        if (!AntAttUtility.SetValue(receiverStatus, AntAttBranch.B, branchBValue))
          return false;
        if (AntAttUtility.SupportsAntAttV2(receiverStatus.DeviceModel))
        {
          if (!AntAttUtility.SetValue(receiverStatus, AntAttBranch.C, branchCValue))
            return false;
          if (!AntAttUtility.SetValue(receiverStatus, AntAttBranch.D, branchDValue))
            return false;
        }
        return true;
      });
    }

    /// <summary>
    /// Expands the single-branch edit the same way as the offline path before building the online
    /// task.
    /// </summary>
    private ITask<ITaskResult> CreateChangeTaskForOnline(AntAttBranch branch, byte value)
    {
      byte[] branchValues = GetAllBranchValues(branch, value);
      return CreateChangeTaskForOnline(branchValues[0], branchValues[1], branchValues[2], branchValues[3]);
    }

    /// <summary>
    /// The second delegate confirms the change by reading the values back from the status. For
    /// example, on a V2 model, setting B to 8 succeeds only when the status reports A, 8, C and D
    /// equal to the merged values. Older models are checked on A and B only.
    /// </summary>
    private ITask<ITaskResult> CreateChangeTaskForOnline(byte branchAValue, byte branchBValue, byte branchCValue, byte branchDValue)
    {
      IReceiverCommand receiverCommand = ReceiverCommand;
      IReceiverStatus receiverStatus = ReceiverStatus;
      return (ITask<ITaskResult>) new SimpleOnlineChangeDevicePropertyTask(RXPropertyIDs.AntAtt, () => SendWriteCommand(receiverCommand, receiverStatus, branchAValue, branchBValue, branchCValue, branchDValue), () =>
      {
        if (AntAttUtility.GetValue(receiverStatus, AntAttBranch.A) != branchAValue)
          return false;
        if (AntAttUtility.GetValue(receiverStatus, AntAttBranch.B) != branchBValue)
          return false;
        if (AntAttUtility.SupportsAntAttV2(receiverStatus.DeviceModel))
        {
          if (AntAttUtility.GetValue(receiverStatus, AntAttBranch.C) != branchCValue)
            return false;
          if (AntAttUtility.GetValue(receiverStatus, AntAttBranch.D) != branchDValue)
            return false;
        }
        return true;
      }, GetErrorBag() as IErrorBagEditor);
    }

    /// <summary>
    /// Both overloads reduce to the device model so that one method chooses which command to send.
    /// </summary>
    private static bool SendWriteCommand(
      IReceiverCommand receiverCommand,
      IReceiverStatus receiverStatus,
      AntAttSet antAttSet)
    {
      return SendWriteCommand(receiverCommand, receiverStatus.DeviceModel, antAttSet.A, antAttSet.B, antAttSet.C, antAttSet.D);
    }

    private static bool SendWriteCommand(
      IReceiverCommand receiverCommand,
      IReceiverStatus receiverStatus,
      byte branchAValue,
      byte branchBValue,
      byte branchCValue,
      byte branchDValue)
    {
      return SendWriteCommand(receiverCommand, receiverStatus.DeviceModel, branchAValue, branchBValue, branchCValue, branchDValue);
    }

    private static bool SendWriteCommand(
      IReceiverCommand receiverCommand,
      DeviceModel deviceModel,
      byte branchAValue,
      byte branchBValue,
      byte branchCValue,
      byte branchDValue)
    {
      // V2 models take all four branches in dB; older models take only two values converted with
      // DecibelToAntAttV1. DWR_P01DN sends branch A twice, so its B value never reaches the
      // device.
      return AntAttUtility.SupportsAntAttV2(deviceModel) ? receiverCommand.ANT_ATT_V2(branchAValue, branchBValue, branchCValue, branchDValue) : (deviceModel == DeviceModel.DWR_P01DN ? receiverCommand.ANT_ATT(AntAttUtility.DecibelToAntAttV1(branchAValue), AntAttUtility.DecibelToAntAttV1(branchAValue)) : receiverCommand.ANT_ATT(AntAttUtility.DecibelToAntAttV1(branchAValue), AntAttUtility.DecibelToAntAttV1(branchBValue)));
    }

    /// <summary>
    /// Begins with the current A and B branch values. In 2Ch2Diver mode, C and D come from the
    /// status fields AntAttV2_c and AntAttV2_d rather than from the branch properties. The
    /// requested branch is overwritten afterward, so an edit to C still uses the new value.
    /// Example: with A=3 and B=5, setting B to 8 yields {3, 8, c, d}.
    /// </summary>
    private byte[] GetAllBranchValues(AntAttBranch branch, byte value)
    {
      byte branchA = Branch(AntAttBranch.A).Value;
      byte branchB = Branch(AntAttBranch.B).Value;
      byte branchC;
      byte branchD;
      // The injected diversity property takes priority. The status value is used only when no
      // property was injected.
      if ((DiversitySettingProperty?.Value ?? ReceiverStatus.CommonStatus.DiversitySetting) == DiversitySetting._2Ch2Diver)
      {
        branchC = ReceiverStatus.CommonStatus.AntAttV2_c;
        branchD = ReceiverStatus.CommonStatus.AntAttV2_d;
      }
      else
      {
        branchC = Branch(AntAttBranch.C).Value;
        branchD = Branch(AntAttBranch.D).Value;
      }
      switch (branch)
      {
        case AntAttBranch.A:
          branchA = value;
          break;
        case AntAttBranch.B:
          branchB = value;
          break;
        case AntAttBranch.C:
          branchC = value;
          break;
        case AntAttBranch.D:
          branchD = value;
          break;
        default:
          // Only A to D are accepted. Any other enum value throws before anything is sent.
          throw new InvalidOperationException("Invalid branch");
      }
      // On DWR_P01DN the A and B branches are mirrored: setting A to 6 also sets B to 6, and
      // setting B copies into A. C and D are never mirrored.
      if (DeviceStatus.DeviceModel == DeviceModel.DWR_P01DN)
      {
        switch (branch)
        {
          case AntAttBranch.A:
            branchB = branchA;
            break;
          case AntAttBranch.B:
            branchA = branchB;
            break;
        }
      }
      // The order A, B, C, D matches the indexes 0 to 3 that the callers read.
      return new byte[4]{ branchA, branchB, branchC, branchD };
    }

    /// <summary>
    /// Builds the set that Load sends. On V2 models in 2Ch2Diver mode, the c and d arguments are
    /// replaced with the status values. In every other case the caller's c and d are kept, though
    /// older models ignore them when the command is sent.
    /// </summary>
    private AntAttSet GetAntAttSetToSendV2Command(
      byte a,
      byte b,
      byte c,
      byte d,
      DiversitySetting diversitySetting)
    {
      AntAttSet antAttSet = new AntAttSet()
      {
        A = a,
        B = b
      };
      // The diversity setting here comes from the argument, not from DiversitySettingProperty as
      // it does in GetAllBranchValues.
      if (AntAttUtility.SupportsAntAttV2(ReceiverStatus.DeviceModel) && diversitySetting == DiversitySetting._2Ch2Diver)
      {
        antAttSet.C = ReceiverStatus.CommonStatus.AntAttV2_c;
        antAttSet.D = ReceiverStatus.CommonStatus.AntAttV2_d;
      }
      else
      {
        antAttSet.C = c;
        antAttSet.D = d;
      }
      return antAttSet;
    }
  }
}
