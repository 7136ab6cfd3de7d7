/*
 * Carries one command line from a retriever to its subscribers. The constructor rejects null, but
 * an empty line is allowed.
 */
using System;
#nullable enable

namespace Sony.WirelessStudio.Main.Debugging
{
    internal class CommandRetrievedEventArgs : EventArgs
    {
        public CommandRetrievedEventArgs(string commandText)
        {
            if (commandText == null)
            {
                throw new ArgumentNullException(nameof(commandText));
            }

            CommandText = commandText;
        }

        public string CommandText { get; }
    }
}
