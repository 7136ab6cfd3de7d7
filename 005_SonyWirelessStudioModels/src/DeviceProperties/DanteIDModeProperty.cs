/*
 * Wraps a receiver's Dante ID mode in the standard selectable-property base, reading and writing
 * it through a DanteIDModePropertyValueSource built on the same receiver status. Only a DWR_R03D
 * offers the setting; other models report no function and have an empty list of choices. After
 * initialization, device-model changes re-evaluate that state, and DanteIDMode changes in the
 * common status refresh the value.
 */
using System.Collections.Generic;
using System.ComponentModel;

using log4net;

using Sony.WirelessStudio.Models.DeviceProperties.Utilities.Ex;
using Sony.WirelessStudio.Models.Utilities;
using Sony.WirelessStudio.ModelInterfaces;
using Sony.WirelessStudio.Toolkit;

using RXPropertyIDs = Sony.WirelessStudio.ModelInterfaces.RXPropertyIDs;

namespace Sony.WirelessStudio.Models.DeviceProperties
{
    /// <summary>
    /// Dante ID モードプロパティクラス。
    /// </summary>
    internal class DanteIDModeProperty : StandardSelectableDevicePropertyBase<DanteIDMode>
    {
        internal DanteIDModeProperty(IReceiverStatus receiverStatus)
            : base(
                  RXPropertyIDs.DanteIDMode,
                  new DanteIDModePropertyValueSource(receiverStatus))
        {
            // Kept alongside the value source for the model check and for the change
            // subscriptions.
            ReceiverStatus = receiverStatus;
        }

        private IReceiverStatus ReceiverStatus { get; }

        // override
        protected override void InternalInitialize()
        {
            base.InternalInitialize();

            // No-function state is settled first because CreateAvailableValues reads IsNoFunction;
            // the values follow, and the subscriptions come last.
            UpdateNoFunction();
            UpdateAvailableValuesIfNecessary();
            UpdateValueIfNecessary();
            ClearPropertiesDirty();
            PropertyChangedEventHelper.ObserveWeakly(ReceiverStatus, ReceiverStatus_PropertyChanged);
            PropertyChangedEventHelper.ObserveWeakly(ReceiverStatus.CommonStatus, ReceiverCommonStatus_PropertyChanged);
        }

        public override void Cleanup()
        {
            PropertyChangedEventHelper.UnobserveWeakly(ReceiverStatus, ReceiverStatus_PropertyChanged);
            PropertyChangedEventHelper.UnobserveWeakly(ReceiverStatus.CommonStatus, ReceiverCommonStatus_PropertyChanged);
            // Handlers are removed before the base cleans up.
            base.Cleanup();
        }

        protected override bool CheckNoFunction()
        {
            // Only the DWR_R03D supports this setting; every other model reports no function.
            if (ReceiverStatus.DeviceModel == DeviceModel.DWR_R03D)
            {
                return false;
            }

            return true;
        }

        protected override void OnNoFunctionChanged()
        {
            base.OnNoFunctionChanged();

            // Rebuilds the choices whenever support changes, so the list switches between empty
            // and the two modes.
            UpdateAvailableValues();
        }

        protected override IList<DanteIDMode> CreateAvailableValues()
        {
            var candidates = new List<DanteIDMode>();

            // For example, a DWR_R03D yields YamahaID and FreeID, and any other model yields an
            // empty list.
            if (!IsNoFunction)
            {
                candidates.Add(DanteIDMode.YamahaID);
                candidates.Add(DanteIDMode.FreeID);
            }

            return candidates;
        }

        #region イベントハンドラー定義
        private void ReceiverStatus_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            switch (e.PropertyName)
            {
                // A model change can flip support, so the no-function state is recomputed inside
                // UpdateAndRaiseAllProperties.
                case nameof(ReceiverStatus.DeviceModel):
                    UpdateAndRaiseAllProperties(delegate
                    {
                        UpdateNoFunction();
                    });
                    break;
            }
        }

        private void ReceiverCommonStatus_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            switch (e.PropertyName)
            {
                case nameof(ReceiverStatus.CommonStatus.DanteIDMode):
                    UpdateAndRaiseAllProperties(delegate
                    {
                        UpdateValue();
                    });
                    break;
            }
        }
        #endregion

    }
}
