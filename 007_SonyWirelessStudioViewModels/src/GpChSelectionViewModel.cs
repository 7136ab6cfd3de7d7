/*
 * Backs a dialog where the user assigns a group and channel to each receiver channel, one at a
 * time, and then applies all assignments to the devices. Only receiver channels that have a
 * receiver, a band, a band block and a GP/CH property are kept. Both initialization passes use
 * that same filter, so index i in ReceiverItems, GroupAndChannelPropertyList,
 * GroupPropertySourceList and ChannelPropertySourceList refers to the same receiver channel.
 * SelectedReceiverItemIndex drives which group and channel sources the view shows; -1 means no row
 * is selected. Assign fills the selected row and moves to the next one. OK runs a background task
 * that writes every assigned row to its device while a progress window is shown.
 */
using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.CommandWpf;
using GalaSoft.MvvmLight.Messaging;
using Sony.WirelessStudio.ModelInterfaces;
using Sony.WirelessStudio.Toolkit;
using Sony.WirelessStudio.ViewModels.DataSources;
using Sony.WirelessStudio.ViewModels.DataSources.Ex;
using Sony.WirelessStudio.ViewModels.Extensions;
using Sony.WirelessStudio.ViewModels.Messaging;
using Sony.WirelessStudio.ViewModels.Utilities;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Windows;
using System.Windows.Input;

namespace Sony.WirelessStudio.ViewModels {
	/// <summary>
	/// GpChSelectionWindow の VM。
	/// </summary>
	public class GpChSelectionViewModel : ViewModelBase {
		#region Logger
		private static readonly log4net.ILog LogOP = LogUtility.GetLoggerOP(MethodBase.GetCurrentMethod().DeclaringType);
		#endregion // Logger

		#region Struct

		/// <summary>
		/// A group index paired with its display name; ToString returns the name so list controls
		/// can show it directly.
		/// </summary>
		public struct GroupItem {
			public GroupItem(ushort groupIndex, string groupName) {
				this.GroupIndex = groupIndex;
				this.GroupName = groupName;
			}

			public ushort GroupIndex { get; }

			public string GroupName { get; }

			public override string ToString() {
				return this.GroupName;
			}
		}

		#endregion // Struct

		#region Class

		/// <summary>
		/// One dialog row per accepted receiver channel. The receiver, channel name, band and band
		/// block are copied in once at construction. Group and Channel stay null until Assign fills
		/// them, and OnOK skips any row whose Channel is null.
		/// </summary>
		public class ReceiverItem : ObservableObject {
			private string gpChFreqName;

			public ReceiverItem(IReceiver receiver, string channelName, BandInfo bandInfo, BandBlockInfo bandBlockInfo) {
				this.Receiver = receiver;
				this.ReceiverName = receiver.Name;
				this.ChannelName = channelName;
				this.BandCode = bandInfo.Code;
				this.BandName = bandInfo.Name;
				this.BandBlockCode = bandBlockInfo.Code;
				this.BandBlockName = bandBlockInfo.Name;
				// Starts empty so an unassigned row shows a blank GP/CH cell.
				this.gpChFreqName = string.Empty;
			}

			public IReceiver Receiver { get; }

			public string ReceiverName { get; }

			public string ChannelName { get; }

			public BandBlockCode BandBlockCode { get; }

			public string BandBlockName { get; }

			public BandCode BandCode { get; }

			public string BandName { get; }

			public IChannelPlanGroup Group { get; set; }

			public IChannelPlanChannel Channel { get; set; }

			public string GpChFreqName {
				get {
					return this.gpChFreqName;
				}
				set {
					if (this.gpChFreqName != value) {
						this.gpChFreqName = value;
						RaisePropertyChanged(nameof(GpChFreqName));
					}
				}
			}
		}

		#endregion // Class

		#region field & Property

		/// <summary>
		/// The constructor's full input list, including entries the filter later drops; it is not
		/// index-aligned with ReceiverItems.
		/// </summary>
		private List<IReceiverChannel> ReceiverChannels { get; }

		/// <summary>
		/// Index-aligned with ReceiverItems; OnOK calls ChangeData on entry i for row i.
		/// </summary>
		private List<IGroupAndChannelProperty> GroupAndChannelPropertyList { get; set; }

