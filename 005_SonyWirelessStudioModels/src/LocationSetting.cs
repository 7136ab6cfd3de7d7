using System;
using System.Linq;
using Sony.WirelessStudio.ModelInterfaces;

namespace Sony.WirelessStudio.Models
{
	/// <summary>
	/// Manages the location settings.
	/// </summary>
	public class LocationSetting : ILocationSetting
	{
		public LocationSetting(IDwlNc dwlNc)
		{
			if (null == dwlNc)
				throw new ArgumentNullException("dwlNc");
			// General is checked once here because every later member reads DwlNc.General without
			// a null check.
			if (null == dwlNc.General)
				throw new ArgumentException("Failed to get General from DwlNc", "dwlNc");
			this.DwlNc = dwlNc;
			// Location starts as whatever is stored, which can be NotSet until LoadLocation maps
			// it.
			this.Location = dwlNc.General.Location;
		}
		IDwlNc DwlNc { get; set; }

		Location Location { get; set; }

		Location OldLocation { get; set; }

		#region ILocationSetting

		/// <summary>
		/// Gets or sets the location setting.
		/// </summary>
		Location ILocationSetting.Location
		{
			get { lock (this) return this.Location; }
			// Every assignment writes through to the stored configuration and calls Save, even
			// when the value did not change. The save runs while this instance is locked.
			set { lock (this) { this.Location = value; SaveLocation(); } }
		}

		/// <summary>
		/// Backup the location setting.
		/// </summary>
		Location ILocationSetting.OldLocation
		{
			get { lock (this) return this.OldLocation; }
			// OldLocation is only held in memory; RestoreLocation reads it, and it is null-free
			// only if a caller set it first.
			set { lock (this) this.OldLocation = value; }
		}

		/// <summary>
		/// Loads the location setting from the stored settings.
		/// </summary>
		void ILocationSetting.LoadLocation()
		{
			// A stored Unknown is shown as Europe, but nothing is saved here. The stored value
			// stays Unknown until the Location setter is used.
			if (this.DwlNc.General.Location == Location.Unknown)
			{
				this.Location = Location.Europe;
			}
			else
			{
				// The value is converted back to Location from the stored value, so a stored value
				// outside the defined members still becomes that number as a Location.
				this.Location = (Location)Enum.ToObject(typeof(Location), this.DwlNc.General.Location);
			}
		}

		private void SaveLocation()
		{
			this.DwlNc.General.Location = this.Location;
			this.DwlNc.Save();
		}

		#endregion

		/// <summary>
		/// Restore the local area.
		/// </summary>
		public void RestoreLocation()
		{
			// This writes OldLocation only to the stored General section. It neither calls Save
			// nor changes the in-memory Location, so both must be handled separately if needed.
			this.DwlNc.General.Location = this.OldLocation;
		}
	}
}
