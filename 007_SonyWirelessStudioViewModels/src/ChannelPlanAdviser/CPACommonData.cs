/*
 * Holds one set of flags and data for a multi-step channel and band workflow, exposed as an
 * observable object so bound views refresh when a flag flips. The constructor fixes the TV channel
 * list, the target band items and the configuration. After that, callers toggle the
 * step-completion and band-change flags as the workflow moves on. Every flag setter except
 * ShouldAffectAvailableChannels raises PropertyChanged only when the value actually changes.
 */
using GalaSoft.MvvmLight;
using Sony.WirelessStudio.ModelInterfaces;
using System.Collections.Generic;

namespace Sony.WirelessStudio.ViewModels.ChannelPlanAdviser
{
    public class CPACommonData : ObservableObject
    {
        /// <summary>
        /// Starts false, so the simpler mode is what bindings see until someone sets this.
        /// </summary>
        private bool advancedMode = false;
        public bool AdvancedMode
        {
            get => this.advancedMode;
            set
            {
                // Equality guard: setting false when already false raises no notification, so
                // listeners only react to real transitions.
                if (this.advancedMode != value)
                {
                    this.advancedMode = value;
                    this.RaisePropertyChanged(nameof(this.AdvancedMode));
                }
            }
        }

        /// <summary>
        /// A public field rather than a property, so replacing it raises no PropertyChanged and
        /// bound views keep showing the old instance.
        /// </summary>
        public IConfiguration Configuration;

        /// <summary>
        /// This and the next three step flags default to false and share the same change-only
        /// notification pattern.
        /// </summary>
        private bool selectTargetBandsStepComplete;
        public bool SelectTargetBandsStepComplete
        {
            get => this.selectTargetBandsStepComplete;
            set
            {
                if (this.selectTargetBandsStepComplete != value)
                {
                    this.selectTargetBandsStepComplete = value;
                    this.RaisePropertyChanged(nameof(this.SelectTargetBandsStepComplete));
                }
            }
        }

        private bool detectOccupiedChannelsStepComplete;
        public bool DetectOccupiedChannelsStepComplete
        {
            get => this.detectOccupiedChannelsStepComplete;
            set
            {
                if (this.detectOccupiedChannelsStepComplete != value)
                {
                    this.detectOccupiedChannelsStepComplete = value;
                    RaisePropertyChanged(nameof(this.DetectOccupiedChannelsStepComplete));
                }
            }
        }

        private bool selectAvailableChannelsStepComplete;
        public bool SelectAvailableChannelsStepComplete
        {
            get => this.selectAvailableChannelsStepComplete;
            set
            {
                if (this.selectAvailableChannelsStepComplete != value)
                {
                    this.selectAvailableChannelsStepComplete = value;
                    RaisePropertyChanged(nameof(this.SelectAvailableChannelsStepComplete));
                }
            }
        }

        private bool assignChannelsToReceiversStepComplete;
        public bool AssignChannelsToReceiversStepComplete
        {
            get => this.assignChannelsToReceiversStepComplete;
            set
            {
                if (this.assignChannelsToReceiversStepComplete != value)
                {
                    this.assignChannelsToReceiversStepComplete = value;
                    RaisePropertyChanged(nameof(this.AssignChannelsToReceiversStepComplete));
                }
            }
        }

        /// <summary>
        /// Uses the same change-only notification, so repeated sets to true notify once.
        /// </summary>
        private bool isTargetBandChanged;
        public bool IsTargetBandChanged
        {
            get => this.isTargetBandChanged;
            set
            {
                if (this.isTargetBandChanged != value)
                {
                    this.isTargetBandChanged = value;
                    this.RaisePropertyChanged(nameof(this.IsTargetBandChanged));
                }
            }
        }
        
        private bool shouldAffectAvailableChannels;
        public bool ShouldAffectAvailableChannels
        {
            get => this.shouldAffectAvailableChannels;
            set
            {
                // No equality guard here, so assigning true twice raises PropertyChanged twice and
                // every listener runs each time.
                this.shouldAffectAvailableChannels = value;
                this.RaisePropertyChanged(nameof(this.ShouldAffectAvailableChannels));
            }
        }

        /// <summary>
        /// Stores the given references as they are, with no null check or copy, so later changes
        /// the caller makes to the list show up here without any notification.
        /// </summary>
        public CPACommonData(List<TVChannelItem> allTVChannels, IEnumerable<ITargetBandItem> allTargetBandItems, IConfiguration configuration)
        {
            this.AllTVChannels = allTVChannels;
            this.AllTargetBandItems = allTargetBandItems;
            this.Configuration = configuration;
        }

        /// <summary>
        /// Get-only and set only in the constructor, so the reference cannot be swapped afterwards.
        /// </summary>
        public List<TVChannelItem> AllTVChannels { get; }

        public IEnumerable<ITargetBandItem> AllTargetBandItems { get; }
    }
}
