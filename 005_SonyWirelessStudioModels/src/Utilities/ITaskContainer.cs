/*
 * Contract exposing an event that carries a released running task as an object.
 */
using System;
using Sony.WirelessStudio.ModelInterfaces;

namespace Sony.WirelessStudio.Models.Utilities
{
    internal interface ITaskContainer
    {
        event EventHandler<GenericEventArgs<object>> RunningTaskReleased;
    }
}
