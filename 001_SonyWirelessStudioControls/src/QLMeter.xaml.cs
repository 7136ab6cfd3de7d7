/*
 * Draws a small line graph of at most the last ten ushort values in QLs, mapping each value to a
 * height with a piecewise scale. Replacing the QLs property, or changing a collection that raises
 * CollectionChanged, leads to OnQLsCollectionChanged. That method either queues this control with
 * MeterRunner.Instance.Add or redraws at once, depending on a flag read from Developer.ini in the
 * constructor. OnDraw, the IMeterRunnerContext entry point, runs the same UpdateUI redraw and
 * ignores its argument.
 */
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Linq;
using System.Runtime.InteropServices;
using System.Windows;
using System.Windows.Controls;

namespace Sony.WirelessStudio.Controls
{
    public partial class QLMeter : UserControl, IMeterRunnerContext
    {
        // KERNEL32.DLLをインポートして、GetPrivateProfileIntを使う
        [DllImport("KERNEL32.DLL")]
        public static extern uint GetPrivateProfileInt(
            string lpAppName,
            string lpKeyName,
            int nDefault,
            string lpFileName);

        /// <summary>
        /// Decides once per instance whether redraws go through MeterRunner or run directly; it
        /// cannot change after construction.
        /// </summary>
        private readonly bool IsMeterRunnerUsed = true;

        public QLMeter()
        {
            InitializeComponent();

            // The default of 1 means a missing file or key keeps MeterRunner in use; only a value
            // of exactly 1 enables it, so 0 or 2 both select direct drawing.
            IsMeterRunnerUsed =
                GetPrivateProfileInt("StatusViewer", "MeterRunnerUsed", 1, ".\\Developer.ini") == 0x01;
        }

        public IEnumerable<ushort> QLs
        {
            get
            {
                return (IEnumerable<ushort>)GetValue(QLsProperty);
            }
            set
            {
                SetValue(QLsProperty, value);
            }
        }

        public static readonly DependencyProperty QLsProperty =
            DependencyProperty.Register(
                "QLs",
                typeof(object),
                typeof(QLMeter),
                new FrameworkPropertyMetadata(new List<ushort>(), OnQLsChanged));

        // 呼び出される前提は、IDの配列に変更があったとき
        // またはプロパティに設定が行われたとき
        private static void OnQLsChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var c = d as QLMeter;
            if(c == null)
                return;
            // Collections that do not raise change notifications are drawn once, here, and later
            // edits to them are not seen.
            var ic = c.QLs as INotifyCollectionChanged;
            if(ic == null)
            {
                c.OnQLsCollectionChanged(c.QLs, null);
                return;
            }
            // The weak manager keeps the subscription from holding the collection's listener
            // alive. A handler stays attached to each earlier collection, so the sender check in
            // OnQLsCollectionChanged filters out their events.
            WeakEventManager<INotifyCollectionChanged, NotifyCollectionChangedEventArgs>.AddHandler(
                ic,
                "CollectionChanged",
                c.OnQLsCollectionChanged);

            // 本当は「e.NewValue != e.OldValue」ならOnQLsCollectionChangedを呼べばよいが
            // プロパティを明示して「List<byte>() { 55, 66, 77 }」と初期化すると
            // とにかく同じIDが来ているはずにも関わらずチャレンジLampが点灯しなくなる
            // （おそらくプロパティテーブルのトリックで、DPを初期化したら前回配列を上書きしている）
            c.OnQLsCollectionChanged(ic, null);
        }
        
        private void OnQLsCollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            var QLsArray = sender as IEnumerable<ushort>;
            if (QLsArray == null)
                return;
            // OnQLsChangedで(d as QLMeter).QLsだけではなく
            // OnQLsCollectionChanged(ic, null) を呼んでいるので
            // この状況も発生する：
            // 「(d as QLMeter).QLsとsenderの指しているものが違う」
            if (QLsArray != QLs)
                return;

            // 専用スレッド呼び出し
            if (IsMeterRunnerUsed)
            {
                // The null argument is accepted because OnDraw ignores its parameter.
                MeterRunner.Instance.Add(this, null);
            }
            else //直接ハンドラを使わない環境下用の処理（テスト用途など）
            {
                UpdateUI();
            }
        }

        private void UpdateUI()
        {
            polyline.Points.Clear();

            // Points are right-aligned at Width/9 steps (60/9 ≈ 6.67): four values start at i = 6,
            // giving x = 40, 46.7, 53.3, 60. Only the last ten values enumerated are drawn.
            int i = 10 - QLs.Count();
            if(i < 0)
                i = 0;

            // Skip drops the oldest entries so that, with 13 values, the last 10 are drawn
            // starting from i = 0.
            foreach (var ql in QLs.Skip(Math.Max(0, QLs.Count() - 10)))
            {
                polyline.Points.Add(new Point(polyline.Width / 9 * i++, ConvertQLtoYpos(ql)));
                if(i >= 10)
                    return;
            }
        }

        /// <summary>
        /// Smaller results sit higher, because WPF y grows downward. For example, 5040 or more
        /// gives 0 and 5039 gives 2. 5038 gives 14 - (2/49*98 + 6) = 4, 4940 gives 8, 4939 gives 14
        /// - (11/1463*399 + 3) = 8, and 4540 gives 11. Anything below 4540 gives 14.
        /// </summary>
        private int ConvertQLtoYpos(ushort ql)
        {
            if(ql >= 5040)
                return 0;
            else if(ql == 5039)
                return 2;
            else if(ql >= 4940)
                return (int)(14.0 - ((2.0 / 49.0) * (ql - 4940) + (90.0 / 15.0)));
            else if(ql >= 4540)
                return (int)(14.0 - ((11.0 / 1463.0) * (ql - 4540) + (45.0 / 15.0)));
            else if(ql >= 3540)
                return (int)(14.0 - 0.0);
            else
                return (int)(14.0 - 0.0);
        }

        /// <summary>
        /// メータからの高速呼び出し
        /// </summary>
        public void OnDraw(object param)
        {
            UpdateUI();
        }
    }
}
