/*
 * Holds a settable numerator and denominator and raises ProgressChanged after each real change,
 * outside the lock, so handlers never run while it is held. The two properties are set separately,
 * so moving from 2/5 to 3/6 raises two events, and a listener can observe the in-between 3/5.
 */
using System;
using Sony.WirelessStudio.Toolkit.Extensions.ForWeakEvent;

namespace Sony.WirelessStudio.Models.Utilities
{
    internal class Progress : IProgress, IReadOnlyProgress
    {
        #region Private Fields

        private int numerator;
        private int denominator;

        #endregion

        #region Events

        public event EventHandler ProgressChanged;

        #endregion

        #region Public Properties

        /// <summary>
        /// Neither value is range-checked; the numerator may exceed the denominator or go negative.
        /// </summary>
        public int Numerator
        {
            get
            {
                lock (this)
                {
                    return numerator;
                }
            }
            set
            {
                bool changed = false;
                lock (this)
                {
                    // Assigning the current value raises no event.
                    if (this.numerator != value)
                    {
                        this.numerator = value;
                        changed = true;
                    }
                }

                if (changed)
                {
                    this.ProgressChanged?.Invoke(this, EventArgs.Empty);
                }
            }
        }

        public int Denominator
        {
            get
            {
                lock (this)
                {
                    return denominator;
                }
            }
            set
            {
                bool changed = false;
                lock (this)
                {
                    if (this.denominator != value)
                    {
                        this.denominator = value;
                        changed = true;
                    }
                }

                if (changed)
                {
                    this.ProgressChanged?.Invoke(this, EventArgs.Empty);
                }
            }
        }

        #endregion
    }
}
