/*
 * Extends the public setting of the same name, hence the qualified base, with its type, an error
 * check and Commit.
 */
using Sony.WirelessStudio.ModelInterfaces;

namespace Sony.WirelessStudio.Models
{
    internal interface IDanteNetworkInterfaceSetting : ModelInterfaces.IDanteNetworkInterfaceSetting
    {
        DanteNetworkInterfaceSettingType Type { get; }
        DanteNetworkInterfaceSettingErrorReason GetError();
        void Commit();
    }
}
