/*
 * Supplies the list of antenna attenuation values for one antenna branch of a receiver or portable
 * base unit. The branch's own property is handed to the base for the item list, but edits go
 * through the parent AntAtt property with the branch named explicitly. While the branch is blocked
 * by another property, the list is replaced by a single placeholder item showing three dashes. If
 * an edit task ends in error, its first error is copied into the error bag of each branch that is
 * neither no-function nor blocked.
 */
using System;
using Sony.WirelessStudio.ModelInterfaces;
using Sony.WirelessStudio.Toolkit;
using Sony.WirelessStudio.ViewModels.Constants;
using Sony.WirelessStudio.ViewModels.Utilities;

namespace Sony.WirelessStudio.ViewModels.DataSources
{
    public class AntAttSourceItem : ItemsSourceItemBase<byte>
    {
        #region Fields
        private string stringValue;
        #endregion

        #region Constructors
        /// <summary>
        /// The display text comes from AttUtility and is computed once from the byte value.
        /// </summary>
        public AntAttSourceItem(byte value)
            : base(value)
        {
            stringValue = AttUtility.ToDisplayString(this.Value);
        }

        public override string StringValue
        {
            get { return this.stringValue; }
        }

        #endregion

        #region Constructors (with display text)
        /// <summary>
        /// Lets the caller supply the text, as the no-support placeholder does with value 0 and
        /// three dashes.
        /// </summary>
        public AntAttSourceItem(byte value, string stringValue)
            : base(value)
        {
            this.stringValue = stringValue;
        }
        #endregion

    }

    /// <summary>
    /// The text the base constructor computes for 255 is ignored in favour of the shared
    /// no-function text.
    /// </summary>
    public class AntAttSourceNoFunctionItem : AntAttSourceItem
    {

        public AntAttSourceNoFunctionItem()
            : base(255)
        {           
                  
        }

        public override string StringValue
        {
            get { return CommonConstants.NoFunction; }
        }
    }

    public class AntAttSource : DevicePropertyItemsSourceBase<byte, AntAttSourceItem>
    {
        #region Constructors

        /// <summary>
        /// The this(...) call passes the branch property to the base. The body then looks up the
        /// parent AntAtt property, which ChangeValue needs, and fetches the branch again for the
        /// blocked check. A null receiver throws ArgumentNullException inside GetDeviceProperty
        /// before this body runs.
        /// </summary>
        public AntAttSource(AntAttBranch antAttBranch, IReceiver receiver)
            : this(GetDeviceProperty(antAttBranch, receiver))
        {
            this.AntAttBranch = antAttBranch;
            this.AntAttProperty = receiver.GetProperty(RXPropertyIDs.AntAtt) as IAntAttProperty;
            // The cast passes null through, so a receiver without the AntAtt property leaves
            // AntAttBranchProperty null and skips the blocked check.
            this.AntAttBranchProperty = (IAntAttBranchProperty)GetDeviceProperty(antAttBranch, receiver);
            if (this.AntAttBranchProperty != null && this.AntAttBranchProperty.IsBlockedByOtherProperty)
            {
                UpdateItemsForNoSupport();
            }
        }

        /// <summary>
        /// Same steps as the receiver constructor, using the portable base unit's property IDs.
        /// </summary>
        public AntAttSource(AntAttBranch antAttBranch, IPortableBaseUnit pbUnit)
            : this(GetDeviceProperty(antAttBranch, pbUnit))
        {
            this.AntAttBranch = antAttBranch;
            this.AntAttProperty = pbUnit.GetProperty(PBPropertyIDs.AntAtt) as IAntAttProperty;
            this.AntAttBranchProperty = (IAntAttBranchProperty)GetDeviceProperty(antAttBranch, pbUnit);
            if (this.AntAttBranchProperty != null && this.AntAttBranchProperty.IsBlockedByOtherProperty)
            {
                UpdateItemsForNoSupport();
            }
        }

        public AntAttSource(ISelectableDeviceProperty<byte> deviceProperty)
            : base(deviceProperty, true)
        {
        }

        public AntAttSource()
        {
        }

        private AntAttBranch AntAttBranch { get; set; }
        
        private IAntAttProperty AntAttProperty { get; set; }

        private IAntAttBranchProperty AntAttBranchProperty { get; set; }
        #endregion

        #region Overrides of DevicePropertyItemsSourceBase<byte,AntAttSourceItem>
        /// <summary>
        /// A blocked branch gets the placeholder list; otherwise the base builds the normal list.
        /// </summary>
        protected override void UpdateItems()
        {
            bool isSet = false;
            if (AntAttBranchProperty != null && AntAttBranchProperty.IsBlockedByOtherProperty)
            {
                UpdateItemsForNoSupport();
                isSet = true;
            }

            if (!isSet)
            {
                base.UpdateItems();
            }
        }

        protected override AntAttSourceItem CreateItemFor(byte value)
        {
            return new AntAttSourceItem(value);
        }

        protected override byte ValueFor(AntAttSourceItem item)
        {
            return item.Value;
        }

        protected override bool ItemIsForValue(AntAttSourceItem item, byte value)
        {
            return item.Value == value;
        }

        protected override AntAttSourceItem CreateItemForNoFunction()
        {
            return new AntAttSourceNoFunctionItem();
        }

