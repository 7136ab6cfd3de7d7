/*
 * Holds the rows of the detail status view and keeps their selected flags in step with the shared
 * channel selection, in both directions. When the shared selection changes, it clears the detail
 * selection by message, scrolls to visible rows that match the last added channels and refreshes
 * every row's flag. When the user selects rows, it rewrites the shared selection with its Changed
 * handler detached, so the change does not loop back. It also sizes the label column from measured
 * label text.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows.Media;
using GalaSoft.MvvmLight.Messaging;
using GalaSoft.MvvmLight.Threading;
using Sony.WirelessStudio.ModelInterfaces;
using Sony.WirelessStudio.ViewModels.DataSources;
using Sony.WirelessStudio.ViewModels.Extensions;
using Sony.WirelessStudio.ViewModels.Messaging;

namespace Sony.WirelessStudio.ViewModels
{
	public class DetailStatusControlsContainerViewModel : ViewModelBase
	{
		private ObservableCollection<StatusViewerChannelViewModelDetail> channelViewModels;
		private StatusViewerPageViewModel selectedPageViewModel;
		/// <summary>
		/// Default and minimum width of the label column.
		/// </summary>
		private double labelColumnWidth = 30;

		public DetailStatusControlsContainerViewModel(StatusViewerViewModelDetail parentViewerViewModel, IChannelPlanSourceProvider channelPlanSourceProvider, IConfiguration configuration)
		{
			this.ParentViewerViewModel = parentViewerViewModel;
			this.channelViewModels = new ObservableCollection<StatusViewerChannelViewModelDetail>();
			this.ChannelSelection = Context.Instance.ModelLocator.GetInstance<IChannelSelection>();

			if (this.ChannelSelection == null)
			{
				// Thrown when the locator returns no IChannelSelection, because every handler here
				// depends on it.
				throw new ArgumentNullException("ChannelSelection");
			}

			this.ChannelSelection.Changed += this.ChannelSelection_Changed;
		}

		private StatusViewerViewModelDetail ParentViewerViewModel { get; }

		private IChannelSelection ChannelSelection { get; }

		public ObservableCollection<StatusViewerChannelViewModelDetail> ChannelViewModels
		{
			get { return this.channelViewModels; }
		}

		public StatusViewerPageViewModel SelectedPageViewModel
		{
			get
			{
				return this.selectedPageViewModel;
			}
			set
			{
				if (this.selectedPageViewModel != value)
				{
					this.selectedPageViewModel = value;
					RaisePropertyChanged(() => SelectedPageViewModel);
				}
			}
		}

		public double LabelColumnWidth
		{
			get { return this.labelColumnWidth; }
			set
			{
				if (this.labelColumnWidth != value)
				{
					this.labelColumnWidth = value;
					RaisePropertyChanged(() => LabelColumnWidth);
				}
			}
		}

		private void ChannelSelection_Changed(object sender, EventArgs e)
		{
            // The handler is detached while this runs and reattached at the end. When the event is
            // raised on the UI thread the dispatched work runs inline, so Changed events it causes
            // do not re-enter.
            this.ChannelSelection.Changed -= ChannelSelection_Changed;

            DispatcherHelper.CheckBeginInvokeOnUI(() =>
			{
				// The detail view's own selection is cleared before the rows are re-marked below.
				Messenger.Default.Send<ClearSelectedItemsMessage>(new ClearSelectedItemsMessage(isForDetail: true), ClearSelectedItemsMessage.Token);

				var lastAddedItems = this.ChannelSelection.GetLastAddedItemsList();
				if ((lastAddedItems != null) && (lastAddedItems.Count() > 0))
				{
					var target = new List<StatusViewerChannelViewModelCore>();

		            // Only visible rows that have a receiver are matched, and the break adds each
		            // row at most once.
		            foreach (var item in this.ChannelViewModels)
					{
						if (item.IsVisible)
						{
							var receiver = item.ReceiverChannel?.Receiver;

							if (receiver != null)
							{
				                foreach (var addedItem in lastAddedItems)
								{
						            if (addedItem.IsForSameReceiverChannelAs(receiver, item.ReceiverChannel.ChannelIndex))
									{
							            target.Add(item);
							            break;
						            }
					            }
				            }
			            }
					}

					if (target.Count > 0)
					{
						// Rows are sorted by channel number, so the scroll message lists them in
						// channel order.
						var others = target.OrderBy(item => item.Channel?.ChannelNumber).ToList();

						Messenger.Default.Send<ScrollIntoStatusViewerMessage>(new ScrollIntoStatusViewerMessage(others, true), ScrollIntoStatusViewerMessage.Token);
					}
				}

		        // This runs whether or not anything was added, so each row's flag mirrors the
		        // shared selection.
		        foreach (var itemDetail in this.ChannelViewModels)
				{
					if (itemDetail.ReceiverChannel != null)
					{
						itemDetail.IsChannelViewSelected = ChannelSelection.IsChannelSelected(itemDetail.ReceiverChannel.Receiver, itemDetail.ReceiverChannel.ChannelIndex);
					}
				}
			});

			this.ChannelSelection.Changed += this.ChannelSelection_Changed;
		}

		public void AdjustLabelColumnWidth()
		{
			// Width starts at the 30 minimum, and each labelled row contributes its text width
			// plus 40. For example, a label measuring 75 gives 115, which wins if no other row is
			// wider.
			double maximalWidth = 30;

			for (int i = 0; i < this.channelViewModels.Count; i++)
			{
				var channelViewModel = this.channelViewModels[i];

				if (channelViewModel != null)
				{
					// Rows without a receiver channel or without a label are ignored.
					if ((channelViewModel.ReceiverChannel != null) && (!string.IsNullOrEmpty(channelViewModel.Label)))
					{
						var len = MeasureTextLength(channelViewModel.Label) + 40;

						if (len > maximalWidth)
						{
							maximalWidth = len;
						}
					}
				}
			}

			LabelColumnWidth = maximalWidth;
		}

		private double MeasureTextLength(string text)
		{
			// Text is measured with WPF FormattedText at size 12 in the typeface of the system
			// default font, giving device-independent units.
			var formattedText = new FormattedText(
				text,
				System.Globalization.CultureInfo.CurrentCulture,
				System.Windows.FlowDirection.LeftToRight,
				new Typeface(System.Drawing.SystemFonts.DefaultFont.Name),
				12.0,
				Brushes.White
			);
			return formattedText.Width;
		}

		public void OnListViewLoaded()
		{
			this.ParentViewerViewModel.OnListViewLoaded();
		}

		public void OnSelectedItemsChanged(List<StatusViewerChannelViewModelDetail> selectedItems)
		{
			// Detaching around Clear and Add keeps this view's own edit from coming back through
			// ChannelSelection_Changed.
			this.ChannelSelection.Changed -= this.ChannelSelection_Changed;
			this.ChannelSelection.Clear();

			foreach (var itemViewModelCore in this.ChannelViewModels)
			{
				itemViewModelCore.IsChannelViewSelected = false;
			}

			var channels = new List<Tuple<IReceiver, int>>();

			foreach (var itemViewModel in selectedItems)
			{
				var receiver = itemViewModel.Channel?.AssociatedReceiver;

				var receiverChannel = itemViewModel.ReceiverChannel;

				// Rows that lack an associated receiver or a receiver channel stay unselected and
				// are not added.
				if ((receiver != null) && (receiverChannel != null))
				{
					channels.Add(new Tuple<IReceiver, int>(receiver, receiverChannel.ChannelIndex));

					itemViewModel.IsChannelViewSelected = true;
				}
			}
			// All pairs are added in one call after the loop.
			this.ChannelSelection.Add(channels);

			this.ChannelSelection.Changed += this.ChannelSelection_Changed;
		}

		public bool isFreqListEntered()
		{
			// The manager is looked up again on every call.
			var statusViewerManager = Context.Instance.ModelLocator.GetInstance<IStatusViewerManager>();

			return statusViewerManager.IsFreqListEntered;
		}
	}
}
