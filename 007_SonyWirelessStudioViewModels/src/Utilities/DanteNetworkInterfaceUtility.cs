/*
 * Decides whether the application may switch to online running mode by asking the Dante network
 * configuration setting for its current error. A missing interface shows the shared network
 * interface error. A same-subnet conflict sends an error message box with the text below. Both of
 * these refuse the switch, while no error, or any reason not listed, allows it.
 */
using Sony.WirelessStudio.ModelInterfaces;
using Sony.WirelessStudio.ViewModels.Extensions;
using Sony.WirelessStudio.ViewModels.Messaging;

namespace Sony.WirelessStudio.ViewModels.Utilities
{
    internal class DanteNetworkInterfaceUtility
    {
        public static bool CheckIfRunningModeCanBeChangedToOnline()
        {
            var interfaceSetting = Context.Instance.ModelLocator.GetInstance<IDanteNetworkConfigurationSetting>();
            // The error is read on each call, so every attempt reflects the current setting.
            switch (interfaceSetting.GetError())
            {
                case DanteNetworkInterfaceSettingErrorReason.NonExistentInterface:
                    {
                        // show message regarding the network interface.
                        NetworkInterfaceUtility.ShowErrorMessageRelatedToNetworkInterface();
                        return false;
                    }

                case DanteNetworkInterfaceSettingErrorReason.SameSubnet:
                    {
                        // show message for dante interface config error.
                        var mesasge = new OpenMessageBoxMessage().MakeSimpleError().MessageText(GetErrorMessageForSameSubnet());
                        mesasge.Send();
                        return false;
                    }

                case DanteNetworkInterfaceSettingErrorReason.NoError:
                default:
                    {
                        return true;
                    }
            }
        }

        public static string GetErrorMessageForSameSubnet()
        {
            return "Dante interfaces have ip addresses in same subnet.\nPlease confirm Primary interface or Secondary interface in for Dante tab in Network interface settings.";
        }
    }
}
