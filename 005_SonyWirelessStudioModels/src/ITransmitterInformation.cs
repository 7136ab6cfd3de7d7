/*
 * Describes a transmitter's capability tables: RF power levels as ushort values, LCF values as
 * bytes, an attenuation range given as step, max and min, and single-byte input level and phantom
 * entries.
 */
namespace Sony.WirelessStudio.Models
{
    using System.Diagnostics.CodeAnalysis;

    using Sony.WirelessStudio.ModelInterfaces;


    /// <summary>
    /// 送信機情報を提供するインターフェイス
    /// </summary>
    interface ITransmitterInformation
    {
        ushort[] RFPowerTable
        {
            get;
        }

        byte InputLevelTable
        {
            get;
        }

        byte AttStep
        {
            get;
        }

        byte AttMax
        {
            get;
        }

        byte AttMin
        {
            get;
        }

        byte[] LcfTable
        {
            get;
        }

        byte PhantomTable
        {
            get;
        }
    }
}
