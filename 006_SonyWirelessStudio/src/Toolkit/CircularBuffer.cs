/*
 * A fixed-size FIFO queue over an array. head marks the oldest slot, Size counts the filled slots,
 * and element i sits at (head + i) modulo capacity. Push and pop therefore run in constant time
 * without moving elements. PushBack and PopFront throw rather than overwrite or block when the
 * buffer is full or empty. The indexer and the enumerator walk from oldest to newest.
 */
using System;
using System.Collections;
using System.Collections.Generic;

namespace Sony.WirelessStudio.Toolkit
{
    /// <summary>
    /// 容量の決まったリングバッファ。末尾に追加し先頭から取り出す。インデックス 0 が最も古い要素。
    /// </summary>
    public class CircularBuffer<T> : IEnumerable<T>
    {
        /// <summary>
        /// The array length is the capacity; it never grows.
        /// </summary>
        private readonly T[] items;
        private int head;

        public CircularBuffer(int capacity)
        {
            if (capacity <= 0)
            {
                throw new ArgumentOutOfRangeException(nameof(capacity));
            }
            this.items = new T[capacity];
        }

        /// <summary>
        /// 入っている要素の数。
        /// </summary>
        public int Size { get; private set; }

        public T this[int index]
        {
            get
            {
                if (index < 0 || index >= Size)
                {
                    throw new ArgumentOutOfRangeException(nameof(index));
                }
                // Example with capacity 4, head 3 and Size 2: index 0 maps to slot 3, and index 1
                // wraps to slot 0.
                return this.items[(this.head + index) % this.items.Length];
            }
        }

        /// <summary>
        /// 末尾に追加する。満杯のときは InvalidOperationException。
        /// </summary>
        public void PushBack(T item)
        {
            if (Size == this.items.Length)
            {
                throw new InvalidOperationException("The buffer is full.");
            }
            // This is the free slot right after the newest element. With head 2, Size 1 and
            // capacity 4 it is slot (2+1)%4 = 3.
            this.items[(this.head + Size) % this.items.Length] = item;
            Size++;
        }

        /// <summary>
        /// 先頭 (最も古い要素) を取り出す。空のときは InvalidOperationException。
        /// </summary>
        public T PopFront()
        {
            if (Size == 0)
            {
                throw new InvalidOperationException("The buffer is empty.");
            }
            var item = this.items[this.head];
            // Clears the slot so the array no longer holds a reference to the removed item.
            this.items[this.head] = default(T);
            this.head = (this.head + 1) % this.items.Length;
            Size--;
            return item;
        }

        public IEnumerator<T> GetEnumerator()
        {
            // Reads through the indexer, so it yields oldest first. A push or pop during
            // enumeration changes what later steps see.
            for (var i = 0; i < Size; i++)
            {
                yield return this[i];
            }
        }

        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
    }
}
