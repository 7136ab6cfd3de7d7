/*
 * Draws an RF level meter: one column of eight stacked segments per channel, with two or four
 * channels side by side. Each property's change callback calls InvalidateVisual, so WPF runs
 * OnRender, which lays out the columns from Scale, DiversitySetting, IsCompact and the control's
 * actual size. Layout goes in steps. The divider widths set the channel count, the remaining width
 * is split evenly among the columns, and the height is split into eight segments with fixed gaps.
 * The brushes are static, built once, frozen and shared by all instances.
 */
using Sony.WirelessStudio.Fundamental.Constants;
using System.Windows;
using System.Windows.Media;

namespace Sony.WirelessStudio.Controls
{
	/// <summary>
	/// If the dependency property RssiA, RssiB, RssiC, RssiD, DiversitySetting,
	/// or Scale is changed, the RF Level Meter component is rendered again.
	/// </summary>
	public class RFLevelMeterForSimple : FrameworkElement
	{
		/// <summary>
		/// The four RSSI properties share OnRssiChanged, so a new value only schedules a redraw;
		/// the byte is turned into a count of lit segments at draw time.
		/// </summary>
		public static readonly DependencyProperty RssiAProperty = DependencyProperty.Register(
			"RssiA",
			typeof(byte),
			typeof(RFLevelMeterForSimple),
			new FrameworkPropertyMetadata(Defaults.Rssi, OnRssiChanged)
		);

		public static readonly DependencyProperty RssiBProperty = DependencyProperty.Register(
			"RssiB",
			typeof(byte),
			typeof(RFLevelMeterForSimple),
			new FrameworkPropertyMetadata(Defaults.Rssi, OnRssiChanged)
		);

		public static readonly DependencyProperty RssiCProperty = DependencyProperty.Register(
			"RssiC",
			typeof(byte),
			typeof(RFLevelMeterForSimple),
			new FrameworkPropertyMetadata(Defaults.Rssi, OnRssiChanged)
		);

		public static readonly DependencyProperty RssiDProperty = DependencyProperty.Register(
			"RssiD",
			typeof(byte),
			typeof(RFLevelMeterForSimple),
			new FrameworkPropertyMetadata(Defaults.Rssi, OnRssiChanged)
		);

		/// <summary>
		/// _2Ch2Diver draws two channels (A, B). _1Ch4Diver draws four (A to D).
		/// </summary>
		public static readonly DependencyProperty DiversitySettingProperty = DependencyProperty.Register(
			"DiversitySetting",
			typeof(DiversitySetting),
			typeof(RFLevelMeterForSimple),
			new FrameworkPropertyMetadata(DiversitySetting._2Ch2Diver, OnDiversitySettingChanged)
		);

		/// <summary>
		/// Scale sets both the gap between segments and the divider widths; a value outside the
		/// four handled cases makes Render draw only the black background.
		/// </summary>
		public static readonly DependencyProperty ScaleProperty = DependencyProperty.Register(
			"Scale",
			typeof(SimpleStatusViewerScale),
			typeof(RFLevelMeterForSimple),
			new FrameworkPropertyMetadata(SimpleStatusViewerScale.Small, OnScaleChanged)
		);

		/// <summary>
		/// IsCompact changes the layout only at Medium scale, where it narrows the dividers to 2
		/// units.
		/// </summary>
		public static readonly DependencyProperty IsCompactProperty = DependencyProperty.Register(
			"IsCompact",
			typeof(bool),
			typeof(RFLevelMeterForSimple),
			new FrameworkPropertyMetadata(false, OnIsCompactChanged)
		);

		/// <summary>
		/// The height layout and the lit-segment mapping both assume eight segments per column.
		/// </summary>
		private const int MaxNumberOfSegments = 8;

		/// <summary>
		/// These brushes are shared by every instance, created by the first constructor call and
		/// frozen so that none can be modified afterwards.
		/// </summary>
		private static SolidColorBrush BackgroundBrush;

		private static SolidColorBrush OffMeterBrush;

		private static SolidColorBrush OnMeterBrush;

		public RFLevelMeterForSimple()
		{
			if ( null == BackgroundBrush ) {
				BackgroundBrush = new SolidColorBrush( Colors.Black );
				BackgroundBrush.Freeze();
			}

			if ( null == OffMeterBrush ) {
				OffMeterBrush = new SolidColorBrush( Color.FromRgb(0x1e, 0x1e, 0x1e) );
				OffMeterBrush.Freeze();
			}

			if ( null == OnMeterBrush ) {
				OnMeterBrush = new SolidColorBrush( Color.FromRgb(0xb4, 0xb4, 0xb4) );
				OnMeterBrush.Freeze();
			}
		}

		public byte RssiA
		{
			get { return (byte) GetValue( RssiAProperty ); }
			set { SetValue( RssiAProperty, value ); }
		}

		public byte RssiB
		{
			get { return (byte) GetValue( RssiBProperty ); }
			set { SetValue( RssiBProperty, value ); }
		}

		public byte RssiC
		{
			get { return (byte) GetValue( RssiCProperty ); }
			set { SetValue( RssiCProperty, value ); }
		}

