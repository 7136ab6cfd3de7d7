/*
 * Loads a portable base unit's two antenna attenuation values, A and B, in one command and checks
 * each branch on its own. InternalExecute sends both values through the property's
 * IPBAntAttSettingLoader and waits for the task. Verify compares each working branch with its
 * setting, and SetErrorToBagIfNecessary writes errors into the branch properties' own error bags.
 * ReplaceBackupSetting copies the property into the backup only when the load was reflected. The
 * owning PB process calls these in that order, and Verify and error reporting do nothing while
 * Result is null.
 */
using log4net;
using Sony.WirelessStudio.ModelInterfaces;
using Sony.WirelessStudio.Models.Constants;
using Sony.WirelessStudio.Models.Utilities;
using System;
using System.Reflection;

namespace Sony.WirelessStudio.Models
{
    // ----------------------------------------------------------------------
    #region LoadSettingsLoadPBAntAttProcess

    /// <summary>
    /// Represents a processing to load AntAtt-settings to an PB.
    /// </summary>
    internal class LoadSettingsLoadPBAntAttProcess : LoadSettingsLoadPropertyProcess
    {
        #region Constructor

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="devicePropertyBag">IDevicePropertyBag</param>
        /// <param name="settings">IPortableBaseUnitSettings</param>
        public LoadSettingsLoadPBAntAttProcess(IDevicePropertyBag devicePropertyBag, IPortableBaseUnitSettings settings)
            : base(PBPropertyIDs.AntAtt)
        {
            if (devicePropertyBag == null) throw new ArgumentNullException(nameof(devicePropertyBag));
            if (settings == null) throw new ArgumentNullException(nameof(settings));

            // The property is looked up under PBPropertyIDs.AntAtt, the ID passed to the base as
            // PropertyID. A missing or wrongly typed property fails at construction, not at
            // execution.
            var property = devicePropertyBag.GetProperty(PropertyID);
            if (property == null) throw new ArgumentException("AntAtt property not found");
            if (property is IPBAntAttProperty == false) throw new ArgumentException("Device property is not IPBAntAttProperty");

            this.DeviceProperty = property as IPBAntAttProperty;
            this.Settings = settings;

            // ErrorBagEditor stays null when the property has no error bag or the bag is not an
            // IErrorBagEditor; the overrides below report errors to the branch bags instead.
            var errorBagEditor = (this.DeviceProperty as IGetErrorBag)?.GetErrorBag();
            this.ErrorBagEditor = (errorBagEditor as IErrorBagEditor);

        }

        #endregion

        #region Properties

        private static readonly ILog Log = LogUtility.GetLogger(System.Reflection.MethodBase.GetCurrentMethod().DeclaringType);

        /// <summary>
        /// Device property that uses to obtain result
        /// </summary>
        private IPBAntAttProperty DeviceProperty { get; }

        /// <summary>
        /// Settings to load.
        /// </summary>
        private IPortableBaseUnitSettings Settings { get; }

        /// <summary>
        /// Per-branch outcomes of Verify: null means the branch was not compared (no function, or
        /// no result), true means it matches its setting, and false means it does not.
        /// </summary>
        private bool? AntAttAIsReflected { get; set; }
        private bool? AntAttBIsReflected { get; set; }

        #endregion

        #region Methods

        /// <summary>
        /// Executes this instance.
        /// </summary>
        protected override ITaskResult InternalExecute()
        {

            // The cast assumes the AntAtt property also implements IPBAntAttSettingLoader; the
            // task is waited on before its Result is read, so the caller gets the finished
            // outcome.
            var task = (this.DeviceProperty as IPBAntAttSettingLoader).Load(Settings.AntAttA.Value, Settings.AntAttB.Value);
            TaskExtension.WaitUntilDone(task);
            return task.Result;
        }

        public override void Verify()
        {
            if (this.Result == null) return;

            var branchA = this.DeviceProperty.Branch(AntAttBranch.A);
            if (branchA.IsNoFunction == false)
            {
                this.AntAttAIsReflected = (branchA.Value == this.Settings.AntAttA.Value);
            }

            var branchB = this.DeviceProperty.Branch(AntAttBranch.B);
            if (branchB.IsNoFunction == false)
            {
                this.AntAttBIsReflected = (branchB.Value == this.Settings.AntAttB.Value);
            }

            // Undecided branches count as reflected. With A matching and B having no function the
            // result is true; a mismatch on either branch makes it false; if both branches have no
            // function it is true.
            this.ValueIsReflected = (this.AntAttAIsReflected ?? true) && (this.AntAttBIsReflected ?? true);
        }

        public override void SetErrorToBagIfNecessary()
        {
            if (this.Result == null) return;


            // A command error takes precedence and is put on both branches. Only when there is
            // none are per-branch mismatches reported as UndefinedError, so a branch that matched
            // gets no error.
            var representativeError = this.GetRepresentativeError();
            if (representativeError != null)
            {
                this.SetErrorToAllBranch(representativeError);
            }
            else
            {
                if(this.AntAttAIsReflected != null)
                {
                    if(!this.AntAttAIsReflected.Value)
                    {
                        SetErrorToBranchIfPossible(ErrorConstants.UndefinedError, this.DeviceProperty.Branch(AntAttBranch.A));
                    }
                }

                if (this.AntAttBIsReflected != null)
                {
                    if (!this.AntAttBIsReflected.Value)
                    {
                        SetErrorToBranchIfPossible(ErrorConstants.UndefinedError, this.DeviceProperty.Branch(AntAttBranch.B));
                    }
                }
            }
        }

        private void SetErrorToAllBranch(IError error)
        {
            SetErrorToBranchIfPossible(error, this.DeviceProperty.Branch(AntAttBranch.A));
            SetErrorToBranchIfPossible(error, this.DeviceProperty.Branch(AntAttBranch.B));
        }

        private static void SetErrorToBranchIfPossible(IError error, IDeviceProperty branchProperty)
        {
            SetErrorToBranchIfPossible(error, branchProperty as IAntAttBranchProperty);
        }
            private static void SetErrorToBranchIfPossible(IError error, IAntAttBranchProperty branchProperty)
        {
            // Branches that are absent, have no function or are blocked by another property are
            // skipped and receive no error.
            if (branchProperty == null
                || branchProperty.IsNoFunction
                || branchProperty.IsBlockedByOtherProperty) return;

            SetErrorToBagIfPossible(error, branchProperty);
        }



        /// <summary>
        /// Set error object to the device, if the device has an error bag
        /// </summary>
        /// <param name="error">IError</param>
        /// <param name="obj">Target object</param>
        private static void SetErrorToBagIfPossible(IError error, object obj)
        {
            var errorBagEditor = obj as IGetErrorBag;

            // Objects without IGetErrorBag, or whose bag is null, are ignored without any error.
            if (!(obj is IGetErrorBag))
            {
                return;

            }

            var bag = errorBagEditor.GetErrorBag();

            if (bag == null)
            {
                return;

            }

            bag.AddError(error);
        }

        public override void ReplaceBackupSetting(PortableBaseUnitSettings backupSettings)
        {
            // Nothing is copied when Verify did not decide or when either branch mismatched, so
            // the backup keeps its previous AntAtt value for rollback.
            if (this.ValueIsReflected == null) return;
            if (this.ValueIsReflected.Value) backupSettings.SetAntAtt(this.DeviceProperty);
        }

        #endregion
    }

    #endregion
}
