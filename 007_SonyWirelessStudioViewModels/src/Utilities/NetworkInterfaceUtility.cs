/*
 * Checks network interface availability against INetworkInterfaceSetting. Each parameterless
 * overload resolves the setting from Context.Instance.ModelLocator on every call and forwards it
 * to the overload that takes it. NetworkInterfaceSettingHasNoProblem chooses between these checks
 * according to the router setting. ShowErrorMessageRelatedToNetworkInterface sends the related
 * error box.
 */
namespace Sony.WirelessStudio.ViewModels.Utilities
{
    using System.Net.NetworkInformation;
    using GalaSoft.MvvmLight.Ioc;
    using Sony.WirelessStudio.ModelInterfaces;
    using Sony.WirelessStudio.ViewModels.Extensions;
    using Sony.WirelessStudio.ViewModels.Messaging;

    internal static class NetworkInterfaceUtility
    {
        public static bool NetworkInterfaceIsAvailable(NetworkInterfaceInfo netifInfo)
        {
            return NetworkInterfaceIsAvailable(
                netifInfo,
                Context.Instance.ModelLocator.GetInstance<INetworkInterfaceSetting>());
        }

        /// <summary>
        /// An interface counts as available when an entry in the available list has the same Id; no
        /// other fields are compared, so an interface whose details changed but kept its Id still
        /// matches.
        /// </summary>
        public static bool NetworkInterfaceIsAvailable(
            NetworkInterfaceInfo netifInfo,
            INetworkInterfaceSetting netifSetting)
        {
            return netifSetting
                .GetAvailableNetworkInterfaces()
                .FindIndex(x => x.Id == netifInfo.Id) != -1;
        }

        public static bool CurrentNetworkInterfaceIsAvailable()
        {
            return CurrentNetworkInterfaceIsAvailable(
                Context.Instance.ModelLocator.GetInstance<INetworkInterfaceSetting>());
        }

        /// <summary>
        /// Reads the setting's current interface and checks it against the same setting's available
        /// list.
        /// </summary>
        public static bool CurrentNetworkInterfaceIsAvailable(INetworkInterfaceSetting netifSetting)
        {
            return NetworkInterfaceIsAvailable(
                netifSetting.CurrentNetworkInterfaceInfo,
                netifSetting);
        }

        public static bool SomeAvailableNetworkInterfacesExists()
        {
            return SomeAvailableNetworkInterfacesExists(
                Context.Instance.ModelLocator.GetInstance<INetworkInterfaceSetting>());
        }

        public static bool SomeAvailableNetworkInterfacesExists(INetworkInterfaceSetting netifSetting)
        {
            // True when the available list has at least one entry, whichever interface is current.
            return netifSetting.GetAvailableNetworkInterfaces().Length != 0;
        }

        /// <summary>
        /// If the router setting is available, the current interface must be in the available list;
        /// if not, any available interface is enough. Example: the current interface is disabled
        /// while another one is up; this returns false when the router setting is available and
        /// true when it is not.
        /// </summary>
        public static bool NetworkInterfaceSettingHasNoProblem()
        {
            var routerSetting = Context.Instance.ModelLocator.GetInstance<IRouterSetting>();
            var netifSetting = Context.Instance.ModelLocator.GetInstance<INetworkInterfaceSetting>();

            if (routerSetting.Available)
            {
                if (!CurrentNetworkInterfaceIsAvailable())
                {
                    return false;
                }
            }
            else
            {
                if (!SomeAvailableNetworkInterfacesExists())
                {
                    return false;
                }
            }

            return true;
        }

        public static void ShowErrorMessageRelatedToNetworkInterface()
        {
            // Sets only the message text and the Hand image; caption and owner are not set here.
            new OpenMessageBoxMessage().Do(x =>
            {
                x.MessageText = "The network interface card is disabled, please confirm network interface settings in Option menu or the network adapter setting in control panel for OS.";
            })
            .Do(x =>
            {
                x.Image = System.Windows.MessageBoxImage.Hand;
            })
            .Send();
        }
    }
}