		public byte RssiD
		{
			get { return (byte) GetValue( RssiDProperty ); }
			set { SetValue( RssiDProperty, value ); }
		}

		public DiversitySetting DiversitySetting
		{
			get { return (DiversitySetting) GetValue( DiversitySettingProperty ); }
			set { SetValue( DiversitySettingProperty, value ); }
		}

		public SimpleStatusViewerScale Scale
		{
			get { return (SimpleStatusViewerScale) GetValue( ScaleProperty ); }
			set { SetValue( ScaleProperty, value ); }
		}

		public bool IsCompact
		{
			get { return (bool) GetValue( IsCompactProperty ); }
			set { SetValue( IsCompactProperty, value ); }
		}

		private static void OnRssiChanged( DependencyObject d, DependencyPropertyChangedEventArgs e )
		{
			var viewer = d as RFLevelMeterForSimple;
			if ( null == viewer ) {
				return;
			}

			// InvalidateVisual only marks the control; the actual drawing happens later in
			// OnRender.
			viewer.InvalidateVisual();
		}

		private static void OnDiversitySettingChanged( DependencyObject d, DependencyPropertyChangedEventArgs e )
		{
			var viewer = d as RFLevelMeterForSimple;
			if ( null == viewer ) {
				return;
			}

			viewer.OnDiversitySettingChanged();
		}

		private void OnDiversitySettingChanged()
		{
			InvalidateVisual();
		}

		private static void OnScaleChanged( DependencyObject d, DependencyPropertyChangedEventArgs e )
		{
			var viewer = d as RFLevelMeterForSimple;
			if ( null == viewer ) {
				return;
			}

			viewer.OnScaleChanged();
		}

		private void OnScaleChanged()
		{
			InvalidateVisual();
		}

		private static void OnIsCompactChanged( DependencyObject d, DependencyPropertyChangedEventArgs e )
		{
			var viewer = d as RFLevelMeterForSimple;
			if ( null == viewer ) {
				return;
			}

			viewer.InvalidateVisual();
		}

		/// <summary>
		/// Maps a 0–255 RSSI to 0–8 lit segments in steps of ten. For example, 57 gives 5 and 75
		/// gives 7, values from 80 through 109 give 8, and 110 or more gives 0, so every segment is
		/// drawn off.
		/// </summary>
		private static int CalculateNumberOfOnSegments( int rssi )
		{
			rssi = rssi / 10;
			if ( 0 <= rssi && rssi <= 7 ) {
				return rssi;
			}
			else if ( rssi <= 10 ) {
				return 8;
			}
			else {
				return 0;
			}
		}

		/// <summary>
		/// Returns early, leaving only the background, when the inputs disagree or leave no room.
		/// That happens with an unhandled Scale or DiversitySetting, a wrong divider count, a
		/// column width of zero or less, or a channel count that differs from the RSSI count.
		/// </summary>
		private void Render( DrawingContext drawingContext )
		{
			// Fill background of whole area by Black
			drawingContext.DrawRectangle( BackgroundBrush, null, new Rect(0, 0, ActualWidth, ActualHeight) );

			// Divider width of meter depend on scale and diversity setting
			var dividerWidths = GetDividerWidths( Scale, DiversitySetting, IsCompact );
			// Channels are one more than the dividers. _2Ch2Diver needs 1 divider for 2 channels,
			// _1Ch4Diver needs 3 for 4.
			if ( dividerWidths.Length == 0
						|| ( DiversitySetting == DiversitySetting._2Ch2Diver && dividerWidths.Length != 1 )
						|| ( DiversitySetting == DiversitySetting._1Ch4Diver && dividerWidths.Length != 3 ) ) {
				return;
			}

			// Calculate channel meter width
			var segmentWidth = GetSegmentWidth( ActualWidth, dividerWidths );
			// Invalid meter width
			if ( segmentWidth <= 0 ) {
				return;
			}

			// Set segment height and vertical interval
			var verticalInterval = 0.0;
			// The gap between stacked segments grows with scale; RenderChannel reuses the same
			// value to step each segment down.
			switch ( Scale ) {
				case SimpleStatusViewerScale.Tiny:
				case SimpleStatusViewerScale.Small:
					verticalInterval = 2.0;
					break;
				case SimpleStatusViewerScale.Medium:
					verticalInterval = 3.0;
					break;
				case SimpleStatusViewerScale.Large:
					verticalInterval = 4.0;
					break;
				default:
					return;
			}
			// With ActualHeight 58 at Small (gap 2), each segment is (58 - 2×7) / 8 = 5.5 units
			// tall.
			var segmentHeight = GetSegmentHeight( verticalInterval );
			if ( segmentHeight < 0 ) {
				return;
			}

			// Calculate Horizontal of each channel meter
			var segmentMarginLefts = GetSegmentMarginLefts( segmentWidth, dividerWidths );

			// Get value to render
			byte[] rssis = null;
			// The order must match the left edges: RssiA is drawn in the leftmost column, followed
			// by B, C and D.
			switch ( DiversitySetting ) {
				case DiversitySetting._2Ch2Diver:
					rssis = new byte[] { RssiA, RssiB };
					break;
				case DiversitySetting._1Ch4Diver:
					rssis = new byte[] { RssiA, RssiB, RssiC, RssiD };
					break;
				default:
					rssis = new byte[0];
					break;
			}

			var numberOfChannels = segmentMarginLefts.Length;
			// This guards against a layout built for a different channel count than the values
			// collected.
			if ( numberOfChannels != rssis.Length ) {
				return;
			}

			// Render RSSI of each channel
			for ( var i = 0; i < numberOfChannels; i++ ) {
				RenderChannel( drawingContext, rssis[i], verticalInterval, segmentWidth, segmentHeight, segmentMarginLefts[i] );
			}
		}

