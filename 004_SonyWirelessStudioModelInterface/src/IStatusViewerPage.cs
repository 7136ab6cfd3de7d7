using System.Collections.Generic;
using System.ComponentModel;

namespace Sony.WirelessStudio.ModelInterfaces
{
    /// <summary>
    /// Page element to be shown in simple status viewer.
    /// </summary>
    public interface IStatusViewerPage : INotifyPropertyChanged
    {
        /// <summary>
        /// Name.
        /// </summary>
        string Name { get; set; }

        /// <summary>
        /// Channel element.
        /// </summary>
        IEnumerable<IStatusViewerChannel> Channels { get; }

        /// <summary>
        /// If isSelected is true, the page it to be selected.
        /// </summary>
        bool IsSelected { get; set; }

        /// <summary>
        /// Editable flag.
        /// </summary>
        bool IsEditable { get; }

        /// <summary>
        /// Scale mode for tuners of this status viewer page.
        /// </summary>
        SimpleStatusViewerScaleMode ScaleMode { get; set; }

        /// <summary>
        /// Scale for tuners of this page.
        /// </summary>
        SimpleStatusControlScale Scale { get; set; }

        /// <summary>
        /// This method indicates whether 'AddSelectedChannel' method is ready to work.
        /// </summary>
        bool CanAddSelectedChannels();

        /// <summary>
        /// This method adds selected channels.
        /// </summary>
        bool AddSelectedChannels();

        /// <summary>
        /// This method adds selected channels at the designated position.
        /// </summary>
        bool AddSelectedChannels(int indexToAdd);

        /// <summary>
        /// Removes selected channels.
        /// </summary>
        void RemoveSelectedChannels();

        /// <summary>
        /// Whether the selected devices can be moved up and down.
        /// </summary>
        bool CanMoveSelectedChannels();

        /// <summary>
        /// Moves up and down of the selected channels.
        /// </summary>
        /// <param name="indexToMove">How many indexes this page should move. When this value is negative, it moves up.</param>
        void MoveSelectedChannels(int indexToMove);
    }
}
