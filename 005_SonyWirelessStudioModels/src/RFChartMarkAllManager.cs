/*
 * Applies "mark all" operations across every material of the materials source. Each operation
 * fetches each material's MarkAll marker and forwards the call, so one action places, moves, edits
 * or deletes the corresponding mark in all contents. Each operation except RaiseCanAddMarkChanged
 * holds a lock on the instance while it walks the materials. The date and description edits match
 * marks across markers by their old date-time and description, not by object identity.
 */
using System;
using System.Linq;
using System.Reflection;
using log4net;
using Sony.WirelessStudio.Models.Internal;
using Sony.WirelessStudio.Models.Utilities;
using Sony.WirelessStudio.ModelInterfaces;

namespace Sony.WirelessStudio.Models
{
	internal class RFChartMarkAllManager : ModelInterfaces.IRFChartMarkAllManager, Internal.IRFChartMarkAllManager
	{
		internal RFChartMarkAllManager(IRFChartMaterialsSource materialsSource)
		{
			if (materialsSource == null)
			{
				throw new ArgumentNullException(nameof(materialsSource));
			}

			MaterialsSource = materialsSource;
		}

		private static readonly ILog Log = LogUtility.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);

		private IRFChartMaterialsSource MaterialsSource { get; }

		#region IRFChartMarkAllManager, Internal.IRFChartMarkAllManager

		/// <summary>
		/// A mark for all contents can be added as soon as one content can take a mark.
		/// </summary>
		public bool CanAddMark()
		{
			lock (this)
			{
				// This is true if any material has a MarkAll marker that accepts a mark. A
				// material without the internal interface or without a marker counts as false, and
				// no materials gives false.
				return MaterialsSource.Materials
					.Select(x => (x as Internal.IRFChartMaterial)?.GetMarker(RFChartMarkType.MarkAll))
					.Any(x => x?.CanAddMark() ?? false);
			}
		}

		public bool CanAddMark(DateTime dateTime)
		{
			lock (this)
			{
				// Every marker must accept the date-time, and the check stops at the first
				// refusal. With no materials the result is true. Here a material lacking the
				// internal interface throws instead of being skipped.
				foreach (ModelInterfaces.IRFChartMaterial material in MaterialsSource.Materials)
				{
					if (!(material is Internal.IRFChartMaterial m))
					{
						throw new InvalidOperationException("Invalid RFChartMaterial");
					}

					Internal.IRFChartMarker marker = m.GetMarker(RFChartMarkType.MarkAll);
					if (!marker.CanAddMark(dateTime))
					{
						return false;
					}
				}

				return true;
			}
		}

		public void AddMark(string description)
		{
			// Stamps the mark with the current local time.
			AddMark(description, DateTime.Now);
		}

		public void AddMark(string description, DateTime dateTime)
		{
			if (description == null)
			{
				throw new ArgumentNullException(nameof(description));
			}

			lock (this)
			{
				foreach (ModelInterfaces.IRFChartMaterial material in MaterialsSource.Materials)
				{
					if (!(material is Internal.IRFChartMaterial m))
					{
						continue;
					}

					// A material without a MarkAll marker is skipped. CanAddMark is not consulted
					// here before adding.
					m.GetMarker(RFChartMarkType.MarkAll)?.AddMark(description, dateTime);
				}
			}
		}

		public void EditDateTime(ModelInterfaces.IRFChartMark mark, DateTime dateTime)
		{
			if (mark == null)
			{
				throw new ArgumentNullException(nameof(mark));
			}

			lock (this)
			{
				// Both values are captured before the loop, so every marker is matched by the date
				// and description as they were before any edit.
				DateTime oldDateTime = mark.DateTime;
				string description = mark.Description;
				// Only markers holding a MarkAll mark with the old date and description are
				// visited.
				foreach (Internal.IRFChartMarkAllMarker markAllMarker in
					from material in MaterialsSource.Materials
					select new { material, markAllMarker = GetMarkAllMarker(material) } into a
					where a.markAllMarker?.ContainsMarkAll(oldDateTime, description) ?? false
					select a.markAllMarker)
				{
					// Where a marker accepts the new time, the mark is moved and the list is
					// re-sorted to keep date order. Otherwise that marker's copy is removed, so
					// the mark vanishes from contents that cannot take it at the new time.
					if (markAllMarker.CanEditDateTime(oldDateTime, description, dateTime))
					{
						markAllMarker.EditDateTime(oldDateTime, description, dateTime);
						markAllMarker.SortAllMarksByDateTime();
					}
					else
					{
						Internal.IRFChartMark mark2 = markAllMarker.FindIdenticalMark(oldDateTime, description);
						if (mark2 != null)
						{
							markAllMarker.RemoveMark(mark2);
						}
					}
				}
			}
		}

