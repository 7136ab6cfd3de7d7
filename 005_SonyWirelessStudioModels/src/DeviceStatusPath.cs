/*
 * Splits a slash-separated status path into nodes that callers read by index, and keeps the
 * original text for ToString.
 */
using System;

namespace Sony.WirelessStudio.Models
{
    public class DeviceStatusPath
    {
        public DeviceStatusPath(string path)
        {
            if (path == null)
            {
                throw new ArgumentNullException("path");
            }

            Path = path;
            Nodes = SplitNodes(Path);
        }

        string Path { get; }

        string[] Nodes { get; }

        public int NumberOfNodes
        {
            get { return Nodes.Length; }
        }

        public string NodeAt(int index)
        {
            return Nodes[index];
        }
        
        static string[] SplitNodes(string path)
        {
            // Empty segments are dropped, so "/a//b/" yields the two nodes a and b, and "/" or an
            // empty path yields none.
            return path.Split(new[] { '/' }, StringSplitOptions.RemoveEmptyEntries);
        }

        public override string ToString()
        {
            return Path;
        }
    }
}
