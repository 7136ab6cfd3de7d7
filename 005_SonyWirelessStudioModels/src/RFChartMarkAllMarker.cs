using System;
using Sony.WirelessStudio.ModelInterfaces;
using Sony.WirelessStudio.Models.Internal;

namespace Sony.WirelessStudio.Models
{
    /// <summary>
    /// MarkAll marks are matched by time and description, so lookups here go by value instead of
    /// reference.
    /// </summary>
    internal class RFChartMarkAllMarker :
        RFChartMarker,
        Internal.IRFChartMarkAllMarker
    {
        #region Fields
        #endregion

        #region Creation and Destruction
        /// <summary>
        /// Class constructor
        /// </summary>
        /// <param name="content">content</param>
        internal RFChartMarkAllMarker(Internal.IRFChartContent content) : base(RFChartMarkType.MarkAll, content)
        {
        }
        #endregion

        #region Properties

        #endregion

        #region Methods for Public members

        #region IRFChartMarkAllMarker methods
        
        /// <see cref="Internal.IRFChartMarkAllMarker.FindIdenticalMark(DateTime, string)"/>
        public Internal.IRFChartMark FindIdenticalMark(DateTime dateTime, string description)
        {
            if (description == null)
            {
                throw new ArgumentNullException("description");
            }

            lock (this)
            {
                return (FindIdenticalMarkAll(dateTime, description) as Internal.IRFChartMark);
            }
        }

        /// <see cref="Internal.IRFChartMarkAllMarker.FindIdenticalMark(Internal.IRFChartMark)"/>
        public Internal.IRFChartMark FindIdenticalMark(Internal.IRFChartMark mark)
        {
            if (mark == null)
            {
                throw new ArgumentNullException("mark");
            }

            lock (this)
            {
                return (FindIdenticalMarkAll(mark) as Internal.IRFChartMark);
            }
        }

        /// <see cref="Internal.IRFChartMarkAllMarker.ContainsMarkAll(DateTime, string)"/>
        public bool ContainsMarkAll(DateTime dateTime, string description)
        {
            lock (this)
            {
                return InternalContainsMarkAll(dateTime, description);
            }
        }

        /// <see cref="Internal.IRFChartMarkAllMarker.CanEditDateTime(DateTime, string, DateTime)"/>
        public bool CanEditDateTime(DateTime dateTime, string description, DateTime newDateTime)
        {
            lock (this)
            {
                // An edit is possible only if the mark being edited exists and the new time falls
                // inside the recorded range.
                if (!InternalContainsMarkAll(dateTime, description))
                {
                    return false;
                }

                if (!DateTimeIsValid(newDateTime))
                {
                    return false;
                }

                return true;
            }
        }

        /// <see cref="Internal.IRFChartMarkAllMarker.EditDateTime(DateTime, string, DateTime)"/>
        public void EditDateTime(DateTime dateTime, string description, DateTime newDateTime)
        {
            lock (this)
            {
                // Unlike CanEditDateTime, the new time is not checked against the range; callers
                // should ask CanEditDateTime first.
                var foundMark = (FindIdenticalMarkAll(dateTime, description) as Internal.IRFChartMark);

                if (foundMark == null)
                {
                    return;
                }

                // No change is sent when the time is unchanged, so Content sees no edit for a
                // no-op.
                if (foundMark.DateTime != newDateTime)
                {
                    Content.EditDateTime(foundMark, newDateTime);
                }
            }
        }

        /// <see cref="Internal.IRFChartMarkAllMarker.EditDescription(DateTime, string, string)"/>
        public void EditDescription(DateTime dateTime, string description, string newDescription)
        {
            if (newDescription == null)
            {
                throw new ArgumentNullException("newDescription");
            }

            lock (this)
            {
                var foundMark = (FindIdenticalMarkAll(dateTime, description) as Internal.IRFChartMark);

                if (foundMark == null)
                {
                    return;
                }

                if (foundMark.Description != newDescription)
                {
                    Content.EditDescription(foundMark, newDescription);
                }
            }
        }

        /// <see cref="Internal.IRFChartMarkAllMarker.SortAllMarksByDateTime()"/>
        public void SortAllMarksByDateTime()
        {
            // Runs under lock (this), like the other members, so it does not race with concurrent
            // adds or removals.
            lock (this)
            {
                Marks.Sort((a, b) =>
                {
                    return a.DateTime.CompareTo(b.DateTime);
                });
                // The flag tells Content that the order has changed; the sorted list is not sent
                // itself.
                Content.SortedAllMarksPropertyRaisedFlag = true;
            }
        }
        #endregion
        #endregion

        #region Methods for Private members

        /// <summary>
        /// Gets the reference of the specified mark if the value of mark is the same as the one of the marks.
        /// </summary>
        /// <param name="mark">The mark which you want to check.</param>
        /// <returns>If a mark which is mach with the specified mark is exist, the reference of
        /// the mark is returned, the other case null is returned.</returns>
        private ModelInterfaces.IRFChartMark FindIdenticalMarkAll(ModelInterfaces.IRFChartMark mark)
        {
            return FindIdenticalMarkAll(mark.DateTime, mark.Description);
        }

        /// <summary>
        /// Gets the reference of the same mark if a mark which is mach with the specified date time
        /// and the description exists, the other case null is returned.
        /// </summary>
        /// <param name="dateTime">The date time.</param>
        /// <param name="description">The description.</param>
        /// <returns>If a mark which is mach with the specified date time
        /// and the description is exist, the reference of
        /// the mark is returned, the other case null is returned.</returns>
        private ModelInterfaces.IRFChartMark FindIdenticalMarkAll(DateTime dateTime, string description)
        {
            // Returns the first match in list order if several marks share the same time and
            // description.
            return Marks.Find(x => (MarkAllsEqual(x.DateTime, x.Description, dateTime, description)));
        }

        private bool InternalContainsMarkAll(DateTime dateTime, string description)
        {
            return (FindIdenticalMarkAll(dateTime, description) != null);
        }
        #endregion

        #region Event Handlers

        #endregion
    }
}
