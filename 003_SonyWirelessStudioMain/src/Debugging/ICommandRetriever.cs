/*
 * A source that raises an event for each debug command line it receives.
 */
using System;
#nullable enable

namespace Sony.WirelessStudio.Main.Debugging
{
    internal interface ICommandRetriever
    {
        event EventHandler<CommandRetrievedEventArgs> CommandRetrieved;
    }
}
