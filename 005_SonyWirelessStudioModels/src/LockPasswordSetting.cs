using System;
using System.Diagnostics.CodeAnalysis;

namespace Sony.WirelessStudio.Models
{
    /// <summary>
    /// Provides a LockPassword setting.
    /// </summary>
    public class LockPasswordSetting : ObservableObject, Sony.WirelessStudio.ModelInterfaces.ILockPasswordSetting
    {
        #region Constructors

        /// <summary>
        /// Initializes a new instance of the LockPasswordSetting class.
        /// </summary>
        public LockPasswordSetting (Sony.WirelessStudio.ModelInterfaces.IDwlNc iDwlNc)
        {
            this.dwlNc = iDwlNc;
        }

        #endregion

        #region Public Methods
        /// <summary>
        /// put the LockPassword setting data.
        /// </summary>
        public void PutDwlNc()
        {
            if(this.LockPassword == null)
            {
                // A null password is stored as an empty string; otherwise the surrounding
                // whitespace is trimmed before saving, so the saved value can differ from
                // LockPassword.
                this.dwlNc.General.LockPassword = "";
            }
            else
            {
                this.dwlNc.General.LockPassword = this.LockPassword.Trim();
            }
            // Save writes the whole settings object, so any other pending changes in it are saved
            // too.
            this.dwlNc.Save();
        }

        /// <summary>
        /// Gets the LockPassword setting data.
        /// </summary>
        public void GetDwlNc()
        {
            this.LockPassword = dwlNc.General.LockPassword;
        }

        #endregion

        #region public Properties

        /// <summary>
        /// Gets or sets the LockPassword.
        /// </summary>
        public string LockPassword
        {
            get
            {
                lock (this)
                {
                    return this.lockPassword;
                }
            }

            set
            {
                lock (this)
                {
                    // Null is stored as an empty string, so the getter never returns null; no
                    // change notification is raised.
                    string newValue = (value == null) ? "" : value;

                    if (this.lockPassword != newValue)
                    {
                        this.lockPassword = newValue;
                    }
                }
            }
        }

        #endregion

        #region Private Members
        /// <summary>
        /// internal dwlnc.
        /// </summary>
        private Sony.WirelessStudio.ModelInterfaces.IDwlNc dwlNc;

        /// <summary>
        /// lockPassword.
        /// </summary>
        private string lockPassword = "";

        #endregion
    }
}
