
/*
 * Holds a one-way cancel flag that any thread may set or read, each access taken under one shared
 * lock.
 */
namespace Sony.WirelessStudio.Models
{
	internal class RFChartCancellationToken
	{
		#region Fields

		private bool _isCancellationRequested;

		private readonly object _sync = new object();

		#endregion

		#region Properties

		public bool IsCancellationRequested
		{
			get { lock (_sync) { return _isCancellationRequested; } }
		}

		#endregion

		#region Methods

		public void Cancel()
		{
			// Nothing clears the flag, so a second call changes nothing.
			lock (_sync) { _isCancellationRequested = true; }
		}

		#endregion
	}
}
