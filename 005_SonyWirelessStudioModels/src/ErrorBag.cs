/*
 * Keeps a thread-safe list of errors and raises ErrorsChanged after each change. Every list access
 * is guarded by lock (this). The event is raised after the lock is released, so handlers run
 * without holding it and can read Errors to get a fresh snapshot.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;

using Sony.WirelessStudio.ModelInterfaces;

namespace Sony.WirelessStudio.Models
{
    internal class ErrorBag : IErrorBag, IErrorBagEditor
    {
        /// <summary>
        /// Guarded by lock (this). Duplicates are allowed, so the same error can be added twice,
        /// and each Remove call takes out only its first occurrence.
        /// </summary>
        private List<IError> errors = new List<IError>();


        public IEnumerable<IError> Errors
        {
            get
            {
                lock (this)
                {
                    // Each call wraps a copy of the list taken under the lock,
                    // so reading it later does not see changes made after the call.
                    return new ReadOnlyCollection<IError>(new List<IError>(this.errors));
                }
            }
        }

        public event System.EventHandler ErrorsChanged;

        public void Add(IError error)
        {
            bool changed = false;

            lock (this)
            {
                this.errors.Add(error);
                changed = true;
            }

            if (changed)
            {
                this.ErrorsChanged?.Invoke(this, System.EventArgs.Empty);
            }
        }

        public bool Remove(IError error)
        {
            bool returnVal = false;

            lock (this)
            {
                returnVal = this.errors.Remove(error);
            }

            if (returnVal)
            {
                this.ErrorsChanged?.Invoke(this, System.EventArgs.Empty);
            }

            return returnVal;
        }

        public void Clear()
        {
            bool changed = false;
            lock (this)
            {
                // Clearing an already empty bag raises no event, whereas Add raises one on every
                // call.
                if (this.errors.Count != 0)
                {
                    this.errors.Clear();
                    changed = true;
                }
            }

            if (changed)
            {
                this.ErrorsChanged?.Invoke(this, System.EventArgs.Empty);
            }
        }
    }
}
