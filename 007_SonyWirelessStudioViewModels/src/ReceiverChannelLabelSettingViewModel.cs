/*
 * Builds the rows of a receiver-channel label table and writes label changes back to the devices.
 * Only displayable channels get a row, and each row holds the receiver name, a one-based "CH n"
 * label, a transmitter name display, a device label source and a local label source. When a row's
 * device label is edited, its delegate sends the channel and new text to ChangeRXChannelLabels.
 * That method runs a background task that writes each label through the property's editor, while a
 * progress window shows the current channel. The copy commands fill device labels (Online mode
 * only) or local labels from transmitter names, and Cleanup detaches the row delegates.
 */
using System.Collections.Generic;
using Sony.WirelessStudio.ModelInterfaces;
using Sony.WirelessStudio.Toolkit;
using Sony.WirelessStudio.ViewModels.Activities;
using Sony.WirelessStudio.ViewModels.Constants;
using Sony.WirelessStudio.ViewModels.DataSources;
using Sony.WirelessStudio.ViewModels.Extensions;
using Sony.WirelessStudio.ViewModels.Messaging;
using Sony.WirelessStudio.ViewModels.Utilities;
using System.Collections.ObjectModel;
using System.Windows;
using System.Windows.Input;
using System;
using RXChannelLabelChangeInfo = System.Tuple<Sony.WirelessStudio.ModelInterfaces.IReceiverChannel, Sony.WirelessStudio.Toolkit.IStringSource>;

namespace Sony.WirelessStudio.ViewModels
{
  public class ReceiverChannelLabelSettingViewModel : ViewModelBase
  {
    // NOTE Common Static Class members

    private IReceiverChannelCatalog receiverChannelCatalog;
    public ObservableCollection<ChannelListSource> ChannelListItems { get; set; }

    /// <summary>
    /// Static, so each construction overwrites the value seen by every instance and by the copy
    /// command's Online check.
    /// </summary>
    private static IConfiguration Configuration;

    public ReceiverChannelLabelSettingViewModel(IReceiverChannelCatalog iReceiverChannelCatalog, IConfiguration configuration)
    {
      Configuration = configuration;

      // Must follow the Configuration assignment, because every row's label source is built with
      // Configuration.
      DisplayReceiveChannel(iReceiverChannelCatalog);
    }

    public override void Cleanup()
    {
      // Relies on the constructor having built ChannelListItems.
      foreach (var channelListItem in ChannelListItems)
      {
        var rxChannelLabel = channelListItem.RXChannelLabel;
        if (rxChannelLabel != null)
        {
          // Cleared before Cleanup so the label source no longer calls back into this view model's
          // ChangeRXChannelLabel.
          rxChannelLabel.ChangeValueDelegate = null;
          rxChannelLabel.Cleanup();
        }
        channelListItem.LocalLabel?.Cleanup();
        channelListItem.Cleanup();
      }
      base.Cleanup();
    }
    private void DisplayReceiveChannel(IReceiverChannelCatalog iReceiverChannelCatalog)
    {
      receiverChannelCatalog = iReceiverChannelCatalog;

      ChannelListItems = new ObservableCollection<ChannelListSource>();

      foreach (var receiverChannel in receiverChannelCatalog.ReceiverChannels)
      {
        // Hidden channels get no row, so rows follow catalog order with the non-displayable
        // channels removed.
        if (receiverChannel.IsDisplayable == false) { continue; }

        var rxChannelLabel = new RXCHLabelSettingRXChannelLabelSource(receiverChannel, Configuration);
        rxChannelLabel.ChangeValueDelegate = ChangeRXChannelLabel;
        // ChannelIndex is zero-based and is shown plus one, so index 0 appears as "CH1" and index
        // 2 as "CH3".
        ChannelListItems.Add(new ChannelListSource(receiverChannel)
        {
          ListNumber = receiverChannel.Number.ToString(),
          ListReceiverName = ReceiverNameValue(receiverChannel.Receiver),
          ListReceiverCH = "CH" + (int.Parse(receiverChannel.ChannelIndex.ToString())+1).ToString(),
          RXChannelLabel = rxChannelLabel,
          ListTransmitterName = TransmitterNameValue(receiverChannel),
          LocalLabel = new AppChannelLabelSource(receiverChannel)
        });
      }
      // The auto-property setter raises nothing, so the replaced collection is announced here,
      // after all rows are added.
      RaisePropertyChanged("ChannelListItems");

    }

    // NOTE ToolKit

    private static readonly log4net.ILog Log = LogUtility.GetLogger(System.Reflection.MethodBase.GetCurrentMethod().DeclaringType);
    private static readonly log4net.ILog LogOP = LogUtility.GetLoggerOP(System.Reflection.MethodBase.GetCurrentMethod().DeclaringType);

    // NOTE Label Strings

