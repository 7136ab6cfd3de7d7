/*
 * Keeps the shared Dante network interface selection in step with the Dante controller taken from
 * the service locator. The constructor loads the controller's current shared interfaces, falling
 * back to an all-None list of the maximum length when the counts differ, and subscribes weakly to
 * three controller events; Cleanup removes those handlers. A status change reloads the maximum,
 * selection and preferred list and announces new candidates, a settings change reloads only the
 * selection, and Commit writes the selection back to the controller.
 */
using Sony.WirelessStudio.ModelInterfaces;
using System;
using System.Windows;

namespace Sony.WirelessStudio.Models
{
    internal sealed class SharedDanteNetworkInterfaceSetting : DanteNetworkInterfaceSettingBase
    {
        private readonly IDanteController _danteController;

        public SharedDanteNetworkInterfaceSetting()
        {
            _danteController = ServiceLocator.GetInstance<IDanteController>();

            var maxNumberOfSharedNics = _danteController.GetMaxNumberOfNetworkInterfaces();
            var sharedNics = _danteController.GetSharedNetworkInterfaces();

            DanteNetworkInterface[] nics;
            // Only a list whose length matches the controller's maximum is used as is; with 3
            // slots but 2 reported interfaces the selection becomes three None entries, while
            // PreferedNetworkInterfaces still gets the two reported ones.
            if (sharedNics.Length == maxNumberOfSharedNics)
            {
                nics = sharedNics;
            }
            else
            {
                nics = CreateNones(maxNumberOfSharedNics);
            }

            if (nics.Length != maxNumberOfSharedNics)
            {
                throw new Exception("Invalid number of network interfaces");
            }

            MaxNumberOfNetworkInterfaces = maxNumberOfSharedNics;
            NetworkInterfaces = nics;
            PreferedNetworkInterfaces = sharedNics;

            // Weak handlers keep the controller from holding this object alive; Cleanup must pass
            // the same event names and handler methods to detach them.
            WeakEventManager<IDanteController, GenericEventArgs<DanteSystemStatus>>.AddHandler(_danteController,
                nameof(IDanteController.DanteSystemStatusChanged), DanteController_DanteSystemStatusChanged);
            WeakEventManager<IDanteController, EventArgs>.AddHandler(_danteController,
                nameof(IDanteController.SharedNetworkInterfaceCandidatesChanged),
                DanteController_SharedNetworkInterfaceCandidatesChanged);
            WeakEventManager<IDanteController, EventArgs>.AddHandler(_danteController,
                nameof(IDanteController.SharedNetworkInterfaceSettingsChanged),
                DanteController_SharedNetworkInterfaceSettingsChanged);
        }

        public override void Cleanup()
        {
            WeakEventManager<IDanteController, GenericEventArgs<DanteSystemStatus>>.RemoveHandler(_danteController,
                nameof(IDanteController.DanteSystemStatusChanged), DanteController_DanteSystemStatusChanged);
            WeakEventManager<IDanteController, EventArgs>.RemoveHandler(_danteController,
                nameof(IDanteController.SharedNetworkInterfaceCandidatesChanged),
                DanteController_SharedNetworkInterfaceCandidatesChanged);
            WeakEventManager<IDanteController, EventArgs>.RemoveHandler(_danteController,
                nameof(IDanteController.SharedNetworkInterfaceSettingsChanged),
                DanteController_SharedNetworkInterfaceSettingsChanged);

            // The base cleanup runs only after this class has detached its own handlers.
            base.Cleanup();
        }

        public override DanteNetworkInterfaceSettingType Type => DanteNetworkInterfaceSettingType.Shared;

        protected override DanteNetworkInterface[] GetAvailableNetworkInterfaces()
        {
            // Until the controller reports Available there are no candidates at all, not even
            // None.
            if (_danteController.DanteSystemStatus != DanteSystemStatus.Available)
            {
                return new DanteNetworkInterface[0];
            }

            var availableSharedNics = _danteController.GetAvailableSharedNetworkInterfaces();
            var count = availableSharedNics.Length;
            // One extra slot at the end holds None, so two available interfaces give [nic0, nic1,
            // None] and a slot can be cleared.
            var result = new DanteNetworkInterface[count + 1];
            for (var i = 0; i < count; i++)
            {
                result[i] = availableSharedNics[i];
            }
            result[count] = DanteNetworkInterface.None;

            return result;
        }

        public override DanteNetworkInterfaceSettingErrorReason GetError()
        {
            // The shared setting reports no validation error whatever the current selection holds.
            return DanteNetworkInterfaceSettingErrorReason.NoError;
        }

        public override void Commit()
        {
            // The selection is sent as it stands, including any None entries.
            _danteController.SetSharedNetworkInterfaces(NetworkInterfaces);
        }

        public override void ReconcileNetworkInterfaces()
        {
            // do nothing
        }

        public override void StartAutoReconcile()
        {
            // do nothing
        }

        public override void StopAutoReconcile()
        {
            // do nothing
        }

        private void DanteController_DanteSystemStatusChanged(object sender, GenericEventArgs<DanteSystemStatus> e)
        {
            // A status change can change the slot count, so the maximum is read again; unlike the
            // constructor, the new list is taken without checking its length against that maximum.
            MaxNumberOfNetworkInterfaces = _danteController.GetMaxNumberOfNetworkInterfaces();
            var nics = _danteController.GetSharedNetworkInterfaces();
            NetworkInterfaces = nics;
            PreferedNetworkInterfaces = nics;
            RaiseEvent_AvailableNetworkInterfacesChanged();
        }

        private void DanteController_SharedNetworkInterfaceCandidatesChanged(object sender, EventArgs e)
        {
            // Only the candidate list has changed, so the current selection is left alone.
            RaiseEvent_AvailableNetworkInterfacesChanged();
        }

        private void DanteController_SharedNetworkInterfaceSettingsChanged(object sender, EventArgs e)
        {
            // A settings change refreshes the selection and preferred list but neither rereads the
            // maximum nor raises the candidates event.
            var nics = _danteController.GetSharedNetworkInterfaces();
            NetworkInterfaces = nics;
            PreferedNetworkInterfaces = nics;
        }

        /// <summary>
        /// A count of zero gives an empty array.
        /// </summary>
        private static DanteNetworkInterface[] CreateNones(int count)
        {
            var result = new DanteNetworkInterface[count];
            for (var i = 0; i < count; i++)
            {
                result[i] = DanteNetworkInterface.None;
            }
            return result;
        }
    }
}
