using System;

namespace Sony.WirelessStudio.ModelInterfaces
{
    /// <summary>
    /// Manager interface of simple status viewer.
    /// </summary>
    public interface IStatusViewerManager : IStatusViewerPageProvider
    {
        /// <summary>
        /// If this property value is true, page is editable and can add/remedy/move.
        /// </summary>
        bool CanAddPage { get; }

        /// <summary>
        /// Notifies that a new page was added.
        /// </summary>
        event EventHandler<GenericEventArgs<IStatusViewerPage>> PageAdded;

        /// <summary>
        /// Notifies that the existing page was removed.
        /// </summary>
        event EventHandler<GenericEventArgs<IStatusViewerPage>> PageRemoved;

        /// <summary>
        /// Notifies that the existing page name was changed.
        /// </summary>
        event EventHandler<EventArgs> PageNameChanged;

        /// <summary>
        /// Adds a new page.
        /// String 'New Page' means empty.
        /// </summary>
        /// <returns>Added page instance.</returns>
        IStatusViewerPage AddPage(string pageName);

        /// <summary>
        /// Remove an existing page.
        /// </summary>
        /// <param name="page">
        /// Removed page instance.
        /// </param>
        /// <returns>
        /// True if the page was removed.
        /// </returns>
        bool RemovePage(IStatusViewerPage page);

        /// <summary>
        /// Removes all editable pages.
        /// </summary>
        void RemoveAllEditablePages();

        /// <summary>
        /// Finds selected page.
        /// </summary>
        /// <returns>
        /// Selected page. If no selected page, then null value is returned.
        /// </returns>
        IStatusViewerPage FindSelectedPage();

        /// <summary>
        /// Status viewer page is changed.
        /// </summary>
        void OnSelectedPageChanged();

        /// <summary>
        /// Selected page.
        /// If no selected page, then null value is returned.
        /// </summary>
        IStatusViewerPage SelectedPage { get; }

        /// <summary>
        /// Finds index of the selected page.
        /// </summary>
        /// <returns>
        /// Index of the selected page.
        /// If there is no selected page, then -1 value is returned.
        /// </returns>
        int GetSelectedPageIndex();

        /// <summary>
        /// main display 12ch/64ch.
        /// </summary>
        MainDisplay CurrentMainDisplay { get; set; }

        /// <summary>
        /// Page name is changed.
        /// </summary>
        void OnPageNameChanged();

        /// <summary>
        /// Editing frequency
        /// </summary>
        bool FreqEditing { get; set; }

        /// <summary>
        /// Frequency ch up key pressed
        /// </summary>
        bool FreqEditUpFlag { get; set; }

        /// <summary>
        /// Frequency ch down key pressed
        /// </summary>
        bool FreqEditDownFlag { get; set; }

        /// <summary>
        /// Frequency ch enter key pressed
        /// </summary>
        bool FreqEditEnterFlag { get; set; }

        /// <summary>
        /// Frequency editting channel target list uploaded
        /// </summary>
        bool IsFreqListEntered { get; set; }

        /// <summary>
        /// Reset frequency editting flags
        /// </summary>
        void FreqEditingReset();
    }
}
