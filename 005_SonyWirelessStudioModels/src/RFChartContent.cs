/*
 * Holds the data behind one RF chart: a capped ring of samples, a time-ordered list of marks, a
 * list of alerts, and the running highest and lowest valid RF diversity levels, all guarded by
 * lock(this). Each mutator changes state inside the lock and notes what changed and at which
 * index. It then raises the collection, sample or property events after leaving the lock.
 * AddSample pushes into a circular buffer that is created with the first sample; when the buffer
 * is full, it drops the oldest sample, counts it as gone and moves FirstSampleTime on by one step.
 * Adding a sample, alert or mark, and removing or editing a single alert or mark, set the dirty
 * flag, while Clear empties everything and resets the flag to false.
 */
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Linq;
using Sony.WirelessStudio.Models.Constants;
using Sony.WirelessStudio.Models.Internal;
using Sony.WirelessStudio.Models.Utilities;
using Sony.WirelessStudio.ModelInterfaces;
using Sony.WirelessStudio.Toolkit;

namespace Sony.WirelessStudio.Models
{
    /// <summary>
    /// RFChartContent
    /// </summary>
    internal class RFChartContent : ObservableObject, Internal.IRFChartContent, ModelInterfaces.IRFChartContent
    {
        #region Private static variables

        /// <summary>
        /// Default cap on the number of buffered samples; the constructor can replace it from
        /// developer configuration.
        /// </summary>
        private static readonly int DefaultSampleCountMax = RFChartConstants.MaxNumberOfSamples;

        /// <summary>
        /// The default initial capacity equals the default cap, so the constructor's clamp leaves
        /// it unchanged unless configuration supplies a larger value.
        /// </summary>
        private static readonly int DefaultSamplesCapacity = DefaultSampleCountMax;

        /// <summary>
        /// Logger for this class, used to record the sample limits chosen at construction.
        /// </summary>
        private static readonly log4net.ILog Log = LogUtility.GetLogger(System.Reflection.MethodBase.GetCurrentMethod().DeclaringType);

        #endregion

        #region Private variables

        /// <summary>
        /// 最初のサンプルが入っているものの時刻
        /// </summary>
        private RFChartTime? firstSampleTime;

        /// <summary>
        /// 消えてしまったサンプルの数
        /// </summary>
        private int numberOfGoneSamples;

        //全マークのソート・プロパティ取出しが行われたかどうか
        private bool sortedAllMarksPropertyRaisedFlag;

        /// <summary>
        /// Highest valid RF diversity maximum among the samples added since the last Clear, or null
        /// when none was valid. RemoveFrontSamples recomputes it from the samples that remain.
        /// </summary>
        private byte? diversityMaxHold;

        /// <summary>
        /// Lowest valid RF diversity minimum among the samples added since the last Clear, or null
        /// when none was valid. RemoveFrontSamples recomputes it like the max hold.
        /// </summary>
        private byte? diversityMinHold;

        #endregion

        #region Constructor

        /// <summary>
        /// コンストラクタ
        /// </summary>
        public RFChartContent()
        {
            // The alert and mark lists are created once here and afterwards only cleared, never
            // replaced. The sample buffer, by contrast, stays null until the first AddSample and
            // is dropped again by Clear.
            InternalAlerts = new List<Internal.IRFChartAlert>();
            InternalMarks = new List<Internal.IRFChartMark>();
            InternalIsDirty = false;

            // Defaults apply first, so the limits are set even when developer configuration is
            // off.
            MaxNumberOfSamples = DefaultSampleCountMax;
            InitialSamplesCapacity = DefaultSamplesCapacity;

            // 開発者設定
            //  * SampleCountMaxは、グラフの大きさ（描画点数）
            var developerConfiguration = ServiceLocator.GetInstance<IDeveloperConfiguration>();
            // Only when developer configuration is enabled are the two RFChartGrapher keys read,
            // and each falls back to its default.
            if (developerConfiguration.IsEnabled)
            {
                MaxNumberOfSamples = developerConfiguration.GetInt("RFChartGrapher", "SampleCountMax", DefaultSampleCountMax);
                var capacity = developerConfiguration.GetInt("RFChartGrapher", "InitialSamplesCapacity", DefaultSamplesCapacity);
                // The initial capacity may not exceed the cap: with SampleCountMax 500 and
                // InitialSamplesCapacity 800 it becomes 500, while a configured 300 stays 300.
                InitialSamplesCapacity = (capacity <= MaxNumberOfSamples) ? capacity : MaxNumberOfSamples;
            }

            Log.Info(string.Format("SampleCountMax={0} SamplesCapacity={1}", MaxNumberOfSamples, InitialSamplesCapacity));
        }

