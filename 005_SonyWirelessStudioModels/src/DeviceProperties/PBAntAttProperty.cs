/*
 * Keeps a two-branch byte setting (branches A and B), each held by its own sub-property, and
 * changes it on the device. EditAsync checks that no task is running, that the branch is enabled
 * and that the value converts, then builds a change task suited to the running mode and starts it
 * through the task container. The write command always carries both branch values, so the branch
 * not being edited keeps its current sub-property value. Load sends a pair straight to the device
 * while online, without a change task.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

using log4net;

using Sony.WirelessStudio.ModelInterfaces;
using Sony.WirelessStudio.Models.Constants;
using Sony.WirelessStudio.Models.Tasks;
using Sony.WirelessStudio.Models.Utilities;

namespace Sony.WirelessStudio.Models.DeviceProperties {
	internal class PBAntAttProperty : PortableBaseUnitPropertyBase, IPBAntAttProperty, IPBAntAttSettingLoader {
		#region static

		static private readonly ILog Log = LogUtility.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);

		#endregion static

		public PBAntAttProperty(
			IConfiguration configuration,
			IPortableBaseUnitCommand pbCommand,
			IPortableBaseUnitStatus pbStatus
		)
			: this(configuration, pbCommand, pbStatus, MakeBranches(configuration, pbCommand, pbStatus))
		{
		}

		/// <summary>
		/// Builds A then B in that order, because Branch() looks a sub-property up by the enum's
		/// integer value used as a list index.
		/// </summary>
		static private IEnumerable<ISelectableDeviceProperty<byte>> MakeBranches(
			IConfiguration configuration,
			IPortableBaseUnitCommand pbCommand,
			IPortableBaseUnitStatus pbStatus
		) {
			var branches = new List<ISelectableDeviceProperty<byte>>();
			foreach (AntAttBranch branch in new AntAttBranch[]{ AntAttBranch.A, AntAttBranch.B }) {
				var prop = new PBAntAttBranchProperty(configuration, pbCommand, pbStatus, branch);
				prop.Initialize();
				branches.Add(prop);
			}
			return branches;
		}

		public PBAntAttProperty(
			IConfiguration configuration,
			IPortableBaseUnitCommand pbCommand,
			IPortableBaseUnitStatus pbStatus,
			IEnumerable<ISelectableDeviceProperty<byte>> branches
		)
			: base(configuration, pbCommand, pbStatus)
		{
			if (branches == null) {
				throw new ArgumentNullException("branches");
			}
			// Copies the sequence into a new list, so later changes to the caller's collection do
			// not change this property's branches.
			this.Branches = new List<ISelectableDeviceProperty<byte>>(branches);
		}

		/// <summary>
		/// Each branch sub-property is cleaned up before the base class cleans up its own state.
		/// </summary>
		public override void Cleanup() {
			foreach (ISelectableDeviceProperty<byte> branch in this.Branches) {
				CleanupUtility.Cleanup(branch);
			}
			base.Cleanup();
		}

		private List<ISelectableDeviceProperty<byte>> Branches { get; }
		public ISelectableDeviceProperty<byte> Branch(AntAttBranch branch) {
			lock (this) {
				int idx = (int)branch;
				// An out-of-range enum value throws ArgumentException instead of an index error.
				// The lock is re-entrant, so EditAsync can call this while holding it.
				if (0 <= idx && idx < this.Branches.Count) {
					return this.Branches[idx];
				}
				throw new ArgumentException("Invalid branch", "branch");
			}
		}

		/// <summary>
		/// One channel is changed.
		/// </summary>
		public void SetValue(AntAttBranch branch, byte value) {
			// Blocks until the task finishes; an error pseudo task returned by EditAsync is waited
			// on the same way.
			EditAsync(branch, value).WaitUntilDone();
		}

		/// <summary>
		/// One channel is changed, asynchronously.
		/// </summary>
		public ITask<ITaskResult> EditAsync(AntAttBranch branch, byte value) {
			lock (this) {
				// Only one task may run at a time; a second request is refused with a busy result
				// rather than queued.
				if (this.TaskContainer.RunningTask != null) {
					Log.Error("Busy");
					return PseudoTaskConstants.BusyErrorTask;
				}

				var prop = Branch(branch);
				if (prop == null || !prop.IsEnabled) {
					Log.Error("Disabled");
					return PseudoTaskConstants.UnspecifiedErrorTask;
				}

				// Rejects any byte whose conversion gives Unknown, so SendWriteCommand later
				// converts only values accepted here.
				if (AntAttUtility.DecibelToAntAttV1(value) == AntAtt.Unknown) {
					Log.ErrorFormat("Not available : [{0}]", value);
					return PseudoTaskConstants.UnspecifiedErrorTask;
				}

				// Raw comunication task
				ITask<ITaskResult> task = this.CreateChangeTask(branch, value);
				if (task == null) {
					return PseudoTaskConstants.UnspecifiedErrorTask;
				}

				// The lambda starts the task; if the container refuses to run it, the caller gets
				// an error task instead.
				if (!this.TaskContainer.ExecuteTask(() => {
					(task as IAsyncExecutableTask).ExecuteAsync();
					return task;
				})) {
					return PseudoTaskConstants.UnspecifiedErrorTask;
				}

				return task;
			}
		}

		public ITask<ITaskResult> EditAsync(byte a, byte b) {
			lock (this) {
				throw new NotImplementedException();
			}
		}

		public ITask<ITaskResult> Load(byte a, byte b) {
			lock (this) {
				// Works only online and returns a completed task as soon as the command is sent,
				// with no status check afterwards.
				if (this.DeviceStatus.RunningMode != RunningMode.Online) {
					return PseudoTaskConstants.UndefinedErrorTask;
				}

				if (this.TaskContainer.RunningTask != null) {
					return PseudoTaskConstants.BusyErrorTask;
				}

				if (!SendWriteCommand(this.PortableBaseUnitCommand, this.PortableBaseUnitStatus, a, b)) {
					return PseudoTaskConstants.ConnectionErrorTask;
				}

				return PseudoTaskConstants.CompleteTask;
			}
		}

		private ITask<ITaskResult> CreateChangeTask(AntAttBranch branch, byte value) {
			switch (this.DeviceStatus.RunningMode) {
			case RunningMode.Offline:
				return this.CreateChangeTaskForOffline(branch, value);
			case RunningMode.Online:
				return this.CreateChangeTaskForOnline(branch, value);
			default:
				// Any other mode throws, and the exception leaves EditAsync.
				throw new InvalidOperationException("Invalid running mode");
			}
		}

		private ITask<ITaskResult> CreateChangeTaskForOffline(AntAttBranch branch, byte value) {
			var pbCommand = this.PortableBaseUnitCommand;
			var pbStatus = this.PortableBaseUnitStatus;

			// Both branch values are captured now, when the task is built, not when it runs.
			var branchValues = this.GetAllBranchValues(branch, value);
			return new SimpleOfflineChangeDevicePropertyTask(
				PBPropertyIDs.AntAtt,
				delegate() {
					// Because of the short-circuit, the stored status for the edited branch is
					// updated only if the write command succeeds.
					return
						SendWriteCommand(pbCommand, pbStatus, branchValues[0], branchValues[1]) &&
						PBAntAttUtility.SetValue(pbStatus, branch, value);
				}
			);
		}

		private ITask<ITaskResult> CreateChangeTaskForOnline(AntAttBranch branch, byte value) {
			byte[] branchValues = this.GetAllBranchValues(branch, value);
			return this.CreateChangeTaskForOnline(branchValues[0], branchValues[1]);
		}

		private ITask<ITaskResult> CreateChangeTaskForOnline(byte branchAValue, byte branchBValue) {
			var pbCommand = this.PortableBaseUnitCommand;
			var pbStatus = this.PortableBaseUnitStatus;

			return new SimpleOnlineChangeDevicePropertyTask(
				PBPropertyIDs.AntAtt,
				delegate() {
					if (!SendWriteCommand(pbCommand, pbStatus, branchAValue, branchBValue)) {
						return false;
					}
					// After a successful write, a status request is sent so the status can reflect
					// the device's new values.
					pbCommand.ExecuteStatusRequest();
					return true;
				},
				delegate() {
					// Passes only when the status values for both branches equal the pair that was
					// sent.
					return
						PBAntAttUtility.GetValue(pbStatus, AntAttBranch.A) == branchAValue &&
						PBAntAttUtility.GetValue(pbStatus, AntAttBranch.B) == branchBValue;
				},
				this.GetErrorBag() as IErrorBagEditor
			);
		}

		static private bool SendWriteCommand(IPortableBaseUnitCommand pbCommand, IPortableBaseUnitStatus pbStatus, byte branchAValue, byte branchBValue) {
			return pbCommand.ANT_ATT(
				AntAttUtility.DecibelToAntAttV1(branchAValue),
				AntAttUtility.DecibelToAntAttV1(branchBValue)
			);
		}

		/// <summary>
		/// Example: with A at 3 and B at 6, calling with branch B and value 9 gives {3, 9}. Any
		/// other enum value throws.
		/// </summary>
		private byte[] GetAllBranchValues(AntAttBranch branch, byte value) {
			var branchAValue = this.Branch(AntAttBranch.A).Value;
			var branchBValue = this.Branch(AntAttBranch.B).Value;
			switch (branch) {
			case AntAttBranch.A:
				branchAValue = value;
				break;
			case AntAttBranch.B:
				branchBValue = value;
				break;
			default:
				throw new InvalidOperationException("Invalid branch");
			}
			return new byte[]{ branchAValue, branchBValue };
		}
	}
}
