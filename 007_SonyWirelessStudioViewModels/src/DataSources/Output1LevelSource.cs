/*
 * Exposes the AUDIO OUT1 level as a list of integer steps with a selected index, plus a display
 * form and an edit form of the selection. The Value setter normalizes typed text: a LINE or MIC
 * prefix maps to a fixed number, a dBu suffix is stripped, and the resulting integer selects the
 * matching step or, failing that, a nearby one. ValueForEdit applies the same mapping when read,
 * so edited text maps back to the same step. Up and Down step the index, and both text properties
 * are re-announced after every selection change, whether from the UI or internal.
 */
using log4net;
using Sony.WirelessStudio.ViewModels.Constants;
using Sony.WirelessStudio.ViewModels.Utilities;
using System.Reflection;
using System.Windows.Input;
using Sony.WirelessStudio.ModelInterfaces;
using GalaSoft.MvvmLight.CommandWpf;

namespace Sony.WirelessStudio.ViewModels.DataSources
{
    /// <summary>
    /// AUDIO OUT1 のデバイスプロパティソース。
    /// </summary>
    public class Output1LevelSource : DevicePropertyItemsSourceBase<int, Output1LevelSourceItem>
    {
        /// <summary>
        /// LogOP records the user operations issued by the Up and Down commands.
        /// </summary>
        private static readonly ILog Log = LogUtility.GetLogger(MethodInfo.GetCurrentMethod().DeclaringType);
        private static readonly ILog LogOP = LogUtility.GetLoggerOP(MethodInfo.GetCurrentMethod().DeclaringType);

        /// <summary>
        /// Serves both as the starting value for parsing and as the integer carried by the
        /// no-function item.
        /// </summary>
        private static int InvalidValue = 0;

        #region コンストラクタ

        /// <summary>
        /// 指定した <see cref="IReceiverChannel"/> から、このソースが利用する
        /// デバイスプロパティを取得し、初期化する。
        /// </summary>
        /// <param name="receiverChannel">
        /// このクラスが利用する <see cref="IReceiver.GetProperty(string)"/>
        /// で得られるデバイスプロパティを持つ <see cref="IReceiverChannel"/>。
        /// </param>
        public Output1LevelSource(IReceiverChannel receiverChannel)
            : base(receiverChannel.GetProperty(RXPropertyIDs.Output1Level) as ISelectableDeviceProperty<int>, true)
        {}

        /// <summary>
        /// 指定したプロパティを使用して、<see cref="Output1LevelSource"/>
        /// クラスの新しいインスタンスを初期化します。
        /// </summary>
        /// <param name="deviceProperty">出力レベルのデバイスプロパティ。</param>
        public Output1LevelSource(ISelectableDeviceProperty<int> deviceProperty)
            : base(deviceProperty, true)
        {}

        /// <summary>
        /// 現在選択されている表示文字列。
        /// 数値に変換できない値の場合は設定は反映されない。
        /// </summary>
        public string Value 
        { 
            get {
                var selectedItem = SelectedItem;
                return null == selectedItem ? string.Empty : selectedItem.StringValue;
            }
            set {
                // The checks run in order, so text starting with "LINE" maps to -12 even if it
                // also ends with "dBu"; "-20dBu" becomes "-20".
                if (value.StartsWith("LINE")) {
                    value = "-12";
                }
                else if (value.StartsWith("MIC")) {
                    value = "-58";
                }else if (value.EndsWith("dBu")) {
                    value = value.Remove(value.LastIndexOf("dBu"));
                }

                var intValue = InvalidValue;
                // Text that is still not an integer after mapping, such as "abc", leaves the
                // selection unchanged.
                if (!int.TryParse(value, out intValue)) return;

                int index = 0;
                // An exact match wins at once; for example -20 selects the step whose Value is -20
                // and returns.
                foreach (var item in Items) {
                    if (intValue == item.Value) {
                        SelectedIndex = index;
                        return;
                    }
                    index++;
                }

                // Assumes Items is ascending and not empty: below the first value selects the
                // lowest, anything else not found selects the highest step not above it, so 5
                // between two steps goes to the lower of the two.
                if (intValue < Items[0].Value) {
                    SelectedIndex = 0;
                }
                else {
                    int nearest = 0;
                    for (int i = 0; i < Items.Count; i++) {
                        if (Items[i].Value <= intValue) nearest = i;
                    }
                    SelectedIndex = nearest;
                }
            }
        }

