/*
 * Models the antenna attenuation setting for one receiver branch (A to D) as a selectable byte
 * property. It decides when the property is enabled, which values may be picked, and when its
 * value must be re-read. Availability, enabled state and an extra blocked flag are cached with
 * Dirty, Updated and Default states. Event handlers mark these states dirty, and
 * UpdateAndRaiseAllProperties later recomputes them and raises change notifications. Besides
 * device and receiver status, it watches the diversity setting property, because on one model
 * branches C and D are blocked by a particular diversity mode.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using Sony.WirelessStudio.ModelInterfaces;
using Sony.WirelessStudio.Models.Utilities;
using Sony.WirelessStudio.Toolkit;

namespace Sony.WirelessStudio.Models.DeviceProperties
{
	internal class AntAttBranchProperty :
		SelectableReceiverPropertyBase<byte>,
		ISelectableAntAttBranchProperty
	{
		/// <summary>
		/// Cached result of CheckIsBlockedByOtherProperty. The private getter recomputes it lazily;
		/// the interface getter reads it under lock and never recomputes it.
		/// </summary>
		private bool isBlockedByOtherProperty;

		/// <summary>
		/// ctor.
		/// </summary>
		public AntAttBranchProperty(
			AntAttBranch branch,
			IConfiguration configuration,
			IReceiverCommand receiverCommand,
			IReceiverStatus receiverStatus,
			IDeviceProperty<DiversitySetting> diversitySettingProperty)
			: base(configuration, receiverCommand, receiverStatus)
		{
			if (diversitySettingProperty == null)
				throw new ArgumentNullException(nameof(diversitySettingProperty));

			this.Branch = branch;
			this.DiversitySettingProperty = diversitySettingProperty;

			// Starts dirty so that the first read or InitializeProperties computes the flag
			// instead of relying on the field's false default.
			this.IsBlockedByOtherPropertyState = ValueState.Dirty;
		}

		private AntAttBranch Branch { get; }
		private IDeviceProperty<DiversitySetting> DiversitySettingProperty { get; }

		#region Initialize / Start/StopObservingEvents
		protected override void InitializeProperties()
		{
			base.InitializeProperties();
			this.UpdateIsBlockedByOtherProperty();
			// Forced to Default so that the initial value is not reported as a change on the first
			// update pass.
			this.IsBlockedByOtherPropertyState = ValueState.Default;
		}

		protected override void StartObservingEvents()
		{
			base.StartObservingEvents();
			// Diversity changes can block or unblock branches C and D, so they must start a
			// recompute. Initialize subscribes only after InitializeProperties has run.
			ObservePropertyChanged(this.DiversitySettingProperty, this.DiversitySettingProperty_PropertyChanged);
		}

		protected override void StopObservingEvents()
		{
			// Unsubscribes in the reverse order of StartObservingEvents.
			UnobservePropertyChanged(this.DiversitySettingProperty, this.DiversitySettingProperty_PropertyChanged);
			base.StopObservingEvents();
		}
		#endregion

		#region IAntAttBranchProperty.IsBlockedByOtherProperty
		/// <summary>
		/// Returns the cached flag under lock without recomputing, so it reflects the state as of
		/// the last update pass.
		/// </summary>
		bool IAntAttBranchProperty.IsBlockedByOtherProperty
		{
			get
			{
				lock (this)
					return this.isBlockedByOtherProperty;
			}
		}
		#endregion

		#region CheckEnabled
		/// <inheritdoc/>
		protected override bool CheckEnabled()
		{
			// A no-function or blocked branch is disabled in every running mode. Reading the
			// blocked getter recomputes the flag if it is dirty.
			if (this.IsNoFunction)
				return false;
			if (this.IsBlockedByOtherProperty)
				return false;

			// Offline always enables. Online needs the receiver to be alive. Any other running
			// mode disables.
			switch (this.DeviceStatus.RunningMode)
			{
				case RunningMode.Offline:
					return true;

				case RunningMode.Online:
					if (!this.ReceiverStatus.Alive)
						return false;
					return true;

				default:
					return false;
			}
		}
		#endregion

		#region CheckNoFunction
		/// <inheritdoc/>
		protected override bool CheckNoFunction()
		{
			// Branches A and B exist on every model. Any other branch is supported only on DWR_R03D.
			switch (this.Branch)
			{
				case AntAttBranch.A:
				case AntAttBranch.B:
					return false;
			}
			// Branches C and D are functional only on the one model checked here; on any other
			// model they are reported as no-function.
			if (this.DeviceStatus.DeviceModel == DeviceModel.DWR_R03D)
				return false;

			return true;
		}

		/// <inheritdoc/>
		protected override void MakeIsNoFunctionDirtyWithoutLock()
		{
			// The base already invalidates IsEnabled. Available values are also invalidated here,
			// because CreateAvailableValues returns an empty list for a no-function branch.
			base.MakeIsNoFunctionDirtyWithoutLock();

			this.MakeIsEnabledDirtyWithoutLock();
			this.MakeAvailableValuesDirtyWithoutLock();
		}
		#endregion

		#region CreateAvailableValues
		/// <inheritdoc/>
		protected override List<byte> CreateAvailableValues()
		{
			var availables = new List<byte>();
			// An unusable branch offers no choices, so AdjustCurrentValue finds no zero and
			// returns -1.
			if (this.IsNoFunction || this.IsBlockedByOtherProperty)
				return availables;

			// V2-capable models get steps of 3 from 0 to 12 inclusive: 0, 3, 6, 9, 12, which is
			// five values.
			if (AntAttUtility.SupportsAntAttV2(this.ReceiverStatus.DeviceModel))
			{
				for (var ix = 0; ix <= 12; ix += 3)
					availables.Add((byte)ix);
			}
			else
			{
				// Other models get exactly three choices, the V1 levels converted through
				// AntAttV1ToDecibel.
				availables.Add(AntAttUtility.AntAttV1ToDecibel(AntAtt._0dB));
				availables.Add(AntAttUtility.AntAttV1ToDecibel(AntAtt._5dB));
				availables.Add(AntAttUtility.AntAttV1ToDecibel(AntAtt._10dB));
			}
			return availables;
		}
		#endregion

		#region InvalidValue
		protected override byte InvalidValue()
		{
			return AntAttValue.Invalid.ToRaw();
		}
		#endregion

		#region ValueIsCurrentValue
		/// <inheritdoc/>
		protected override bool ValueIsCurrentValue(byte value)
		{
			// The current value comes from the receiver status field that AntAttUtility maps to
			// this branch.
			var current = AntAttUtility.GetValue(this.ReceiverStatus, this.Branch);
			return value == current;
		}
		#endregion

		#region ValuesEqual
		/// <inheritdoc/>
		protected override bool ValuesEqual(byte value1, byte value2)
		{
			return value1 == value2;
		}
		#endregion

		#region AdjustCurrentValue
		/// <inheritdoc/>
		protected override int AdjustCurrentValue(IReadOnlyList<byte> availableValues)
		{
			// Falls back to zero when the current value is not selectable. With the V2 list
			// [0,3,6,9,12], index 0 is found, 0 is written to receiver status for this branch, and
			// 0 is returned. An empty list returns -1 and writes nothing.
			var index = availableValues.FindIndex(value => value == 0);
			if (index == -1)
				return -1;

			AntAttUtility.SetValue(this.ReceiverStatus, this.Branch, 0);
			return index;
		}
		#endregion

		#region IsBlockedByOtherProperty
		private bool IsBlockedByOtherProperty
		{
			get
			{
				// Recomputes only while the state is Dirty; Updated and Default states are left
				// untouched.
				this.UpdateIsBlockedByOtherProperty();
				return this.isBlockedByOtherProperty;
			}
		}

		private ValueState IsBlockedByOtherPropertyState { get; set; }

		private void UpdateIsBlockedByOtherProperty()
		{
			if (this.IsBlockedByOtherPropertyState != ValueState.Dirty)
				return;

			// If the value is unchanged, the state returns to Default and nothing is raised. If it
			// changed, the state becomes Updated so that CollectUpdatedPropertyNames reports it.
			var newValue = this.CheckIsBlockedByOtherProperty();
			if (this.isBlockedByOtherProperty == newValue)
			{
				this.IsBlockedByOtherPropertyState = ValueState.Default;
				return;
			}
			this.isBlockedByOtherProperty = newValue;
			this.IsBlockedByOtherPropertyState = ValueState.Updated;
		}

		private bool CheckIsBlockedByOtherProperty()
		{
			switch (this.Branch)
			{
				case AntAttBranch.A:
				case AntAttBranch.B:
					return false;
			}

			// Only DWR_R03D branches C and D are blocked, and only while diversity is
			// _2Ch2Diver.
			return this.DeviceStatus.DeviceModel == DeviceModel.DWR_R03D &&
				this.DiversitySettingProperty.Value == DiversitySetting._2Ch2Diver;
		}

		private void MakeIsBlockedByOtherPropertyDirty()
		{
			lock (this)
				this.MakeIsBlockedByOtherPropertyDirtyWithoutLock();
		}

		/// <summary>
		/// Enabled state and available values both depend on the blocked flag, so they are
		/// invalidated with it. Callers must hold the lock; MakeIsBlockedByOtherPropertyDirty takes
		/// it for them.
		/// </summary>
		private void MakeIsBlockedByOtherPropertyDirtyWithoutLock()
		{
			this.IsBlockedByOtherPropertyState = ValueState.Dirty;
			this.MakeIsEnabledDirtyWithoutLock();
			this.MakeAvailableValuesDirtyWithoutLock();
		}
		#endregion

		#region UpdateAndRaiseAllProperties
		/// <inheritdoc/>
		protected override void UpdateDirtyProperties()
		{
			base.UpdateDirtyProperties();

			// The base pass may already have refreshed the flag through CheckEnabled. This check
			// covers passes in which IsEnabled was not dirty.
			if (this.IsBlockedByOtherPropertyState == ValueState.Dirty)
				this.UpdateIsBlockedByOtherProperty();
		}

		/// <inheritdoc/>
		protected override void CollectUpdatedPropertyNames(ISet<string> updatedPropertyNames)
		{
			base.CollectUpdatedPropertyNames(updatedPropertyNames);

			if (this.IsBlockedByOtherPropertyState == ValueState.Updated)
				updatedPropertyNames.Add(nameof(this.IsBlockedByOtherProperty));
		}

		/// <inheritdoc/>
		protected override void MakeUpdatedPropertiesDefault()
		{
			base.MakeUpdatedPropertiesDefault();

			if (this.IsBlockedByOtherPropertyState == ValueState.Updated)
				this.IsBlockedByOtherPropertyState = ValueState.Default;
		}
		#endregion

		#region DeviceStatus event handlers
		/// <inheritdoc/>
		protected override bool ShouldHandleDeviceStatusPropertyChanged(string propertyName)
		{
			// Only these three status properties affect this branch. All others are filtered out
			// before any update pass starts.
			switch (propertyName)
			{
				case nameof(this.DeviceStatus.RunningMode):
				case nameof(this.DeviceStatus.Alive):
				case nameof(this.DeviceStatus.DeviceModel):
					return true;

				default:
					return false;
			}
		}

		/// <inheritdoc/>
		protected override void OnDeviceStatusPropertyChanged(string propertyName)
		{
			switch (propertyName)
			{
				case nameof(this.DeviceStatus.RunningMode):
					this.MakeIsEnabledDirty();
					break;

				case nameof(this.DeviceStatus.Alive):
					this.MakeIsEnabledDirty();
					break;

				// Both the no-function check and the blocking check test the device model, so a
				// model change invalidates both.
				case nameof(this.DeviceStatus.DeviceModel):
					this.MakeIsNoFunctionDirty();
					this.MakeIsBlockedByOtherPropertyDirty();
					break;
			}
		}
		#endregion

		#region ReceiverStatus event handlers
		/// <inheritdoc/>
		protected override bool ShouldHandleReceiverCommonStatusPropertyChanged(string propertyName)
		{
			switch (propertyName)
			{
				// Both the V1 fields (A, B) and the V2 fields (a to d) are accepted, so a branch
				// refreshes whichever set the receiver reports.
				case nameof(ReceiverStatus.CommonStatus.AntAttA):
				case nameof(ReceiverStatus.CommonStatus.AntAttB):
				case nameof(ReceiverStatus.CommonStatus.AntAttV2_a):
				case nameof(ReceiverStatus.CommonStatus.AntAttV2_b):
				case nameof(ReceiverStatus.CommonStatus.AntAttV2_c):
				case nameof(ReceiverStatus.CommonStatus.AntAttV2_d):
					return true;

				default:
					return false;
			}
		}

		/// <inheritdoc/>
		protected override void OnReceiverCommonStatusPropertyChanged(string propertyName)
		{
			switch (propertyName)
			{
				case nameof(ReceiverStatus.CommonStatus.AntAttA):
				case nameof(ReceiverStatus.CommonStatus.AntAttV2_a):
					// Each branch invalidates its value only for its own fields. A and B react to
					// both their V1 and V2 names.
					if (this.Branch == AntAttBranch.A)
						this.MakeValueDirty();
					break;

				case nameof(ReceiverStatus.CommonStatus.AntAttB):
				case nameof(ReceiverStatus.CommonStatus.AntAttV2_b):
					if (this.Branch == AntAttBranch.B)
						this.MakeValueDirty();
					break;

				case nameof(ReceiverStatus.CommonStatus.AntAttV2_c):
					if (this.Branch == AntAttBranch.C)
						this.MakeValueDirty();
					break;

				case nameof(ReceiverStatus.CommonStatus.AntAttV2_d):
					if (this.Branch == AntAttBranch.D)
						this.MakeValueDirty();
					break;
			}
		}
		#endregion

		#region DevicePropertyChangedHandlers
		private void DiversitySettingProperty_PropertyChanged(object sender, PropertyChangedEventArgs e)
		{
			// Other notifications from the diversity property are ignored, so only value changes
			// start an update pass.
			if (e.PropertyName != nameof(this.DiversitySettingProperty.Value))
				return;

			this.UpdateAndRaiseAllProperties(() =>
			{
				if (e.PropertyName == nameof(this.DiversitySettingProperty.Value))
					this.MakeIsBlockedByOtherPropertyDirty();
			});
		}
		#endregion
	}
}
