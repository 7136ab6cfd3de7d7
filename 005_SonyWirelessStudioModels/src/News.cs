/*
 * Represents a news item with a timestamp, required content and an append-only list of
 * sub-contents. Sub-contents start empty and are added one at a time under a lock on the instance.
 */
namespace Sony.WirelessStudio.Models
{
    using System;
    using System.Collections.Generic;

    internal class News
    {
        public News(DateTime dateTime, string content)
        {
            // Content is required, but sub-contents passed to AddSubContent are not checked for
            // null.
            if (content == null)
            {
                throw new ArgumentNullException("content");
            }

            DateTime = dateTime;
            Content = content;
            InternalSubContents = new List<string>();
        }

        public DateTime DateTime { get; }

        public string Content { get; }

        /// <summary>
        /// Returns the live internal list, so an enumeration taken earlier also sees items added
        /// afterwards.
        /// </summary>
        public IEnumerable<string> SubContents
        {
            get { return InternalSubContents; }
        }

        private List<string> InternalSubContents { get; }

        public void AddSubContent(string subContent)
        {
            lock (this)
            {
                InternalSubContents.Add(subContent);
            }
        }
    }
}
