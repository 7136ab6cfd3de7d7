/*
 * Abstract base for the nodes of the device-list tree. It holds the channel selection and
 * configuration shared by all nodes, an observable child collection that subclasses change only
 * through AddChild, RemoveChild and ClearChildren, a weak back-reference to the parent, and
 * selection and highlight flags. Subclasses supply IconImageName and UpdateChildren.
 * UpdateIconImageUri turns the icon name into a pack URI and raises a change notification for it.
 * Cleanup cleans up the children before the base view model.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using GalaSoft.MvvmLight;
using Sony.WirelessStudio.ModelInterfaces;
using Sony.WirelessStudio.Toolkit;
using Sony.WirelessStudio.ViewModels.Utilities;

namespace Sony.WirelessStudio.ViewModels
{
    public abstract class DeviceListNodeViewModel : ViewModelBase, ITwoWayTreeNode<DeviceListNodeViewModel>, ITreeNode<DeviceListNodeViewModel>, IInitialize
    {
        private string iconImageUri;
        /// <summary>
        /// The parent is held weakly so that a child does not keep its parent alive, and null means
        /// no parent has been set.
        /// </summary>
        private WeakReference<DeviceListNodeViewModel> weakParent = null;
        private bool isSelected = false;
        private bool isHighlighted = false;

        protected abstract string IconImageName { get; }
        protected abstract void UpdateChildren();

        public DeviceListNodeViewModel(IChannelSelection channelSelection, IConfiguration configuration)
        {
            // Both dependencies are required, and a null value for either one throws.
            if (channelSelection == null)
            {
                throw new ArgumentNullException(nameof(channelSelection));
            }
            if (configuration == null)
            {
                throw new ArgumentNullException(nameof(configuration));
            }

            ChannelSelection = channelSelection;
            Configuration = configuration;

            InternalChildren = new ObservableCollection<DeviceListNodeViewModel>();
        }

        protected IChannelSelection ChannelSelection { get; }
        protected IConfiguration Configuration { get; }

        public virtual string Name => string.Empty;

        public string IconImageUri
        {
            get { return iconImageUri; }
            private set
            {
                // The notification is raised only when the value actually changes.
                if (iconImageUri != value)
                {
                    iconImageUri = value;
                    RaisePropertyChanged("IconImageUri");
                }
            }
        }

        private ObservableCollection<DeviceListNodeViewModel> InternalChildren { get; }

        /// <summary>
        /// Callers get the live collection, but only as a sequence, so they cannot add or remove
        /// children.
        /// </summary>
        public IEnumerable<DeviceListNodeViewModel> Children => InternalChildren;

        public DeviceListNodeViewModel Parent
        {
            get
            {
                DeviceListNodeViewModel parent;
                // The getter returns null when no parent was set or when the parent has been
                // garbage collected.
                if (weakParent != null && weakParent.TryGetTarget(out parent))
                {
                    return parent;
                }
                return null;
            }
            set
            {
                if (value == null)
                {
                    weakParent = null;
                }
                else
                {
                    weakParent = new WeakReference<DeviceListNodeViewModel>(value);
                }
            }
        }

        public virtual bool IsForDevice => false;

        public virtual IDevice Device => null;

        public virtual bool IsSelected
        {
            get { return isSelected; }
            // Selecting a node also highlights it, but deselecting leaves the highlight as it is.
            // Neither setter raises PropertyChanged.
            set
            {
                if (isSelected != value)
                {
                    isSelected = value;
                    if (isSelected)
                    {
                        isHighlighted = true;
                    }
                }
            }
        }

        public bool IsHighlighted
        {
            get { return isHighlighted; }
            set
            {
                if (isHighlighted != value)
                {
                    isHighlighted = value;
                }
            }
        }

        /// <summary>
        /// By default the device is used, which is null for nodes that are not device nodes.
        /// </summary>
        public virtual object ObjectToSaveOrLoadSingleSettings => Device;

        public virtual void Initialize()
        {
        }

        public override void Cleanup()
        {
            // The children are cleaned up first, and then the base view model.
            CleanupUtility.Cleanup(InternalChildren);

            base.Cleanup();
        }

        protected void UpdateIconImageUri()
        {
            string imageName = IconImageName;
            if (imageName != null)
            {
                // For example, "DeviceListDWR.png" becomes the pack URI ending in
                // "/Images/DeviceListDWR.png". A null name clears the URI instead.
                IconImageUri = $"pack://application:,,,/Sony.WirelessStudio.Views;component/Images/{imageName}";
            }
            else
            {
                IconImageUri = null;
            }
        }

        protected void AddChild(DeviceListNodeViewModel child)
        {
            InternalChildren.Add(child);
        }

        protected void RemoveChild(DeviceListNodeViewModel child)
        {
            InternalChildren.Remove(child);
        }

        protected void ClearChildren()
        {
            InternalChildren.Clear();
        }
    }
}
