/*
 * Editable chart content: samples are appended with a flushing flag and trimmed from the front,
 * and alerts and marks are added, removed and looked up by index, alongside a dirty flag, a
 * mark-edited event and a full Clear.
 */
namespace Sony.WirelessStudio.Models.Internal
{
    using System;
    using ModelInterfaces;

    /// <summary>
    /// RFChartの内容です。
    /// </summary>
    internal interface IRFChartContent : ModelInterfaces.IRFChartContent
    {
        /// <summary>
        /// Nullable, so the content can report having no first sample time.
        /// </summary>
        Nullable<RFChartTime> FirstSampleTime
        {
            set;
            get;
        }

        void AddSample(RFChartSample sample, Boolean isFlushing);

        /// <summary>
        /// RFサンプルを 前から (時系列表記で最も古い、RFChart図で最も左側の) count個削除します。
        /// 削除したサンプル数を戻します。
        /// </summary>
        int RemoveFrontSamples(int count);

        /// <summary>
        /// Index-based lookups for alerts and marks use the TryTo prefix, unlike the add and remove
        /// calls.
        /// </summary>
        IRFChartAlert TryToGetAlertAt(int index);

        // 若干条件の違う、各呼び出し元で処理を分担していた AddAlert と RemoveAlert だが、
        // それぞれで行っていたトランザクション的なチェック処理が実装として冗長だったため、
        // 払拭。
        bool ContainsAlert(ModelInterfaces.IRFChartAlert alert);

        void AddAlert(ModelInterfaces.IRFChartAlert alert);
        bool RemoveAlert(ModelInterfaces.IRFChartAlert alert);
        void ClearAlerts();

        IRFChartMark TryToGetMarkAt(int index);

        /// <summary>
        /// A property, so callers can test it before calling AddMark.
        /// </summary>
        bool CanAddMark { get; }
        void AddMark(ModelInterfaces.IRFChartMark mark);
        bool RemoveMark(ModelInterfaces.IRFChartMark mark);
        void EditDateTime(IRFChartMark mark, DateTime dateTime);
        void EditDescription(IRFChartMark mark, string description);
        void ClearMarks();

        event EventHandler<GenericEventArgs<IRFChartMark>> MarkEdited;

        Boolean IsDirty
        {
            set;
            get;
        }

        void Clear();
    }
}
