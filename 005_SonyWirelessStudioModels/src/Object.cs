using Sony.WirelessStudio.ModelInterfaces;
using System;

namespace Sony.WirelessStudio.Models
{
    /// <summary>
    /// Provides a base class for a model of an object.
    /// </summary>
    public class Object
    {
        /// <summary>
        /// Initializes a new instance of the Object class.
        /// </summary>
        public Object()
        {
        }
    }
}
