/*
 * Turns command lines raised by any number of registered retrievers into calls on the shared
 * command table. Each line is parsed into a name and arguments, the name is mapped from an alias
 * to its canonical key, the key is looked up, and the command runs with the arguments. A failure
 * at any step is logged at debug level and the line is dropped.
 */
using System.Collections.Generic;
using System.Reflection;
using GalaSoft.MvvmLight;
using log4net;
using Sony.WirelessStudio.Main.Utilities;

namespace Sony.WirelessStudio.Main.Debugging
{
    internal class CommandProcessor
    {
        private static readonly ILog Log = LogUtility.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);

        public CommandProcessor(IDictionary<string, Command> commandDictionary)
        {
            if (commandDictionary == null)
            {
                throw new System.ArgumentNullException(nameof(commandDictionary));
            }

            CommandDictionary = commandDictionary;
            CommandRetrievers = new List<ICommandRetriever>();
        }

        public void Cleanup()
        {
            // Detaches from every retriever still registered but leaves the list as it is.
            // CommandManager removes its two sources before calling this.
            foreach (var commandRetriever in CommandRetrievers)
            {
                commandRetriever.CommandRetrieved -= CommandRetriever_CommandRetrieved;
            }
        }

        private IDictionary<string, Command> CommandDictionary { get; }

        private List<ICommandRetriever> CommandRetrievers { get; }

        public void AddCommandRetriever(ICommandRetriever commandRetriever)
        {
            // The lock and the Contains check keep a retriever from being subscribed twice, which
            // would run each of its lines twice.
            lock (this)
            {
                if (CommandRetrievers.Contains(commandRetriever))
                {
                    return;
                }

                CommandRetrievers.Add(commandRetriever);
                commandRetriever.CommandRetrieved += CommandRetriever_CommandRetrieved;
            }
        }

        public void RemoveCommandRetriever(ICommandRetriever commandRetriever)
        {
            lock (this)
            {
                // Only retrievers that were actually registered are unsubscribed.
                if (CommandRetrievers.Remove(commandRetriever))
                {
                    commandRetriever.CommandRetrieved -= CommandRetriever_CommandRetrieved;
                }
            }
        }

        /// <summary>
        /// This runs on whatever thread the retriever raises its event from. An exception from the
        /// command is not caught here, so it reaches that retriever.
        /// </summary>
        private void CommandRetriever_CommandRetrieved(object sender, CommandRetrievedEventArgs e)
        {
            string commandText = e.CommandText;

            string commandNameRaw;
            string[] args;
            if (CommandTextParser.Parse(commandText, out commandNameRaw, out args) == false)
            {
                Log.DebugFormat("@ERROR ParseCommandText: {0}", commandText);
                return;
            }

            string commandName = CommandTextParser.ResolveAlias(commandNameRaw);
            if (commandName == null)
            {
                Log.DebugFormat("@ERROR ResolveCommandAlias: {0}", commandNameRaw);
                return;
            }

            Command command = FindCommand(commandName);
            if (command == null)
            {
                Log.DebugFormat("@ERROR command not found: {0}", commandName);
                return;
            }

            command.Execute(args);
        }

        /// <summary>
        /// Returns null for unknown names, which the caller logs.
        /// </summary>
        private Command FindCommand(string commandName)
        {
            if (CommandDictionary.ContainsKey(commandName) == false)
            {
                return null;
            }

            return CommandDictionary[commandName];
        }
    }
}
