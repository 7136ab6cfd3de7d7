using System;
using System.Collections.Generic;
using log4net;
using System.Reflection;
using Sony.WirelessStudio.ModelInterfaces;
using Sony.WirelessStudio.Models.Constants;
using Sony.WirelessStudio.Models.Internal;
using System.ComponentModel;
using Sony.WirelessStudio.Models.Utilities;

namespace Sony.WirelessStudio.Models
{
    /// <summary>
    /// Implements IRFChartMarker and related interfaces.
    /// Contains Marks and delegate event handlers from respective derived Marker
    /// and can add and edit marks.
    /// </summary>
    internal class RFChartMarker : ModelInterfaces.IRFChartMarker, Internal.IRFChartMarker
    {
        #region Fields
        /// <summary>
        /// Guarded by lock (this) in EditHandler, so reads and writes of the callback never
        /// interleave with each other.
        /// </summary>
        private Action editHandler;

        private static readonly ILog Log = LogUtility.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);
        #endregion

        #region Creation and Destruction
        /// <summary>
        /// Class constructor
        /// </summary>
        /// <param name="markType">marker type</param>
        /// <param name="content">content</param>
        internal RFChartMarker(RFChartMarkType markType, Internal.IRFChartContent content)
        {
            // Null content is rejected here because the constructor subscribes to its events right
            // away and every method reads it.
            if (content == null)
            {
                throw new ArgumentNullException("content");
            }

            MarkType = markType;
            Marks = new List<ModelInterfaces.IRFChartMark>();
            Content = content;
            DisabledMarks = new List<ModelInterfaces.IRFChartMark>();

            // These subscriptions keep this marker alive as long as the content; Cleanup must be
            // called to detach them.
            Content.SampleAdded += Content_SampleAdded;
            Content.SamplesCleared += Content_SamplesCleared;
        }
        #endregion

        #region Properties
        /// <see cref="ModelInterfaces.IRFChartMarker"/>
        public RFChartMarkType MarkType { get; }

        /// <summary>
        /// The collection of marks
        /// </summary>
        protected List<ModelInterfaces.IRFChartMark> Marks { get; }

        /// <summary>
        /// content
        /// </summary>
        protected Internal.IRFChartContent Content { get; }

        /// <summary>
        /// The collection of marks which are disabled
        /// </summary>
        private List<ModelInterfaces.IRFChartMark> DisabledMarks { get; }

        /// <summary>
        /// Callback function for the edit ended
        /// </summary>
        internal Action EditHandler
        {
            get { lock (this) { return editHandler; } }
            set
            {
                lock (this)
                {
                    if (editHandler != value)
                    {
                        editHandler = value;
                    }
                }
            }
        }
        #endregion

        #region Methods for Public members

        #region IRFChartMarker methods
        /// <see cref="ICleanup.Cleanup"/>
        public void Cleanup()
        {
            Content.SampleAdded -= Content_SampleAdded;
            Content.SamplesCleared -= Content_SamplesCleared;
        }
        
        /// <see cref="ModelInterfaces.IRFChartMarker.CanAddMark()"/>
        public bool CanAddMark()
        {
            // Unlike CanAddMark(DateTime), this reads only the sample count and takes no lock.
            return (Content.NumberOfSamples > 0);
        }

        /// <see cref="ModelInterfaces.IRFChartMarker.CanAddMark(DateTime)"/>
        public bool CanAddMark(DateTime dateTime)
        {
            lock (this)
            {
                return DateTimeIsValid(dateTime);
            }
        }

        /// <see cref="ModelInterfaces.IRFChartMarker.AddMark(string)"/>
        public void AddMark(string description)
        {
            // Uses local time from DateTime.Now, so the mark is silently dropped if the clock lies
            // outside the recorded range.
            AddMark(description, DateTime.Now);
        }

        /// <see cref="ModelInterfaces.IRFChartMarker.AddMark(string, DateTime)"/>
        public void AddMark(string description, DateTime dateTime)
        {
            if (description == null)
            {
                throw new ArgumentNullException("description");
            }

            lock (this)
            {
                // A full marker ignores the request instead of throwing; callers can test
                // MarkCountIsUpToLimit first.
                if (Marks.Count >= RFChartConstants.MaxNumberOfMarks)
                {
                    // Cancel to add the mark since max number of marks is already set.
                    return;
                }

                if (!DateTimeIsValid(dateTime))
                {
                    // Cancel if DateTime is not valid.
                    return;
                }

                // The vacant number is picked under the same lock as the insert, so two concurrent
                // adds cannot take the same number.
                var rfChartMark = new RFChartMark(MarkType, dateTime, description, GetVacantMarkNumber());
                InternalAddMark(rfChartMark);
            }
        }

