/*
 * Keeps the list of selected chart occurrences and reports changes through CollectionChanged.
 * Alerts and marks stay mutually exclusive: adding one kind removes every selected item of the
 * other kind. The list is read and changed only under a lock on the instance, and events are
 * raised after the lock is released.
 */
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using Sony.WirelessStudio.ModelInterfaces;

namespace Sony.WirelessStudio.Models
{
	internal class RFChartOccurrenceSelection : IRFChartOccurrenceSelection
	{
		internal RFChartOccurrenceSelection()
		{
			Occurrences = new List<IRFChartOccurrence>();
		}

		private List<IRFChartOccurrence> Occurrences { get; }

		public bool Contains(IRFChartOccurrence occurrence)
		{
			lock (this)
			{
				return Occurrences.Contains(occurrence);
			}
		}

		public void Add(IRFChartOccurrence occurrence)
		{
			if (occurrence == null)
			{
				throw new ArgumentNullException(nameof(occurrence));
			}

			lock (this)
			{
				// No duplicate check is made, so the same occurrence can be added more than once.
				Occurrences.Add(occurrence);
			}

			CollectionChanged?.Invoke(
					this,
					new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Add, occurrence));

			// Alert と Mark の排他制御
			if (occurrence is IRFChartAlert)
			{
				// Marks are copied out under the lock, then removed through Remove so that each
				// removal raises its own event. Adding an alert while two marks are selected
				// raises one Add event and two Remove events.
				var list = new List<IRFChartMark>();
				lock (this)
				{
					foreach (IRFChartOccurrence o in Occurrences)
					{
						if (o is IRFChartMark)
						{
							list.Add(o as IRFChartMark);
						}
					}
				}

				foreach (IRFChartMark m in list)
				{
					Remove(m);
				}
			}
			else if (occurrence is IRFChartMark)
			{
				// Mirrors the alert branch: every selected alert is dropped when a mark is added.
				var list = new List<IRFChartAlert>();
				lock (this)
				{
					foreach (IRFChartOccurrence o in Occurrences)
					{
						if (o is IRFChartAlert)
						{
							list.Add(o as IRFChartAlert);
						}
					}
				}

				foreach (IRFChartAlert a in list)
				{
					Remove(a);
				}
			}
		}

		public bool Remove(IRFChartOccurrence occurrence)
		{
			bool isRemoved = false;
			lock (this)
			{
				// List.Remove drops only the first equal item and returns false when none is
				// found, in which case no event is raised.
				isRemoved = Occurrences.Remove(occurrence);
			}

			if (isRemoved)
			{
				CollectionChanged?.Invoke(
						this,
						new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Remove, occurrence));
			}

			return isRemoved;
		}

		public void Clear()
		{
			bool isCollectionChanged = false;
			lock (this)
			{
				// A Reset event is raised only when the list actually held items.
				isCollectionChanged = Occurrences.Count > 0;
				Occurrences.Clear();
			}

			if (isCollectionChanged)
			{
				CollectionChanged?.Invoke(this, new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Reset));
			}
		}

		public event NotifyCollectionChangedEventHandler CollectionChanged;
	}
}