		/// <summary>
		/// Previews whose Group and Channel back the source objects at the same index.
		/// </summary>
		private List<IGroupAndChannelPreview> GroupAndChannelPreviewList { get; set; }

		private List<GroupPropertySource> GroupPropertySourceList { get; set; }

		private List<ChannelPropertySource> ChannelPropertySourceList { get; set; }

		public ObservableCollection<GroupItem> GroupItems { get; set; }

		public ObservableCollection<ReceiverItem> ReceiverItems { get; set; }

		private GroupPropertySource groupsSource;
		/// <summary>
		/// The handler is moved from the old source to the new one, so only the currently shown
		/// source can move the selection back out of -1.
		/// </summary>
		public GroupPropertySource GroupsSource {
			get {
				return this.groupsSource;
			}
			set {
				if (this.groupsSource != value) {
					this.groupsSource.UnobserveWeakly(GroupSource_PropertyChanged);

					this.groupsSource = value;
					RaisePropertyChanged(nameof(GroupsSource));

					this.groupsSource.ObserveWeakly(GroupSource_PropertyChanged);
				}
			}
		}

		private ChannelPropertySource channelsSource;
		public ChannelPropertySource ChannelsSource {
			get {
				return this.channelsSource;
			}
			set {
				if (this.channelsSource != value) {
					this.channelsSource.UnobserveWeakly(ChannelsSource_PropertyChanged);

					this.channelsSource = value;
					RaisePropertyChanged(nameof(ChannelsSource));

					this.channelsSource.ObserveWeakly(ChannelsSource_PropertyChanged);
				}
			}
		}

		private int selectedReceiverItemIndex;
		/// <summary>
		/// The change handler runs before the field is updated, so it can compare the old row with
		/// the new one. Writing the field directly, as the source handlers do, bypasses that source
		/// switching.
		/// </summary>
		public int SelectedReceiverItemIndex {
			get {
				return this.selectedReceiverItemIndex;
			}
			set {
				if (this.selectedReceiverItemIndex != value) {
					OnSelectedReceiverItemIndexChanged(this.selectedReceiverItemIndex, value);

					this.selectedReceiverItemIndex = value;
					RaisePropertyChanged(nameof(SelectedReceiverItemIndex));
				}
			}
		}

		/// <summary>
		/// Set by Assign and recomputed by Reset; it is the only condition OKCommand checks.
		/// </summary>
		private bool isOKEnabled;
		/// <summary>
		/// OK ボタンが有効かどうか
		/// </summary>
		public bool IsOKEnabled {
			get {
				return this.isOKEnabled;
			}
			set {
				if (this.isOKEnabled != value) {
					this.isOKEnabled = value;
					RaisePropertyChanged(nameof(IsOKEnabled));
				}
			}
		}

		#endregion // field & Property

		#region コンストラクタ

		/// <summary>
		/// At least one receiver channel must pass the filter, because index 0 of the source lists
		/// is read here. With no match that indexing throws ArgumentOutOfRangeException. The
		/// selected index starts at 0, which matches those first sources.
		/// </summary>
		public GpChSelectionViewModel(List<IReceiverChannel> receiverChannels) {
			if (receiverChannels == null) throw new ArgumentNullException(nameof(receiverChannels));

			ReceiverChannels = receiverChannels;

			ReceiverItems = new ObservableCollection<ReceiverItem>();
			InitializeReceiverItems();

			InitializeGroupAndChannelItems();

			// The row list is built before the source lists, but both must exist before these
			// setters attach their change handlers.
			this.GroupsSource = this.GroupPropertySourceList[0];
			this.ChannelsSource = this.ChannelPropertySourceList[0];
		}

		#endregion // Constructor

		/// <summary>
		/// Detaches both weak handlers so the current sources stop calling into this view model.
		/// </summary>
		public override void Cleanup() {
			base.Cleanup();

			this.groupsSource.UnobserveWeakly(GroupSource_PropertyChanged);
			this.channelsSource.UnobserveWeakly(ChannelsSource_PropertyChanged);
		}

		#region イベントハンドラ