		public void EditDescription(ModelInterfaces.IRFChartMark mark, string description)
		{
			if (description == null)
			{
				throw new ArgumentNullException(nameof(description));
			}

			if (mark == null)
			{
				throw new ArgumentNullException(nameof(mark));
			}

			if (mark.Type != RFChartMarkType.MarkAll)
			{
				throw new ArgumentException($"Mark type is not {nameof(RFChartMarkType)}.{nameof(RFChartMarkType.MarkAll)}", nameof(mark));
			}

			lock (this)
			{
				DateTime oldDateTime = mark.DateTime;
				string oldDescription = mark.Description;
				// Each MarkAll marker changes the description of the mark identified by the old
				// date and description.
				foreach (ModelInterfaces.IRFChartMaterial material in MaterialsSource.Materials)
				{
					if (!(material is Internal.IRFChartMaterial m))
					{
						continue;
					}

					Internal.IRFChartMarker marker = m.GetMarker(RFChartMarkType.MarkAll);
					if (marker == null)
					{
						Log.Debug("Marker not found");
						continue;
					}

					(marker as Internal.IRFChartMarkAllMarker).EditDescription(oldDateTime, oldDescription, description);
				}
			}
		}

		public bool RemoveMark(ModelInterfaces.IRFChartMark mark)
		{
			if (mark == null)
			{
				throw new ArgumentNullException(nameof(mark));
			}

			if (mark.Type != RFChartMarkType.MarkAll)
			{
				throw new ArgumentException($"Mark type is not {nameof(RFChartMarkType)}.{nameof(RFChartMarkType.MarkAll)}", nameof(mark));
			}

			lock (this)
			{
				bool isAllSuccess = true;
				foreach (ModelInterfaces.IRFChartMaterial material in MaterialsSource.Materials)
				{
					if (!(material is Internal.IRFChartMaterial m))
					{
						continue;
					}

					// Every marker receives the same mark object to remove. A marker that does not
					// remove it is passed over.
					Internal.IRFChartMarker marker = m.GetMarker(RFChartMarkType.MarkAll);
					if (marker == null)
					{
						continue;
					}

					if (!marker.RemoveMark(mark))
					{
						continue;
					}

					isAllSuccess = true;
				}

				return isAllSuccess;
			}
		}

		public event EventHandler CanAddMarkChanged;

		public bool MarkCountIsUpToLimit()
		{
			lock (this)
			{
				// Returns true as soon as any marker has reached its limit. With no markers at the
				// limit, the result is false.
				foreach (ModelInterfaces.IRFChartMaterial material in MaterialsSource.Materials)
				{
					if (!(material is Internal.IRFChartMaterial m))
					{
						continue;
					}

					Internal.IRFChartMarker marker = m.GetMarker(RFChartMarkType.MarkAll);
					if (marker?.MarkCountIsUpToLimit() == true)
					{
						return true;
					}
				}

				return false;
			}
		}

		public bool CanEditDateTimeOfAllContents(ModelInterfaces.IRFChartMark mark, DateTime dateTime)
		{
			if (mark == null)
			{
				throw new ArgumentNullException(nameof(mark));
			}

			if (mark.Type != RFChartMarkType.MarkAll)
			{
				throw new ArgumentException($"Mark type is not {nameof(RFChartMarkType)}.{nameof(RFChartMarkType.MarkAll)}", nameof(mark));
			}

			lock (this)
			{
				DateTime markDateTime = mark.DateTime;
				string markDescription = mark.Description;
				// Uses the same matching as EditDateTime but only checks. It returns false if any
				// marker holding the mark refuses, and true when no marker holds it.
				foreach (Internal.IRFChartMarkAllMarker markAllMarker in
					from material in MaterialsSource.Materials
					select new { material, markAllMarker = GetMarkAllMarker(material) } into a
					where a.markAllMarker?.ContainsMarkAll(markDateTime, markDescription) ?? false
					select a.markAllMarker)
				{
					if (!markAllMarker.CanEditDateTime(markDateTime, markDescription, dateTime))
					{
						return false;
					}
				}

				return true;
			}
		}

		public void RaiseCanAddMarkChanged()
		{
			// Nothing in this class calls this method, so the event fires only when a caller
			// invokes it.
			CanAddMarkChanged?.Invoke(this, EventArgs.Empty);
		}

		#endregion

		/// <summary>
		/// Returns null when the material lacks the internal interface, has no MarkAll marker, or
		/// has a marker that is not a mark-all marker. The queries above drop those results through
		/// their null checks.
		/// </summary>
		private static Internal.IRFChartMarkAllMarker GetMarkAllMarker(ModelInterfaces.IRFChartMaterial material)
		{
			if (!(material is Internal.IRFChartMaterial m))
			{
				return null;
			}

			Internal.IRFChartMarker marker = ((Internal.IRFChartMaterial)material).GetMarker(RFChartMarkType.MarkAll);
			if (marker == null)
			{
				Log.Debug("Marker not found");
				return null;
			}

			return marker as Internal.IRFChartMarkAllMarker;
		}
	}
}
