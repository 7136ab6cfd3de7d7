using System;
using Sony.WirelessStudio.ModelInterfaces;
namespace Sony.WirelessStudio.Models {
	/// <summary>
	///     ChannelPlanBand
	/// </summary>
	internal class ChannelPlanBand: IChannelPlanBand {
		// =====================================================================================
		// Constructors
		/// <summary>
		///     Constructor.
		/// </summary>
		public ChannelPlanBand( BandCode code, String name ) {
			// Empty uses the maximum code value and an empty name, so callers can tell the
			// placeholder apart from a real band by comparing with Empty.
			this.Code = code;
			this.Name = name;
		}

		// =====================================================================================
		// Properties
		/// <summary>
		///     Gets an empty object.
		/// </summary>
		public static readonly ChannelPlanBand Empty = new ChannelPlanBand( ( BandCode )( Byte.MaxValue ), System.String.Empty );

		/// <summary>
		///     Gets Code.
		/// </summary>
		public BandCode Code {
			get;
		}

		/// <summary>
		///     Gets Name.
		/// </summary>
		public String Name {
			get;
		}

		/// <summary>
		///     Gets IsRecommended.
		/// </summary>
		public Boolean IsRecommended {
			// IsRecommended has no setter and the constructor never assigns it, so it is always
			// false for every instance.
			get;
		}

		public object AdditionalInfo( object key ) {
			throw new NotSupportedException();
		}
	}

	/// <summary>
	///     ChannelPlanGroup
	/// </summary>
	internal class ChannelPlanGroup: IChannelPlanGroup {
		// =====================================================================================
		// Constructors
		/// <summary>
		///     Constructor.
		/// </summary>
		public ChannelPlanGroup( Byte index, String name ) {
			// Index is a Byte, so groups are limited to 0-254 once 255 (Byte.MaxValue) is taken by
			// Empty.
			this.Index = index;
			this.Name = name;
		}

		// =====================================================================================
		// Properties
		/// <summary>
		///     Gets an empty object.
		/// </summary>
		public static readonly ChannelPlanGroup Empty = new ChannelPlanGroup( Byte.MaxValue, String.Empty );

		/// <summary>
		///     Gets Index.
		/// </summary>
		public Byte Index {
			get;
		}

		/// <summary>
		///     Gets Name.
		/// </summary>
		public String Name {
			get;
		}

		/// <summary>
		///     Gets IsRecommended.
		/// </summary>
		public Boolean IsRecommended {
			// IsRecommended is never assigned here, so it is always false.
			get;
		}

		public object AdditionalInfo( object key ) {
			throw new NotSupportedException();
		}
	}

	/// <summary>
	///     ChannelPlanChannel
	/// </summary>
	internal class ChannelPlanChannel: IChannelPlanChannel {
		// =====================================================================================
		// Constructors
		/// <summary>
		///     Constructor.
		/// </summary>
		public ChannelPlanChannel( UInt16 index, String name, Double frequency ) {
			// Index is a UInt16; 65535 (UInt16.MaxValue) is used by Empty together with a
			// frequency of 0.0.
			this.Index = index;
			this.Name = name;
			this.Frequency = frequency;
		}

		// =====================================================================================
		// Properties
		/// <summary>
		///     Gets an empty object.
		/// </summary>
		public static readonly ChannelPlanChannel Empty = new ChannelPlanChannel( UInt16.MaxValue, String.Empty, 0.0 );

		/// <summary>
		///     Gets Index.
		/// </summary>
		public UInt16 Index {
			get;
		}

		/// <summary>
		///     Gets Name.
		/// </summary>
		public String Name {
			get;
		}

		/// <summary>
		///     Gets Frequency.
		/// </summary>
		public Double Frequency {
			get;
		}

		/// <summary>
		///     Gets IsRecommended.
		/// </summary>
		public Boolean IsRecommended {
			// IsRecommended is never assigned here, so it is always false.
			get;
		}

		public object AdditionalInfo( object key ) {
			throw new NotSupportedException();
		}
	}
}