		/// <summary>
		/// Draws one column from top to bottom, with the off segments first and the lit ones after
		/// them, so the lit part fills up from the bottom. The index i carries over between the two
		/// loops, so exactly eight rectangles are drawn.
		/// </summary>
		private static void RenderChannel( DrawingContext drawingContext, byte rssi, double verticalInterval, double segmentWidth, double segmentHeight, double segmentMarginLeft )
		{
			var segmentRect = new Rect( segmentMarginLeft, 0.0, segmentWidth, segmentHeight );
			var numberOfOffSegments = MaxNumberOfSegments - CalculateNumberOfOnSegments( rssi );
			var i = 0;

			// Initialize meter display status
			for ( ; i < numberOfOffSegments; ++i ) {
				drawingContext.DrawRectangle( OffMeterBrush, null, segmentRect );
				segmentRect.Y += segmentHeight + verticalInterval;
			}
			for ( ; i < MaxNumberOfSegments; ++i ) {
				drawingContext.DrawRectangle( OnMeterBrush, null, segmentRect );
				segmentRect.Y += segmentHeight + verticalInterval;
			}
		}

		/// <summary>
		/// The array length encodes the channel count, which is one more than the length, and
		/// Render rejects lengths that don't fit the setting. Any combination not listed falls
		/// through to an empty array.
		/// </summary>
		private static double[] GetDividerWidths( SimpleStatusViewerScale scale, DiversitySetting diversitySetting, bool compact )
		{
			switch ( scale ) {
				case SimpleStatusViewerScale.Tiny:
				case SimpleStatusViewerScale.Small:
					switch ( diversitySetting ) {
						case DiversitySetting._2Ch2Diver:
							return new double[] { 2.0 };

						case DiversitySetting._1Ch4Diver:
							return new double[] { 2.0, 2.0, 2.0 };
					}
					break;
				case SimpleStatusViewerScale.Medium:
					switch ( diversitySetting ) {
						case DiversitySetting._2Ch2Diver:
							return new double[] { compact ? 2 : 4 };

						case DiversitySetting._1Ch4Diver:
							if ( compact ) {
								return new double[] { 2.0, 2.0, 2.0 };
							}
							else {
								return new double[] { 3.0, 4.0, 3.0 };
							}
					}
					break;
				case SimpleStatusViewerScale.Large:
					switch ( diversitySetting ) {
						case DiversitySetting._2Ch2Diver:
							return new double[] { 4.0 };

						case DiversitySetting._1Ch4Diver:
							return new double[] { 4.0, 4.0, 4.0 };
					}
					break;
			}

			return new double[0];
		}

		/// <summary>
		/// Subtracts the total divider width and divides the rest evenly among the columns, one
		/// more than the dividers. The result is zero or negative when the control is no wider than
		/// its dividers.
		/// </summary>
		private static double GetSegmentWidth( double totalWidth, double[] dividerWidths )
		{
			var numberOfDividers = dividerWidths.Length;
			var sumOfDividerWidth = 0.0;
			for ( var i = 0; i < numberOfDividers; ++i ) {
				sumOfDividerWidth += dividerWidths[i];
			}

			return (totalWidth - sumOfDividerWidth) / (numberOfDividers + 1);
		}

		/// <summary>
		/// Leaves seven gaps between the eight segments; a control with no height yields 0.
		/// </summary>
		private double GetSegmentHeight( double verticalInterval )
		{
			var height = ActualHeight;
			if ( height <= 0 ) {
				return 0.0;
			}

			return (height - verticalInterval * (MaxNumberOfSegments - 1)) / MaxNumberOfSegments;
		}

		/// <summary>
		/// Each column starts after the previous column plus the divider to its right, giving one
		/// left edge per channel and starting at 0.
		/// </summary>
		private double[] GetSegmentMarginLefts( double segmentWidth, double[] dividerWidths )
		{
			var numberOfDividers = dividerWidths.Length;
			var marginLefts = new double[numberOfDividers + 1];

			marginLefts[0] = 0.0;
			for ( var i = 0; i < numberOfDividers; ++i ) {
				marginLefts[i + 1] = marginLefts[i] + segmentWidth + dividerWidths[i];
			}

			return marginLefts;
		}

		/// <summary>
		/// All drawing goes through Render, which every property change reaches via
		/// InvalidateVisual.
		/// </summary>
		protected override void OnRender( DrawingContext drawingContext )
		{
			Render( drawingContext );
		}
	}
}
