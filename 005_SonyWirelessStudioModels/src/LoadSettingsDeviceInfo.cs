/*
 * A tree node tying a device to its load-settings profile and preparation result. Child nodes are
 * kept in a dictionary keyed by integer index. The device and preparation result are required and
 * fixed, while the profile is required at construction but can be replaced. Reading and writing
 * children and updating the profile lock on the instance. Children returns the dictionary's live
 * Values view, so nodes added later appear in it after the lock has been released.
 */
using System;
using System.Collections.Generic;
using Sony.WirelessStudio.Models.Internal;
using Sony.WirelessStudio.Toolkit;

namespace Sony.WirelessStudio.Models
{
    internal class LoadSettingsDeviceInfo : ITreeNode<LoadSettingsDeviceInfo>
    {
        #region Constructors

        public LoadSettingsDeviceInfo(IDevice device, LoadSettingsDeviceProfile deviceProfile, LoadSettingsPrepareResult prepareResult)
        {
            if (device == null)
            {
                throw new ArgumentNullException("device");
            }
            if (deviceProfile == null)
            {
                throw new ArgumentNullException("deviceProfile");
            }
            if (prepareResult == null)
            {
                throw new ArgumentNullException("prepareResult");
            }

            Device = device;
            DeviceProfile = deviceProfile;
            PrepareResult = prepareResult;

            ChildDeviceInfoDictionary = new Dictionary<int, LoadSettingsDeviceInfo>();
        }

        #endregion

        #region Public Properties

        public IDevice Device
        {
            get;
        }

        public LoadSettingsDeviceProfile DeviceProfile
        {
            get;
            set;
        }

        public LoadSettingsPrepareResult PrepareResult
        {
            get;
        }

        #endregion

        #region Private Properties

        private Dictionary<int, LoadSettingsDeviceInfo> ChildDeviceInfoDictionary
        {
            get;
        }

        #endregion

        #region Methods

        /// <summary>
        /// A missing index gives null rather than throwing.
        /// </summary>
        public LoadSettingsDeviceInfo ChildDeviceInfoAt(int index)
        {
            lock (this)
            {
                if (!ChildDeviceInfoDictionary.ContainsKey(index))
                {
                    return null;
                }
                return ChildDeviceInfoDictionary[index];
            }
        }

        /// <summary>
        /// Setting an index that already holds a child replaces that child.
        /// </summary>
        public void SetChildDeviceInfo(int index, LoadSettingsDeviceInfo deviceInfo)
        {
            lock (this)
            {
                ChildDeviceInfoDictionary[index] = deviceInfo;
            }
        }

        /// <summary>
        /// Virtual, so subclasses can change how a profile replacement is applied.
        /// </summary>
        public virtual void UpdateProfile(LoadSettingsDeviceProfile deviceProfile)
        {
            lock (this)
            {
                DeviceProfile = deviceProfile;
            }
        }

        #endregion

        #region ITreeNode Implementation

        public IEnumerable<LoadSettingsDeviceInfo> Children
        {
            get
            {
                lock (this)
                {
                    return ChildDeviceInfoDictionary.Values;
                }
            }
        }

        #endregion
    }
}
