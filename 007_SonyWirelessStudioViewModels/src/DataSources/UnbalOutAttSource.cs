/*
 * Selectable list of unbalanced output attenuation steps for a receiver channel, with text entry
 * and step buttons. The base class holds Items and the selection. Value and ValueForEdit read the
 * selected item's text, while their setters parse typed text into a number and pick the item with
 * the nearest value. UpCommand and DownCommand move the selection one step within Items. Both
 * selection callbacks re-raise Value and ValueForEdit because each is read from SelectedItem.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using System.Windows.Input;
using System.Runtime.CompilerServices;
using GalaSoft.MvvmLight.CommandWpf;
using Sony.WirelessStudio.ModelInterfaces;
using Sony.WirelessStudio.ViewModels.Constants;
using Sony.WirelessStudio.ViewModels.Utilities;
using log4net;

namespace Sony.WirelessStudio.ViewModels.DataSources
{
    /// <summary>
    /// UnbalOutAttを扱うデータソース
    /// </summary>
    public class UnbalOutAttSource : DevicePropertyItemsSourceBase<int, UnbalOutAttSourceItem>
    {
        /// <summary>
        /// コンストラクター
        /// </summary>
        /// <param name="receiverChannel">レシーバーチャンネル</param>
        public UnbalOutAttSource(IReceiverChannel receiverChannel)
            : base(receiverChannel.GetProperty(RXPropertyIDs.UnbalOutAtt) as ISelectableDeviceProperty<int>, true)
        {
        }

        /// <summary>
        /// コンストラクター
        /// </summary>
        /// <param name="deviceProperty">Unbaloutデバイスプロパティ</param>
        public UnbalOutAttSource(ISelectableDeviceProperty<int> deviceProperty)
            : base(deviceProperty, true)
        {
        }

        /// <summary>
        /// 入力件Unbalの値
        /// </summary>
        public string Value
        {
            get
            {
                UnbalOutAttSourceItem item = SelectedItem;

                // When nothing is selected, the result is an empty string rather than null.
                if (item == null)
                {
                    return string.Empty;
                }

                return item.StringValue;
            }
            set
            {
                // The raw text is kept before parsing, so MessageText holds what was typed even
                // when parsing later gives up.
                MessageText = value;
                // Only a "dB" that comes after the first character is cut. Remove drops it and
                // everything after it, so "12dB" becomes "12", while a leading "dB" is left in
                // place and the parse below fails.
                if(value.LastIndexOf("dB") > 0)
                {
                    value = value.Remove(value.LastIndexOf("dB"));
                    MessageText = value;
                }

                int result = InvalidValue;
                
                // Text that is not an integer leaves the selection as it is. int.TryParse with its
                // default styles accepts surrounding spaces, so the "12 " left over from "12 dB"
                // still parses.
                if (!int.TryParse(value, out result))
                {
                    return;
                }

                // Negative numbers are ignored, which also means typing can never choose the
                // NoFunction item, whose value is -1.
                if (result < 0)
                {
                    return;
                }

                // The scan expects Items to be in ascending Value order; it stops at the first
                // exact match or at the first item larger than the input.
                int i = 0;
                foreach (UnbalOutAttSourceItem item in Items)
                {
                    if (result == item.Value)
                    {
                        SelectedIndex = i;
                        return;
                    }
                    else if (result < item.Value)
                    {
                        // If the first item is already larger than the input, nothing is selected
                        // yet. The loop moves on, and at the next item the negative lessError
                        // selects index 0.
                        if (i > 0)
                        {
                            int nearLess = i - 1;
                            int nearOver = i;
                            int lessError = result - Items[nearLess].Value;
                            int overError = Items[nearOver].Value - result;
                            // Picks the closer neighbour, and a tie goes to the larger one. For
                            // example, with items 0, 3 and 6, an input of 4 gives errors 1 and 2
                            // and selects 3, while an input of 5 selects 6. With items 0 and 4, an
                            // input of 2 ties and selects 4.
                            SelectedIndex = lessError < overError ? nearLess : nearOver;
                            return;
                        }
                    }

                    ++i;
                }

                // Reached when the input is larger than every item, so the largest step is chosen;
                // with an empty Items this sets -1.
                SelectedIndex = Items.Count - 1;
            }
        }

        /// <summary>
        /// InputGainEdit用の値
        /// </summary>
        public string ValueForEdit
        {
            get
            {
                UnbalOutAttSourceItem item = SelectedItem;

                if (item == null)
                {
                    return string.Empty;
                }
                // Strips the "dB" suffix by the same rule as the Value setter, so only the number
                // is left for editing.
                if (item.StringValue.LastIndexOf("dB") > 0)
                {
                    return item.StringValue.Remove(item.StringValue.LastIndexOf("dB"));
                }
                return item.StringValue;
            }
            set 
            {
                // Forwards to Value, so edited text goes through the same parsing and nearest-step
                // selection.
                Value = value;
            }
        }

        /// <summary>
        /// UpCommand
        /// </summary>
        public ICommand UpCommand
        {
            get
            {
                return new RelayCommand(() =>
                {
                    LogOP.Info("@OPERATION UnbaloutAttSource/Up");
                    int nextIndex = SelectedIndex + 1;
                    // Bounded by Items.Count, so Up at the last step does nothing.
                    if (nextIndex < Items.Count)
                    {
                        SelectedIndex = nextIndex;
                    }
                });
            }
        }

        /// <summary>
        /// DownCommand
        /// </summary>
        public ICommand DownCommand
        {
            get
            {
                return new RelayCommand(() =>
                {
                    LogOP.Info("@OPERATION UnbaloutAttSource/Down");
                    int nextIndex = SelectedIndex - 1;
                    // The lower bound stops Down at the first step, and the upper check keeps the
                    // index within Items.
                    if (0 <= nextIndex && nextIndex < Items.Count)
                    {
                        SelectedIndex = nextIndex;
                    }
                });
            }
        }

        /// <summary>
        /// 値から選択肢オブジェクトを作成
        /// </summary>
        /// <param name="value">値</param>
        /// <returns>選択肢オブジェクト</returns>
        protected override UnbalOutAttSourceItem CreateItemFor(int value)
        {
            return new UnbalOutAttSourceItem(value, ValueToString(value));
        }

        /// <summary>
        /// NoFunctionの選択肢アイテムの作成
        /// </summary>
        /// <returns>アイテム</returns>
        protected override UnbalOutAttSourceItem CreateItemForNoFunction()
        {
            return new UnbalOutAttSourceItem(InvalidValue, CommonConstants.NoFunction);
        }

        /// <summary>
        /// アイテムが値かどうか
        /// </summary>
        /// <param name="item">アイテム</param>
        /// <param name="value">値</param>
        /// <returns>同じならtrue</returns>
        protected override bool ItemIsForValue(UnbalOutAttSourceItem item, int value)
        {
            return item.Value == value;
        }

        /// <summary>
        /// 選択肢アイテムから値の取得
        /// </summary>
        /// <param name="item">アイテム</param>
        /// <returns>値</returns>
        protected override int ValueFor(UnbalOutAttSourceItem item)
        {
            return item.Value;
        }

        /// <summary>
        /// UI上の選択が変更されたときに呼ばれるメソッド
        /// Valueのバインディング更新してやる必要があるので
        /// </summary>
        protected override void OnUISelectionChanged()
        {
            base.OnUISelectionChanged();
            // Value and ValueForEdit are both read from SelectedItem, so both must be re-raised
            // when the user changes the selection.
            RaisePropertyChanged("Value");
            RaisePropertyChanged("ValueForEdit");
        }
        /// <summary>
        /// 内部的な選択が変更されたときに呼ばれるメソッド
        /// こちらもValueのバインディングを更新してやるためにつくる
        /// ゲインをコードで選択した場合などに使う
        /// </summary>
        protected override void OnInternalSelectionChanged()
        {
            base.OnInternalSelectionChanged();

            // The same two properties are re-raised for selections changed from code rather than
            // from the UI.
            RaisePropertyChanged("Value");
            RaisePropertyChanged("ValueForEdit");
        }

        /// <summary>
        /// UnbalOutAttの値を文字列に変換する
        /// </summary>
        /// <param name="value"></param>
        /// <returns></returns>
        private static string ValueToString(int value)
        {
            return AttUtility.ToDisplayString(value);
        }

        private static readonly ILog Log = LogUtility.GetLogger(System.Reflection.MethodBase.GetCurrentMethod().DeclaringType);
        private static readonly ILog LogOP = LogUtility.GetLoggerOP(System.Reflection.MethodBase.GetCurrentMethod().DeclaringType);
        /// <summary>
        /// Serves as the starting value for the parse result and as the value carried by the
        /// NoFunction item.
        /// </summary>
        private static readonly int InvalidValue = -1;

        /// <summary>
        /// Editに直接書き込まれた値
        /// Unbalout.Valueではdb付に加工されてしまうので直値を保持しておく
        /// </summary>
        public string MessageText { get; set; }
    }

    /// <summary>
    /// <see cref="UnbalOutAttSource"/> 用の選択肢アイテムクラス
    /// </summary>
    public class UnbalOutAttSourceItem : ItemsSourceItemBase<int>
    {
        private string stringValue;

        /// <summary>
        /// コンストラクター
        /// </summary>
        /// <param name="value">値</param>
        /// <param name="stringValue">文字列値</param>
        public UnbalOutAttSourceItem(int value, string stringValue)
            : base(value)
        {
            this.stringValue = stringValue;
        }

        /// <summary>
        /// 文字列値
        /// </summary>
        public override string StringValue
        {
            get
            {
                return stringValue;
            }
        }
    }
}
