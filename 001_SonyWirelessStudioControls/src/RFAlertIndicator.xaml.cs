using System.Windows;
using System.Windows.Controls;

namespace Sony.WirelessStudio.Controls
{
	/// <summary>
	/// RFAlert indicator.
	/// </summary>
	public partial class RFAlertIndicator:UserControl
	{
		// Using a DependencyProperty as the backing store for RFAlertProperty.  This enables animation, styling, binding, etc...
		public static readonly DependencyProperty RFAlertProperty = DependencyProperty.Register("RFAlert", typeof(RFAlert), typeof(RFAlertIndicator), new FrameworkPropertyMetadata(RFAlert.None, OnRFAlertChanged));						

		/// <summary>
		/// Initializes a new instance of the <see cref="Sony.WirelessStudio.Controls.RFAlertIndicator"/> class.
		/// </summary>
		public RFAlertIndicator()
		{
			this.InitializeComponent();
			
		}

		#region XAML
		/// <summary>
		/// Gets or sets RFAlert.
		/// </summary>
		/// <value>
		/// The rf alert.
		/// </value>
		public RFAlert RFAlert
		{
			get { return (RFAlert)GetValue(RFAlertProperty); }
			set { SetValue(RFAlertProperty, value); }
		}

		#endregion
		#region Event

		/// <summary>
		/// Called when [RFAlert changed].
		/// </summary>
		/// <param name='d'>
		/// The indicator whose value changed.
		/// </param>
		/// <param name='e'>
		/// The change arguments.
		/// </param>
		private static void OnRFAlertChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
		{
			var control = d as RFAlertIndicator;

			// Only an RFAlertIndicator has the border and text parts to update.
			if (control == null)
			{	
				return;
			}
			// WPF runs this callback only when the value actually changes, not for the default
			// None set at registration.
			control.UpdateUI();
		}

		#endregion
		#region private method
		/// <summary>
		/// Update UI
		/// </summary>
		private void UpdateUI()
		{
			switch(this.RFAlert)
			{
				case RFAlert.Low:
					// FindResource throws if a brush key cannot be found from this control up
					// through the application resources, so each of these six keys must be defined
					// somewhere it can reach.
					this.border.Background = (System.Windows.Media.Brush)this.FindResource("LowBackgroundBrush");
					// Low changes only the background; its text brush is the same one None uses.
					this.text.Foreground = (System.Windows.Media.Brush)this.FindResource("NoneAndLowTextBrush");
					break;
				case RFAlert.Over:
					this.border.Background = (System.Windows.Media.Brush)this.FindResource("OverBackgroundBrush");
					this.text.Foreground = (System.Windows.Media.Brush)this.FindResource("OverTextBrush");
					break;
				// Covers None and any other RFAlert value, giving it the basic background.
				default:
					this.border.Background = (System.Windows.Media.Brush)this.FindResource("BasicBackgroundBrush");
					this.text.Foreground = (System.Windows.Media.Brush)this.FindResource("NoneAndLowTextBrush");
					break;
			}
		}

		#endregion
	}
}