        #endregion

        #region Internal variables

        /// <summary>
        /// サンプルのリスト
        /// </summary>
        private CircularBuffer<RFChartSample> InternalSamples { get; set; }

        /// <summary>
        /// アラートのリスト
        /// </summary>
        private List<Internal.IRFChartAlert> InternalAlerts { get; }

        /// <summary>
        /// マークのリスト
        /// </summary>
        private List<Internal.IRFChartMark> InternalMarks { get; }

        /// <summary>
        /// 汚れているか否か
        /// </summary>
        private bool InternalIsDirty { get; set; }

        /// <summary>
        /// 初期容量
        /// </summary>
        private int InitialSamplesCapacity { get; }

        #endregion

        #region IRFCharContent's public properties

        /// <summary>
        /// 最初のサンプルのタイムを取得または設定する。
        /// サンプルが空の場合、nullになります。
        /// </summary>
        public RFChartTime? FirstSampleTime
        {
            get
            {
                // Every accessor and mutator locks this same instance, so a read never sees a
                // half-applied change from another thread.
                lock (this)
                {
                    return firstSampleTime;
                }
            }
            set
            {
                var raise = false;

                lock (this)
                {
                    // Only a real change marks the content dirty and raises a notification;
                    // assigning the current value does nothing.
                    if (firstSampleTime != value)
                    {
                        firstSampleTime = value;
                        raise = true;
                        InternalIsDirty = true;
                    }
                }

                // The notification is raised after the lock is released, so handlers run without
                // the monitor held and do not block other threads using this object.
                if (raise)
                {
                    RaisePropertyChanged("FirstSampleTime");
                }
            }
        }

        /// <summary>
        /// 現在のサンプルの個数を取得する。
        /// </summary>
        public int NumberOfSamples
        {
            get
            {
                lock (this)
                {
                    // Before the first sample, and after Clear, the buffer is null, which reads as
                    // zero samples.
                    return InternalSamples != null ? InternalSamples.Size : 0;
                }
            }
        }

        /// <summary>
        /// 最大サンプル数を取得する。
        /// MaxNumberOfSamples個までサンプルをキャッシュできる。
        /// </summary>
        public int MaxNumberOfSamples { get; }

        /// <summary>
        /// バッファから消えてしまったサンプルの数を取得する。
        /// </summary>
        public int NumberOfGoneSamples
        {
            get
            {
                lock (this)
                {
                    return numberOfGoneSamples;
                }
            }
        }

        /// <summary>
        /// インデックス位置にあるサンプルを取得する。
        /// </summary>
        /// <param name="index">インデックス。0〜Samples.Connt-1</param>
        /// <returns>サンプル</returns>
        public RFChartSample SampleAt(int index)
        {
            lock (this)
            {
                // Callers must pass an index in 0..NumberOfSamples-1 after at least one sample was
                // added; unlike TryToGetSampleAt, no check is made here.
                return InternalSamples[index];
            }
        }

        /// <summary>
        /// 指定のインデックスにあるサンプルを取得する。
        /// </summary>
        /// <param name="index">インデックス</param>
        public RFChartSample? TryToGetSampleAt(int index)
        {
            lock (this)
            {
                // Returns null instead of indexing when no buffer exists or the index is outside
                // 0..Size-1; with 3 samples, index 3 or -1 gives null.
                if ((InternalSamples != null) && (0 <= index) && (index < InternalSamples.Size))
                {
                    return InternalSamples[index];
                }
                else
                {
                    return null;
                }
            }
        }

