/*
 * Exception whose message is built from an optional file name and detail text, and which also
 * keeps the file name in FileName.
 */
using System;

namespace Sony.WirelessStudio.ModelInterfaces
{
    public class InvalidFileException : Exception
    {
        /// <summary>
        /// The empty file name is not null, so the message becomes "Invalid file ()" and FileName
        /// is an empty string.
        /// </summary>
        public InvalidFileException() : this(string.Empty) { }

        public InvalidFileException(string fileName) : this(fileName, null) { }

        public InvalidFileException(string fileName, string message) : base(MakeMessage(fileName, message))
        {
            if (fileName != null)
            {
                FileName = fileName;
            }
        }

        public InvalidFileException(string fileName, string message, Exception innerException) : base(MakeMessage(fileName, message), innerException)
        {
            if (fileName != null)
            {
                FileName = fileName;
            }
        }

        public string FileName { get; }

        /// <summary>
        /// Each piece is appended only when it is non-null: fileName "a.xml" with message "bad"
        /// gives "Invalid file (a.xml) - bad", and a null message gives just "Invalid file
        /// (a.xml)".
        /// </summary>
        private static string MakeMessage(string fileName, string message)
        {
            string text = "Invalid file";
            if (fileName != null)
            {
                text = text + " (" + fileName + ")";
            }
            if (message != null)
            {
                text = text + " - " + message;
            }
            return text;
        }
    }
}
