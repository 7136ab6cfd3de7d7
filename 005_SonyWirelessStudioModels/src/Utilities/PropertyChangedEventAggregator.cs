/*
 * Merges PropertyChanged notifications from many registered objects into one event, re-raising
 * each with the original sender and arguments. AddSender subscribes to an object and records it,
 * and RemoveSender unsubscribes and forgets it. Both lock the list so that registration changes
 * from several threads don't interleave, while re-raising takes no lock and runs on whatever
 * thread the source fires.
 */
namespace Sony.WirelessStudio.Models.Utilities
{
    using System;
    using System.Collections.Generic;
    using System.ComponentModel;

    /// <summary>
    /// PropertyChangedイベントを管理する
    /// </summary>
    /// <seealso cref="System.ComponentModel.INotifyPropertyChanged" />
    internal class PropertyChangedEventAggregator
    {
        /// <summary>
        /// プロパティ変更時のイベント
        /// </summary>
        public event PropertyChangedEventHandler? PropertyChanged;

        /// <summary>
        /// 重複のない配列
        /// </summary>
        private List<object?> _objects = new();

        /// <summary>
        /// プロパティ変更検知対象のオブジェクトを追加する。
        /// </summary>
        /// <param name="obj">追加したいオブジェクト。</param>
        /// <exception cref="System.ArgumentNullException">obj が null の場合。</exception>
        /// <exception cref="System.ArgumentException">obj が INotifyPropertyChanged ではない場合。</exception>
        public void AddSender(object? obj)
        {
            if (obj == null)
            {
                throw new ArgumentNullException(nameof(obj));
            }

            // Both checks run before the lock, so invalid input throws without touching the list
            // or any subscription.
            if ((obj is INotifyPropertyChanged) == false)
            {
                throw new ArgumentException("obj is not INotifyPropertyChanged", nameof(obj));
            }

            lock (_objects)
            {
                // The check keeps the handler attached at most once per object, so one change
                // raises one event. Contains compares with Equals, so distinct objects that are
                // equal count as one and only the first is subscribed.
                if (_objects.Contains(obj) == false)
                {
                    (obj as INotifyPropertyChanged)!.PropertyChanged += Object_PropertyChanged;
                    _objects.Add(obj);
                }
            }
        }

        /// <summary>
        /// 指定したオブジェクトのプロパティの変更検知を解除する。
        /// </summary>
        /// <param name="obj">検知を解除したいオブジェクト。</param>
        /// <returns>true: 解除成功、false: 解除対象がなかった</returns>
        /// <exception cref="System.ArgumentNullException">obj が null の場合。</exception>
        /// <exception cref="System.ArgumentException">obj が INotifyPropertyChanged ではない場合。</exception>
        public bool RemoveSender(object? obj)
        {
            if (obj == null)
            {
                throw new ArgumentNullException(nameof(obj));
            }

            if ((obj is INotifyPropertyChanged) == false)
            {
                throw new ArgumentException("obj is not INotifyPropertyChanged", nameof(obj));
            }

            lock (_objects)
            {

                int index = _objects.IndexOf(obj);

                // An object that was never added (-1) returns false and leaves everything
                // unchanged.
                if (index != -1)
                {
                    (obj as INotifyPropertyChanged)!.PropertyChanged -= Object_PropertyChanged;
                    _objects.RemoveAt(index);

                    return true;
                }

                return false;
            }
        }

        /// <summary>
        /// プロパティ変更の通知
        /// </summary>
        /// <param name="sender">変更の通知を送ってきたオブジェクト。</param>
        /// <param name="e">変更したプロパティのリストなど。</param>
        private void Object_PropertyChanged(object? sender, PropertyChangedEventArgs e)
        {
            // The sender is passed on unchanged so listeners can tell which registered object
            // changed. With no listeners, nothing happens.
            PropertyChanged?.Invoke(sender, e);
        }
    }
}
