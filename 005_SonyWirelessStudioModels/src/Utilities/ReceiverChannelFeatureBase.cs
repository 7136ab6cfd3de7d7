using System;
using System.ComponentModel;
using GalaSoft.MvvmLight;
using log4net;
using Sony.WirelessStudio.Fundamental;
using Sony.WirelessStudio.ModelInterfaces;
using UT = Sony.WirelessStudio.Models.Utilities;

namespace Sony.WirelessStudio.Models.Utilities
{
  /// <summary>
  /// レシーバーのチャンネル向け機能ベース
  /// </summary>
  internal class ReceiverChannelFeatureBase : ReceiverFeatureBase
  {
    #region Contructor and Destructor
    /// <summary>
    /// Initializes a new instance of the ReceiverChannelFeatureBase.
    /// </summary>
    /// <param name="configuration">構成情報</param>
    /// <param name="receiverStatus">レシーバ共通状態情報</param>
    /// <param name="receiverCommand">レシーバコマンド情報</param>
    /// <param name="receiverChannelStatus">レシーバチャンネル状態情報</param>
    public ReceiverChannelFeatureBase( IConfiguration configuration, 
      IReceiverStatus receiverStatus, 
      IReceiverCommand receiverCommand,
      IReceiverChannelStatus receiverChannelStatus ) :
      base( configuration, receiverStatus, receiverCommand )
    {
      // Checked after the base constructor has run, so the base arguments are validated first.
      if ( receiverChannelStatus == null ) 
      {
        throw new ArgumentNullException( "receiverChannelStatus" );
      }

      this.ReceiverChannelStatus = receiverChannelStatus;
    }
    #endregion

    /// <summary>
    /// レシーバチャンネル状態情報
    /// </summary>
    protected IReceiverChannelStatus ReceiverChannelStatus { get; }

    #region Methods
    /// <summary>
    /// イベントの監視を開始します。
    /// </summary>
    protected override void StartObservingEvents()
    {
      // 機能の基本部分
      {
        // The base subscriptions are made first and released last in StopObservingEvents, keeping
        // the unsubscribe order the reverse of the subscribe order.
        base.StartObservingEvents();
      }

      // レシーバチャンネル状態情報のRx状態情報
      DeviceFeatureBase.ObservePropertyChanged( this.ReceiverChannelStatus.RxStatus, ReceiverChannelRxStatus_PropertyChanged );

      // レシーバチャンネル状態情報のリモートコントロール状態
      DeviceFeatureBase.ObservePropertyChanged( this.ReceiverChannelStatus.RmStatus, ReceiverChannelRmStatus_PropertyChanged );

      // レシーバチャンネル状態情報のメタデータ
      DeviceFeatureBase.ObservePropertyChanged( this.ReceiverChannelStatus.Metadata, ReceiverChannelMetadata_PropertyChanged );
    }


    /// <summary>
    /// イベントの監視を終了します。
    /// </summary>
    protected override void StopObservingEvents()
    {
      // レシーバチャンネル状態情報のメタデータ
      DeviceFeatureBase.UnobservePropertyChanged( this.ReceiverChannelStatus.Metadata, ReceiverChannelMetadata_PropertyChanged );

      // レシーバチャンネル状態情報のリモートコントロール状態
      DeviceFeatureBase.UnobservePropertyChanged( this.ReceiverChannelStatus.RmStatus, ReceiverChannelRmStatus_PropertyChanged );

      // レシーバチャンネル状態情報のRx状態情報
      DeviceFeatureBase.UnobservePropertyChanged( this.ReceiverChannelStatus.RxStatus, ReceiverChannelRxStatus_PropertyChanged );

      // 機能の基本部分
      {
         // Called only after this class has dropped its own handlers, mirroring the order used in
         // StartObservingEvents.
         base.StopObservingEvents();
      }
    }

    /// <summary>
    /// Called when receiver channel Rx status の プロパティが変更されたときに呼ばれます。
    /// </summary>
    /// <param name="propertyName">変更されたプロパティの名前</param>
    protected virtual void OnReceiverChannelRxStatusPropertyChanged( string propertyName ) { }

    /// <summary>
    /// Called when receiver channel Rm status の プロパティが変更されたときに呼ばれます。
    /// </summary>
    /// <param name="propertyName">変更されたプロパティの名前</param>
    protected virtual void OnReceiverChannelRmStatusPropertyChanged( string propertyName ) { }

    /// <summary>
    /// Called when receiver channel メタデータ の プロパティが変更されたときに呼ばれます。
    /// </summary>
    /// <param name="propertyName">変更されたプロパティの名前</param>
    protected virtual void OnReceiverChannelMetadataPropertyChanged( string propertyName ) { }

    /// <summary>
    /// Receiver channel Rx status プロパティの通知に登録したイベントハンドラ
    /// </summary>
    /// <param name="sender">送信者（ReceiverChannelStatus.RxStatus）</param>
    /// <param name="e">Rx status プロパティ変更情報</param>
    private void ReceiverChannelRxStatus_PropertyChanged( object sender, PropertyChangedEventArgs e )
    {
      // Each handler wraps the virtual hook in UpdateAndRaiseAllProperties, so a derived class
      // only updates its state in the hook and the property notifications are raised for it.
      this.UpdateAndRaiseAllProperties( () =>
      {
        this.OnReceiverChannelRxStatusPropertyChanged( e.PropertyName );
      });

    }

    /// <summary>
    /// Receiver channel Rm status プロパティの通知に登録したイベントハンドラ
    /// </summary>
    /// <param name="sender">送信者（ReceiverChannelStatus.RmStatus）</param>
    /// <param name="e">Rm status プロパティ変更情報</param>
    private void ReceiverChannelRmStatus_PropertyChanged( object sender, PropertyChangedEventArgs e )
    {
      // Same pattern as the Rx status handler: the override runs inside
      // UpdateAndRaiseAllProperties.
      this.UpdateAndRaiseAllProperties( () =>
      {
        this.OnReceiverChannelRmStatusPropertyChanged( e.PropertyName );
      });
    }

    /// <summary>
    /// Receiver channel Metadata プロパティの通知に登録したイベントハンドラ
    /// </summary>
    /// <param name="sender">送信者（ReceiverChannelStatus.Metadata）</param>
    /// <param name="e">Metadata プロパティ変更情報</param>
    private void ReceiverChannelMetadata_PropertyChanged( object sender, PropertyChangedEventArgs e )
    {
      // Same pattern as the Rx status handler, for metadata changes.
      this.UpdateAndRaiseAllProperties( () =>
      {
        this.OnReceiverChannelMetadataPropertyChanged( e.PropertyName );
      });
    }
    #endregion Methods

  }
}