		/// <summary>
		/// After the last row has been assigned the selection is -1. Picking another group then
		/// reselects the last row, for example index 2 of 3. Only the field is written, so the
		/// current sources stay in place instead of being swapped.
		/// </summary>
		private void GroupSource_PropertyChanged(object sender, PropertyChangedEventArgs e) {
			if (e.PropertyName == nameof(GroupPropertySource.SelectedIndex) && this.SelectedReceiverItemIndex < 0) {
				this.selectedReceiverItemIndex = this.ReceiverItems.Count - 1;
				RaisePropertyChanged(nameof(this.SelectedReceiverItemIndex));
			}
		}

		/// <summary>
		/// Same rule as for the group source, triggered by a change of channel selection.
		/// </summary>
		private void ChannelsSource_PropertyChanged(object sender, PropertyChangedEventArgs e) {
			if (e.PropertyName == nameof(ChannelPropertySource.SelectedIndex) && this.SelectedReceiverItemIndex < 0) {
				this.selectedReceiverItemIndex = this.ReceiverItems.Count - 1;
				RaisePropertyChanged(nameof(this.SelectedReceiverItemIndex));
			}
		}

		#endregion // event handler

		#region 初期化

		private void InitializeGroupAndChannelItems() {
			this.GroupAndChannelPropertyList = new List<IGroupAndChannelProperty>();
			this.GroupAndChannelPreviewList = new List<IGroupAndChannelPreview>();

			this.GroupPropertySourceList = new List<GroupPropertySource>();
			this.ChannelPropertySourceList = new List<ChannelPropertySource>();

			// A row is added to all four lists together, keeping them aligned with ReceiverItems.
			foreach (IReceiverChannel receiverChannel in this.ReceiverChannels) {
				// GP/CH
				var property = receiverChannel.GetProperty(RXPropertyIDs.GroupAndChannel) as IGroupAndChannelProperty;
				if (property != null && receiverChannel.Receiver != null
					&& receiverChannel.GetProperty(RXPropertyIDs.Band) is IDeviceProperty<BandInfo>
					&& receiverChannel.Receiver.GetProperty(RXPropertyIDs.BandBlock) is IDeviceProperty<BandBlockInfo>) {
					this.GroupAndChannelPropertyList.Add(property);

					var receiver = false;
					var groupAndChannelPreview = property.CreatePreview(receiver);
					this.GroupAndChannelPreviewList.Add(groupAndChannelPreview);

					var groupSource = GroupPropertySource.Create(groupAndChannelPreview.Group)
						.Do(x => {
							// Limits the group source to recommended entries before the default
							// selection below is chosen.
							x.EnableDisplayOnlyRecommendedData = true;
						});
					// Preselects the first group whenever groups exist and none is selected, so
					// the channel list has a group to work from.
					if (groupSource.AvailableValues.Count > 0 && groupSource.SelectedIndex == -1) {
						groupSource.SelectedIndex = 0;
					}
					this.GroupPropertySourceList.Add(groupSource);

					// The channel source is built from the same preview, so it follows the group
					// chosen in that preview.
					this.ChannelPropertySourceList.Add(ChannelPropertySource.Create(groupAndChannelPreview.Channel));
				}
			}
		}

		/// <summary>
		/// Builds the visible rows with the same filter as the source lists, so a row's index also
		/// selects its sources.
		/// </summary>
		private void InitializeReceiverItems() {
			for (int i = 0; i < this.ReceiverChannels.Count; i++) {
				IReceiverChannel receiverChannel = this.ReceiverChannels.ElementAt(i);
				if (receiverChannel != null) {
					IReceiver receiver = receiverChannel.Receiver;
					if (receiver != null) {
						// Band
						var bandProperty = receiverChannel.GetProperty(RXPropertyIDs.Band) as IDeviceProperty<BandInfo>;
						// BandBlock
						var bandBlockProperty = receiverChannel.Receiver.GetProperty(RXPropertyIDs.BandBlock) as IDeviceProperty<BandBlockInfo>;
						if ((bandProperty != null) && (bandBlockProperty != null)
							&& (receiverChannel.GetProperty(RXPropertyIDs.GroupAndChannel) is IGroupAndChannelProperty)) {
							// The zero-based ChannelIndex is shifted by one before it is turned
							// into a display name, so index 0 is shown through ChannelInfo value
							// 1.
							BandInfo bandValue = bandProperty.Value;
							BandBlockInfo bandBlockValue = bandBlockProperty.Value;

							this.ReceiverItems.Add(new ReceiverItem(receiver,
								((ChannelInfo)(receiverChannel.ChannelIndex + 1)).ToDisplayName(),
								bandProperty.Value, bandBlockProperty.Value));
						}
					}
				}
			}
		}

