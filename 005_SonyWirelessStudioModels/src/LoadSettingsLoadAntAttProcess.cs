/*
 * Loads the four antenna attenuation branch values (A to D) and the diversity setting from stored
 * receiver settings into the receiver's AntAtt device property. It then checks, branch by branch,
 * whether the device now holds those values. The constructor resolves and type-checks the property
 * and takes its error bag. InternalExecute pushes the values and blocks until the load finishes.
 * Verify sets the per-branch flags and the overall ValueIsReflected flag, which
 * SetErrorToBagIfNecessary and ReplaceBackupSetting read afterwards. Branches that have no
 * function or are blocked by another property are left out of both the check and the error
 * reporting.
 */
namespace Sony.WirelessStudio.Models
{
    using System;
    using System.Reflection;

    using log4net;

    using Sony.WirelessStudio.ModelInterfaces;
    using Sony.WirelessStudio.Models.Constants;
    using Sony.WirelessStudio.Models.Utilities;
    using Sony.WirelessStudio.Toolkit;

    internal class LoadSettingsLoadAntAttProcess : LoadSettingsLoadPropertyProcess
    {
        private static readonly ILog Log = LogUtility.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);

        public LoadSettingsLoadAntAttProcess(
            IDevicePropertyBag devicePropertyBag, 
            IReceiverSettings receiverSettings) : base(RXPropertyIDs.AntAtt)
        {
            if (devicePropertyBag == null)
            {
                throw new ArgumentNullException("devicePropertyBag");
            }
            if (receiverSettings == null)
            {
                throw new ArgumentNullException("receiverSettings");
            }
            // PropertyID is the AntAtt ID given to the base constructor, so it is already set
            // here. The bag must hold a property of the right type under that ID, or construction
            // fails.
            var property = devicePropertyBag.GetProperty(this.PropertyID);
            if (property == null)
            {
                throw new ArgumentException("AntAtt property not found");
            }
            if (!(property is IRXAntAttProperty))
            {
                throw new ArgumentException("Device property is not IRXAntAttProperty");
            }
            this.DeviceProperty = property as IRXAntAttProperty;
            this.ReceiverSettings = receiverSettings;
            
            // ErrorBagEditor ends up null when the property has no IGetErrorBag, when it returns
            // no bag, or when the bag is not an IErrorBagEditor.
            var errorBag = (this.DeviceProperty as IGetErrorBag)?.GetErrorBag();
            this.ErrorBagEditor = errorBag as IErrorBagEditor;
        }

        private IRXAntAttProperty DeviceProperty { get; }

        private IReceiverSettings ReceiverSettings { get; }

        /// <summary>
        /// Each branch flag has three states. Null means the branch was not compared because it has
        /// no function or is blocked. True or false is the result of the comparison in Verify.
        /// </summary>
        private bool? AntAttAIsReflected { get; set; }

        private bool? AntAttBIsReflected { get; set; }

        private bool? AntAttCIsReflected { get; set; }

        private bool? AntAttDIsReflected { get; set; }

        protected override ITaskResult InternalExecute()
        {
            // The property must also implement IRXAntAttSettingLoader. The constructor checked
            // only IRXAntAttProperty. All five ReceiverSettings values must be present, because
            // .Value is read on each.
            var loader = (this.DeviceProperty as IRXAntAttSettingLoader);
            var task = loader.Load(
                    this.ReceiverSettings.AntAttA.Value, 
                    this.ReceiverSettings.AntAttB.Value, 
                    this.ReceiverSettings.AntAttC.Value, 
                    this.ReceiverSettings.AntAttD.Value, 
                    this.ReceiverSettings.DiversitySetting.Value);
            // Blocks until the device load ends, so the task's result becomes this step's result.
            task.WaitUntilDone();
            return task.Result;
        }

        public override void Verify()
        {
            // With no result from the load, every flag keeps its earlier state and
            // ValueIsReflected is not set.
            if (this.Result != null)
            {
                var property = ((IAntAttProperty)this.DeviceProperty).Branch(AntAttBranch.A) as IAntAttBranchProperty;
                if (!property.IsNoFunction && !property.IsBlockedByOtherProperty)
                {
                    this.AntAttAIsReflected = property.Value == this.ReceiverSettings.AntAttA.Value;
                }
                property = ((IAntAttProperty)this.DeviceProperty).Branch(AntAttBranch.B) as IAntAttBranchProperty;
                if (!property.IsNoFunction && !property.IsBlockedByOtherProperty)
                {
                    this.AntAttBIsReflected = property.Value == this.ReceiverSettings.AntAttB.Value;
                }
                property = ((IAntAttProperty)this.DeviceProperty).Branch(AntAttBranch.C) as IAntAttBranchProperty;
                if (!property.IsNoFunction && !property.IsBlockedByOtherProperty)
                {
                    this.AntAttCIsReflected = property.Value == this.ReceiverSettings.AntAttC.Value;
                }
                property = ((IAntAttProperty)this.DeviceProperty).Branch(AntAttBranch.D) as IAntAttBranchProperty;
                if (!property.IsNoFunction && !property.IsBlockedByOtherProperty)
                {
                    this.AntAttDIsReflected = property.Value == this.ReceiverSettings.AntAttD.Value;
                }
                // A branch with a null flag counts as a pass. Example: A true, B null, C false, D
                // null gives false because of C. If all four are null, the result is true.
                this.ValueIsReflected = (!this.AntAttAIsReflected.HasValue || this.AntAttAIsReflected.Value) &&
                                        (!this.AntAttBIsReflected.HasValue || this.AntAttBIsReflected.Value) && 
                                        (!this.AntAttCIsReflected.HasValue || this.AntAttCIsReflected.Value) &&
                                        (!this.AntAttDIsReflected.HasValue || this.AntAttDIsReflected.Value);
            }
        }

