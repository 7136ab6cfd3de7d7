/*
 * Builds the property-change task that matches the running mode. Offline mode gets only the
 * property name and the offline change delegate. Online mode gets the online change and
 * status-check delegates plus the optional error bag. Delegates meant for the other mode are not
 * passed on.
 */
using System;
using Sony.WirelessStudio.ModelInterfaces;
using Sony.WirelessStudio.Models.Tasks;

namespace Sony.WirelessStudio.Models.Utilities
{
  /// <summary>
  /// <see cref="SimpleOnlineChangeDevicePropertyTask"/> や <see cref="SimpleOfflineChangeDevicePropertyTask"/>
  /// の生成を行います。
  /// </summary>
  internal class SimpleChangeDevicePropertyTaskCreator
  {
    /// <summary>
    /// 指定された <paramref name="runningMode"/> に応じた <see cref="IChangeDevicePropertyTask"/> を生成します。
    /// </summary>
    /// <exception cref="System.InvalidOperationException">
    /// <paramref name="runningMode"/> が不正です。
    /// </exception>
    public static IChangeDevicePropertyTask Create( string propertyName,
                                                      RunningMode runningMode,
                                                      Func<bool> onlineChangeValue,
                                                      Func<bool> onlineCheckStatus,
                                                      Func<bool> offlineChangeValue,
                                                      IErrorBagEditor errorBagEditor = null )
    {
      switch ( runningMode )
      {
        case RunningMode.Offline:
          {
            // The error bag is not given to the offline task.
            return new SimpleOfflineChangeDevicePropertyTask( propertyName, offlineChangeValue );
          }
        case RunningMode.Online:
          {
            return new SimpleOnlineChangeDevicePropertyTask( propertyName, onlineChangeValue, onlineCheckStatus, errorBagEditor );
          }
        default:
          {
            // Any other RunningMode value, including an undefined value cast to the enum, ends
            // here with an exception instead of a task.
            throw new InvalidOperationException( "Invalid running mode" );
          }
      }
    }
  }
}
