/*
 * Extends the standard device property with a list of allowed values. Subclasses build the list in
 * CreateAvailableValues, and ValueIsAvailable accepts only values that ValueTrait finds equal to
 * an entry. UpdateAvailableValues replaces the list only when its contents differ, marks
 * AvailableValues dirty, drops the cached array, and then lets OnAvailableValuesChanged bring the
 * current value back into range. While NoData is set the list is empty, so every value is
 * unavailable and the current value gets adjusted. AvailableValues hands out an array snapshot
 * that is rebuilt lazily after each change.
 */
using Sony.WirelessStudio.ModelInterfaces;
using System;
using System.Collections.Generic;

namespace Sony.WirelessStudio.Models.DeviceProperties.Utilities.Ex
{
    /// <summary>
    /// 選択式デバイスプロパティの標準基底ユーティリティクラスです。
    /// </summary>
    /// <typeparam name="TValue">値の型</typeparam>
    internal abstract class StandardSelectableDevicePropertyBase<TValue> : StandardDevicePropertyBase<TValue>,  ISelectableDeviceProperty<TValue>
    {
        /// <summary>
        /// 利用可能な値（読み取り専用）を格納します。
        /// </summary>
        private IEnumerable<TValue> readOnlyAvailableValues;

        /// <summary>
        /// 利用可能な値を生成するメソッドです。
        /// </summary>
        /// <returns>利用可能な値</returns>
        /// <remarks>
        /// サブクラスが実装する必要があります。
        /// </remarks>
        protected abstract IList<TValue> CreateAvailableValues();

        /// <summary>
        /// プロパティID、値取得オブジェクトで StandardSelectableDevicePropertyBase クラスの新しいインスタンスを初期化します。
        /// </summary>
        /// <param name="propertyID">デバイスプロパティのID</param>
        /// <param name="valueSource">値取得オブジェクト</param>
        /// <param name="valueTrait">値特性オブジェクト</param>
        internal StandardSelectableDevicePropertyBase(string propertyID, IDevicePropertyValueSource<TValue> valueSource, IDevicePropertyValueTrait<TValue> valueTrait)
            : base(propertyID, valueSource, valueTrait)
        {
            // The list starts empty, so every value is unavailable until the first
            // UpdateAvailableValues call fills it.
            this.InternalAvailableValues = new List<TValue>();
        }

        /// <summary>
        /// プロパティID、値取得オブジェクトで StandardSelectableDevicePropertyBase クラスの新しいインスタンスを初期化します。
        /// </summary>
        /// <param name="propertyID">デバイスプロパティのID</param>
        /// <param name="valueSource">値取得オブジェクト</param>
        internal StandardSelectableDevicePropertyBase(string propertyID, IDevicePropertyValueSource<TValue> valueSource)
            : this(propertyID, valueSource, DevicePropertyValueTrait<TValue>.Default) 
        {
        }

        #region 利用可能な値

        /// <summary>
        /// 利用可能な値を取得します。
        /// </summary>
        public IEnumerable<TValue> AvailableValues
        {
            get
            {
                // The snapshot is built on the first read after construction or after a list
                // change, and is then shared. Callers get an array copy, not the list that
                // UpdateAvailableValues edits.
                lock (this)
                {
                    if (this.readOnlyAvailableValues == null)
                    {
                        this.readOnlyAvailableValues = this.InternalAvailableValues.ToArray();
                    }

                    return this.readOnlyAvailableValues;
                }
            }
        }

        /// <summary>
        /// 指定した値が利用可能かどうかを判断します。
        /// </summary>
        /// <param name="value">値</param>
        /// <returns>利用可能ならtrue</returns>
        protected override bool ValueIsAvailable(TValue value)
        {
            // A linear scan of the snapshot; with an empty list every value is unavailable.
            foreach (TValue availableValue in this.AvailableValues)
            {
                if (this.ValueTrait.Equals(availableValue, value))
                {
                    return true;
                }
            }

            return false;
        }
        #endregion

        #region 値の調整

        /// <summary>
        /// 現在値を調整する必要があれば、調整します。
        /// </summary>
        private void AdjustValueIfNecessary()
        {
            // Only an unavailable current value is replaced, and OnValueAdjusted runs only if the
            // replacement differs under ValueTrait.
            if (!this.ValueIsAvailable(this.Value))
            {
                TValue oldValue = this.Value;
                // Assigning through the Value setter marks Value dirty and runs the change hooks
                // when the value actually changes.
                this.Value = this.GetAdjustedValue(this.Value);
                if (!this.ValueTrait.Equals(this.Value, oldValue))
                {
                    this.OnValueAdjusted();
                }
            }
        }

