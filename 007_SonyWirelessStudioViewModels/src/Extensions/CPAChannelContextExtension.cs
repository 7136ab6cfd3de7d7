/*
 * Helpers for a channel context: a group/channel label with its frequency, and checks whether any
 * band block context matches a given destination code or band block code.
 */
using Sony.WirelessStudio.ModelInterfaces;

namespace Sony.WirelessStudio.ViewModels.Extensions
{
	/// <summary>
	/// Provides extension methods for ICPAChannelContext.
	/// </summary>
	internal static class CPAChannelContextExtension
	{
		public static string ToGpChString(this ICPAChannelContext @this)
		{
			// The frequency is shown with three decimals; for example, 470.125 gives [470.125MHz].
			return string.Format("{0}/{1} [{2:F3}MHz]", @this.Group.Name, @this.Channel.Name, @this.Channel.Frequency);
		}

		public static bool RelatesTo(this ICPAChannelContext @this, DestinationCode simukeCode)
		{
			return EnumerableExtension.FindIndex<ICPABandBlockContext>(@this.BandBlockContexts, x => x.Simuke.Code == simukeCode) != -1;
		}

		public static bool RelatesTo(this ICPAChannelContext @this, BandBlockCode bandBlockCode)
		{
			return EnumerableExtension.FindIndex<ICPABandBlockContext>(@this.BandBlockContexts, x => x.BandBlock.Code == bandBlockCode) != -1;
		}
	}
}