    private static string ReceiverNameValue(IReceiver receiver)
    {
      // Returns empty when the property is missing or is not a device-name property.
      var property = receiver.GetProperty(RXPropertyIDs.ReceiverName);
      if (!(property is IDeviceNameProperty)) return string.Empty;

      return ReceiverNameValue(property as IDeviceNameProperty);
    }
    private static string ReceiverNameValue(IDeviceNameProperty property)
    {
      // The NoFunction and NoData markers take precedence over the receiver's DisplayName.
      var value = BasePropertyValue(property);
      if (value != null) { return value; }

      return property.DisplayName;
    }
    /// <summary>
    /// A null result means the property holds a normal value and the caller supplies its own text.
    /// </summary>
    private static string BasePropertyValue(IDeviceProperty property)
    {
      if (property.IsNoFunction) { return CommonConstants.NoFunction; }
      if (property.IsNoData) { return CommonConstants.NoData; }
      return null;
    }
    /// <summary>
    /// The "&lt;NO DATA&gt;" and "&lt;SLEEP&gt;" texts set here are the same strings
    /// CopyAllTXNameToLocalLabel later skips.
    /// </summary>
    private string TransmitterNameValue(IReceiverChannel receiverChannel)
    {
      if (receiverChannel is null) return string.Empty;
      if (receiverChannel.Name == CommonConstants.NoData) return "<NO DATA>";

      var powersave = receiverChannel.GetProperty(TXPropertyIDs.PowerSave) as IDeviceProperty<PowerSave>;
      if (powersave.Value == PowerSave.Sleep) return "<SLEEP>";

      return receiverChannel.Name;
    }


    /// <summary>
    /// Each tuple pairs a channel with a string source whose Value is read inside the task, so the
    /// text is taken at write time.
    /// </summary>
    private static void ChangeRXChannelLabels(IReadOnlyList<RXChannelLabelChangeInfo> changeInfos)
    {
      var msgPrefix = "Now setting";
      var msgSuffix = "...";
      // Shared by the task and the progress window; the task rewrites it before each device write.
      var msgSource = new StringSource(null) { Value = $"{msgPrefix} {msgSuffix}" };

      var task = new ConvenientBackgroundTask<bool>(GalaSoft.MvvmLight.Threading.DispatcherHelper.UIDispatcher)
      {
        Task = progressControl =>
        {
          progressControl.Progress = 0.0;

          // Progress advances once per entry even when that entry is skipped. With 4 entries it
          // reads 0.25, 0.5, 0.75 and 1.0.
          var count = changeInfos.Count;
          for (int i = 0; i < count; i++)
          {
            (var receiverChannel, var valueSource) = changeInfos[i];

            var receiver = receiverChannel.Receiver;
            var property = receiverChannel.ChannelLabelProperty;
            // Entries are skipped when the label property has no string editor or is disabled.
            // They are also skipped when the source yields null, as TransmitterNameSource does for
            // a channel that cannot be copied.
            if (property is IDevicePropertyEditor<string> editor && property.IsEnabled)
            {
              var value = valueSource.Value;
              if (value != null)
              {
                // ChannelIndex 2 appears as "[CH3]", and a missing receiver leaves the name blank.
                msgSource.Value = string.Format("{0} {1} [CH{2}] {3}", msgPrefix, receiver?.Name ?? string.Empty, receiverChannel.ChannelIndex + 1, msgSuffix);
                editor.SetValue(value);
              }
            }

            progressControl.Progress = (i + 1.0) / count;
          }

          progressControl.Progress = 1.0;
          return true;
        }
      };

      var message = new OpenProgressWindowMessage()
      {
        Task = task,
        MessageSource = msgSource,
        ProgressSource = task.ProgressSource,
      };

      // The task is started before the progress window message is sent, and the message carries
      // the task and its ProgressSource.
      task.Run();
      message.Send();
    }
    /// <summary>
    /// A single edit goes through the same task and progress window as a bulk copy.
    /// </summary>
    private static void ChangeRXChannelLabel(RXChannelLabelChangeInfo changeInfo)
    {
      ChangeRXChannelLabels(new[] { changeInfo });
    }
    private void ChangeRXChannelLabel(RXCHLabelSettingRXChannelLabelSource sender, string value)
    {
      // Rows are matched by the sender's reference, and a sender with no row is ignored.
      var channelListItem = ChannelListItems.Find(x => x.RXChannelLabel == sender);
      if (channelListItem != null)
      {
        ChangeRXChannelLabel(MakeRXChannelLabelChangeInfo(channelListItem.ReceiverChannel, value));
      }
    }
    // NOTE Buttons
    public ICommand CopyAllTXNameToRXLabel
    {
      get
      {
        return new GalaSoft.MvvmLight.CommandWpf.RelayCommand(
          () =>
          {
            LogOP.Info("@OPERATION ReceiverChannelLabelSetting/CopyAllTXNameToRXLabel");

            // With no rows, or outside Online mode, nothing is written and no progress window
            // opens.
            if (ChannelListItems.Count == 0) { return; }
            // Device labels are written only in Online running mode; local labels have no such
            // check.
            if (Configuration.RunningMode != RunningMode.Online) return;

            // Created only when a channel qualifies, so no task starts if none qualify.
            List<RXChannelLabelChangeInfo> changeInfos = null;
            foreach (var item in ChannelListItems)
            {
              var receiverChannel = item.ReceiverChannel;
              if (CanCopyTXNameToRXLabel(receiverChannel))
              {
                if (changeInfos == null)
                {
                  changeInfos = new List<RXChannelLabelChangeInfo>();
                }

                // The name is wrapped in a source instead of a fixed string, so it is checked and
                // read again when the task runs.
                changeInfos.Add(MakeRXChannelLabelChangeInfo(receiverChannel, new TransmitterNameSource(receiverChannel)));
              }
            }
            if (changeInfos != null && changeInfos.Count > 0)
            {
              ChangeRXChannelLabels(changeInfos);
            }
            return;
          }
          , keepTargetAlive: false);
      }
    }
    public ICommand CopyAllTXNameToLocalLabel
    {
      get
      {
        return new GalaSoft.MvvmLight.CommandWpf.RelayCommand(
          () =>
          {
            LogOP.Info("@OPERATION ReceiverChannelLabelSetting/CopyAllTXNameToLocalLabel");

            // This check counts every catalog channel, hidden ones included, while the loop below
            // walks the rows.
            var enableReceiverChannels = receiverChannelCatalog.ReceiverChannels;
            if (enableReceiverChannels.Count == 0)
            {
              return;
            }

            for (int i = 0; i < ChannelListItems.Count; i++) {
              
              // Rows showing "<SLEEP>", "<NO DATA>" or "NO DATA" keep their local label. The other
              // rows copy the transmitter text captured when the row was built. Nothing is written
              // to any device and no progress window opens.
              if (ChannelListItems[i].ListTransmitterName.CompareTo("<SLEEP>") != 0 &&
                  ChannelListItems[i].ListTransmitterName.CompareTo("<NO DATA>") != 0 &&
                  ChannelListItems[i].ListTransmitterName.CompareTo("NO DATA") != 0) 
              { 
                  ChannelListItems[i].LocalLabel.Value = ChannelListItems[i].ListTransmitterName;
              } 
            }
            return;

          }
          , canExecute: () =>
          {
            return true;
          }
          , keepTargetAlive: false);
      }
    }

