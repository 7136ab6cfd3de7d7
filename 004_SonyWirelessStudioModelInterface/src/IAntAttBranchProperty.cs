/*
 * Byte-valued antenna attenuation branch property that also reports whether another property
 * blocks it.
 */
namespace Sony.WirelessStudio.ModelInterfaces
{
    /// <summary>
    /// アンテナ入力レベル調整のブランチに対するプロパティを表します。
    /// </summary>
    public interface IAntAttBranchProperty : IDeviceProperty<byte>
    {
        bool IsBlockedByOtherProperty
        {
            get;
        }
    }
}
