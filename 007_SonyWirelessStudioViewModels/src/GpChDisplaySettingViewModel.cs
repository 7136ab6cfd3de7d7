using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.CommandWpf;
using GalaSoft.MvvmLight.Messaging;
using System;
using System.Linq;
using System.Reflection;
using System.Windows;
using System.Windows.Input;
using Sony.WirelessStudio.ModelInterfaces;
using Sony.WirelessStudio.ViewModels.Extensions;
using Sony.WirelessStudio.ViewModels.Messaging;
using Sony.WirelessStudio.ViewModels.Utilities;

namespace Sony.WirelessStudio.ViewModels
{
    /// <summary>
    /// The model of DialogGpChDisplaySetting
    /// </summary>
    public class GpChDisplaySettingViewModel : WindowViewModelBase
    {
        private static readonly log4net.ILog Log = LogUtility.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);
        private static readonly log4net.ILog LogOP = LogUtility.GetLoggerOP(MethodBase.GetCurrentMethod().DeclaringType);
        #region The constructor

        /// <summary>
        /// The default constructor
        /// </summary>
        public GpChDisplaySettingViewModel() :
            this(
            Context.Instance.ModelLocator.GetInstance<IGpChDisplaySetting>(),
            Context.Instance.ModelLocator.GetInstance<IRecommendedGpCh>()
                         )
        {
        }

        /// <summary>
        /// The constructor
        /// </summary>
        /// <param name="gpchDisplaySetting">The setting of whether to display GP/CH having band which doesn't recommend to use</param>
        /// <param name="recommendedGpCh">Recommended GpCh</param>
        /// <exception cref="System.ArgumentNullException">
        /// gpchDisplaySetting is null or
        /// recommendedGpCh is null
        /// </exception>
        public GpChDisplaySettingViewModel(IGpChDisplaySetting gpchDisplaySetting, IRecommendedGpCh recommendedGpCh)
        {
            if (gpchDisplaySetting == null) { throw new System.ArgumentNullException("gpchDisplaySetting"); }
            if (recommendedGpCh == null) { throw new System.ArgumentNullException("recommendedGpCh"); }

            GpChDisplaySetting = gpchDisplaySetting;
            // When recommended GP/CH is disabled, the summary command cannot execute and OK leaves
            // the stored setting untouched.
            IsSettingSelectable = recommendedGpCh.IsEnabled;
            // The checkbox starts from the stored display type. Only OnlyRecommendedGpCh checks
            // it, and every other type leaves it unchecked.
            IsOnlyRecommendedGpChChecked = GpChDisplaySetting.DisplayType == GpChDisplayType.OnlyRecommendedGpCh;

        }
        #endregion


        #region Private Properties

        /// <summary>
        /// the setting of whether to display GP/CH having band which doesn't recommend to use
        /// </summary>
        private IGpChDisplaySetting GpChDisplaySetting { get; }
        /// <summary>
        /// CPA data manager
        /// </summary>
        private ICPADataManager CPADataManager { get; }
        #endregion

        #region Public Properties

        /// <summary>
        /// Gets a value indicating whether (only recommended control) is enabled.
        /// </summary>
        public bool IsSettingSelectable
        {
            get
            {
                return this.isSettingSelectable;
            }

            set
            {
                if (this.isSettingSelectable != value)
                {
                    this.isSettingSelectable = value;
                    RaisePropertyChanged("IsSettingSelectable");
                }
            }
        }
        private bool isSettingSelectable;

        /// <summary>
        /// Gets a value indicating whether [is only recommended GP ch checked].
        /// </summary>
        public bool IsOnlyRecommendedGpChChecked
        {
            get
            {
                return this.isOnlyRecommendedGpChChecked;
            }

            set
            {
                if (this.isOnlyRecommendedGpChChecked != value)
                {
                    this.isOnlyRecommendedGpChChecked = value;
                    RaisePropertyChanged("IsOnlyRecommendedGpChChecked");
                }
            }
        }
        private bool isOnlyRecommendedGpChChecked;
        #endregion

        #region Public Commands

        /// <summary>
        /// Gets the select which is applied to opening a new window
        /// </summary>
        public ICommand OpenRecommendedGpChCommand
        {
            get
            {
                return new RelayCommand<Window>((window) =>
                {
                    LogOP.Info("@OPERATION Open recommended GP/CH");

                    // The instance is fetched again from the locator at execution time, not taken
                    // from the constructor argument, so the summary reflects the current
                    // registration.
                    var recommendedGpCh = Context.Instance.ModelLocator.GetInstance<IRecommendedGpCh>();
                    // The query is deferred, so sorting by channel frequency and wrapping each
                    // entry happen only when the summary window enumerates it.
                    var bandGpChInfos = recommendedGpCh.GenerateSummary()
                        .OrderBy(bandGpChInfo => bandGpChInfo.Channel.Frequency)
                        .Select(bandGpChInfo => new BandGpChInfo(bandGpChInfo));

                    new OpenSummaryOfChannelsWindowMessage()
                    .Do(x =>
                    {
                        x.BandGpChInfos = bandGpChInfos;
                    }).Do(x =>
                    {
                        x.OwnerWindow = window;
                    }).Send();
                }, (window) => this.IsSettingSelectable
                , false);
            }
        }

        /// <summary>
        /// reset the value which IsOnlyRecommendedGpChChecked has set
        /// </summary>
        public ICommand OKCommand
        {
            get
            {
                return new RelayCommand(delegate ()
                {
                    // The checkbox state is written back only when the setting is selectable.
                    // Otherwise the stored display type is kept as it was.
                    if (IsSettingSelectable)
                    {
                        GpChDisplaySetting.DisplayType =
                            IsOnlyRecommendedGpChChecked ? GpChDisplayType.OnlyRecommendedGpCh : GpChDisplayType.AllGpCh;
                    }
                }
                , false);
            }
        }
        #endregion
    }
}
