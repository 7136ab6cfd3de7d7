using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;

namespace Sony.WirelessStudio.Views
{
    /// <summary>
    /// SaveConfirmationWindow.<br />
    /// </summary>
    public partial class SaveConfirmationWindow : WindowBase
    {
        #region Constructor

        /// <summary>
        /// Initializes a new instance of the <see cref="SaveConfirmationWindow" /> class.
        /// </summary>
        /// <param name="title">The title that is set to a window.</param>
        /// <param name="message">The message that prompts the save.</param>
        public SaveConfirmationWindow(string title, string message) : this(title, message, null)
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="SaveConfirmationWindow" /> class.
        /// </summary>
        /// <param name="title">The title that is set to a window.</param>
        /// <param name="message">The message that prompts the save.</param>
        /// <param name="detailInfos">Detail info.</param>
        public SaveConfirmationWindow(string title, string message, IEnumerable<string> detailInfos)
        {
            // A null list becomes empty, which hides the detail list through DetailEnabled.
            IEnumerable<SaveConfirmationDetailItem> details = (detailInfos ?? new string[0]).Select(x => new SaveConfirmationDetailItem { Description = x });
            // DataContext is set before InitializeComponent so the bindings resolve on first load;
            // the query runs again inside SaveConfirmationData, where it is copied into a list.
            DataContext = new SaveConfirmationData(details.Count() > 0, details);
            InitializeComponent();

            this.Title = title;
            this.textBlock.Text = message;

            // Closing the window any other way, such as Escape or the title bar, leaves the result
            // as Cancel.
            Result = SaveConfirmationResult.Cancel;
        }
        #endregion

        #region Property

        /// <summary>
        /// Gets the result.
        /// </summary>
        public SaveConfirmationResult Result { get; private set; }
        #endregion

        #region Event hander

        /// <summary>
        /// Handles the Click event of the Button control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="RoutedEventArgs" /> instance containing the event data.</param>
        private void Button_Click(object sender, RoutedEventArgs e)
        {
            if (sender == this.saveButton)
            {
                Result = SaveConfirmationResult.Save;
            }
            else if (sender == this.dontSaveButton)
            {
                Result = SaveConfirmationResult.DontSave;
            }
            else
            {
                Result = SaveConfirmationResult.Cancel;
            }

            Close();
        }

        /// <summary>
        /// Handles the SelectionChanged event of the ListView control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">
        /// The <see cref="System.Windows.Controls.SelectionChangedEventArgs" /> instance containing the event
        /// data.
        /// </param>
        private void ListView_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // The list only displays details, so any selection is cleared at once.
            this.detailInfoListView.UnselectAll();
        }
        #endregion
    }
    #region SaveConfirmationData

    /// <summary>
    /// The SaveConfirmationData.
    /// </summary>
    internal class SaveConfirmationData
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="SaveConfirmationData"/> class.
        /// </summary>
        /// <param name="detailEnabled">if set to <c>true</c> [detail enabled].</param>
        /// <param name="detailItems">The detail items.</param>
        internal SaveConfirmationData(bool detailEnabled, IEnumerable<SaveConfirmationDetailItem> detailItems)
        {
            if (detailItems == null)
            {
                throw new ArgumentNullException("detailItems");
            }

            DetailEnabled = detailEnabled;
            // The items are copied, so later changes to the source do not reach the dialog.
            DetailItems = new List<SaveConfirmationDetailItem>(detailItems);
        }

        public bool DetailEnabled { get; }

        public IEnumerable<SaveConfirmationDetailItem> DetailItems { get; }
    }
    #endregion

    #region SaveConfirmationDetailItem

    /// <summary>
    /// SaveConfirmationDetailItem.
    /// </summary>
    internal class SaveConfirmationDetailItem
    {
        /// <summary>
        /// Gets or sets the description.
        /// </summary>
        /// <value>
        /// The description.
        /// </value>
        public string Description { get; set; }
    }
    #endregion
}
