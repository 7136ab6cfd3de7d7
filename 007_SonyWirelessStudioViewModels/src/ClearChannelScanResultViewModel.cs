/*
 * Backs the clear-channel scan result view. It holds a copy of the list items and the initially
 * selected index, and its OK and Cancel commands record the user's choice in UserAction. Neither
 * command validates ClearChannelSelectedIndex or does anything besides logging and setting
 * UserAction, so any outcome has to be read from these properties.
 */
#nullable enable
using System.Collections.Generic;
using Sony.WirelessStudio.Toolkit;
using GalaSoft.MvvmLight.CommandWpf;
using Sony.WirelessStudio.ViewModels.Utilities;
using System.Windows.Input;

namespace Sony.WirelessStudio.ViewModels
{
    /// <summary>
    /// クリアチャンネルスキャン結果
    /// </summary>
    public class ClearChannelScanResultViewModel : ViewModelBase
    {
        private static readonly log4net.ILog Log = LogUtility.GetLogger(System.Reflection.MethodInfo.GetCurrentMethod().DeclaringType);
        private static readonly log4net.ILog LogOP = LogUtility.GetLoggerOP(System.Reflection.MethodInfo.GetCurrentMethod().DeclaringType);

        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="listItems"></param>
        /// <param name="indexOfSelectedChannel"></param>
        public ClearChannelScanResultViewModel(
            IEnumerable<string> listItems,
            int indexOfSelectedChannel)
        {
            // The items are copied into a new list, so the source sequence is enumerated once and
            // later changes to it are not seen. A null sequence throws at the foreach.
            this.ClearChannelListItems = new List<string>();

            // クリアチャンネルリストのための項目ソース
            foreach (var item in listItems)
            {
                this.ClearChannelListItems.Add(item);
            }
            RaisePropertyChanged(nameof(this.ClearChannelListItems));

            // クリアチャンネルリストの初期選択番号を指定する
            this.ClearChannelSelectedIndex = indexOfSelectedChannel;
            // The index is stored without a range check, so -1 or a value past the end of the list
            // passes through as given.
            RaisePropertyChanged(nameof(ClearChannelSelectedIndex));
        }

        /// <summary>クリアチャンネルリスト項目 を取得します。</summary>
        public List<string> ClearChannelListItems { get; }

        /// <summary>ユーザーが選択した行為 を設定／取得します。</summary>
        public CommonUserAction UserAction { get; set; }

        /// <summary>指定したクリアチャンネルを選択　を 設定／取得します。</summary>
        public int ClearChannelSelectedIndex { get; set; }


        /// <summary>
        /// 結果表示のOKボタンがクリックされたときの処理 (checked)
        /// </summary>
        public ICommand ClearChannelScanResultOK
        {
            get
            {
                // Each access builds a new command whose CanExecute is always true; the Cancel
                // command below follows the same pattern.
                return new RelayCommand
                (
                    () =>
                    {
                        LogOP.Info("@OPERATION Clear Channel/OK");

                        this.UserAction = CommonUserAction.OK;
                    },
                    () =>
                    {
                        return true;
                    },
                    false
                );
            }
        }

        /// <summary>
        /// 結果表示のキャンセルボタンがクリックされたときの処理 (checked)
        /// </summary>
        public ICommand ClearChannelScanResultCancel
        {
            get
            {
                return new RelayCommand
                (
                    () =>
                    {
                        LogOP.Info("@OPERATION Clear Channel/Cancel");

                        this.UserAction = CommonUserAction.Cancel;
                    },
                    () =>
                    {
                        return true;
                    },
                    false
                );
            }
        }
    }
}
