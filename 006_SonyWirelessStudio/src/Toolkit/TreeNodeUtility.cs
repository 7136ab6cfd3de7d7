using System;
using System.Collections.Generic;

namespace Sony.WirelessStudio.Toolkit
{
    /// <summary>
    /// <see cref="ITreeNode{T}"/> のツリーの探索。
    /// </summary>
    public static class TreeNodeUtility
    {
        /// <summary>
        /// node 以下の条件に合う全ノードを、親を子より先に (深さ優先で) 返す。
        /// </summary>
        /// <param name="includeSelf">node 自身も対象にするか。</param>
        public static IEnumerable<T> Find<T>(T node, bool includeSelf, Func<T, bool> predicate) where T : ITreeNode<T>
        {
            // Filled eagerly: the predicate runs once per node during this call, not when the
            // result is enumerated.
            var result = new List<T>();
            if (node != null)
            {
                Collect(node, includeSelf, predicate, result);
            }
            return result;
        }

        /// <summary>
        /// node の親をたどって根のノードを返す。
        /// </summary>
        public static T GetRoot<T>(T node) where T : class, ITwoWayTreeNode<T>
        {
            var root = node;
            // A null node gives null; the parents must not form a loop.
            while (root?.Parent != null)
            {
                root = root.Parent;
            }
            return root;
        }

        private static void Collect<T>(T node, bool includeSelf, Func<T, bool> predicate, List<T> result) where T : ITreeNode<T>
        {
            if (includeSelf && predicate(node))
            {
                result.Add(node);
            }
            if (node.Children == null)
            {
                return;
            }
            foreach (var child in node.Children)
            {
                // Children are always tested, since includeSelf applies only to the starting node.
                // Null children are skipped.
                if (child != null)
                {
                    Collect(child, true, predicate, result);
                }
            }
        }
    }
}
