/*
 * Holds the ordered list of status viewer pages. The All Tuners page is created first in the
 * constructor at index 0, and editable pages are appended through AddPage up to a limit of 16.
 * Page list changes made after construction happen under lock (this), and PageAdded and
 * PageRemoved are raised only after the lock is released. The selected page is not stored here:
 * each time it is needed, it is looked up as the first page whose IsSelected is true, and channel
 * operations are forwarded to that page. The class also carries frequency-editing flags that views
 * observe through PropertyChanged, three of which act as one-shot triggers.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using Sony.WirelessStudio.Models.Utilities;
using Sony.WirelessStudio.ModelInterfaces;

namespace Sony.WirelessStudio.Models
{
    /// <summary>
    /// Viewer に表示する Page を追加・削除・選択する機能。
    /// Page の実体は StatusViewerPage クラス。<br/>
    /// 
    /// Page は ModelInterface.dll で定義しています。<br/>
    /// Page の Property を変更した場合は
    /// Page クラスの IEditableObject インターフェースの呼び出しが必要。<br/>
    /// 
    /// <code>
    /// IStatusViewerPage page = ...;
    /// page.BeginEdit()
    /// page.Number = 2;
    /// page.EndEdit();
    /// </code>
    /// </summary>
    public class StatusViewerManager : ObservableObject, IStatusViewerManager, IStatusViewerPageProvider, IStatusViewerOperator
    {
        /// <summary>
        /// コンストラクターです
        /// </summary>
        /// <param name="receiverChannelCatalog">受信機チャンネルカタログ</param>
        /// <param name="channelSelection">チャンネル選択インターフェース</param>
        public StatusViewerManager(IReceiverChannelCatalog receiverChannelCatalog, IChannelSelection channelSelection)
        {
            if (receiverChannelCatalog == null)
            {
                throw new ArgumentNullException(nameof(receiverChannelCatalog));
            }
            if (channelSelection == null)
            {
                throw new ArgumentNullException(nameof(channelSelection));
            }

            this.ReceiverChannelCatalog = receiverChannelCatalog;
            this.ChannelSelection = channelSelection;

            // 最初のページは All Tuners Page
            this.Pages = new List<IStatusViewerPage>();
            // Added before any other page so that AllTunersPage can return Pages[0]; AddPage only
            // appends, so new pages never displace it.
            this.Pages.Add(new StatusViewerAllTunersPage(receiverChannelCatalog, channelSelection));
        }

        /// <summary>
        /// StatusViewer のページを管理するリスト
        /// ページを追加、削除するときはここにIStatusViewerPageを追加、削除する。
        /// </summary>
        private List<IStatusViewerPage> Pages { get; set; }

        /// <summary>
        /// Pages 設定後に派生させるものです。
        /// </summary>
        private ReadOnlyCollection<IStatusViewerPage> ReadOnlyPages { get; set; }

        /// <summary>
        /// 受信機チャンネルカタログです。
        /// </summary>
        private IReceiverChannelCatalog ReceiverChannelCatalog { get; }

        /// <summary>
        /// チャンネル選択インターフェースです。
        /// </summary>
        private IChannelSelection ChannelSelection { get; }

        /// <summary>
        /// 追加が可能かどうか
        /// </summary>
        private bool CanAddPage
        {
            get
            {
                // Counts only pages whose IsEditable is true, so the All Tuners page counts only
                // if it reports itself editable; once 16 editable pages exist, AddPage returns
                // null.
                return GetNumberOfEditablePages() < 16;
            }
        }

        /// <summary>
        /// メインページの表示を変更するかどうかのフラグ
        /// </summary>
        private bool freqEditing;
        public bool FreqEditing
        {
            get { return freqEditing; }
            set
            {
                if (this.freqEditing != value)
                {
                    this.freqEditing = value;
                    // Raised only on a real change, so setting the same value twice notifies once.
                    RaisePropertyChanged(nameof(FreqEditing));
                }
            }
        }

        /// <summary>
        /// 周波数をアップキーで変更するかどうかのフラグ
        /// </summary>
        private bool freqEditUpFlag;
        public bool FreqEditUpFlag
        {
            get
            {
                return freqEditUpFlag;
            }

            set
            {
                // Acts as a one-shot trigger. Only a false-to-true assignment passes, and the true
                // value is visible to PropertyChanged handlers while they run. The field is then
                // set back to false, so the getter reads false outside the notification and each
                // later assignment of true raises the event again. Assigning false is ignored.
                if (freqEditUpFlag || freqEditUpFlag == value)
                {
                    return;
                }
                freqEditUpFlag = value;
                RaisePropertyChanged(nameof(FreqEditUpFlag));
                freqEditUpFlag = false;
            }
        }

        /// <summary>
        /// 周波数をダウンキーで変更するかどうかのフラグ
        /// </summary>
        private bool freqEditDownFlag;
        public bool FreqEditDownFlag
        {
            get
            {
                return freqEditDownFlag;
            }

            set
            {
                // Same one-shot pulse as FreqEditUpFlag: assigning true raises PropertyChanged
                // once, and the flag then returns to false.
                if (freqEditDownFlag || freqEditDownFlag == value)
                {
                    return;
                }
                freqEditDownFlag = value;
                RaisePropertyChanged(nameof(FreqEditDownFlag));
                freqEditDownFlag = false;
            }
        }

        /// <summary>
        /// 周波数をエンターキーで変更するかどうかのフラグ
        /// </summary>
        private bool freqEditEnterFlag;
        public bool FreqEditEnterFlag
        {
            get
            {
                return freqEditEnterFlag;
            }

            set
            {
                // Same one-shot pulse as the other key flags.
                if (freqEditEnterFlag || freqEditEnterFlag == value)
                {
                    return;
                }
                freqEditEnterFlag = value;
                RaisePropertyChanged(nameof(FreqEditEnterFlag));
                freqEditEnterFlag = false;
            }
        }

        /// <summary>
        /// 周波数リストを編集中のフラグ
        /// </summary>
        private bool freqListEntered;
        public bool IsFreqListEntered
        {
            get { return this.freqListEntered; }
            set
            {
                // Unlike the other flags, changing this one raises no PropertyChanged, so
                // observers must read it rather than listen for it.
                if (freqListEntered != value)
                {
                    this.freqListEntered = value;
                }
            }
        }

        /// <summary>
        /// 編集できるページ数を取得する
        /// </summary>
        /// <returns>編集できるページ数</returns>
        private int GetNumberOfEditablePages()
        {
            // Enumerates Pages directly; it is reached through CanAddPage, whose callers in this
            // class hold lock (this).
            int number = 0;
            foreach (var page in this.Pages)
            {
                if (page.IsEditable)
                {
                    ++number;
                }
            }
            return number;
        }

        /// <summary>
        /// ページを削除する
        /// </summary>
        /// <param name="page">削除するページ</param>
        /// <returns>削除されたかどうか</returns>
        private bool RemovePage(IStatusViewerPage page)
        {
            // ページが見つからなかった場合は、何もせず false を戻す。
            int index = this.Pages.IndexOf(page);
            // A missing page is left untouched; CleanupUtility.Cleanup runs only for a page
            // actually taken out of the list.
            if (index < 0)
            {
                return false;
            }

            // リストから削除する
            this.Pages.RemoveAt(index);
            // Cleanup runs after removal from the list and still under the caller's lock, before
            // PageRemoved reaches handlers, so handlers receive a page that has already been
            // cleaned up.
            CleanupUtility.Cleanup(page);

            return true;
        }

        /// <summary>
        /// 周波数編集フラグをリセットする
        /// </summary>
        public void FreqEditingReset()
        {
            // Writes the field directly instead of using the setter, so no PropertyChanged is
            // raised for FreqEditing.
            this.freqEditing = false;
        }

        #region IStatusViewerManager members

        /// <summary>
        /// ページの追加が可能かどうか
        /// </summary>
        bool IStatusViewerManager.CanAddPage
        {
            get
            {
                // Takes the lock so the count is not read while another thread adds or removes
                // pages.
                lock (this)
                {
                    return this.CanAddPage;
                }
            }
        }

        /// <summary>
        /// Add Page ですでがイベントです。
        /// </summary>
        public event EventHandler<GenericEventArgs<IStatusViewerPage>> PageAdded;

        /// <summary>
        /// Remove Page ですでがイベントです。
        /// </summary>
        public event EventHandler<GenericEventArgs<IStatusViewerPage>> PageRemoved;

        /// <summary>
        /// Page Name change ですでがイベントです。
        /// </summary>
        public event EventHandler<EventArgs> PageNameChanged;

        /// <summary>
        /// ページを追加する。
        /// </summary>
        /// <param name="pageName">ページ名</param>
        IStatusViewerPage IStatusViewerManager.AddPage(string pageName)
        {
            if (pageName == null)
            {
                throw new ArgumentNullException(nameof(pageName));
            }

            // 作成して、
            StatusViewerPage newPage = null;
            lock (this)
            {
                // When the editable-page limit is reached, null is returned and no event is
                // raised, so callers must check the result.
                if (!this.CanAddPage)
                {
                    return null;
                }

                // The name is set in the initializer, before the page is added to the list or
                // announced.
                newPage = new StatusViewerPage(this.ChannelSelection, this.ReceiverChannelCatalog, this)
                {
                    Name = pageName
                };
                // Appended at the end, so pages keep their creation order after the All Tuners
                // page.
                this.Pages.Add(newPage);
            }

            // リストに追加し、イベントを発生する。
            this.PageAdded?.Invoke(this, new GenericEventArgs<IStatusViewerPage>(newPage));
            return newPage;
        }

        /// <summary>
        /// ページを削除する。
        /// All Tuners Page の場合は削除できません。
        /// </summary>
        /// <param name="page">削除するページ</param>
        /// <returns>削除に成功したかどうか</returns>
        bool IStatusViewerManager.RemovePage(IStatusViewerPage page)
        {
            if (page == null)
            {
                throw new ArgumentNullException(nameof(page));
            }

            // ページの削除に失敗した場合
            // これ以上何もせず、 false を戻す。
            lock (this)
            {
                if (!this.RemovePage(page))
                {
                    return false;
                }
            }

            // ページが削除された場合は、イベントを発生する
            this.PageRemoved?.Invoke(this, new GenericEventArgs<IStatusViewerPage>(page));
            return true;
        }

        /// <summary>
        /// 編集可能なページをすべて削除します。
        /// </summary>
        void IStatusViewerManager.RemoveAllEditablePages()
        {
            // ページ削除ごとのイベント通知は、効率が悪いので、
            // 一時リストに、削除したページを格納し、リストのすべての
            // ロックがはずれたら、出す。

            List<IStatusViewerPage> removedPages = new List<IStatusViewerPage>();
            lock (this)
            {
                // FindAll takes a snapshot first, because RemovePage removes from Pages, and
                // removing from a list while a foreach enumerates it throws
                // InvalidOperationException.
                List<IStatusViewerPage> editablePages = this.Pages.FindAll(page => page.IsEditable);

                foreach (IStatusViewerPage page in editablePages)
                {
                    if (this.RemovePage(page))
                    {
                        removedPages.Add(page);
                    }
                }
            }

            // One PageRemoved is raised per removed page, in list order, and only after the lock
            // is released.
            foreach (IStatusViewerPage page in removedPages)
            {
                this.PageRemoved?.Invoke(this, new GenericEventArgs<IStatusViewerPage>(page));
            }
        }

        /// <summary>
        /// IsSelected=true である StatusViewerPage を探す
        /// </summary>
        /// <returns>IsSelected=trueである StatusViewerPage </returns>
        public IStatusViewerPage FindSelectedPage()
        {
            // Takes no lock itself: public callers read Pages without it, while the locked callers
            // in this class already hold it. If several pages are selected, the first in list
            // order wins.
            foreach (var page in this.Pages)
            {
                if (page.IsSelected)
                {
                    return page;
                }
            }

            return null;
        }

        /// <summary>
        /// 選択されたページ。
        /// </summary>
        public IStatusViewerPage SelectedPage
        {
            get
            {
                return this.FindSelectedPage();
            }
        }

        /// <summary>
        /// 選択されたページのインデックスを取得する。
        /// </summary>
        /// <returns>選択されたページのインデックス</returns>
        int IStatusViewerManager.GetSelectedPageIndex()
        {
            // With no selected page the result is 0, the same index as the All Tuners page.
            if (this.FindSelectedPage() == null)
            {
                return 0;
            }
            else
            {
                return this.Pages.IndexOf(this.FindSelectedPage());
            }
        }

        /// <summary>
        /// 選択されたページの PropertyChanged イベントを送る。
        /// </summary>
        void IStatusViewerManager.OnSelectedPageChanged()
        {
            // Lets callers signal a selection change, since SelectedPage is computed on each read
            // and has no setter of its own to raise the notification.
            this.RaisePropertyChanged(nameof(SelectedPage));
        }

        MainDisplay currentMainDisplay;

        public MainDisplay CurrentMainDisplay
        {
            get { return currentMainDisplay; }
            set
            {
                if (currentMainDisplay != value)
                {
                    // Notifies only when the main display actually changes.
                    currentMainDisplay = value;
                    this.RaisePropertyChanged(nameof(CurrentMainDisplay));
                }
            }
        }

        /// <summary>
        /// Page の名前が変更された場合に呼び出してくだささい。<br/>
        /// PageNameChanged イベントを発生させます。
        /// </summary>
        void IStatusViewerManager.OnPageNameChanged()
        {
            // Handlers receive null as the EventArgs, not EventArgs.Empty.
            this.PageNameChanged?.Invoke(this, null);
        }

        #endregion

        #region IStatusViewerPageProvider members

        /// <summary>
        /// 全ページ
        /// </summary>
        IEnumerable<IStatusViewerPage> IStatusViewerPageProvider.Pages
        {
            get
            {
                lock (this)
                {
                    // The read-only wrapper is created once and wraps the live Pages list rather
                    // than a copy, so later adds and removes show through it.
                    if (this.ReadOnlyPages == null)
                    {
                        this.ReadOnlyPages = new ReadOnlyCollection<IStatusViewerPage>(this.Pages);
                    }
                    return this.ReadOnlyPages;
                }
            }
        }

        #endregion

        #region IStatusViewerOperator members

        /// <summary>
        /// All Tuners ページ。
        /// </summary>
        public IStatusViewerPage AllTunersPage
        {
            get
            {
                lock (this)
                {
                    // 最初の Page が All Tuners Page ですよ。
                    return this.Pages[0];
                }
            }
        }

        /// <summary>
        /// 選択されたチャンネルの追加ができるかどうか
        /// </summary>
        /// <returns>選択されたチャンネルの追加ができるかどうか</returns>
        bool IStatusViewerOperator.CanAddSelectedChannels()
        {
            lock (this)
            {
                // Both operator calls hold the lock around the lookup and the forwarded call, so
                // the page list cannot change between finding the selected page and using it.
                IStatusViewerPage page = this.FindSelectedPage();
                if (page == null)
                {
                    // With no selected page, nothing can be added.
                    return false;
                }
                return page.CanAddSelectedChannels();
            }
        }

        /// <summary>
        /// 選択されたチャンネルを追加する。
        /// ページが選択されていない場合は true で返す。
        /// </summary>
        /// <returns>選択されたチャンネルを追加できたかどうか</returns>
        bool IStatusViewerOperator.AddSelectedChannels()
        {
            lock (this)
            {
                IStatusViewerPage page = this.FindSelectedPage();
                if (page == null)
                {
                    return true;
                }
                return page.AddSelectedChannels();
            }
        }

        #endregion
    }
}