        /// <see cref="Internal.IRFChartMarker.AddMark(Internal.IRFChartMark)"/>
        public void AddMark(Internal.IRFChartMark mark)
        {
            if (mark == null)
            {
                throw new ArgumentNullException("mark");
            }

            lock (this)
            {
                // Marks passed in already built skip the range check here; InternalAddMark still
                // keeps out-of-range ones, only unsorted.
                if (Marks.Count >= RFChartConstants.MaxNumberOfMarks)
                {
                    // Cancel to add the mark since max number of marks is already set.
                    return;
                }

                InternalAddMark(mark);
            }
        }

        /// <see cref="ModelInterfaces.IRFChartMarker.EditDateTime(ModelInterfaces.IRFChartMark, DateTime)"/>
        public void EditDateTime(ModelInterfaces.IRFChartMark mark, DateTime dateTime)
        {
            if (mark == null)
            {
                throw new ArgumentNullException("mark");
            }

            lock (this)
            {
                if (!DateTimeIsValid(dateTime))
                {
                    Log.DebugFormat("Invalid DateTime {0}", dateTime);
                    return;
                }

                // Found by value, and the edit goes to the stored mark, so the instance held in
                // Marks is what Content changes.
                var foundMark = Marks.Find(x => MarksEqual(x, mark));

                if (foundMark == null)
                {
                    // Cancel to edit since the specified mark is unrelated.
                    Log.Debug("Unrelated mark");
                    return;
                }

                // Assumes every public mark also implements Internal.IRFChartMark; any other type
                // gives null here and throws on the next line.
                var targetMark = (foundMark as Internal.IRFChartMark);

                if (targetMark.DateTime != dateTime)
                {
                    // Only Content is told; the Marks list is not reordered, so the date order can
                    // break after an edit.
                    Content.EditDateTime(targetMark, dateTime);
                }
            }
        }

        /// <see cref="ModelInterfaces.IRFChartMarker.EditDescription(ModelInterfaces.IRFChartMark, string)"/>
        public void EditDescription(ModelInterfaces.IRFChartMark mark, string description)
        {
            if (mark == null)
            {
                throw new ArgumentNullException("mark");
            }

            if (description == null)
            {
                throw new ArgumentNullException("description");
            }

            // Checked before the lock so a mark of another type throws instead of quietly not
            // matching.
            if (mark.Type != MarkType)
            {
                throw new ArgumentException("Invalid RFChartMarkType");
            }

            lock (this)
            {
                var foundMark = Marks.Find(x => MarksEqual(x, mark));

                if (foundMark == null)
                {
                    // Cancel to edit since the specified mark is unrelated.
                    Log.Debug("Unrelated mark");
                    return;
                }

                var targetMark = (foundMark as Internal.IRFChartMark);

                if (targetMark.Description != description)
                {
                    Content.EditDescription(targetMark, description);
                }
            }
        }

        /// <see cref="ModelInterfaces.IRFChartMarker.RemoveMark(ModelInterfaces.IRFChartMark)"/>
        public bool RemoveMark(ModelInterfaces.IRFChartMark mark)
        {
            if (mark == null)
            {
                throw new ArgumentNullException("mark");
            }

            if (mark.Type != MarkType)
            {
                throw new ArgumentException("Invalid RFChartMarkType");
            }

            lock (this)
            {
                var ret = false;
                var found = Marks.Find(x => MarksEqual(x, mark));

                if (found != null)
                {
                    // Both removals use the stored instance found by value, not the argument, so
                    // Content drops the same object it was given.
                    ret = Marks.Remove(found);
                    Content.RemoveMark(found);
                }

                return ret;
            }
        }
        #endregion
        #endregion

        #region Methods for event
        /// <summary>
        /// Raised when the ability to add a mark may have changed.
        /// </summary>
        public event EventHandler CanAddMarkChanged;
        #endregion

        #region Method for Internal members

        /// <summary>
        /// Clears all marks.
        /// </summary>
        public void Clear()
        {
            // Clears only the local lists; Content is not told, so marks already added to it stay
            // there.
            lock (this)
            {
                Marks.Clear();
                DisabledMarks.Clear();
            }
        }

