/*
 * Defines an empty class holding nothing beyond a parameterless constructor.
 */
using System;

namespace Sony.WirelessStudio.Views
{
    public class Object
    {
        public Object()
        {
        }
    }
}
