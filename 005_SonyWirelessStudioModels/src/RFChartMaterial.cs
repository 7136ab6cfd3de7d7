/*
 * Base for materials drawn on an RF chart. It holds a title and one RFChartContent, which is
 * exposed publicly as Content and to subclasses as InternalContent. It also holds two markers, a
 * normal one and a mark-all one, both built on that same content. Clearing content clears every
 * marker and then the content itself. ClearMarks clears the markers and the content's marks.
 * ClearAlerts touches only the content's alerts. IsDisplayable defaults to true, and subclasses
 * may override it and the protected clear methods.
 */
using System.Collections.Generic;
using GalaSoft.MvvmLight;
using Sony.WirelessStudio.ModelInterfaces;
using Sony.WirelessStudio.Models.Utilities;

namespace Sony.WirelessStudio.Models
{
    /// <summary>
    /// RFチャート上に表示されるマテリアルを表現するクラス。
    /// </summary>
    internal abstract class RFChartMaterial : ObservableObject, Internal.IRFChartMaterial, IRFChartMaterial, ICleanup
    {
        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="title">
        /// マテリアルに与えるタイトル
        /// </param>
        internal RFChartMaterial(object title)
        {
            this.Title = title;
            this.InternalContent = new RFChartContent();     // 演算しやすい内部コンテンツインスタンスを作成し、外部クラスへ提供する。
            this.Markers = new List<RFChartMarker>();
            // Both markers wrap the same content instance, so marks they keep and data in Content
            // refer to one store.
            this.Markers.Add(new RFChartNormalMarker(this.InternalContent));
            this.Markers.Add(new RFChartMarkAllMarker(this.InternalContent));
        }

        /// <summary>
        /// 内部コンテンツ
        /// </summary>
        protected Internal.IRFChartContent InternalContent { get; }

        /// <summary>
        /// モード別のマーカー
        /// </summary>
        private List<RFChartMarker> Markers { get; }

        /// <summary>
        /// クリーンアップ
        /// </summary>
        public virtual void Cleanup()
        {
            // Both Title and Content are handed to CleanupUtility, so a title that needs cleanup
            // is released together with the content.
            CleanupUtility.Cleanup(this.Title);
            CleanupUtility.Cleanup(this.Content);
        }

        #region IRFChartMaterial

        /// <summary>
        /// このマテリアルに与えるタイトルを取得する。
        /// </summary>
        public object Title { get; }

        /// <summary>
        /// コンテンツを取得する。
        /// </summary>
        public IRFChartContent Content
        {
            get
            {
                return this.InternalContent;
            }
        }

        /// <summary>
        /// データが更新されている事を示す。
        /// </summary>
        public bool IsDirty
        {
            get
            {
                return this.InternalContent.IsDirty;
            }
        }

        /// <summary>
        /// 表示可能であることを取得する。
        /// </summary>
        public virtual bool IsDisplayable
        {
            get
            {
                // With this default, a material that does not override it always passes the
                // displayable filter.
                return true;
            }
        }

        /// <summary>
        /// マーカを取得する。
        /// </summary>
        /// <param name="markType">
        /// <see cref="RFChartMarkType"/> のいずれか
        /// </param>
        /// <returns>
        /// マーカ
        /// </returns>
        public Internal.IRFChartMarker GetMarker(RFChartMarkType markType)
        {
            // Markers is locked here and in both clear methods, so a lookup does not run while the
            // markers are being cleared.
            lock (this.Markers)
            {
                // List.Find returns the first marker whose MarkType matches, or null when none
                // does.
                return this.Markers.Find(x => { return x.MarkType == markType; });
            }
            
        }

        /// <summary>
        /// データをクリアする。
        /// </summary>
        public void ClearContent()
        {
            this.InternalClearContent();
        }

        /// <summary>
        /// アラートのデータをクリアする。
        /// </summary>
        public virtual void ClearAlerts()
        {
            // The public call goes through a protected virtual method, so subclasses can add alert
            // clearing while keeping the content's own clearing.
            this.InternalClearAlerts();                       
        }

        /// <summary>
        /// マーカのデータをクリアする。
        /// </summary>
        public void ClearMarks()
        {
            lock (this.Markers)
            {
                this.Markers.ForEach(x => { x.Clear(); });
            }

            (this.Content as Internal.IRFChartContent)?.ClearMarks();
        }

        #endregion // IRFChartMaterial

        /// <summary>
        /// データをクリアする。
        /// </summary>
        protected virtual void InternalClearContent()
        {
            // Markers are cleared before the content, so no marker is left holding marks for data
            // that has just been cleared.
            lock(this.Markers)
            {
                this.Markers.ForEach(x => { x.Clear(); });
            }

            (this.Content as Internal.IRFChartContent)?.Clear();

        }

        /// <summary>
        /// アラートのデータをクリアする。
        /// </summary>
        protected virtual void InternalClearAlerts()
        {
            (this.Content as Internal.IRFChartContent)?.ClearAlerts();
        }
    }
}
