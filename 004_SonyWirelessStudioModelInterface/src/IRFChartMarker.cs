using System;
using Sony.WirelessStudio.Toolkit;

namespace Sony.WirelessStudio.ModelInterfaces
{
    /// <summary>
    /// Adds, edits and removes marks on one content or on all of them.
    /// </summary>
    public interface IRFChartMarker
    {
        /// <summary>
        /// Returns whether marks are addable or not, using result of task execute for adding marks.
        /// </summary>
        /// <returns>task execute result</returns>
        bool CanAddMark();

        /// <summary>
        /// Edits the specified mark to the specified Date time.
        /// </summary>
        void EditDateTime(IRFChartMark mark, DateTime dateTime);

        /// <summary>
        /// Edits the specified mark to the specified description.
        /// </summary>
        /// <param name="mark"></param>
        /// <param name="description"></param>
        void EditDescription(IRFChartMark mark, string description);

        /// <summary>
        /// Removes the specified mark.
        /// </summary>
        /// <param name="mark"></param>
        bool RemoveMark(IRFChartMark mark);

        /// <summary>
        /// Raised when can add mark is changed.
        /// </summary>
        /// <remarks>
        /// This event is mean updated adding the specified mark according to ITask execute status.
        /// </remarks>
        event EventHandler CanAddMarkChanged;
    }
}