        public override void SetErrorToBagIfNecessary()
        {
            if (this.Result == null)
            {
                return;
            }

            // A representative error from the base class goes to all usable branches and takes the
            // place of the per-branch mismatch errors.
            var representativeError = this.GetRepresentativeError();
            if (representativeError != null)
            {
                this.SetErrorToAllBranch(representativeError);
                return;
            }

            // Only branches that were compared and found different get UndefinedError. Null flags
            // are skipped.
            if (this.AntAttAIsReflected.HasValue)
            {
                if (!this.AntAttAIsReflected.Value)
                {
                    SetErrorToBranchIfPossible(ErrorConstants.UndefinedError, ((IAntAttProperty)this.DeviceProperty).Branch(AntAttBranch.A));
                }
            }
            if (this.AntAttBIsReflected.HasValue)
            {
                if (!this.AntAttBIsReflected.Value)
                {
                    SetErrorToBranchIfPossible(ErrorConstants.UndefinedError, ((IAntAttProperty)this.DeviceProperty).Branch(AntAttBranch.B));
                }
            }
            if (this.AntAttCIsReflected.HasValue)
            {
                if (!this.AntAttCIsReflected.Value)
                {
                    SetErrorToBranchIfPossible(ErrorConstants.UndefinedError, ((IAntAttProperty)this.DeviceProperty).Branch(AntAttBranch.C));
                }
            }
            if (this.AntAttDIsReflected.HasValue)
            {
                if (!this.AntAttDIsReflected.Value)
                {
                    SetErrorToBranchIfPossible(ErrorConstants.UndefinedError, ((IAntAttProperty)this.DeviceProperty).Branch(AntAttBranch.D));
                }
            }
        }

        /// <summary>
        /// Each branch is still filtered by SetErrorToBranchIfPossible, so no-function or blocked
        /// branches receive no error.
        /// </summary>
        private void SetErrorToAllBranch(IError error)
        {
            SetErrorToBranchIfPossible(error, ((IAntAttProperty)this.DeviceProperty).Branch(AntAttBranch.A));
            SetErrorToBranchIfPossible(error, ((IAntAttProperty)this.DeviceProperty).Branch(AntAttBranch.B));
            SetErrorToBranchIfPossible(error, ((IAntAttProperty)this.DeviceProperty).Branch(AntAttBranch.C));
            SetErrorToBranchIfPossible(error, ((IAntAttProperty)this.DeviceProperty).Branch(AntAttBranch.D));
        }

        /// <summary>
        /// Adapts the IDeviceProperty returned by Branch. A branch that is not an
        /// IAntAttBranchProperty becomes null and is dropped by the overload below.
        /// </summary>
        private static void SetErrorToBranchIfPossible(IError error, IDeviceProperty branchProperty)
        {
            SetErrorToBranchIfPossible(error, branchProperty as IAntAttBranchProperty);
        }

        private static void SetErrorToBranchIfPossible(IError error, IAntAttBranchProperty branchProperty)
        {
            // Uses the same skip rule as Verify, so errors only land on branches that could have
            // been compared.
            if (branchProperty == null || branchProperty.IsNoFunction || branchProperty.IsBlockedByOtherProperty)
            {
                return;
            }

            SetErrorToBagIfPossible(error, branchProperty);
        }

        /// <summary>
        /// Does nothing when the object exposes no error bag or its bag is null.
        /// </summary>
        private static void SetErrorToBagIfPossible(IError error, object obj)
        {
            var getErrorBag = obj as IGetErrorBag;
            if (getErrorBag == null)
            {
                return;
            }

            var bag = getErrorBag.GetErrorBag();
            if (bag == null)
            {
                return;
            }

            bag.AddError(error);
        }

        public override void ReplaceBackupSetting(ReceiverSettings backupSettings)
        {
            // Replace value to backup only if the value is reproduced after LOAD or LOAD and SETRUNNINGMODE.
            if (this.ValueIsReflected.HasValue)
            {
                if (this.ValueIsReflected.Value)
                {
                    // Hands the device property itself to the backup. A false or null
                    // ValueIsReflected leaves the backup unchanged.
                    backupSettings.SetAntAtt((IDeviceProperty)this.DeviceProperty);
                }
            }
        }
    }
}
