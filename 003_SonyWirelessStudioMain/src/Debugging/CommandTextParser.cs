/*
 * Splits a debug command line into a name and arguments, and maps short aliases to canonical
 * command names.
 */
namespace Sony.WirelessStudio.Main.Debugging
{
    using System;

    internal class CommandTextParser
    {
        public static bool Parse(string commandText, out string commandName, out string[] args)
        {
            commandName = null;
            args = null;
            // The line is split on single spaces. For example, "ss A B C" gives name "ss" and args
            // [A, B, C]. Two adjacent spaces produce an empty argument, and a line with no spaces
            // gives an empty args array.
            var words = commandText.Split(' ');
            var wordsLength = words.Length;
            if (wordsLength <= 0)
            {
                return false;
            }
            commandName = words[0];
    
            if (wordsLength > 1)
            {
                var argLength = wordsLength - 1;
                args = new string[argLength];
                Array.ConstrainedCopy(words, 1, args, 0, argLength);
            }
            else
            {
                args = new string[] {};
            }
            return true;
        }

        /// <summary>
        /// Matching is case-sensitive. "gs" and "ss" are aliases, and any other name, including an
        /// empty one, returns null.
        /// </summary>
        public static string ResolveAlias(string commandName)
        {
            switch (commandName)
            {
                case "getstatus":
                case "gs":
                    return "getstatus";
                case "setstatus":
                case "ss":
                    return "setstatus";
                case "pause":
                    return "pause";
                default:
                    return null;
            }
        }
    }
}
