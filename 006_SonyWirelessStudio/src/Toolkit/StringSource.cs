/*
 * Holds one string that can be read and written from several threads, raising PropertyChanged
 * named "Value" only when a set actually changes it. Both accessors lock on the instance, and
 * handlers run while that lock is held.
 */
using System;
using System.ComponentModel;

namespace Sony.WirelessStudio.Toolkit
{
    /// <summary>
    /// Simple implementation of IStringSource.
    /// </summary>
    public class StringSource : IStringSource, INotifyPropertyChanged
    {
        #region FIELDS
        private string _value;
        #endregion

        #region I/F IMPLEMENTATION to "IStringSource"
        /// <summary>
        /// String value.
        /// </summary>
        public string Value 
        { 
            get
            {
                lock(this)
                {
                    return (_value);
                }
            }

            set 
            {
                lock(this)
                { 
                    // String inequality compares contents, so assigning an equal string, or null
                    // over null, raises no event.
                    if (_value != value)
                    {
                        _value = value;
                        // Copying to a local means an unsubscribe after the null check cannot
                        // leave a null delegate to invoke.
                        PropertyChangedEventHandler handler = this.PropertyChanged;
                        if (handler != null)
                        {
                            handler(this, new PropertyChangedEventArgs("Value"));
                        }
                    }
                }
            }
        }
        #endregion

        #region PUBLIC CONSTRUCTORS
        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="value">Initial value for string object.</param>
        public StringSource(string value = null)
        {
            // Writes the field directly, so the initial value raises no event.
            _value = value;
        }
        #endregion
        #region I/F "INotifyPropertyChanged"
        /// <summary>
        /// Notifies clients that a property value has changed.  
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged;
        #endregion
    }

}