		#endregion // Initialize

		#region private method

		/// <summary>
		/// Target receiver グループボックスで選択したReceiver Deviceの値が変更された場合の処理を行います
		/// </summary>
		/// <param name="oldValue"></param>
		/// <param name="newValue"></param>
		private void OnSelectedReceiverItemIndexChanged(int oldValue, int newValue) {
			// Moving to the blank state (-1) keeps whatever sources are currently shown.
			if (newValue < 0) return;

			if (oldValue < 0) {	// 空欄の場合（初回起動時）
				this.GroupsSource = this.GroupPropertySourceList[newValue];
				this.ChannelsSource = this.ChannelPropertySourceList[newValue];
				return;
			}

			// Leaving the blank state always loads the new row's sources. Between two rows, the
			// sources change only when the band differs. Rows that share a band keep the current
			// sources, so the group and channel the user picked carry over to the next row.
			ReceiverItem oldReceiver = this.ReceiverItems[oldValue];
			ReceiverItem newReceiver = this.ReceiverItems[newValue];

			// Bandが異なるReceiverとなった場合は適切なGroupsSourceに変更する
			if (oldReceiver.BandCode != newReceiver.BandCode) {
				this.GroupsSource = this.GroupPropertySourceList[newValue];
				this.ChannelsSource = this.ChannelPropertySourceList[newValue];
			}
		}

