/*
 * Base for debug commands: Execute rejects a null argument array with ArgumentNullException, then
 * passes it to InternalExecute.
 */
using System;
#nullable enable

namespace Sony.WirelessStudio.Main.Debugging
{
    internal abstract class Command
    {
        public void Execute(string[] args)
        {
            if (args == null)
            {
                throw new ArgumentNullException(nameof(args));
            }

            InternalExecute(args);
        }

        protected abstract void InternalExecute(string[] args);
    }
}
