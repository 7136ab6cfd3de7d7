/*
 * Keeps a list of chart materials that tracks an inner material source but holds only those whose
 * IsDisplayable is true, in the same order as the source. The constructor copies the source's
 * materials and subscribes weakly to the source's collection changes and to each material's
 * property changes. The base class is then seeded with the materials that are displayable at that
 * moment. A collection change, or an IsDisplayable change on any material, runs Update. Update
 * rebuilds the subscriptions, removes shown materials that are no longer displayable, and moves or
 * inserts the rest into source order. It gathers notification actions under the lock and runs them
 * only after the lock is released.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Linq;
using Sony.WirelessStudio.ModelInterfaces;
using Sony.WirelessStudio.Toolkit;

namespace Sony.WirelessStudio.Models
{
    /// <summary>
    /// 表示するマテリアルを持つマテリアルソースクラス
    /// </summary>
    internal class RFChartDisplayableMaterialsSource : RFChartMaterialsSourceBase
    {
        /// <summary>
        /// 内部データを操作する時に使用する同期オブジェクト
        /// </summary>
        private readonly object _sync = new object();
        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="materialsSource">
        /// マテリアルソース
        /// </param>
        public RFChartDisplayableMaterialsSource(IRFChartMaterialsSource materialsSource)
        {
            if (materialsSource == null)
            {
                throw new ArgumentNullException(nameof(materialsSource));
            }

            this.InnerMaterialsSource = materialsSource;
            // The handler is attached before the copy is taken, so a change that arrives during
            // construction still triggers an Update.
            CollectionChangedEventHelper.ObserveWeakly(this.InnerMaterialsSource, new EventHandler<NotifyCollectionChangedEventArgs>(this.InnerMaterialsSource_CollectionChanged));
            // InnerMaterials is a separate copy of the source's list, and it is rebuilt in full on
            // every Update.
            this.InnerMaterials = new List<IRFChartMaterial>(this.InnerMaterialsSource.Materials);
            foreach (var material in this.InnerMaterials)
            {
                PropertyChangedEventHelper.ObserveWeakly(material, new EventHandler<PropertyChangedEventArgs>(this.Material_PropertyChanged));
            }

            // A material that does not implement the internal interface is never shown, whatever
            // its state; only the internal interface exposes IsDisplayable.
            var displayableMaterials = new List<IRFChartMaterial>(
                this.InnerMaterials.Where(m => (m is Internal.IRFChartMaterial) &&
                                               (m as Internal.IRFChartMaterial).IsDisplayable));
            if (displayableMaterials.Count > 0)
            {
                // Passing null for the action list means no deferred notifications are gathered at
                // construction. Per-material property observers are attached above.
                this.AddMaterials(displayableMaterials, null);
            }
        }

        /// <summary>
        /// マテリアルソース
        /// </summary>
        private IRFChartMaterialsSource InnerMaterialsSource { get; }

        /// <summary>
        /// マテリアル
        /// </summary>
        private List<IRFChartMaterial> InnerMaterials { get; set; }

        /// <summary>
        /// 不要なオブジェクトを破棄する場合に呼ばれます。
        /// </summary>
        public override void Cleanup()
        {
            // Detaches the collection handler and the per-material handlers before the base
            // cleanup runs, so no Update can start on a cleaned-up object.
            CollectionChangedEventHelper.UnobserveWeakly(this.InnerMaterialsSource, new EventHandler<NotifyCollectionChangedEventArgs>(this.InnerMaterialsSource_CollectionChanged));
            foreach (var material in this.InnerMaterialsSource.Materials)
            {
                PropertyChangedEventHelper.UnobserveWeakly(material, new EventHandler<PropertyChangedEventArgs>(this.Material_PropertyChanged));
            }

            base.Cleanup();
        }

        /// <summary>
        /// チャートの表示を更新する。
        /// </summary>
        private void Update()
        {
            // This is captured before the lock, so the removal below compares the materials shown
            // so far against the new displayable ones.
            var oldMaterials = this.Materials;

            // Notification actions gathered from the base Remove, Move and Insert calls are
            // deferred, so they run outside the lock.
            var actions = new List<Action>();
            lock (_sync)
            {
                // 変更前データの参照を解除
                foreach (var material in this.InnerMaterials)
                {
                    // Every old material is detached before every current one is reattached, so a
                    // material that stays in the source is not observed once more on each Update.
                    PropertyChangedEventHelper.UnobserveWeakly(material, new EventHandler<PropertyChangedEventArgs>(this.Material_PropertyChanged));
                }

                this.InnerMaterials.Clear();
                this.InnerMaterials.AddRange(this.InnerMaterialsSource.Materials);

                // 変更後データの参照を追加
                foreach (var material in this.InnerMaterials)
                {
                    PropertyChangedEventHelper.ObserveWeakly(material, new EventHandler<PropertyChangedEventArgs>(this.Material_PropertyChanged));
                }

                // IsDisplayable = true のマテリアルに絞る
                var displayableMaterials = new List<IRFChartMaterial>(
                    this.InnerMaterials.Where(m => (m is Internal.IRFChartMaterial) &&
                                                   (m as Internal.IRFChartMaterial).IsDisplayable));

                // マテリアルを削除する。
                if (oldMaterials.Count > 0)
                {
                    // Removal runs whenever there are old materials, so a same-length swap drops
                    // the stale entries too.
                    var unnecessaryMaterials = this.FindUnnecessaryMaterials(oldMaterials, displayableMaterials);
                    // The removal set is built from the snapshot taken before the lock, so
                    // removals are decided against what was displayed, not against the list being
                    // edited.
                    foreach (var material in unnecessaryMaterials)
                    {
                        this.RemoveMaterial(material, actions);
                    }
                }

                // マテリアルを所在を調整して、必要なら追加する。
                int necessaryIndex = 0;
                // Walks the displayable materials in source order, and necessaryIndex is the slot
                // each one must occupy. For displayable [C, A, D], C goes to 0, A to 1 and D to 2.
                // Each is either moved there from where it is shown now or inserted there.
                foreach (var displayableMaterial in displayableMaterials)
                {
                    // The search runs on the current Materials, after removals, and the lambda
                    // matches by reference, so an equal but distinct material counts as new.
                    int index = Materials.FindIndex(
                        x => { return (x == displayableMaterial); });     // 変更対象のマテリアルのインデックスを取得
                    // -1 means the material is not shown yet, so it is inserted rather than moved.
                    if (-1 != index)
                    {
                        this.MoveMaterial(index, necessaryIndex, actions);     // マテリアルの移動
                    }
                    else
                    {
                        this.InsertMaterial(necessaryIndex, displayableMaterial, actions);     // マテリアルの追加
                    }

                    ++necessaryIndex;
                }
            }
            // Runs outside the lock and before the deferred actions fire, so listeners see the
            // list after this final pass.
            this.RemoveUnnecessaryMaterials();

            // 変更通知
            actions.ForEach(x => { x(); });
        }

        /// <summary>
        /// マテリアルの集合状態が変更された場合に呼ばれます。
        /// </summary>
        /// <param name="sender">
        /// イベント送信元オブジェクト
        /// </param>
        /// <param name="e">
        /// イベント情報
        /// </param>
        private void InnerMaterialsSource_CollectionChanged(object sender, System.Collections.Specialized.NotifyCollectionChangedEventArgs e)
        {
            // Any kind of collection change, whether add, remove, reset or move, leads to the same
            // full rebuild. The event arguments are not inspected.
            this.Update();
        }

        /// <summary>
        /// マテリアルの内部情報に変更があった場合に呼ばれます。
        /// </summary>
        /// <param name="sender">
        /// イベント送信元オブジェクト
        /// </param>
        /// <param name="e">
        /// イベント情報
        /// </param>
        private void Material_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // 表示対象の状態が変更された場合には再描画する。
            if (e.PropertyName == nameof(Internal.IRFChartMaterial.IsDisplayable))
            {
                // Other property names are ignored here, so only a change in visibility can
                // reorder or change the shown list.
                Update();
            }
        }

        /// <summary>
        /// 不要になったマテリアルを検出する。
        /// </summary>
        /// <param name="materials">
        /// 不要検査対象のマテリアル一覧
        /// </param>
        /// <param name="necessaryMaterials">
        /// 必要なマテリアルリスト
        /// </param>
        /// <returns>
        /// 不要なマテリアル一覧
        /// </returns>
        private IEnumerable<IRFChartMaterial> FindUnnecessaryMaterials(IEnumerable<IRFChartMaterial> materials, IReadOnlyList<IRFChartMaterial> necessaryMaterials)
        {
            // Returns the entries of materials that are not in necessaryMaterials, using default
            // equality. For example, old [A, B, C] and necessary [C, A, D] give [B]. ToArray fixes
            // the result before the caller starts removing entries.
            return materials.Where(material => !necessaryMaterials.Contains(material)).ToArray();
        }
    }
}
