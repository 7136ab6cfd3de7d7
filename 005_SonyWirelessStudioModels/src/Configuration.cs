/*
 * Holds the application's runtime configuration: a fixed location, message-log paths and a minimum
 * version number set once by the constructor, plus running-mode values and directory paths that
 * can change later. Every mutable property reads and writes its field under a lock on the instance
 * itself, so callers on different threads see whole values. The RunningMode, InternalRunningMode
 * and RunningModeState setters raise PropertyChanged only when the stored value really changes,
 * and only after the lock is released. OnlineMode has no field of its own; it is computed from
 * RunningMode and announced from the RunningMode setter.
 */
using System;
using Sony.WirelessStudio.ModelInterfaces;


namespace Sony.WirelessStudio.Models
{
    /// <summary>
    /// Configuration class
    /// </summary>
    public class Configuration : ObservableObject, IConfiguration
    {
        /// <summary>
        /// Backing field for RunningMode; the constructor sets it to Offline, and every later
        /// access goes through the locked property.
        /// </summary>
        private RunningMode runningMode;
        /// <summary>
        /// InternalRunningMode and RunningModeState start at their enum defaults, because the
        /// constructor never assigns them.
        /// </summary>
        private RunningMode internalRunningMode;
        private RunningModeState _runningModeState;
        private string settingFileDirectoryPath;
        private string initialProjectDirectoryPath;

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="location"></param>
        /// <param name="messageLogRootDirectoryPath"></param>
        /// <param name="messageLogDirectoryPath"></param>
        /// <param name="minimunVersionOfDWRR01D"></param>
        public Configuration(Location location, String messageLogRootDirectoryPath, String messageLogDirectoryPath, float minimunVersionOfDWRR01D)
        {
            // Unknown is rejected, so Location always holds a concrete value; both log paths must
            // be non-null, but empty strings are accepted.
            if (location == Location.Unknown) { throw new ArgumentException("Invalid location.", "location"); }
            if (messageLogRootDirectoryPath == null) { throw new ArgumentNullException("messageLogRootDirectoryPath"); }
            if (messageLogDirectoryPath == null) { throw new ArgumentNullException("messageLogDirectoryPath"); }

            Location = location;
            MessageLogRootDirectoryPath = messageLogRootDirectoryPath;
            MessageLogDirectoryPath = messageLogDirectoryPath;
            DWRR01DMinimunVersion = minimunVersionOfDWRR01D;

            // システム起動時は rbClientがオフラインモードであると想定する。
            // public変数がthread-safeに変更されることを確認するため、定数はコンストラクタの最後で代入
            runningMode = RunningMode.Offline;
        }
        #region IConfiguration implementation
        /// <summary>
        /// running mode.
        /// </summary>
        public RunningMode RunningMode
        {
            get
            {
                lock (this)
                {
                    return runningMode;
                }
            }
            set
            {
                // The old OnlineMode is read before the change so the setter can tell whether the
                // derived flag flipped; for example Offline to Online raises both RunningMode and
                // OnlineMode, while setting Online again raises nothing.
                var onlineModeOld = OnlineMode;
                var valueUpdated = false;
                lock (this)
                {
                    if (runningMode != value) {
                        runningMode = value;
                        valueUpdated = true;
                    }
                }

                // Notifications fire outside the lock, so handlers that read these properties
                // back, on any thread, do not run while this instance is locked.
                if (valueUpdated) { RaisePropertyChanged("RunningMode"); }
                if (OnlineMode != onlineModeOld) { RaisePropertyChanged("OnlineMode"); }
            }
        }

        /// <summary>
        /// internal running mode.
        /// </summary>
        public RunningMode InternalRunningMode
        {
            get
            {
                lock (this)
                {
                    return internalRunningMode;
                }
            }
            set
            {
                // Same change-then-notify pattern as RunningMode, but no derived property depends
                // on this value.
                var valueUpdated = false;

                lock (this)
                {
                    if (internalRunningMode != value) {
                        internalRunningMode = value;
                        valueUpdated = true;
                    }
                }
                if (valueUpdated) { RaisePropertyChanged("InternalRunningMode"); }
            }
        }

        /// <summary>
        /// online mode or not.
        /// </summary>
        public bool OnlineMode
        {
            get
            {
                // Reads through the locked RunningMode getter; any mode other than Online,
                // including Unknown-like values, gives false.
                return RunningMode == RunningMode.Online;
            }
        }

        /// <summary>
        /// running mode state.
        /// </summary>
        public RunningModeState RunningModeState
        {
            get
            {
                lock (this)
                {
                    return _runningModeState;
                }
            }
            set
            {
                var valueUpdated = false;

                lock (this)
                {
                    if (_runningModeState != value) {
                        _runningModeState = value;
                        valueUpdated = true;
                    }
                }
                // Raised only on a real change; assigning the current state again stays silent.
                if (valueUpdated) { RaisePropertyChanged("RunningModeState"); }
            }
        }

        /// <summary>
        /// PC location infomation.
        /// </summary>
        public Location Location { get; }

        /// <summary>
        /// root directory path for message log output.
        /// </summary>
        public String MessageLogRootDirectoryPath { get; }

        /// <summary>
        /// directory path for message log output.
        /// </summary>
        public String MessageLogDirectoryPath { get; }

        /// <summary>
        /// directory path where application outputs setting file.
        /// </summary>
        public String SettingFileDirectoryPath
        {
            get
            {
                lock (this)
                {
                    return settingFileDirectoryPath;
                }
            }
            set
            {
                lock (this)
                {
                    // Unlike the mode properties, the two directory paths raise no
                    // PropertyChanged, so bindings will not see updates to them.
                    if (settingFileDirectoryPath != value) {
                        settingFileDirectoryPath = value;
                    }
                }
            }
        }

        /// <summary>
        /// Initial project directory path
        /// </summary>
        public String InitialProjectDirectoryPath
        {
            get
            {
                lock (this)
                {
                    return initialProjectDirectoryPath;
                }
            }
            set
            {
                lock (this)
                {
                    if (initialProjectDirectoryPath != value) {
                        initialProjectDirectoryPath = value;
                    }
                }
            }
        }
        /// <summary>
        /// Set only by the constructor and never locked, because it cannot change afterwards.
        /// </summary>
        public float DWRR01DMinimunVersion { get; }
        #endregion IConfiguration implementation
    }
}
