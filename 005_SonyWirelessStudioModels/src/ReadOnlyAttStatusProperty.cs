using Sony.WirelessStudio.ModelInterfaces;
using System;

namespace Sony.WirelessStudio.Models
{
	/// <summary>Represents the AttStatusProperty class as read-only.</summary>
	/// <seealso cref="Sony.WirelessStudio.ModelInterfaces.IAttStatusProperty"/>
	internal class ReadOnlyAttStatusProperty : IAttStatusProperty
	{
		/// <summary>Initializes a new instance of the ReadOnlyAttStatusProperty class with the specified enabled state and status value.</summary>
		/// <param name="isEnabled">
		///   A Boolean indicating whether the 'dB' menu item of the 'Level &amp; Mute' menu is enabled in this control.
		/// </param>
		/// <param name="isNoFunction">
		///   A Boolean indicating whether the 'dB' menu item of the 'Level &amp; Mute' menu is disabled by the unsupported device.
		/// </param>
		/// <param name="isNoData">
		///   A Boolean indicating whether the target value has been missed to specify for the owner AudioControl.
		/// </param>
		/// <param name="value">An unsigned integer that specifies the value of the value of 'Att. Status' property.</param>
		/// <param name="isNonsense">
		///   A Boolean indicating whether the gain in stereo liking is valid or not.
		/// </param>
		public ReadOnlyAttStatusProperty(bool isEnabled, bool isNoFunction, bool isNoData, int value, bool isNonsense)
		{
			// Every value is fixed here; the properties have no setters, so the object never
			// changes after construction.
			this.IsEnabled = isEnabled;
			this.IsNoFunction = isNoFunction;
			this.IsNoData = isNoData;
			this.Value = value;
			this.IsNonsense = isNonsense;
		}

		/// <summary>Initializes a new instance of the ReadOnlyAttStatusProperty class with the specified IAttStatusProperty.</summary>
		/// <param name="source">An object of the IAttStatusProperty interface that shows the enable status and the 'Att. Status' property value.</param>
		/// <exception cref="ArgumentNullException"><c>source</c> is null.</exception>
		public ReadOnlyAttStatusProperty(IAttStatusProperty source)
		{
			// Copying each field from the source gives a snapshot: later changes to the source do
			// not show up in this object.
			if (source == null)
			{
				throw new ArgumentNullException("source");
			}
			// All five values are copied one by one, so a new member added to IAttStatusProperty
			// must also be copied here or it will be left at its default.
			this.IsEnabled = source.IsEnabled;
			this.IsNoFunction = source.IsNoFunction;
			this.IsNoData = source.IsNoData;
			this.Value = source.Value;
			this.IsNonsense = source.IsNonsense;
		}

		/// <summary>Gets a value indicating whether the control responsible for this property is enabled.</summary>
		/// <value>true if the control responsible for this property is enabled; otherwise, false.</value>
		public bool IsEnabled
		{
			// Getter-only auto-properties can be set only in a constructor, which keeps the
			// read-only promise made by the class name.
			get;
		}

		/// <summary>Gets a value indicating whether the control responsible for this property is disabled by the unsupported device.</summary>
		/// <value>true The control responsible for this property is not supported; otherwise, false.</value>
		public bool IsNoFunction
		{
			get;
		}

		/// <summary>Gets a value indicating whether the target value has been missed to specify for this property.</summary>
		/// <value>true if the target value has been missed to specify for this property; otherwise, false.</value>
		public bool IsNoData
		{
			get;
		}

		/// <summary>Gets whether the gain in stereo liking is valid or not.</summary>
		/// <value>true if the value in stereo liking is valid; otherwise, false.</value>
		public bool IsNonsense
		{
			// IsNonsense is kept separate from Value, so a caller has to check the flag and cannot
			// rely on Value alone.
			get;
		}

		/// <summary>Gets the value of the 'Att. Status' property.</summary>
		/// <value>An unsigned integer that contains the value of the 'Att. Status' property. </value>
		public int Value
		{
			get;
		}
	}
}