        public string ValueForEdit {
            get {
                var selectedItem = SelectedItem;

                // No selection gives an empty string, as the Value getter does.
                if (null == selectedItem) return string.Empty;

                // Mirrors the Value setter, so a LINE item reads as "-12", a MIC item as "-58",
                // and "-20dBu" as "-20".
                if (selectedItem.StringValue.StartsWith("LINE")) {
                    return "-12";
                }
                if (selectedItem.StringValue.StartsWith("MIC")) {
                    return "-58";
                }
                if (selectedItem.StringValue.EndsWith("dBu")) {
                    return selectedItem.StringValue.Remove(selectedItem.StringValue.LastIndexOf("dBu"));
                }
                return selectedItem.StringValue;
            }
            set {
                // Edits go through the same normalization and step search as Value.
                Value = value;
            }
        }

        /// <summary>
        /// Output1 Level 設定部の上ボタン実行処理。
        /// </summary>
        public ICommand UpCommand {
            get {
                // Each read of the property builds a new command instance.
                return new RelayCommand(() => {
                    LogOP.Info("@OPERATION Output1LevelSource/Up" );
                    var nextIndex = SelectedIndex + 1;
                    // At the last step the command does nothing; from index -1 it moves to the
                    // first item.
                    if (nextIndex < Items.Count) {
                        SelectedIndex = nextIndex;
                    }
                });
            }
        }

        /// <summary>
        /// Output1 Level 設定部の下ボタン実行処理。
        /// </summary>
        public ICommand DownCommand {
            get {
                return new RelayCommand(() => {
                    LogOP.Info("@OPERATION Output1LevelSource/Down" );
                    var nextIndex = SelectedIndex - 1;
                    // The lower bound stops the index at 0; the upper check keeps an out-of-range
                    // index from being selected.
                    if (0 <= nextIndex && nextIndex < Items.Count) {
                        SelectedIndex = nextIndex;
                    }
                });
            }
        }

        #endregion

        #region DevicePropertyItemsSourceBase の実装オーバーライド

        /// <summary>
        /// 指定した値を表示するリスト要素を生成する。
        /// </summary>
        /// <param name="value">リスト要素で表示する値。</param>
        /// <returns>生成したリスト要素。</returns>
        protected override Output1LevelSourceItem CreateItemFor(int value)
        { 
            // The display text is fixed when the item is created, from
            // Output1LevelUtility.ToDisplayString.
            return new Output1LevelSourceItem(value, Output1LevelUtility.ToDisplayString(value));
        }

        /// <summary>
        /// 指定した値を表示する値を持たないリスト要素を生成する。
        /// </summary>
        /// <returns>生成したリスト要素。</returns>
        protected override Output1LevelSourceItem CreateItemForNoFunction()
        {
            // The no-function item carries InvalidValue, 0, with the no-function text.
            return new Output1LevelSourceItem(InvalidValue, CommonConstants.NoFunction);
        }
 
        /// <summary>
        /// リストの中で指定した値を表示しているリスト要素かどうか判断する。
        /// </summary>
        /// <param name="item">判定するリスト要素。</param>
        /// <param name="value">値。</param>
        /// <returns>指定した値を表示しているリスト要素なら真、そうでなければ偽。</returns>
        protected override bool ItemIsForValue(Output1LevelSourceItem item, int value)
        {
            return item.Value == value;
        }

        /// <summary>
        /// 指定したリスト要素が表示している値を取得する。
        /// </summary>
        /// <param name="item">任意のリスト要素。</param>
        /// <returns>指定したリスト要素が表示している値。</returns>
        protected override int ValueFor(Output1LevelSourceItem item)
        {
            return item.Value;
        }

        /// <summary>
        /// UIスレッドで利用者の選択が変更された後に呼ばれる。
        /// </summary>
        protected override void OnUISelectionChanged()
        {
            base.OnUISelectionChanged();
            // Value and ValueForEdit both read SelectedItem, so both are raised after every
            // selection change.
            RaisePropertyChanged(() => Value);
            RaisePropertyChanged(() => ValueForEdit);
        }

        /// <summary>
        /// システムが内的理由で選択を変更した後に呼ばれる。
        /// </summary>
        protected override void OnInternalSelectionChanged()
        {
            // Raises the same pair for selection changes not made by the user.
            base.OnInternalSelectionChanged();
            RaisePropertyChanged(() => Value);
            RaisePropertyChanged(() => ValueForEdit);
        }

        #endregion
    }
}
