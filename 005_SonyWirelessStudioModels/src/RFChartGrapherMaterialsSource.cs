/*
 * Keeps a list of grapher materials, one per receiver channel, in the same order as a receiver
 * channel catalog. On construction it adds a material for each channel in the catalog and
 * subscribes to the catalog's change event. When the catalog changes, it works under lock(this) on
 * a snapshot of the channels. It first removes materials whose channel has gone, then walks the
 * snapshot, passing an existing material's index and the channel's position to MoveMaterial, or
 * inserting a new material at that position. The notification actions collected during this are
 * run only after the lock is released and after the base-class cleanup and removal steps. Cleanup
 * unsubscribes from the catalog before the base cleanup.
 */
using System;
using System.Linq;
using Sony.WirelessStudio.Models.Constants;
using Sony.WirelessStudio.Models.Internal;
using Sony.WirelessStudio.ModelInterfaces;

namespace Sony.WirelessStudio.Models
{
    /// <summary>
    /// グラフャーマテリアルソース
    /// </summary>
    class RFChartGrapherMaterialsSource : RFChartMaterialsSourceBase
    {
        #region Constructors

        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="captureStatus">キャプチャ実行中制御プロパティ</param>
        internal RFChartGrapherMaterialsSource(IRFChartGrapherCaptureStatus captureStatus)
            : this(captureStatus, ServiceLocator.GetInstance<IReceiverChannelCatalog>(ReceiverChannelCatalogKeys.Normal))
        {
        }

        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="captureStatus">キャプチャ実行中制御プロパティ</param>
        /// <param name="receiverChannelCatalog">選局カタログ</param>
        internal RFChartGrapherMaterialsSource(IRFChartGrapherCaptureStatus captureStatus, IReceiverChannelCatalog receiverChannelCatalog)
        {
            if (captureStatus == null)
            {
                throw new ArgumentNullException("captureStatus");
            }
            if (receiverChannelCatalog == null)
            {
                throw new ArgumentNullException("receiverChannelCatalog");
            }

            this.CaptureStatus = captureStatus;
            this.ReceiverChannelCatalog = receiverChannelCatalog;

            // Initialize reads the catalog and builds materials with CaptureStatus, so both fields
            // must be assigned before it runs.
            Initialize();
        }

        #endregion

        #region ReleaseResources

            /// <summary>
            /// リソースの破棄処理
            /// </summary>
            public override void Cleanup()
            {
                // Detaches the handler attached in Initialize; a new delegate for the same method
                // and instance compares equal, so this removal matches that subscription.
                this.ReceiverChannelCatalog.ReceiverChannelsChanged -= new EventHandler(ReceiverChannelCatalog_ReceiverChannelsChanged);

				base.Cleanup();
			}

        #endregion

        #region Private properties

        private IRFChartGrapherCaptureStatus CaptureStatus { get; }

        private IReceiverChannelCatalog ReceiverChannelCatalog { get; }

        #endregion

        #region Methods

        private void Initialize()
        {
            foreach(var rc in this.ReceiverChannelCatalog.ReceiverChannels)
            {
                // Initial materials are added in catalog order, each bound to the shared capture
                // status and its channel.
                AddMaterial(new RFChartGrapherMaterial(this.CaptureStatus) { ReceiverChannel = rc }, null);
            }
            this.ReceiverChannelCatalog.ReceiverChannelsChanged += new EventHandler(ReceiverChannelCatalog_ReceiverChannelsChanged);
        }

        private void ReceiverChannelCatalog_ReceiverChannelsChanged(object sender, EventArgs e)
        {
            var actions = new System.Collections.Generic.List<Action>();

            lock (this)
            {
                // Copies the channels into a list, so the removal pass and the insert/move pass
                // both see the same fixed set.
                var receiverChannels = new System.Collections.Generic.List<IReceiverChannel>(this.ReceiverChannelCatalog.ReceiverChannels.Select((rc) => rc));

                // 不要なマテリアルを削除する。（減少）
                #region 不要なマテリアルを削除する（今回の受信機チャンネルのリストに無いマテリアル）

                if (Materials.Count > 0)
                {
                    // 今回の受信機チャンネルのリストに無いマテリアルをリストアップする。
                    var unnecessaryMaterials = FindUnnecessaryMaterials(receiverChannels);

                    // リストアップしたマテリアルを削除する。
                    foreach (var material in unnecessaryMaterials)
                    {
                        RemoveMaterial(material, actions);
                    }
                }
                #endregion

                // 必要なマテリアルを追加する。（増加）
                #region 必要なマテリアルを追加する

                {
                    int i = 0;
                    foreach (var receiverChannel in receiverChannels)
                    {
                        // The position in the snapshot is the target index. For example, after the
                        // catalog goes from A, B, C to C, A, B's material is removed; C's material
                        // is then found at index 1 and MoveMaterial is called with 1 and 0.
                        var index = Materials.FindIndex((x) => x.IsFor(receiverChannel));
                        if (index != -1)
                        {
                            MoveMaterial(index, i, actions);
                        }
                        else
                        {
                            var material = new RFChartGrapherMaterial(this.CaptureStatus);
                            material.ReceiverChannel = receiverChannel;
                            InsertMaterial(i, material, actions);
                        }
                        i++;
                    }
                }
                #endregion
            }

            // Cleanup対象、削除対象のものがあれば行う。
            CleanupUnnecessaryMaterials();
            // Both steps run after the lock is released and before any collected notification is
            // raised.
            RemoveUnnecessaryMaterials();

            // イベント通知を発行する。
            actions.ForEach((x) => x());
        }

        // 不要なマテリアルを探し出して、リストを作る。
        private System.Collections.Generic.IEnumerable<RFChartGrapherMaterial> FindUnnecessaryMaterials(System.Collections.Generic.IReadOnlyList<IReceiverChannel> receiverChannels)
        {
            // ToArray fixes the result before the caller's loop calls RemoveMaterial, so the loop
            // does not enumerate Materials while it is being changed.
            return this.Materials.Where((material) => receiverChannels.Contains((material as RFChartGrapherMaterial).ReceiverChannel) == false).Select((material) => material as RFChartGrapherMaterial).ToArray();
        }

        #endregion

    }
}