    // NOTE MakeChangeInfo
    private static bool CanCopyTXName(IReceiverChannel receiverChannel)
    {
      // A transmitter name can be copied only if it has a function, has data, and its transmitter
      // is not in PowerSave Sleep.
      var transmitterName = receiverChannel.TransmitterNameProperty;
      if (transmitterName.IsNoFunction || transmitterName.IsNoData) { return false; }

      var powersave = receiverChannel.GetProperty(TXPropertyIDs.PowerSave) as IDeviceProperty<PowerSave>;
      if (powersave.Value == PowerSave.Sleep) return false;
      return true;
    }
    private static bool CanCopyTXNameToRXLabel(IReceiverChannel receiverChannel)
    {
      // Copying to the device label also needs the channel's label property to be enabled.
      return (CanCopyTXName(receiverChannel) && receiverChannel.ChannelLabelProperty.IsEnabled);
    }

    private static RXChannelLabelChangeInfo MakeRXChannelLabelChangeInfo(IReceiverChannel receiverChannel, IStringSource valueSource)
    {
      return new RXChannelLabelChangeInfo(receiverChannel, valueSource);
    }
    private static RXChannelLabelChangeInfo MakeRXChannelLabelChangeInfo(IReceiverChannel receiverChannel, string value)
    {
      return MakeRXChannelLabelChangeInfo(receiverChannel, new StringSource(value));
    }
    // NOTE GetValidTransmitterName
    public static string GetValidTransmitterName(IReceiverChannel receiverChannel)
    {
      // Returns null for a name that cannot be copied, and ChangeRXChannelLabels skips null
      // values.
      if (!CanCopyTXName(receiverChannel)) return null;
      return receiverChannel.TransmitterNameProperty.Value;
    }

    /// <summary>
    /// Defers reading the transmitter name until Value is read, so each read applies the
    /// CanCopyTXName checks again.
    /// </summary>
    public class TransmitterNameSource : IStringSource
    {
      private readonly IReceiverChannel _receiverChannel;
      public TransmitterNameSource(IReceiverChannel receiverChannel)
      {
        _receiverChannel = receiverChannel;
      }
      public string Value => GetValidTransmitterName(_receiverChannel);
    }
  }
}