        #endregion

        #region Their events

        /// <summary>
        /// サンプルが追加されたときに、発生するイベント
        /// </summary>
        public event EventHandler<RFChartSampleAddedEventArgs> SampleAdded;

        /// <summary>
        /// すべてのサンプルが見えなくなったときに発生するイベント
        /// </summary>
        public event EventHandler SamplesCleared;

        /// <summary>
        /// サンプルの先頭部分が見えなくなったときに発生するイベント
        /// </summary>
        public event EventHandler FrontSamplesRemoved;

        #endregion

        #region IAlertList

        /// <summary>
        /// アラートのリストを取得する
        /// </summary>
        public IEnumerable<ModelInterfaces.IRFChartAlert> Alerts
        {
            get
            {
                lock (this)
                {
                    // Returns a copy taken under the lock, so callers can enumerate it while other
                    // threads add or remove alerts.
                    return InternalAlerts.ToArray();
                }
            }
        }

        /// <summary>
        /// アラートの数を返します。
        /// </summary>
        public int NumberOfAlerts
        {
            get
            {
                lock (this)
                {
                    return InternalAlerts.Count;
                }
            }
        }

        /// <summary>
        /// 指定のインデックスに有るアラートを返します。
        /// </summary>
        /// <param name="index">インデックス</param>
        /// <returns>アラート</returns>
        ModelInterfaces.IRFChartAlert ModelInterfaces.IRFChartContent.TryToGetAlertAt(int index)
        {
            // The explicit interface member forwards to the public method, whose internal alert
            // type converts to the public interface type.
            return TryToGetAlertAt(index);
        }

        /// <summary>
        /// アラートがリストに追加されたとき、取り出されたとき、リストから除かれたとき
        /// リセットされたとき、に発生するイベント
        /// </summary>
        public event NotifyCollectionChangedEventHandler AlertsChanged;

        #endregion

        #region IMarkList

        /// <summary>
        /// マークのリストを取得する
        /// </summary>
        public IEnumerable<ModelInterfaces.IRFChartMark> Marks
        {
            get
            {
                lock (this)
                {
                    // Like Alerts, this is a snapshot array taken under the lock, in ascending
                    // time order.
                    return InternalMarks.ToArray();
                }
            }
        }

        /// <summary>
        /// マークの数を取得する
        /// </summary>
        public int NumberOfMarks
        {
            get
            {
                lock (this)
                {
                    return InternalMarks.Count;
                }
            }
        }

        /// <summary>
        /// 指定のインデックスに有るマッカーを返します。
        /// </summary>
        /// <param name="index">インデックス</param>
        /// <returns>マッカー</returns>
        ModelInterfaces.IRFChartMark ModelInterfaces.IRFChartContent.TryToGetMarkAt(int index)
        {
            return TryToGetMarkAt(index);
        }

        /// <summary>
        /// マークがリストに追加されたとき、取り出されたとき、リストから除かれたとき
        /// リセットされたとき、に発生するイベント
        /// </summary>
        public event NotifyCollectionChangedEventHandler MarksChanged;

        /// <summary>
        /// 全マークのソート・プロパティ取出しが完了したか否か
        /// </summary>
        public bool SortedAllMarksPropertyRaisedFlag
        {
            get
            {
                // Unlike the other state, this flag is read and written without the lock.
                return sortedAllMarksPropertyRaisedFlag;
            }
            set
            {
                sortedAllMarksPropertyRaisedFlag = value;
                // Only assigning true raises a notification, and it does so each time, even if the
                // flag was already true; assigning false is silent.
                if (sortedAllMarksPropertyRaisedFlag)
                {
                    RaisePropertyChanged("SortedAllMarksPropertyRaisedFlag");
                }
            }
        }

        #endregion

        #region RF max/min hold

