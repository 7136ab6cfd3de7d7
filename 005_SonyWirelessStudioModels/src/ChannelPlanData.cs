/*
 * Base for every named channel-plan node. The name is fixed at construction and must not be null,
 * and IsRecommended is a lock-guarded flag callers may set later without any change notification.
 */
using System;
using Sony.WirelessStudio.ModelInterfaces;

namespace Sony.WirelessStudio.Models
{
    internal class ChannelPlanData : IChannelPlanData
    {
        private bool isRecommended;

        public ChannelPlanData(string name) 
        {
            if (name == null)
                throw new ArgumentNullException("name");

            Name = name; 
        }

        public string Name { get; }

        public bool IsRecommended
        {
            get
            {
                lock (this)
                {
                    return isRecommended;
                }
            }
            set
            {
                lock (this)
                {
                    if (isRecommended != value)
                    {
                        isRecommended = value;
                    }
                }
            }
        }

        /// <summary>
        /// Throws NotSupportedException for every key, so no node carries extra data through this
        /// method.
        /// </summary>
        public object AdditionalInfo(object key)
        {
            throw new NotSupportedException();
        }
    }
}
