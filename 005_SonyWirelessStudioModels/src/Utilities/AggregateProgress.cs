/*
 * Combines several progress sources into one progress whose numerator and denominator are the sums
 * over all inner sources. AddProgress, RemoveProgressAt and the indexer setter change the inner
 * list and subscribe or unsubscribe its change event under one lock. They then recompute both sums
 * in UpdateWithoutLock and raise ProgressChanged once, after the lock is released, but only if a
 * sum moved. When an inner source reports a change, InnerProgress_Changed triggers the same
 * recompute through Update, so the totals follow the sources without polling.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Sony.WirelessStudio.Toolkit.Extensions.ForWeakEvent;

namespace Sony.WirelessStudio.Models.Utilities
{
    internal class AggregateProgress : IReadOnlyProgress
    {
        #region Events

        public event EventHandler ProgressChanged;

        #endregion

        #region Private Fields

        /// <summary>
        /// Cached sums, written only by UpdateWithoutLock while _sync is held; the getters return
        /// the last computed total, not a live sum.
        /// </summary>
        private int _numerator = 0;
        private int _denominator = 0;
        /// <summary>
        /// Guards the inner list and both cached sums; every ProgressChanged raised here is invoked
        /// after this lock has been released.
        /// </summary>
        private readonly object _sync = new object();

        #endregion

        #region Properties

        public AggregateProgress()
        {
            this.InnerProgresses = new List<IReadOnlyProgress>();
        }

        private List<IReadOnlyProgress> InnerProgresses { get; }

        public int Numerator
        {
            get
            {
                lock (_sync)
                {
                    return _numerator;
                }
            }
        }

        public int Denominator
        {
            get
            {
                lock (_sync)
                {
                    return _denominator;
                }
            }
        }

        public IReadOnlyProgress this[int index]
        {
            get
            {
                lock (_sync)
                {
                    return this.InnerProgresses[index];
                }
            }
            set
            {
                // Replacing an entry moves the subscription: the old entry stops being watched
                // before the new one is, so putting the same instance back leaves it with one
                // subscription. A bad index throws at the first list read, before anything
                // changes.
                if (value == null)
                {
                    throw new ArgumentNullException(nameof(value));
                }

                bool changed = false;
                lock (_sync)
                {
                    // Fix progress map
                    this.UnobserveProgressChanged(this.InnerProgresses[index]);
                    this.InnerProgresses[index] = value;
                    this.ObserveProgressChanged(value);

                    // Update progress
                    changed = this.UpdateWithoutLock();
                }
                if (changed)
                {
                    this.ProgressChanged?.Invoke(this, EventArgs.Empty);
                }
            }
        }

        public int ProgressCount
        {
            get
            {
                lock (this)
                {
                    return this.InnerProgresses.Count;
                }
            }
        }

        #endregion

        #region Public Methods

        public void AddProgress(IReadOnlyProgress progress)
        {
            if (progress == null)
            {
                throw new ArgumentNullException(nameof(progress));
            }

            bool changed = false;
            lock (_sync)
            {
                this.InnerProgresses.Add(progress);
                this.ObserveProgressChanged(progress);

                // Adding a source at 0/0 leaves both sums as they were, so no event follows.
                changed = this.UpdateWithoutLock();
            }

            if (changed)
            {
                this.ProgressChanged?.Invoke(this, EventArgs.Empty);
            }
        }

        public void RemoveProgressAt(int index)
        {
            bool changed = false;
            lock (_sync)
            {
                this.UnobserveProgressChanged(this.InnerProgresses[index]);
                this.InnerProgresses.RemoveAt(index);

                changed = this.UpdateWithoutLock();
            }

            if (changed)
            {
                this.ProgressChanged?.Invoke(this, EventArgs.Empty);
            }
        }
        #endregion

        #region Private Methods

        private bool SetNumerator(int value)
        {
            bool changed = false;
            if (_numerator != value)
            {
                _numerator = value;
                changed = true;
            }

            return changed;
        }

        private bool SetDenominator(int value)
        {
            bool changed = false;
            if (_denominator != value)
            {
                _denominator = value;
                changed = true;
            }

            return changed;
        }

        private void Update()
        {
            bool changed = false;
            lock (_sync)
            {
                changed = this.UpdateWithoutLock();
            }
            if (changed)
            {
                this.ProgressChanged?.Invoke(this, EventArgs.Empty);
            }
        }

        private bool UpdateWithoutLock()
        {
            bool changed = false;

            // Both sums are rebuilt from scratch on every change. For inner sources at 3/10 and
            // 5/20 this gives 8/30. If both sums move, the caller still raises only one event.
            if (this.SetDenominator(this.InnerProgresses.Sum(x => x?.Denominator ?? 0)))
            {
                changed = true;
            }

            if (this.SetNumerator(this.InnerProgresses.Sum(x => x?.Numerator ?? 0)))
            {
                changed = true;
            }

            return changed;
        }

        /// <summary>
        /// Runs on any inner change and takes _sync itself, so a change reported during an add or
        /// remove waits for it to finish.
        /// </summary>
        private void InnerProgress_Changed(object sender, EventArgs e)
        {
            this.Update();
        }

        private void ObserveProgressChanged(IReadOnlyProgress progress)
        {
            // Subscribes by event name through the weak-event extension; the name resolves to
            // "ProgressChanged", matching the inner source's event of that name.
            progress.AddWeakEvent(nameof(this.ProgressChanged)).Handler(this.InnerProgress_Changed);
        }

        private void UnobserveProgressChanged(IReadOnlyProgress progress)
        {
            progress.RemoveWeakEvent(nameof(this.ProgressChanged)).Handler(this.InnerProgress_Changed);
        }

        #endregion
    }
}