        public byte? DiversityMaxHold
        {
            get
            {
                lock (this)
                {
                    return diversityMaxHold;
                }
            }
            private set
            {
                var diversityMaxHoldChanged = false;

                lock (this)
                {
                    // A change notification goes out only when the held level really changes, and
                    // it is raised outside the lock, as with FirstSampleTime.
                    if (diversityMaxHold != value)
                    {
                        diversityMaxHold = value;
                        diversityMaxHoldChanged = true;
                    }
                }

                if (diversityMaxHoldChanged)
                {
                    RaisePropertyChanged("DiversityMaxHold");
                }
            }
        }

        public byte? DiversityMinHold
        {
            get
            {
                lock (this)
                {
                    return diversityMinHold;
                }
            }
            private set
            {
                var diversityMinHoldChanged = false;

                lock (this)
                {
                    // Same rule as the max hold: equal values are ignored and the notification is
                    // raised after the lock.
                    if (diversityMinHold != value)
                    {
                        diversityMinHold = value;
                        diversityMinHoldChanged = true;
                    }
                }

                if (diversityMinHoldChanged)
                {
                    RaisePropertyChanged("DiversityMinHold");
                }
            }
        }

        #endregion

        /// <summary>
        /// 指定のインデックスに有るアラートを返します。
        /// </summary>
        /// <param name="index">インデックス</param>
        /// <returns>アラート</returns>
        public Internal.IRFChartAlert TryToGetAlertAt(int index)
        {
            lock (this)
            {
                // Null for any index outside 0..Count-1 instead of an exception.
                if ((InternalAlerts != null) && (0 <= index) && (index < InternalAlerts.Count))
                {
                    return InternalAlerts[index];
                }
                else
                {
                    return null;
                }
            }
        }

        /// <summary>
        /// アラートを削除する。
        /// </summary>
        /// <param name="alert">アラート</param>
        /// <returns>削除できたか出来なかったかをboolで返す</returns>
        public bool RemoveAlert(ModelInterfaces.IRFChartAlert alert)
        {
            if (alert == null)
            {
                throw new ArgumentNullException("alert");
            }

            var index = -1;

            lock (this)
            {
                // An alert that is not of the internal type becomes null through the as cast.
                // AddAlert never stores null, so such an alert is not found and the method returns
                // false.
                index = InternalAlerts.IndexOf(alert as Internal.IRFChartAlert);
                if (index != -1)
                {
                    InternalAlerts.RemoveAt(index);
                }
                // The dirty flag is set even when nothing was removed.
                InternalIsDirty = true;
            }

            if (index != -1)
            {
                if (AlertsChanged != null)
                {
                    // The event carries the removed alert and the index it had, captured inside
                    // the lock.
                    AlertsChanged(this, new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Remove, alert, index));
                }

                return true;
            }

            return false;
        }