        /// <summary>
        /// Gets whether the mark count is up to limit.
        /// </summary>
        /// <returns>True if the mark count is up to limit, otherwise false is returned.</returns>
        public bool MarkCountIsUpToLimit()
        {
            lock (this)
            {
                return (Marks.Count >= RFChartConstants.MaxNumberOfMarks);
            }
        }

        #endregion

        #region Methods for Protected members
        /// <summary>
        /// Verifies whether the specified DateTime is valid.
        /// </summary>
        /// <param name="dateTime">The DateTime which is a DateTime of the chart content.</param>
        /// <returns>True if the DateTime is valid, otherwise false.</returns>
        protected bool DateTimeIsValid(DateTime dateTime)
        {
            // Valid range is [first sample, first sample + NumberOfSamples], both ends included;
            // no samples means nothing is valid.
            var start = Content.FirstSampleTime;

            if (!start.HasValue)
            {
                return false;
            }

            if (dateTime < start.Value.DateTime)
            {
                return false;
            }

            // The span is built from the sample count, so the end moves forward by one sample
            // interval for each sample that arrives.
            var cur = new RFChartTimeSpan(Content.NumberOfSamples);
            var end = start.Value + cur;

            if (end.DateTime < dateTime)
            {
                return false;
            }

            return true;
        }
        #endregion

        #region Methods for Private members

        /// <summary>
        /// Gets the number which is not used.
        /// </summary>
        /// <returns>Returns the number which is not used, the other case -1 is returned.</returns>
        private int GetVacantMarkNumber()
        {
            for (int i = 0; i < RFChartConstants.MaxNumberOfMarks; i++)
            {
                if (!NumberExists(i))
                {
                    return i;
                }
            }

            // -1 only happens when every number from 0 to MaxNumberOfMarks - 1 is taken; AddMark
            // checks the count first so it is not reached there.
            return -1;
        }

        /// <summary>
        /// Internal function for adding the mark.
        /// </summary>
        /// <param name="mark">The mark which you want to add.</param>
        private void InternalAddMark(Internal.IRFChartMark mark)
        {
            // Disabled marks are kept apart and never reach Content, the ordering or the number
            // check.
            if (!mark.IsEnabled)
            {
                DisabledMarks.Add(mark);
                return;
            }

            // Mark numbers must stay unique among enabled marks; a duplicate is logged and
            // dropped.
            if (NumberExists(mark.Number))
            {
                Log.WarnFormat("Number conflicts {0}", mark.Number);
                return;
            }

            // Out-of-range marks are appended without sorting, so Marks stays sorted by time only
            // while every mark is in range.
            if (!DateTimeIsValid(mark.DateTime) || (Marks.Count < 1))
            {
                Marks.Add(mark);
                Content.AddMark(mark);
                return;
            }

            // Ordering assumes Marks is already ascending; e.g. marks at 10, 20, 30 and a new one
            // at 20 goes after the existing 20, because the test below is <= then <.
            if ((DateTime)mark.DateTime < (DateTime)Marks[0].DateTime)
            {
                Marks.Insert(0, mark);
                Content.AddMark(mark);                
                return;
            }

            // Between Marks
            for (int i = 0; i < Marks.Count - 1; i++)
            {
                var list = Marks[i];
                var lastList = Marks[i + 1];

                if (((DateTime)list.DateTime <= (DateTime)mark.DateTime) && ((DateTime)mark.DateTime < (DateTime)lastList.DateTime))
                {
                    Marks.Insert(i + 1, mark);
                    Content.AddMark(mark);
                    
                    return;
                }
            }

            Marks.Add(mark);
            Content.AddMark(mark);
            return;
        }

        protected void SetDirtyToContent(bool dirty)
        {
            Content.IsDirty = dirty;
        }

        /// <summary>
        /// Verifies whether the specified number already exists.
        /// </summary>
        /// <param name="number">The number which you want to verify for existence.</param>
        /// <returns>True if the specified number already exists, otherwise false.</returns>
        private bool NumberExists(int number)
        {            
            // Throws if a stored mark lacks Internal.IRFChartMark, because the cast gives null.
            return Marks.Exists(x => ((x as Internal.IRFChartMark).Number == number));
        }

