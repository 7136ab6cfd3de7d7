using log4net;
using Sony.WirelessStudio.ModelInterfaces;
using Sony.WirelessStudio.Models.Utilities;
using System;
using System.Linq;
using System.Reflection;

namespace Sony.WirelessStudio.Models
{
    /// <summary>
    /// Represents an object whose properties are settings for the IP Address Range function.
    /// </summary>
    public class IPAddressRangeSettings : IIPAddressRangeSettings
    {
        /// <summary>
        /// Represents a logger.
        /// </summary>
        private static readonly ILog Log = LogUtility.GetLogger(MethodInfo.GetCurrentMethod().DeclaringType);

        /// <summary>
        /// Represents a synchronization object.
        /// </summary>
        private readonly object _sync = new object();

        /// <summary>
        /// Represents the state of this instance.
        /// </summary>
        private IPAddressRangeSettingState _state;

        /// <summary>
        /// Initializes a new instance of the <see cref="IPAddressRangeSettings"/> class.
        /// </summary>
        public IPAddressRangeSettings()
        {
            // Starts empty; the state is replaced as a whole on Commit, not edited in place.
            _state = new IPAddressRangeSettingState();
        }

        /// <summary>
        /// Gets the current items.
        /// </summary>
        public IIPAddressRangeItem[] Items
        {
            get
            {
                lock (_sync)
                {
                    // Returns a snapshot array, so callers may iterate it while the state changes.
                    return _state.Items;
                }
            }
        }

        /// <summary>
        /// Gets the items to display in the UI.
        /// </summary>
        public IIPAddressRangeItem[] AvailableItems
        {
            get
            {
                // PB ranges are shown only for the Japan location and hidden for every other one.
                if (ServiceLocator.GetInstance<IConfiguration>().Location == Location.Japan)
                {
                    return Items;
                }
                else
                {
                    return Items.Where(item => item.DeviceType != DeviceType.PB).ToArray();
                }
            }
        }

        /// <summary>
        /// Raised after Commit and Clear, outside the lock, so handlers can read the settings
        /// without deadlocking.
        /// </summary>
        public event EventHandler Changed;

        /// <summary>
        /// Creates and returns a copy of the current state.
        /// </summary>
        /// <returns>
        /// Returns a copy of the current state.
        /// </returns>
        public IIPAddressRangeSettingState CreateCurrentState()
        {
            // Returns a deep copy, so edits to it are invisible until passed back to Commit.
            IPAddressRangeSettingState state;

            lock (_sync)
            {
                state = _state.Clone() as IPAddressRangeSettingState;
            }

            // The copy keeps the battery items in every location, so committing it keeps the stored
            // battery ranges; views outside creator mode hide them (see AvailableItems).
            return state;
        }

        /// <summary>
        /// Commits the specified state.
        /// </summary>
        /// <param name="state">The state to commit.</param>
        public void Commit(IIPAddressRangeSettingState state)
        {
            if (state == null)
            {
                throw new ArgumentNullException("state");
            }

            // Only the concrete state created by this model can be committed, because the settings
            // store its internal list.
            IPAddressRangeSettingState concreteState = state as IPAddressRangeSettingState;

            if (concreteState == null)
            {
                throw new ArgumentException("Invalid type", "state");
            }

            lock (_sync)
            {
                // Adopts the given instance itself rather than a copy, so later changes to it by
                // the caller affect these settings.
                _state = concreteState;
            }

            // Copies the delegate first, so a handler unsubscribing concurrently cannot cause a
            // null invocation.
            var changed = Changed;
            if (changed != null)
            {
                changed(this, EventArgs.Empty);
            }
        }

        /// <summary>
        /// Clears the address set.
        /// </summary>
        public void Clear()
        {
            lock (_sync)
            {
                _state.Clear();
            }

            var changed = Changed;
            if (changed != null)
            {
                changed(this, EventArgs.Empty);
            }
        }
    }
}