		/// <summary>
		/// OK ボタンがクリックされたときに呼び出します。
		/// </summary>
		/// <param name="thisWindow"></param>
		private void OnOK(Window thisWindow) {
			// 確認画面の表示
			LogOP.InfoFormat("[GP/CH Selection]/OK");

			// A Yes answer becomes sentDataToTx, which ChangeData receives so the transmitter is
			// updated as well. No still applies the setting to the receivers.
			MessageBoxResult dialogResult =
				new OpenMessageBoxMessage()
				.Do(x => x.MessageText = "Do you want to synchronize transmitter's GP/CH setting with receiver?")
				.Do(x => x.Caption = "GP/CH")
				.Do(x => x.Button = MessageBoxButton.YesNo)
				.Do(x => x.Image = MessageBoxImage.Question)
				.Do(x => x.DefaultResult = MessageBoxResult.Yes)
				.Do(x => x.OwnerWindow = thisWindow)
				.Send()
				.Result;

			if (dialogResult == MessageBoxResult.Yes) {
				LogOP.InfoFormat("[GP/CH Selection] [synchronize transmitter]/Yes");
			} else {
				LogOP.InfoFormat("[GP/CH Selection] [synchronize transmitter]/No");
			}

			// GP/CH設定処理
			var sentDataToTx = (dialogResult == MessageBoxResult.Yes);
			var existsAnyErrors = false;
			var isRetrySelection = false;

			// OpenProgressWindowMessageオブジェクトの初期化
			var openProgressWindowMessage = new OpenProgressWindowMessage();

			// The task is created on the main window's dispatcher. The progress window receives
			// its progress source and, for more than one row, also uses it as the aborter.
			ConvenientBackgroundTask<bool> abortableTask = new ConvenientBackgroundTask<bool>(Application.Current.MainWindow.Dispatcher);

			openProgressWindowMessage.OwnerWindow = thisWindow;
			openProgressWindowMessage.TitleSource = new StringSource(null) { Value = "Group/Channel Change" };
			openProgressWindowMessage.Task = abortableTask;
			openProgressWindowMessage.ProgressSource = abortableTask.ProgressSource;

			int totalCount = this.ReceiverItems.Count;
			// Abort is offered only when more than one row exists. The Aborted message below uses
			// the same condition.
			if (totalCount > 1) {
				openProgressWindowMessage.Aborter = abortableTask;
				openProgressWindowMessage.AbortCaption = "Abort";
			}

			openProgressWindowMessage.WaitInfo.WaitTime = 1;

			// Progress is taskCount divided by totalCount. For example, with 4 rows, progress
			// reaches 0.5 after the second row is finished. Skipped rows count as finished.
			abortableTask.Task = (progressControl) => {
				progressControl.Progress = 0;

				int taskCount = 0;
				for (int i = 0; i < this.ReceiverItems.Count; i++) {
					// The abort flag is first checked at the second row, so the first row is
					// always processed.
					if ((i >= 1) && abortableTask.IsAborted) {
						// 中止が要求された
						break;
					}

					var receiverItem = this.ReceiverItems[i];

					var updatingMessage = string.Format("Now setting {0} [{1}] ...", receiverItem.ReceiverName, receiverItem.ChannelName);
					var progress = (double)taskCount / (double)totalCount;
					// Rows with no assigned channel are counted and reported but not sent to any
					// device.
					if (receiverItem.Channel == null) {
						taskCount++;

						progress = (double)taskCount / (double)totalCount;
						progressControl.ProgressSyncMessage = Tuple.Create(progress, updatingMessage);
						continue;
					}

					progressControl.ProgressSyncMessage = Tuple.Create(progress, updatingMessage);

					// The property list uses the same index as the row, so this is the device
					// property for this row.
					IGroupAndChannelProperty groupAndChannelProperty = this.GroupAndChannelPropertyList[i];

					bool wasFailed = false;
					//******************************
					// Set Group and Channel to Receiver
					//******************************
					wasFailed = !TryToChangeBandBlockCode(receiverItem);								// ChangeData 前に、BandBlockCode を変更する必要あり。
					if (!wasFailed) {
						ITask<ITaskResult> task = groupAndChannelProperty.ChangeData(receiverItem.BandCode, receiverItem.Group.Index, receiverItem.Channel.Index, sentDataToTx);
						if (task != null) {
							task.WaitUntilDone();
							// Band, group or channel mismatch errors do not count as failures;
							// they only request a retry. Any other error marks the row as failed.
							if (task.Result.ResultCode == TaskResultCode.Error) {
								//Error
								if (IsUnmatchedErrorOccurred(task.Result)) {
									//Receiver's band and band block is NOT matching with Transmitter's GP/CH
									isRetrySelection = true;
								} else {
									wasFailed = true;
								}
							}
						} else {
							//******************************
							// 例外処理
							//******************************
							wasFailed = true;
						}
					}

					if (wasFailed) {
						existsAnyErrors = true;
						// A failed row gets an Error(CommonError.Domain, 1) added to its
						// property's error bag, but only when the bag supports editing.
						var errorBag = (groupAndChannelProperty as IGetErrorBag).GetErrorBag() as IErrorBagEditor;
						if (errorBag != null) {
							var error = new Error(CommonError.Domain, 1);
							errorBag.Add(error);
						}
					}

					taskCount++;
					progress = (double)taskCount / (double)totalCount;
					progressControl.ProgressSyncMessage = Tuple.Create(progress, updatingMessage);

					// Stops after the first mismatch; this row is still counted in progress.
					if (isRetrySelection) break;
				}

				// Waits 300 ms only if at least one row was processed, then the task always
				// reports true.
				if (taskCount > 0) {
					Thread.Sleep(300);
				}

				return true;
			};

			//
			// DONT WAIT UNTIL DONE
			//
			// アボート可能な処理。EnableAbort を有効にする場合は WaitUntilDone を呼ばない
			abortableTask.Run();

			// 進捗ウィンドウ表示
			Messenger.Default.Send(openProgressWindowMessage, OpenProgressWindowMessage.Token);	// 進捗ウィンドウ表示

			// After a mismatch the dialog is left open, so the user can choose the GP/CH
			// assignments again.
			if (isRetrySelection) {
				//Receiver's band and band block is NOT matching with Transmitter's GP/CH
				//Comfirm to select Transmitter's GP/CH again
				var openMessageBoxMessage = new OpenMessageBoxMessage("Because the unmatching error occurred, return to the GP/CH setting stage again.",
					"GP/CH",
					MessageBoxButton.OK, MessageBoxImage.Hand, MessageBoxResult.OK);
				Messenger.Default.Send(openMessageBoxMessage, OpenMessageBoxMessage.Token);
				return;
			}

			// A failure report takes priority over the Aborted notice; otherwise Aborted is shown
			// only for a multi-row run that was aborted.
			if (existsAnyErrors) {
				var openMessageBoxMessage = new OpenMessageBoxMessage("Some settings are not applied to devices.\nSettings which are not applied are indicated by yellow on Property List.",
					"GP/CH",
					MessageBoxButton.OK, MessageBoxImage.Hand, MessageBoxResult.OK);
				Messenger.Default.Send(openMessageBoxMessage, OpenMessageBoxMessage.Token);
			} else {
				if (totalCount > 1 && abortableTask.IsAborted) {
					var openMessageBoxMessage =
						new OpenMessageBoxMessage(
							"Aborted.",
							"GP/CH",
							MessageBoxButton.OK, MessageBoxImage.Hand, MessageBoxResult.OK);
					Messenger.Default.Send(openMessageBoxMessage, OpenMessageBoxMessage.Token);
				}
			}

			// Closes the dialog on every path except the mismatch retry.
			MessageUtility.Send<CloseWindowMessage>(new CloseWindowMessage(thisWindow));
		}