        /// <summary>
        /// 現在値の調整値を取得します。
        /// </summary>
        /// <param name="value">値</param>
        /// <returns>値の調整値</returns>
        /// <remarks>
        /// 現在値が利用可能なら、それを返します。
        /// 現在値が利用不可能なら、選択肢の最初の値を返します。
        /// ただし、選択肢がない場合は、無効値を返します。
        /// 値の変更は行いません。
        /// </remarks> 
        protected virtual TValue GetAdjustedValue(TValue value)
        {
            // Fallback order: the source's current value if it is available, then the first
            // available value, then the source's invalid value. With available values [A, B] and
            // the source reporting C, the result is A; with an empty list it is the invalid value.
            TValue currentValue = this.ValueSource.GetValue();
            if (this.ValueIsAvailable(currentValue))
            {
                return currentValue;
            }

            if (this.InternalAvailableValues.Count > 0)
            {
                return this.InternalAvailableValues[0];
            }

            return this.ValueSource.GetInvalidValue();
        }

        /// <summary>
        /// 利用可能な値を調整した時に行う処理を定義します。
        /// </summary>
        protected virtual void OnValueAdjusted()
        {
        }
        #endregion

        /// <summary>
        /// 利用可能な値を取得します（内部データ用）。
        /// </summary>
        private List<TValue> InternalAvailableValues { get; set; }

        /// <summary>
        /// 利用可能な値を更新します。
        /// </summary>
        protected void UpdateAvailableValues()
        {
            IList<TValue> newValues;
            // While IsNoData is true, the shared empty list is used instead of calling
            // CreateAvailableValues.
            if (this.IsNoData)
            {
                newValues = StandardSelectableDevicePropertyBase<TValue>.EmptyValues;
            }
            else
            {
                newValues = this.CreateAvailableValues();
            }

            // Comparison is by position, so the same values in a different order count as a
            // change.
            if (!this.ValueCollectionsEqual(newValues, this.InternalAvailableValues))
            {
                this.InternalAvailableValues.Clear();
                this.InternalAvailableValues.AddRange(newValues);
                this.MakePropertyDirty("AvailableValues");

                // Clearing the cache makes AvailableValues build a fresh array on its next read.
                lock (this)
                {
                    this.readOnlyAvailableValues = null;
                }

                // Runs after the new list and the cache reset are in place, so the adjustment is
                // checked against the new values.
                OnAvailableValuesChanged();
            }
        }

        /// <summary>
        /// 利用可能な値を（必要なら）更新します。
        /// </summary>
        protected void UpdateAvailableValuesIfNecessary()
        {
            // The list is rebuilt only when AvailableValues is not already marked changed, so a
            // list updated earlier is not rebuilt again.
            if (!this.PropertyIsChanged("AvailableValues"))
            {
                this.UpdateAvailableValues();
            }
        }

        /// <summary>
        /// 利用可能な値が変更された直後に行う処理を定義します。
        /// </summary>
        protected virtual void OnAvailableValuesChanged()
        {
            // Subclasses that override this must call the base to keep the current value adjusted
            // to the new list.
            this.AdjustValueIfNecessary();
        }

        /// <summary>
        /// IList(T)の要素比較メソッドです。
        /// </summary>
        /// <param name="c1">コレクション1</param>
        /// <param name="c2">コレクション2</param>
        /// <returns>true:等しい、false:等しくない</returns>
        protected virtual bool ValueCollectionsEqual(IList<TValue> c1, IList<TValue> c2)
        {
            // A count mismatch returns false before any element is compared; two empty lists are
            // equal.
            if (c1.Count != c2.Count)
            {
                return false;
            }

            for (int i = 0; i < c1.Count; i++)
            {
                if (!this.ValueTrait.Equals(c1[i], c2[i]))
                {
                    return false;
                }
            }

            return true;
        }

        /// <summary>
        /// NoData が変更された直後に行う処理を定義します。
        /// </summary>
        protected override void OnNoDataChanged()
        {
            base.OnNoDataChanged();

            // The list is recomputed after the base handling, so switching NoData on empties it
            // and switching it off rebuilds it from CreateAvailableValues.
            this.UpdateAvailableValues();
        }

        /// <summary>
        /// One instance exists per closed generic type. It is only read by UpdateAvailableValues,
        /// which copies it into the internal list instead of keeping a reference.
        /// </summary>
        private static readonly List<TValue> EmptyValues = new List<TValue>();
    }
}
