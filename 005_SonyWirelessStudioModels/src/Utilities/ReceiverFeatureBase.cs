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
  /// レシーバ機能ベース
  /// </summary>
  internal class ReceiverFeatureBase : DeviceFeatureBase
  {
    #region Contructor and Destructor
    /// <summary>
    /// Initializes a new instance of the ReceiverFeatureBase.
    /// </summary>
    /// <param name="configuration">構成情報</param>
    /// <param name="receiverStatus">レシーバ共通状態情報</param>
    /// <param name="receiverCommand">レシーバコマンド情報</param>
    public ReceiverFeatureBase( IConfiguration configuration, 
      IReceiverStatus receiverStatus, 
      IReceiverCommand receiverCommand ) : base(configuration)
    {
      // Both dependencies are required; a null one fails construction instead of failing later
      // when events are observed.
      if ( receiverStatus == null )
      {
        throw new ArgumentNullException( "receiverStatus" );
      }

      if ( receiverCommand == null )
      {
        throw new ArgumentNullException( "receiverCommand" );
      }

      this.ReceiverStatus = receiverStatus;
      this.ReceiverCommand = receiverCommand;
    }
    #endregion

    /// <summary>
    /// レシーバ共通状態情報
    /// </summary>
    protected IReceiverStatus ReceiverStatus { get; }

    /// <summary>
    /// レシーバコマンド情報
    /// </summary>
    protected IReceiverCommand ReceiverCommand { get; }

    #region Methods
    /// <summary>
    /// イベントの監視を開始します。
    /// </summary>
    protected override void StartObservingEvents()
    {
      // 機能の基本部分
      {
        base.StartObservingEvents();
      }

      // レシーバ共通状態情報
      DeviceFeatureBase.ObservePropertyChanged( this.ReceiverStatus, ReceiverStatus_PropertyChanged );

      // レシーバ共通状態情報の内容
      DeviceFeatureBase.ObservePropertyChanged( this.ReceiverStatus.CommonStatus, ReceiverCommonStatus_PropertyChanged );
    }


    /// <summary>
    /// イベントの監視を終了します。
    /// </summary>
    protected override void StopObservingEvents()
    {
      // レシーバ共通状態情報の内容
      DeviceFeatureBase.UnobservePropertyChanged( this.ReceiverStatus.CommonStatus, ReceiverCommonStatus_PropertyChanged );

      // レシーバ共通状態情報
      DeviceFeatureBase.UnobservePropertyChanged( this.ReceiverStatus, ReceiverStatus_PropertyChanged );
      
      // 機能の基本部分
      {
         // Runs last so that the base teardown happens after this class has removed its own
         // handlers.
         base.StopObservingEvents();
      }
    }

    /// <summary>
    /// Called when receiverStatus の プロパティが変更されたときに呼ばれます。
    /// </summary>
    /// <param name="propertyName">変更されたプロパティの名前</param>
    protected virtual void OnReceiverStatusPropertyChanged( string propertyName ) { }

    /// <summary>
    /// Called when receiverStatus CommonStatus の プロパティが変更されたときに呼ばれます。
    /// </summary>
    /// <param name="propertyName">変更されたプロパティの名前</param>
    protected virtual void OnReceiverCommonStatusPropertyChanged( string propertyName ) { }

    /// <summary>
    /// Receiver status プロパティの通知に登録したイベントハンドラ
    /// </summary>
    /// <param name="sender">送信者（ReceiverStatus）</param>
    /// <param name="e">status プロパティ変更情報</param>
    private void ReceiverStatus_PropertyChanged( object sender, PropertyChangedEventArgs e )
    {
      // The virtual hook runs inside UpdateAndRaiseAllProperties, so overrides need not raise
      // notifications themselves.
      this.UpdateAndRaiseAllProperties( () =>
      {
        this.OnReceiverStatusPropertyChanged( e.PropertyName );
      });
    }

    /// <summary>
    /// Receiver common status プロパティの通知に登録したイベントハンドラ
    /// </summary>
    /// <param name="sender">送信者（ReceiverStatus.CommonStatus）</param>
    /// <param name="e">CommonStatus プロパティ変更情報</param>
    private void ReceiverCommonStatus_PropertyChanged( object sender, PropertyChangedEventArgs e )
    {
      this.UpdateAndRaiseAllProperties( () =>
      {
        this.OnReceiverCommonStatusPropertyChanged( e.PropertyName );
      });
    }
    #endregion Methods

  }
}
