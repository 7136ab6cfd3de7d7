/*
 * Turns a TXLock choice into channel metadata and picks which write command a channel needs.
 * SetTXLock uses Decompose to split the lock into a power-switch flag and a SettingLock, then
 * writes both into the channel metadata. GetWriteCommandType chooses TXLock, PowerSWLock or None
 * from the transmitter type and the remote-control setting, link state and version.
 */
using M = Sony.WirelessStudio.Models;
using Sony.WirelessStudio.ModelInterfaces;
using UT = Sony.WirelessStudio.Models.Utilities;

namespace Sony.WirelessStudio.Models.Utilities
{
  /// <summary>
  /// TXロック ユーティリティクラス
  /// </summary>
  internal static partial class TXLockUtility
  {
    /// <summary>
    /// 指定されたレシーバチャンネル状態情報にTXロックを設定します
    /// </summary>
    /// <param name="receiverChannelStatus">設定するレシーバチャンネル状態情報</param>
    /// <param name="txLock">TXロックの情報</param>
    /// <returns>正常に値が設定された場合は真を返します。</returns>
    public static bool SetTXLock( IReceiverChannelStatus receiverChannelStatus, TXLock txLock )
    {
      bool powerSWOn;
      SettingLock setting;
      // A value Decompose does not recognise returns false and leaves the metadata untouched.
      if ( !TXLockUtility.Decompose( txLock, out powerSWOn, out setting ) ) 
      {
        return false;
      }

      var metadata = receiverChannelStatus.Metadata;
      metadata.PowerSWLock = powerSWOn;
      metadata.SettingLock = setting;

      return true;
    }

    /// <summary>
    /// TXロックの書込みコマンドタイプを取得します。
    /// </summary>
    /// <param name="receiverChannelStatus">払い出しするチャンネル情報</param>
    /// <returns>TXロック書込みコマンドタイプ</returns>
    public static TXLockWriteCommandType GetWriteCommandType( IReceiverChannelStatus receiverChannelStatus )
    {
      var rmStatus = receiverChannelStatus.RmStatus;
      var metadata = receiverChannelStatus.Metadata;
      var transmitter = metadata.TransmitterType;

      // Only these four transmitter types can get the full TXLock command. For every type, a
      // command is issued only when RM is On and linked.
      if ( ( transmitter == TransmitterType.Dwb03r )
        || ( transmitter == TransmitterType.Dwb30 )
        || ( transmitter == TransmitterType.Dwp30 )
        || ( transmitter == TransmitterType.DWM30 ) )
      {
        // TXロック対応TXの場合
        if ( ( rmStatus.Setting == RMSetting.On ) && ( rmStatus.IsLink ) )
        {
          // WSバージョンによって払い出し
          if ( RMVersionUtility.SupportsWSVer5( rmStatus.Version ) )
          {
            // Ver5 is tested before Ver3, so a version that passes both checks gets TXLock.
            return TXLockWriteCommandType.TXLock;
          }
          else if ( RMVersionUtility.SupportsWSVer3( rmStatus.Version ) )
          {
            return TXLockWriteCommandType.PowerSWLock;
          }
          else
          {
            return TXLockWriteCommandType.None;
          }
        }
        else
        {
          // RMではない、もしくはリンクしてない場合は何も払い出しなし
          return TXLockWriteCommandType.None;
        }
      }
      else
      {
        // TXロック非対応TXの場合
        if ( ( rmStatus.Setting == RMSetting.On ) && ( rmStatus.IsLink ) )
        {
          // WSバージョンによって払い出し
          if ( RMVersionUtility.SupportsWSVer3( rmStatus.Version ) )
          {
            // Other transmitters never get TXLock. At most they get PowerSWLock.
            return TXLockWriteCommandType.PowerSWLock;
          }
          else
          {
            return TXLockWriteCommandType.None;
          }
        }
        else
        {
          // RMではない、もしくはリンクしてない場合は何も払い出しなし
          return TXLockWriteCommandType.None;
        }
      }
    }

    /// <summary>
    /// TXロックを電源スイッチロックと設定ロックに分解します。
    /// </summary>
    /// <returns>分解できた場合は真を返します。</returns>
    public static bool Decompose( TXLock txLock, out bool powerSWOn, out SettingLock setting )
    {
      // All gives true and LockOn. Power gives true and LockOff. Setting gives false and LockOn.
      // Unlock gives false and LockOff.
      powerSWOn = ( txLock == TXLock.Power ) || ( txLock == TXLock.All );
      setting = ( ( txLock == TXLock.Setting ) || ( txLock == TXLock.All ) ) ? SettingLock.LockOn : SettingLock.LockOff;
      // Unlock is listed explicitly because it sets neither output yet is valid. Any other value
      // returns false, with both outputs set to off.
      return ( txLock == TXLock.Unlock ) || powerSWOn || ( setting == SettingLock.LockOn );
    }
  }
}
