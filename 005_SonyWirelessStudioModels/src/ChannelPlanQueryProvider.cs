/*
 * Hands out a new ChannelPlanQuery on each request, all backed by the one database given at
 * construction, so callers never share filter or result state.
 */
using Sony.WirelessStudio.ModelInterfaces;
using System;

namespace Sony.WirelessStudio.Models
{
	public class ChannelPlanQueryProvider : IChannelPlanQueryProvider
	{
		public ChannelPlanQueryProvider(IChannelPlanDatabase channelPlanDatabase)
		{
			if (channelPlanDatabase == null)
			{
				throw new ArgumentNullException("channelPlanDatabase");
			}
			ChannelPlanDatabase = channelPlanDatabase;
		}

		private IChannelPlanDatabase ChannelPlanDatabase { get; }

		public IChannelPlanQuery Request()
		{
			return new ChannelPlanQuery(ChannelPlanDatabase);
		}
	}
}
