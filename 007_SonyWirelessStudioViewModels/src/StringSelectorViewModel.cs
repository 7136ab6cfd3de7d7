/*
 * Holds a caption, a fixed list of selectable strings and the chosen position for a view to bind
 * to. Caption and SelectedIndex raise a change notification only when the new value differs from
 * the stored one, so setting the same value twice notifies once. The list is built once in the
 * constructor and never changed afterwards.
 */
namespace Sony.WirelessStudio.ViewModels
{
    using System;
    using System.Collections.Generic;
    using Sony.WirelessStudio.ModelInterfaces;

    public class StringSelectorViewModel : ViewModelBase
    {
        #region Initialize / Terminate

        public StringSelectorViewModel(string[] availableValues)
        {
            if (availableValues == null)
            {
                throw new ArgumentNullException("availableValues");
            }

            // Copying the array keeps later changes to the caller's array out of the list the view
            // shows.
            this._availableValues = new List<string>(availableValues);
        }

        #endregion

        #region Properties

        public string Caption
        {
            get
            {
                return this._caption;
            }

            set
            {
                if (this._caption != value)
                {
                    this._caption = value;
                    this.RaisePropertyChanged("Caption");
                }
            }
        }

        public IEnumerable<string> AvailableValues
        {
            get
            {
                return this._availableValues;
            }
        }

        public int SelectedIndex
        {
            get
            {
                return this._selectedIndex;
            }

            // Any integer is accepted here; nothing checks it against the bounds of the available
            // values.
            set
            {
                if (this._selectedIndex != value)
                {
                    this._selectedIndex = value;
                    this.RaisePropertyChanged("SelectedIndex");
                }
            }
        }

        public bool CanEdit
        {
            get
            {
                // Fixed at true, so this selector never reports itself as read-only.
                return true;
            }
        }

        #endregion

        #region Fields

        private List<string> _availableValues;
        private string _caption = string.Empty;
        /// <summary>
        /// Starts at -1, a position before the first entry of the list.
        /// </summary>
        private int _selectedIndex = -1;

        #endregion
    }
}