        /// <summary>
        /// すべてのアラートをクリアにする。
        /// </summary>
        public void ClearAlerts()
        {
            var changed = false;

            lock (this)
            {
                // The Reset event fires only if there was something to clear; the dirty flag is
                // left as it was.
                changed = InternalAlerts.Count > 0;
                InternalAlerts.Clear();
            }

            if (changed)
            {
                if (AlertsChanged != null)
                {
                    AlertsChanged(this, new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Reset));
                }
            }
        }

        /// <summary>
        /// 指定のインデックスに有るマッカーを返します。
        /// </summary>
        /// <param name="index">インデックス</param>
        /// <returns>マッカー</returns>
        public Internal.IRFChartMark TryToGetMarkAt(int index)
        {
            lock (this)
            {
                if ((InternalMarks != null) && (0 <= index) && (index < InternalMarks.Count))
                {
                    return InternalMarks[index];
                }
                else
                {
                    return null;
                }
            }
        }

        /// <summary>
        /// マークを追加できるか否か
        /// </summary>
        public bool CanAddMark
        {
            get
            {
                lock (this)
                {
                    // Marks can be added only once at least one sample exists; after Clear this is
                    // false again.
                    return (InternalSamples != null) ? InternalSamples.Size > 0 : false;
                }
            }
        }

        /// <summary>
        /// マークを追加する
        /// </summary>
        /// <param name="inputMark">マーク</param>
        public void AddMark(ModelInterfaces.IRFChartMark inputMark)
        {
            if (inputMark == null)
            {
                throw new ArgumentNullException("mark");
            }
            // Only the internal mark type, whose DateTime and Description this class reads and
            // writes, is accepted.
            if (!(inputMark is Internal.IRFChartMark))
            {
                throw new ArgumentException("Invalid type.", "mark");
            }
            var mark = inputMark as Internal.IRFChartMark;

            var index = -1;

            lock (this)
            {
                // Keeps the list in ascending DateTime order. With marks at 10, 20 and 30, a mark
                // at 5 goes to index 0. A mark at 25 fails the gap test at i=0 (25<20 is false),
                // passes at i=1 and is inserted at 2.
                if (InternalMarks.Count == 0)
                {
                    InternalMarks.Add(mark);
                    index = 0;
                }
                else if (mark.DateTime < InternalMarks[0].DateTime)
                {
                    InternalMarks.Insert(0, mark);
                    index = 0;
                }
                else
                {
                    for (var i = 0; i < (InternalMarks.Count - 1); i++)
                    {
                        var first = InternalMarks[i];
                        var second = InternalMarks[i + 1];

                        // The gap is half-open, so a mark equal in time to an existing one goes
                        // after it; a second mark at 20 lands at index 2, after the first 20.
                        if (mark.DateTime >= first.DateTime && mark.DateTime < second.DateTime)
                        {
                            InternalMarks.Insert(i + 1, mark);
                            index = i + 1;
                            break;
                        }
                    }

                    // No gap matched, so the mark is no earlier than the last mark and is
                    // appended. This also covers a single-mark list, where the loop does not run.
                    if (index == -1)
                    {
                        InternalMarks.Add(mark);
                        index = InternalMarks.Count - 1;
                    }
                }

                InternalIsDirty = true;
            }

            // Reported with the index it was placed at, after the lock is released.
            if (MarksChanged != null)
            {
                MarksChanged(this, new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Add, mark, index));
            }
        }

        /// <summary>
        /// 指定されたマーカーを削除する
        /// </summary>
        /// <param name="inputMark">削除するマーカー</param>
        /// <returns>削除成功したかどうか</returns>
        public bool RemoveMark(ModelInterfaces.IRFChartMark inputMark)
        {
            if (inputMark == null)
            {
                throw new ArgumentNullException("mark");
            }
            if (!(inputMark is Internal.IRFChartMark))
            {
                throw new ArgumentException("Invalid type.", "mark");
            }
            var mark = inputMark as Internal.IRFChartMark;

            int index = -1;

            lock (this)
            {
                // Removal is by equality with the stored instance; the dirty flag is set even when
                // the mark is absent, and then false is returned with no event.
                index = InternalMarks.IndexOf(mark);
                if (index != -1)
                {
                    InternalMarks.RemoveAt(index);
                }
                InternalIsDirty = true;
            }

            if (index != -1)
            {
                if (MarksChanged != null)
                {
                    MarksChanged(this, new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Remove, mark, index));
                }

                return true;
            }

            return false;
        }

        /// <summary>
        /// マークの時刻を編集する
        /// </summary>
        /// <param name="mark">マーク</param>
        /// <param name="dateTime">時刻</param>
        public void EditDateTime(Internal.IRFChartMark mark, DateTime dateTime)
        {
            if (mark == null)
            {
                throw new ArgumentNullException("mark");
            }

            bool edited = false;
            // The mark's position before its time changes, compared with its position after
            // sorting to decide whether a Move is reported.
            int oldIndex = InternalMarks.IndexOf(mark);
            int newIndex = -1;

            lock (this)
            {
                // 時刻が違ったとき
                if (mark.DateTime != dateTime)
                {
                    // The time is written before sorting, so the sort places the mark by its new
                    // time.
                    mark.DateTime = dateTime;

                    // 時系列に従って並び直す
                    InternalMarks.Sort((Internal.IRFChartMark a, Internal.IRFChartMark b) =>
                    {
                        return a.DateTime.CompareTo(b.DateTime);
                    });

                    newIndex = InternalMarks.IndexOf(mark);

                    InternalIsDirty = true;
                    edited = true;
                }
            }

            if (edited)
            {
                // MarkEdited fires on every time change, and a Move event follows only if the
                // position changed. With marks at 10, 20 and 30, moving the first to 25 gives the
                // order 20, 25, 30, with old index 0 and new index 1.
                if (MarkEdited != null)
                {
                    MarkEdited(this, new GenericEventArgs<Internal.IRFChartMark>(mark));
                }

                if (newIndex != -1 && oldIndex != newIndex)
                {
                    if (MarksChanged != null)
                    {
                        MarksChanged(this, new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Move, mark, newIndex, oldIndex));
                    }
                }
            }
        }

        /// <summary>
        /// マークの説明文を編集する
        /// </summary>
        /// <param name="mark">マーク</param>
        /// <param name="description">説明文</param>
        public void EditDescription(Internal.IRFChartMark mark, string description)
        {
            if (mark == null)
            {
                throw new ArgumentNullException("mark");
            }
            if (description == null)
            {
                throw new ArgumentNullException("description");
            }

            bool edited = false;

            lock (this)
            {
                // 説明文が違ったとき
                if (mark.Description != description)
                {
                    mark.Description = description;
                    InternalIsDirty = true;
                    edited = true;
                }
            }

            if (edited)
            {
                if (MarkEdited != null)
                {
                    MarkEdited(this, new GenericEventArgs<Internal.IRFChartMark>(mark));
                }
            }
        }

        /// <summary>
        /// 全マークをクリアする
        /// </summary>
        public void ClearMarks()
        {
            var changed = false;

            lock (this)
            {
                // As in ClearAlerts, Reset is raised only if marks existed, and the dirty flag is
                // not touched.
                changed = InternalMarks.Count > 0;
                InternalMarks.Clear();
            }

            if (changed)
            {
                if (MarksChanged != null)
                {
                    MarksChanged(this, new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Reset));
                }
            }
        }

        /// <summary>
        /// マーク編集終了時に発生するイベント
        /// </summary>
        public event EventHandler<GenericEventArgs<Internal.IRFChartMark>> MarkEdited;


        /// <summary>
        /// 汚れているか否か
        /// </summary>
        public bool IsDirty
        {
            get
            {
                lock (this)
                {
                    return InternalIsDirty;
                }
            }
            set
            {
                // Public setter so callers can reset or set the flag that the mutators raise.
                lock (this)
                {
                    InternalIsDirty = value;
                }
            }
        }

        /// <summary>
        /// サンプルリストにおいて、末尾に新しいサンプルを開始する。
        /// 最大点数(MaxNumberOfSamples)を超えるようなら、先頭のサンプルを削除し、リングバッファのように扱う。
        /// </summary>
        /// <param name="sample">サンプル</param>
        /// <param name="isFlushing">Preload中にflushでいきなり描画点数分のサンプルを追加する場合にtrueにしてください。</param>
        public void AddSample(RFChartSample sample, bool isFlushing)
        {
            var index = -1;

            RFChartTime? nextFirstTime = null;

            lock (this)
            {
                // The buffer is created on the first sample, or the first after Clear, sized to
                // MaxNumberOfSamples.
                if (InternalSamples == null)
                {
                    InternalSamples = new CircularBuffer<RFChartSample>(MaxNumberOfSamples);
                }

                // Ring behaviour: with a cap of 3 and 3 samples held, adding a fourth pops the
                // oldest, raises NumberOfGoneSamples by 1 and puts the new sample at index 2.
                if (InternalSamples.Size == MaxNumberOfSamples)
                {
                    InternalSamples.PopFront();

                    // 時刻を更新する。最初のサンプルが消えてるので。
                    nextFirstTime = firstSampleTime != null ? firstSampleTime.Value.NextTime() : (RFChartTime?)null;

                    ++numberOfGoneSamples;
                }

                InternalSamples.PushBack(sample);
                // The new sample is always last, so its index is Size-1 after the push.
                index = InternalSamples.Size - 1;

                InternalIsDirty = true;
            }

            // Event order: SampleAdded first, then the FirstSampleTime change (if the oldest
            // sample was dropped), then any hold changes, all outside the lock.
            if(SampleAdded != null)
            {
                SampleAdded(this, new RFChartSampleAddedEventArgs(index, sample, isFlushing));
            }

            if(nextFirstTime != null)
            {
                FirstSampleTime = nextFirstTime;
            }

            // Holds are updated from this sample alone, so here they only widen; they narrow only
            // when RemoveFrontSamples recomputes them.
            UpdateDiversityMaxHold(sample);
            UpdateDiversityMinHold(sample);
        }

        public int RemoveFrontSamples(int count)
        {
            // Zero is a no-op with no events, and negative counts are rejected.
            if (count == 0)
            {
                return 0;
            }
            if (count < 0)
            {
                throw new ArgumentOutOfRangeException("count");
            }

            var removedCount = 0;

            var firstSampleTimeChanged = false;

            // The current holds are read first, so that when nothing is removed the same values
            // are written back and their setters raise no notification.
            var diversityMaxHold = DiversityMaxHold;
            var diversityMinHold = DiversityMinHold;

            lock (this)
            {
                if (InternalSamples != null)
                {
                    // Removal is clipped to what is held: with 10 samples and a count of 15, all
                    // 10 are removed and 10 is returned.
                    removedCount = Math.Min(InternalSamples.Size, count);
                    if (removedCount > 0)
                    {
                        for (var i = 0; i < removedCount; i++)
                        {
                            InternalSamples.PopFront();
                        }
                        // The gone-sample counter restarts at zero after an explicit front
                        // removal, unlike the increments made by AddSample.
                        numberOfGoneSamples = 0;

                        if (firstSampleTime != null)
                        {
                            // The first time moves on by the number of samples removed, which
                            // keeps it matched to the new front sample.
                            firstSampleTime = firstSampleTime.Value.AddDuration(removedCount);
                            firstSampleTimeChanged = true;
                        }

                        // Holds are recomputed over the remaining samples, since removed samples
                        // may have set them; if none remain or none is valid, both become null.
                        GetRFDiversityMaxMin(InternalSamples, out diversityMaxHold, out diversityMinHold);
                    }
                }
            }

            if (firstSampleTimeChanged)
            {
                RaisePropertyChanged("FirstSampleTime");
            }

            if (removedCount > 0)
            {
                if (FrontSamplesRemoved != null)
                {
                    FrontSamplesRemoved(this, EventArgs.Empty);
                }
            }

            // Written after the lock; each setter notifies only if its value changed.
            DiversityMaxHold = diversityMaxHold;
            DiversityMinHold = diversityMinHold;

            return removedCount;
        }

        /// <summary>
        /// 指定のアラートがあるか調べる。
        /// </summary>
        /// <param name="alert">アラート</param>
        public bool ContainsAlert(ModelInterfaces.IRFChartAlert alert)
        {
            lock (this)
            {
                // A non-internal alert becomes null through the as cast; the list never holds
                // null, so it is reported as absent.
                return InternalAlerts.Contains(alert as Internal.IRFChartAlert);
            }
        }

        /// <summary>
        /// Alertを追加する。
        /// </summary>
        /// <param name="alert">アラート</param>
        public void AddAlert(ModelInterfaces.IRFChartAlert alert)
        {
            // Null also fails this type check, so null raises ArgumentException rather than
            // ArgumentNullException.
            if (!(alert is Internal.IRFChartAlert))
            {
                throw new ArgumentException("Invalid type.", "alert");
            }

            int index = -1;

            lock (this)
            {
                // Appended with no ordering or duplicate check, so the same alert can be added
                // twice.
                InternalAlerts.Add(alert as Internal.IRFChartAlert);
                index = InternalAlerts.Count - 1;
                InternalIsDirty = true;
            }

            if (AlertsChanged != null)
            {
                AlertsChanged(this, new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Add, alert, index));
            }
        }

        private void UpdateDiversityMaxHold(RFChartSample sample)
        {
            var maxHold = DiversityMaxHold;
            var max = sample.RFDiversity.Max;

            // Levels that RFLevel.IsValid rejects are skipped and never become the hold.
            if (!RFLevel.IsValid(max))
            {
                return;
            }

            if (maxHold == null)
            {
                // The first valid level becomes the hold directly.
                DiversityMaxHold = max;
                return;
            }

            // global DiversityMaxHold
            if ((int?)maxHold < max)
            {
                // For example, a hold of 40 and a sample max of 55 raise the hold to 55, while a
                // max of 30 leaves it at 40.
                DiversityMaxHold = max;
            }
        }

        private void UpdateDiversityMinHold(RFChartSample sample)
        {
            var minHold = DiversityMinHold;
            var min = sample.RFDiversity.Min;

            if (!RFLevel.IsValid(min))
            {
                return;
            }

            if (minHold == null)
            {
                DiversityMinHold = min;
                return;
            }

            // global DiversityMinHold
            if ((int?)minHold > min)
            {
                // For example, a hold of 20 and a sample min of 12 lower the hold to 12, while a
                // min of 25 leaves it at 20.
                DiversityMinHold = min;
            }
        }

        public static void GetRFDiversityMaxMin(IEnumerable<RFChartSample> samples, out byte? max, out byte? min)
        {
            max = null;
            min = null;

            // Maxima and minima are tracked separately, and invalid values are skipped. For sample
            // maxima 30, an invalid value and 50, max becomes 50; if no valid value is found, the
            // output stays null.
            foreach (var sample in samples)
            {
                var s = sample.RFDiversity.Max;
                if (RFLevel.IsValid(s))
                {
                    max = max == null ? s : Math.Max(s, max.Value);
                }

                var t = sample.RFDiversity.Min;
                if (RFLevel.IsValid(t))
                {
                    min = min == null ? t : Math.Min(t, min.Value);
                }
            }
        }

        /// <summary>
        /// サンプル、アラート、マークをすべてクリアする
        /// </summary>
        public void Clear()
        {
            var firstSampleTimeChanged = false;
            var samplesChanged = false;
            var alertsChanged = false;
            var marksChanged = false;

            lock (this)
            {
                // Each part records whether it held data before being cleared, so events are
                // raised only for parts that really changed.
                firstSampleTimeChanged = firstSampleTime != null;
                firstSampleTime = null;

                samplesChanged = (InternalSamples != null) ? InternalSamples.Size > 0 : false;
                // The buffer is dropped rather than emptied; the next AddSample creates a new one
                // and CanAddMark becomes false meanwhile.
                InternalSamples = null;

                alertsChanged = InternalAlerts.Count > 0;
                InternalAlerts.Clear();

                marksChanged = InternalMarks.Count > 0;
                InternalMarks.Clear();

                numberOfGoneSamples = 0;

                // After Clear the content is not dirty, unlike after any single add or remove.
                InternalIsDirty = false;
            }

            // Notifications follow the order first time, samples, alerts, marks, and are all
            // raised outside the lock.
            if (firstSampleTimeChanged)
            {
                RaisePropertyChanged("FirstSampleTime");
            }
            if (samplesChanged)
            {
                if (SamplesCleared != null)
                {
                    SamplesCleared(this, EventArgs.Empty);
                }
            }
            if (alertsChanged)
            {
                if (AlertsChanged != null)
                {
                    AlertsChanged(this, new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Reset));
                }
            }
            if (marksChanged)
            {
                if (MarksChanged != null)
                {
                    MarksChanged(this, new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Reset));
                }
            }

            // Resetting the holds to null notifies only for holds that had a value.
            DiversityMaxHold = null;
            DiversityMinHold = null;
        }
    }
}