		/// <summary>
		/// Receiver DeviceのBandBlockを、Receiver DeviceのBandに変更する。
		/// </summary>
		/// <param name="receiverItem">変更する Receiver Device</param>
		/// <returns>true:処理を続行できる、false:変更に失敗した</returns>
		private bool TryToChangeBandBlockCode(ReceiverItem receiverItem) {
			// A row whose BandBlockCode is Unknown is treated as success without writing anything.
			// Otherwise the change is awaited synchronously, and either a null task or an Error
			// result returns false.
			bool succeeded = false;

			// BandBlockCode.Unknown であるとき、 ChangeData で、 エラーがあるため、回避します。
			if (receiverItem.BandBlockCode == BandBlockCode.Unknown) {
				succeeded = true;
			} else {
				ITask<ITaskResult> task = (receiverItem.Receiver.GetProperty(RXPropertyIDs.BandBlock) as IDevicePropertyAsyncEditor<BandBlockCode>).ChangeValue(receiverItem.BandBlockCode, null);
				if (task != null) {
					task.WaitUntilDone();
					if (task.Result.ResultCode != TaskResultCode.Error) {
						succeeded = true;
					}
				}
			}
			return succeeded;
		}

		/// <summary>
		/// Receiver's band and band block is NOT matching with Transmitter's GP/CH
		/// </summary>
		/// <param name="taskResult">ITaskResult</param>
		private bool IsUnmatchedErrorOccurred(ITaskResult taskResult) {
			// Returns true at the first GP/CH-domain error with code BandUnmatch, GroupUnmatch or
			// ChannelUnmatch. Other codes and errors from other domains are ignored.
			bool isContinue = false;
			foreach (IError error in taskResult.Errors) {
				if (error.Domain == GpChError.Domain) {
					switch ((GpChError.Code)error.Code) {
						case GpChError.Code.BandUnmatch:
						case GpChError.Code.GroupUnmatch:
						case GpChError.Code.ChannelUnmatch:
							isContinue = true;
							break;
					}
				}
				if (isContinue) break;
			}
			return isContinue;
		}
		#endregion // private method

		#region コマンド

