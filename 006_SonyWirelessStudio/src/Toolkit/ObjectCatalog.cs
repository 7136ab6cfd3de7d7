using System;
using System.Collections.Generic;

namespace Sony.WirelessStudio.Toolkit
{
    /// <summary>
    /// デバッグ用に、生きているオブジェクトを弱参照で記録する。
    /// </summary>
    public class ObjectCatalog
    {
        private readonly List<WeakReference> objects = new List<WeakReference>();

        public static ObjectCatalog Instance { get; } = new ObjectCatalog();

        public void Add(object obj)
        {
            lock (this.objects)
            {
                // Dead entries are pruned on every Add, so the list never keeps growing with
                // collected objects.
                this.objects.RemoveAll(x => !x.IsAlive);
                this.objects.Add(new WeakReference(obj));
            }
        }

        public void Remove(object obj)
        {
            lock (this.objects)
            {
                // Matching is by reference, and every entry for the object goes, even if it was
                // added twice.
                this.objects.RemoveAll(x => !x.IsAlive || ReferenceEquals(x.Target, obj));
            }
        }
    }

    /// <summary>
    /// デバッグ用に、型ごとのオブジェクトの数を数える。
    /// </summary>
    public class ObjectCounter
    {
        private readonly Dictionary<Type, int> counts = new Dictionary<Type, int>();

        public static ObjectCounter Default { get; } = new ObjectCounter();

        public void Add(object obj) => Count(obj.GetType(), 1);

        public void Remove(object obj) => Count(obj.GetType(), -1);

        private void Count(Type type, int delta)
        {
            lock (this.counts)
            {
                // A type not yet seen counts from 0, so Remove before any Add gives -1.
                this.counts.TryGetValue(type, out var count);
                this.counts[type] = count + delta;
            }
        }
    }
}