        /// <summary>
        /// Writes go through the parent property with AntAttBranch, not through the branch property
        /// held by the base, and Default behaves like Async. A null task from EditAsync means
        /// nothing is tracked and no async notice is raised; any other EditMode does nothing.
        /// </summary>
        protected override void ChangeValue(byte value)
        {
            switch (EditMode)
            {
                case DevicePropertySourceEditMode.Default:
                case DevicePropertySourceEditMode.Async:
                    ITask<ITaskResult> task = AntAttProperty.EditAsync(AntAttBranch, value);
                    if (task != null)
                    {
                        TrackValueChangerTask(task);
                        OnChangeValueAsync();
                    }
                    break;
                case DevicePropertySourceEditMode.Sync:
                    AntAttProperty.SetValue(AntAttBranch, value);
                    OnChangeValueSync();
                    break;
            }
        }

        #endregion

        #region Private Methods

        /// <summary>
        /// Throws on a null receiver, but returns null when the receiver has no AntAtt property;
        /// the source is then built with a null device property.
        /// </summary>
        private static ISelectableDeviceProperty<byte> GetDeviceProperty(AntAttBranch antAttBranch, IReceiver receiver)
        {
            if (receiver == null) throw new ArgumentNullException("receiver");
            IAntAttProperty antAttProperty = receiver.GetProperty(RXPropertyIDs.AntAtt) as IAntAttProperty;
            if (antAttProperty == null) return null;
            return antAttProperty.Branch(antAttBranch);
        }

        private static ISelectableDeviceProperty<byte> GetDeviceProperty(AntAttBranch antAttBranch, IPortableBaseUnit pbUnit)
        {
            if (pbUnit == null) throw new ArgumentNullException("pbUnit");
            IAntAttProperty antAttProperty = pbUnit.GetProperty(PBPropertyIDs.AntAtt) as IAntAttProperty;
            if (antAttProperty == null) return null;
            return antAttProperty.Branch(antAttBranch);
        }

        /// <summary>
        /// Value 0 is used only by this placeholder, which is displayed as three dashes.
        /// </summary>
        private void UpdateItemsForNoSupport()
        {
            AntAttSourceItem item = new AntAttSourceItem(0, "---");
            UpdateItemsWithSingleItem(item);
        }
        #endregion

        #region Overrides of StandardDevicePropertySourceBase<IDeviceProperty>

        protected override void OnDevicePropertyPropertyChanged(string propertyName)
        {
            base.OnDevicePropertyPropertyChanged(propertyName);

            if (propertyName == "IsBlockedByOtherProperty")
            {
                OnDevicePropertyIsBlockedByOtherPropertyChanged();
            }
        }

        private void OnDevicePropertyIsBlockedByOtherPropertyChanged()
        {
            // Only a change into the blocked state swaps in the placeholder; leaving that state
            // triggers nothing here.
            if (AntAttBranchProperty != null && AntAttBranchProperty.IsBlockedByOtherProperty)
            {
                UpdateItemsForNoSupport();
            }
        }

        #endregion

        #region Overrides of PropertySourceBase

        /// <summary>
        /// Only an Error result is handled, by spreading its first non-null error to all branches.
        /// Success, or a null task or result, leaves everything unchanged.
        /// </summary>
        protected override void ValueChangerTask_Finished(ITask<ITaskResult> task)
        {
            if (task != null)
            {
                var result = task.Result;
                if (result != null)
                {
                    if (result.ResultCode == TaskResultCode.Error)
                    {
                        // any branch is not supported.
                        IError error = null;
                        foreach (IError err in result.Errors)
                        {
                            if (err != null)
                            {
                                error = err;
                                break;
                            }
                        }

                        if (error != null)
                        {
                            SetErrorToAllBranch(error);
                        }
                    }
                }
            }
        }

        private void SetErrorToAllBranch(IError error)
        {
            try
            {
                // Branch may throw ArgumentException, and the catch then ends the sequence:
                // earlier branches keep the error and later ones do not get it. For example, if C
                // throws, A and B receive the error and D is skipped.
                SetErrorToBranchIfPossible(error, this.AntAttProperty.Branch(ModelInterfaces.AntAttBranch.A));
                SetErrorToBranchIfPossible(error, this.AntAttProperty.Branch(ModelInterfaces.AntAttBranch.B));
                SetErrorToBranchIfPossible(error, this.AntAttProperty.Branch(ModelInterfaces.AntAttBranch.C));
                SetErrorToBranchIfPossible(error, this.AntAttProperty.Branch(ModelInterfaces.AntAttBranch.D));
            }
            catch (ArgumentException)
            {
                // Ignore exception because we failed to get branch.
                // So we shouldn't set error to the antAttProperty.
                return;
            }
        }

        private static void SetErrorToBranchIfPossible(IError error, IDeviceProperty branchProperty)
        {
            SetErrorToBranchIfPossible(error, branchProperty as IAntAttBranchProperty);
        }

        private static void SetErrorToBranchIfPossible(IError error, IAntAttBranchProperty branchProperty)
        {
            // No-function and blocked branches, and objects that are not branch properties, are
            // left without the error.
            if (branchProperty == null || branchProperty.IsNoFunction || branchProperty.IsBlockedByOtherProperty)
            {
                return;
            }
            SetErrorToBagIfPossible(error, branchProperty);
        }

        /// <summary>
        /// The error is added only when the object exposes an error bag and that bag can be edited;
        /// otherwise it is dropped without notice.
        /// </summary>
        private static void SetErrorToBagIfPossible(IError error, IAntAttBranchProperty obj)
        {
            IGetErrorBag objWithBag = obj as IGetErrorBag;
            IErrorBag bag = (objWithBag != null ? objWithBag.GetErrorBag() : null);
            IErrorBagEditor bagEditor = bag as IErrorBagEditor;
            if (bagEditor != null)
            {
                bagEditor.Add(error);
            }
        }

        #endregion
    }
}