        /// <summary>
        /// Verifies whether the specified two marks are the same.
        /// </summary>
        /// <param name="mark1">The one of the marks which you want to verify.</param>
        /// <param name="mark2">The one of the marks which you want to verify.</param>
        /// <returns>True if the specified two marks are the same, otherwise false.</returns>
        private static bool MarksEqual(ModelInterfaces.IRFChartMark mark1, ModelInterfaces.IRFChartMark mark2)
        {
            if (((mark1 == null) && (mark2 == null)) || (object.ReferenceEquals(mark1, mark2)))
            {
                return true;
            }
            else if ((mark1 != null && mark2 == null) || (mark1 == null && mark2 != null))
            {
                return false;
            }

            if (mark1.Type != mark2.Type)
            {
                return false;
            }

            // Normal marks are never equal by value, only by reference, so two Normal marks with
            // the same time and text stay distinct.
            switch (mark1.Type)
            {
                case RFChartMarkType.Normal:
                    return false;
                case RFChartMarkType.MarkAll:
                    return MarkAllsEqual(mark1, mark2);
                default:
                    // A mark type with no case here makes every lookup throw, including Find
                    // inside the edit and remove methods.
                    throw new ArgumentException("Invalid RFChartMarkType");
            }
        }

        /// <summary>
        /// Verifies whether the specified two marks are the same.
        /// </summary>
        /// <param name="mark1">The one of the marks which you want to verify.</param>
        /// <param name="mark2">The one of the marks which you want to verify.</param>
        /// <returns>True if the specified marks are the same, otherwise false.</returns>
        private static bool MarkAllsEqual(ModelInterfaces.IRFChartMark mark1, ModelInterfaces.IRFChartMark mark2)
        {
            if (((mark1 == null) && (mark2 == null)) || (object.ReferenceEquals(mark1, mark2)))
            {
                return true;
            }
            else if ((mark1 != null && mark2 == null) || (mark1 == null && mark2 != null))
            {
                return false;
            }

            if (mark1.Type != mark2.Type)
            {
                return false;
            }

            return MarkAllsEqual(mark1.DateTime, mark1.Description, mark2.DateTime, mark2.Description);
        }

        protected static bool MarkAllsEqual(DateTime dateTime1, string description1, DateTime dateTime2, string description2)
        {
            // Description comparison is ordinal and case sensitive; two null descriptions count as
            // equal.
            return (dateTime1.Equals(dateTime2) && string.Equals(description1, description2));
        }

        #endregion

        #region Event Handlers

        /// <summary>
        /// Removes the marks whose DateTime is no longer valid.
        /// </summary>
        private void RemoveUnnecessaryMarks()
        {
            // Stale marks are collected first and removed afterwards, because removing while
            // enumerating Marks would throw.
            List<ModelInterfaces.IRFChartMark> removingMarks = null;

            foreach (var mark in Marks)
            {
                if (DateTimeIsValid(mark.DateTime) == false)
                {
                    if (null == removingMarks)
                    {
                        removingMarks = new List<ModelInterfaces.IRFChartMark>();
                    }
                    removingMarks.Add(mark);
                }
            }

            if (null != removingMarks)
            { 
                foreach (ModelInterfaces.IRFChartMark mark in removingMarks)
                {
                    // Goes through RemoveMark, which takes the lock again on the same thread, so
                    // Content is also told of every removal.
                    RemoveMark(mark);
                }
            }

            return;
        }


        /// <summary>
        /// Runs outside the lock so subscribers cannot deadlock against this marker.
        /// </summary>
        public virtual void RaiseCanAddMarkChanged()
        {
            CanAddMarkChanged?.Invoke(this, EventArgs.Empty);
        }

        /// <summary>
        /// Event handler for SampleAdded event in content.
        /// </summary>
        /// <param name="sender">The object which calls this event handler.
        /// Expects RFChartContent object.</param>
        /// <param name="e">event args</param>
        private void Content_SampleAdded(object sender, RFChartSampleAddedEventArgs e)
        {
            lock (this)
            {
                // Each new sample can move the range, so marks outside it are dropped here.
                RemoveUnnecessaryMarks();
            }

            // Only the move from zero to one sample turns CanAddMark from false to true, so only
            // that step raises the event.
            if (Content.NumberOfSamples == 1)
            {
                // add the first sample
                RaiseCanAddMarkChanged();
            }
        }

        /// <summary>
        /// Event handler for SamplesCleared event in content.
        /// </summary>
        /// <param name="sender">The object which calls this event handler.</param>
        /// <param name="e">event args</param>
        private void Content_SamplesCleared(object sender, EventArgs e)
        {
            // After samples are cleared no date is valid, so add availability may have changed.
            RaiseCanAddMarkChanged();
        }
        #endregion

    }
}