		/// <summary>
		/// "Assign" ボタン押下時に呼び出すコマンド
		/// </summary>
		public ICommand AssignGpChCommand => new RelayCommand(() => {
			// Copies the group and channel currently shown into the selected row. The label is the
			// group text, a slash, then the channel's combined name and frequency.
			var receiver = this.ReceiverItems[this.SelectedReceiverItemIndex];
			receiver.Group = (this.GroupsSource.Value as DevicePropertyValueSource<IChannelPlanGroup>).Value;
			receiver.Channel = (this.ChannelsSource.Value as DevicePropertyValueSource<IChannelPlanChannel>).Value;
			receiver.GpChFreqName = string.Format("{0}/{1}", this.GroupsSource.Value.StringValue, (this.ChannelsSource.Value as ChannelPropertyValueSource).NameAndFrequencyCombinedString);

			this.IsOKEnabled = true;

			BandCode bandCode = receiver.BandCode;

			// Moves to the next row; setting the index first can switch the sources when the band
			// changes. After the last row the selection becomes -1, the blank state.
			int nextIndex = this.SelectedReceiverItemIndex + 1;
			if (nextIndex < this.ReceiverItems.Count) {
				//ReceiverItemsにまだ設定項目があった場合
				this.SelectedReceiverItemIndex = nextIndex;
				BandCode nextBandCode = this.ReceiverItems[this.SelectedReceiverItemIndex].BandCode;

				// Within the same band the next row is offered the next channel, for example
				// channel index 3 becomes 4. The index stays put at the end of the list. A
				// different band starts again at index 0 of the new row's channel source.
				if (bandCode == nextBandCode) {	//SelectedReceiverItemIndexの切り替え前後で、bandCodeが変わらない場合
					int nextChannelsSourceIndex = this.ChannelsSource.SelectedIndex + 1;
					if (nextChannelsSourceIndex < this.ChannelsSource.AvailableValues.Count) {
						//Channelsで、まだ設定項目があった場合
						this.ChannelsSource.SelectedIndex = nextChannelsSourceIndex;
					}
				} else {
					//切り替え前後で、bandCodeが異なる場合
					this.ChannelsSource.SelectedIndex = 0;
				}
			} else {
				//ReceiverItemsに設定項目がない場合
				this.SelectedReceiverItemIndex = -1;    // 空欄にします
			}
		}, () => {
			// Assign needs both a selected channel and a selected row.
			return (this.ChannelsSource.SelectedIndex >= 0) && !(this.SelectedReceiverItemIndex < 0);
		}, false);

		/// <summary>
		/// "Reset" ボタン押下時に呼び出すコマンド
		/// </summary>
		public ICommand ResetGpChCommand => new RelayCommand(() => {
			// Clears the selected row, or the last row when nothing is selected, then steps the
			// selection back one row.
			ReceiverItem receiver;
			if ((0 <= this.SelectedReceiverItemIndex) && (this.SelectedReceiverItemIndex < this.ReceiverItems.Count)) {
				receiver = this.ReceiverItems[this.SelectedReceiverItemIndex];
			} else {
				receiver = this.ReceiverItems[this.ReceiverItems.Count - 1];
			}

			// From blank the selection moves to the last row, and the handler loads that row's
			// sources because the old index was negative. Row 0 stays at 0.
			if (receiver != null) {
				receiver.Group = null;
				receiver.Channel = null;
				receiver.GpChFreqName = string.Empty;

				if (this.SelectedReceiverItemIndex < 0) {
					// 末尾の値にする
					this.SelectedReceiverItemIndex = this.ReceiverItems.Count - 1;
				} else if (this.SelectedReceiverItemIndex > 0) {
					this.SelectedReceiverItemIndex -= 1;
				}

				// Also steps the channel selection back one entry so it mirrors the forward step
				// that Assign makes.
				if (this.ChannelsSource.SelectedIndex > 0) {
					this.ChannelsSource.SelectedIndex -= 1;
				}

				// OK stays enabled while any row still has a channel assigned.
				foreach (var receiverItem in this.ReceiverItems) {
					if (receiverItem.Channel != null) {
						this.IsOKEnabled = true;
						return;
					}
				}

				// GP/CH データが一つもない場合
				this.IsOKEnabled = false;
			}
		}, () => {
			return true;
		}, false);

		/// <summary>
		/// "OK"ボタン押下時に呼び出されます
		/// </summary>
		public ICommand OKCommand {
			get {
				// A new command object is built on every read; it can run only while IsOKEnabled
				// is true.
				return new RelayCommand<Window>(
					//実行処理
					window => {
						OnOK(window);
					},
					//実行可能条件
					window => { return this.IsOKEnabled; },
					false
				);
			}
		}

		#endregion // Command
	}
}
