using GalaSoft.MvvmLight.Threading;
using Sony.WirelessStudio.ModelInterfaces;
using Sony.WirelessStudio.Toolkit;
using Sony.WirelessStudio.ViewModels.Extensions;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
namespace Sony.WirelessStudio.ViewModels.DataSources
{
    /// <summary>
    /// データ型が TValue である <see cref="ModelInterfaces.ISelectableDeviceProperty{TValue}"/> を利用する
    /// <see cref="IDevicePropertySource"/> の実装クラスのベースクラス。
    /// </summary>
    /// <typeparam name="TValue">
    /// <see cref="ModelInterfaces.ISelectableDeviceProperty{TValue}"/> のデータ型。
    /// </typeparam>
    public abstract class SelectableDevicePropertySource<TValue> : StandardDevicePropertySourceBase<ISelectableDeviceProperty<TValue>>
    {
        #region メンバ変数
        #region protected 定数

        /// <summary>
        /// <see cref="ModelInterfaces.ISelectableDeviceProperty{TValue}.AvailableValues"/> の値同士を
        /// 比較するための既定の比較処理。
        /// </summary>
        protected static readonly Func<TValue, TValue, bool> DefaultValuesEqual = (v1, v2) => object.Equals(v1, v2);

        #endregion
        #region private フィールド

        /// <summary>UI上で選択されている値</summary>
        private DevicePropertyValueSource value;

        /// <summary>UI上で選択されている値のインデックス。未選択の場合は選択されていないことを示す -1</summary>
        private int selectedIndex = -1;

        #endregion
        #endregion //メンバ変数

        #region コンストラクタ

        /// <summary>
        /// 指定した <see cref="ModelInterfaces.ISelectableDeviceProperty{TValue}"/> のデータ型を 
        /// String に変換する関数を指定してインスタンスを初期化する。
        /// </summary>
        /// <param name="deviceProperty">
        /// データ型が TValue である <see cref="ModelInterfaces.ISelectableDeviceProperty{TValue}"/>。
        /// それ以外の場合の動作は不定。
        /// </param>
        /// <param name="valueToString">
        /// <see cref="ModelInterfaces.ISelectableDeviceProperty{TValue}"/> のデータ型を String に変換する関数。
        /// </param>
        /// <param name="valuesEqual">
        /// <see cref="ModelInterfaces.ISelectableDeviceProperty{TValue}.AvailableValues"/> の値同士の
        /// 比較に使用する関数。
        /// null を指定した場合は <see cref="DefaultValuesEqual"/> による比較となる。
        /// </param>
        /// <exception cref="ArgumentNullException">
        /// <paramref name="valueToString"/> が null である。
        /// </exception>
        public SelectableDevicePropertySource( ISelectableDeviceProperty<TValue> deviceProperty,
                                               Func<TValue, string> valueToString,
                                               Func<TValue, TValue, bool> valuesEqual = null )
            : base( deviceProperty )
        {
            // The string converter is mandatory because every value source built here takes it for
            // its display text.
            if( valueToString == null ) {
                throw new ArgumentNullException( "valueToString" );
            }

            ValueToString = valueToString;
            if( valuesEqual != null ) {
                ValuesEqual = valuesEqual;
            }
            else {
                // Without a custom comparer, AvailableValues entries are compared with
                // object.Equals, which is value equality for enums and ints.
                ValuesEqual = DefaultValuesEqual;
            }

            AvailableValues = new ObservableCollection<DevicePropertyValueSource<TValue>>();
        }

        #endregion //コンストラクタ

        #region プロパティ

        /// <summary>
        /// 初期化する。
        /// </summary>
        public virtual void Initialize()
        {
            // UpdateAvailableValues already ends by syncing Value, so the second call repeats the
            // sync but changes nothing on an unchanged property.
            UpdateAvailableValues();
            UpdateValueWithDeviceProperty();
        }

        /// <summary>
        /// UI上で選択されている値。
        /// <para><see cref="GalaSoft.MvvmLight.ViewModelBase"/> を実装しており、
        /// 値が変更されたら <see cref="GalaSoft.MvvmLight.ViewModelBase.PropertyChanged"/> を送出する。</para>
        /// </summary>
        public virtual DevicePropertyValueSource Value
        { 
            get { return value; }
            set {
                // Value is only pushed to the device when the selection actually changes; equality
                // here uses the value sources' Equals overrides.
                if (SetValue(value)) {
                    UpdateSelectedIndexWithValue();
                    // Index is synced before writing so listeners see a consistent Value and
                    // SelectedIndex when the device write starts.
                    OnValueChanged();
                }
            }
        }

        /// <summary>
        /// <see cref="ModelInterfaces.ISelectableDeviceProperty{TValue}.AvailableValues"/> と同じ内容。
        /// </summary>
        public ObservableCollection<DevicePropertyValueSource<TValue>> AvailableValues { get; private set; }

        /// <summary>
        /// UI上で選択されている値のインデックス（インデックスが -1 の場合、未選択を表す）。
        /// <para><see cref="GalaSoft.MvvmLight.ViewModelBase"/> を実装しており、
        /// 値が変更されたら <see cref="GalaSoft.MvvmLight.ViewModelBase.PropertyChanged"/> を送出する。</para>
        /// <para>なお、初期値は -1 である。</para>
        /// </summary>
        public int SelectedIndex { 
            get { return selectedIndex; }
            set {
                if (SetSelectedIndex(value)) {
                    // An out-of-range index turns Value into Empty, which is untyped, so nothing
                    // is written to the device.
                    UpdateValueWithSelectedIndex();
                    OnSelectedIndexChanged();
                }
            }
        }

        #endregion //プロパティ

        #region 仮想メソッド

        /// <summary>
        /// 指定した値を表す <see cref="DevicePropertyValueSource"/> を作成する。
        /// </summary>
        /// <param name="value"><see cref="DevicePropertyValueSource"/> が表す値。</param>
        /// <returns>
        /// 作成された <see cref="DevicePropertyValueSource"/>。
        /// </returns>
        protected virtual DevicePropertyValueSource<TValue> CreateValueSource( TValue value )
        {
            // The new value source has no converter or comparer yet; use
            // CreateAndInitializeValueSource so StringValue and equality work.
            return new DevicePropertyValueSource<TValue>() {
                Value = value,
            };
        }

        /// <summary>
        /// <see cref="DevicePropertyValueSource"/> を初期化する。
        /// </summary>
        /// <param name="valueSource">初期化する <see cref="DevicePropertyValueSource"/>。</param>
        protected virtual void InitializeValueSource( DevicePropertyValueSource<TValue> valueSource )
        {
            valueSource.ValueToString = ValueToString;
            valueSource.ValuesEqual = ValuesEqual;
        }

        #endregion //仮想メソッド

        #region 非仮想プロテクトメソッド

        /// <summary>
        /// <see cref="DevicePropertyValueSource"/> を作成し、初期化する。
        /// </summary>
        /// <param name="value"><see cref="DevicePropertyValueSource"/> が表す値。</param>
        /// <returns>
        /// 作成された <see cref="DevicePropertyValueSource"/>。
        /// </returns>
        protected DevicePropertyValueSource<TValue> CreateAndInitializeValueSource( TValue value )
        {
            var result = CreateValueSource( value );
            InitializeValueSource( result );
            return result;
        }

        /// <summary>
        /// 指定した値を表す <see cref="DevicePropertyValueSource"/> を
        /// <see cref="AvailableValues"/> から探す。
        /// </summary>
        /// <param name="value"><see cref="DevicePropertyValueSource"/> が表す値。</param>
        /// <returns>
        /// <paramref name="value"/> を表す <see cref="DevicePropertyValueSource"/>。
        /// 利用できるものがない場合は、null。
        /// </returns>
        protected DevicePropertyValueSource FindValueSource( TValue value )
        {
            // Returns the first match; with duplicate available values the later duplicates are
            // never selected.
            return AvailableValues.Find( ( x ) => ValuesEqual( x.Value, value ) );
        }

        /// <summary>
        /// <see cref="ModelInterfaces.ISelectableDeviceProperty{TValue}"/> のデータ型を
        /// String に変換する処理。
        /// </summary>
        protected Func<TValue, string> ValueToString { get; private set; }

        /// <summary>
        /// <see cref="ModelInterfaces.ISelectableDeviceProperty{TValue}.AvailableValues"/> の
        /// データ型を比較する処理。
        /// </summary>
        protected Func<TValue, TValue, bool> ValuesEqual { get; set; }

        /// <summary>
        /// <see cref="Value"/> を調整する。
        /// </summary>
        private bool SetValue( DevicePropertyValueSource value )
        {
            // Equals on the current value source, so a typed source and the Empty or NoFunction
            // markers compare by their own rules rather than by reference.
            if( !Equals( this.value, value ) ) {
                this.value = value;
                RaisePropertyChanged( () => Value );
                return true;
            }

            return false;
        }

        /// <summary>
        /// <see cref="Value"/> を <see cref="ModelInterfaces.IDeviceProperty"/> の値で更新する。
        /// </summary>
        protected virtual void UpdateValueWithDeviceProperty()
        {
            // No-function takes priority over no-data when both flags are set.
            if( DeviceProperty.IsNoFunction ) {
                SetValue( DevicePropertyValueSource.NoFunction );
            }
            else if ( DeviceProperty.IsNoData ) {
                SetValue( DevicePropertyValueSource.NoData );
            }
            else {
                var value = DeviceProperty.Value;
                var valueSource = FindValueSource( value );
                // A device value that is not in the list gets a fresh source, so Value can show it
                // while SelectedIndex ends up at -1.
                if( valueSource != null ) {
                    SetValue( valueSource );
                }
                else {
                    SetValue( CreateAndInitializeValueSource( value ) );
                }
            }
            // Calling SetValue rather than the Value setter avoids writing the device's own value
            // back to the device.
            UpdateSelectedIndexWithValue();
        }

        /// <summary>
        /// <see cref="Value"/> を <see cref="SelectedIndex"/> の値で更新する。
        /// </summary>
        protected void UpdateValueWithSelectedIndex()
        {
            if( 0 <= SelectedIndex && SelectedIndex < AvailableValues.Count ) {
                SetValue( AvailableValues[ SelectedIndex ] );
            }
            else {
                // Selecting -1 or an index past the end clears the display instead of throwing.
                SetValue( DevicePropertyValueSource.Empty );
            }
        }

        /// <summary>
        /// <see cref="Value"/> が変更された後に呼ばれる処理。
        /// </summary>
        protected virtual void OnValueChanged()
        {
            ChangeValueIfPossible();
        }

        /// <summary>
        /// <see cref="Value"/> を <see cref="DevicePropertyValueSource.Empty"/> にする処理。
        /// </summary>
        protected void MakeValueEmpty()
        {
            SetValue( DevicePropertyValueSource.Empty );
        }

        /// <summary>
        /// <see cref="AvailableValues"/> を作成する処理。
        /// </summary>
        protected virtual IEnumerable<TValue> CreateAvailableValues()
        {
            return DeviceProperty.AvailableValues;
        }

        /// <summary>
        /// <see cref="AvailableValues"/> を更新する。
        /// </summary>
        protected virtual void UpdateAvailableValues()
        {
            // The list is emptied first, so while the property is no-function or no-data it stays
            // empty.
            AvailableValues.Clear();

            if ( !DeviceProperty.IsNoFunction && !DeviceProperty.IsNoData ) {
                var newValues = CreateAvailableValues();
                foreach( var value in newValues ) {
                    AvailableValues.Add( CreateAndInitializeValueSource( value ) );
                }
            }

            // Existing value sources are replaced, so Value must be re-resolved against the new
            // list.
            UpdateValueWithDeviceProperty();
        }

        /// <summary>
        /// <see cref="SelectedIndex"/> を調整する。
        /// </summary>
        protected bool SetSelectedIndex( int value )
        {
            if( selectedIndex != value ) {
                selectedIndex = value;
                RaisePropertyChanged( () => SelectedIndex );
                return true;
            }

            return false;
        }

        /// <summary>
        /// <see cref="SelectedIndex"/> を <see cref="Value"/> に基づいて更新する。
        /// </summary>
        protected void UpdateSelectedIndexWithValue()
        {
            // Uses the item's Equals, so a value source made for a value missing from the list
            // yields -1.
            SetSelectedIndex( AvailableValues.FindIndex( ( x ) => x.Equals( Value ) ) );
        }

        /// <summary>
        /// <see cref="SelectedIndex"/> が変更された後に呼ばれる処理。
        /// </summary>
        protected virtual void OnSelectedIndexChanged()
        {
            ChangeValueIfPossible();
        }

        /// <summary>
        /// <see cref="Value"/> が型情報を持つ <see cref="DevicePropertyValueSource"/> の場合、
        /// その値でデバイスプロパティの値変更処理を行う。
        /// </summary>
        protected void ChangeValueIfPossible()
        {
            // The Empty, NoFunction and NoData markers are untyped, so choosing them never writes
            // to the device.
            if( Value is DevicePropertyValueSource<TValue> ) {
                var svt = ( Value as DevicePropertyValueSource<TValue> );
                ChangeValue( svt.Value );
            }
        }

        #endregion //非仮想プロテクトメソッド

        #region オーバーライドメソッド

        /// <summary>
        /// 値変更処理の完了を待つ非同期処理が終わったときの処理。
        /// </summary>
        /// <param name="task">終了した非同期処理。</param>
        protected override void ValueChangerTask_Finished( ITask<ITaskResult> task )
        {
            // After an async write completes, the display is reloaded from the device, so a
            // rejected value reverts.
            UpdateValueWithDeviceProperty();
        }

        /// <summary>
        /// <see cref="DeviceProperty"/> のプロパティが変更された時の処理。
        /// </summary>
        /// <param name="propertyName">変更されたプロパティの名前。</param>
        protected override void OnDevicePropertyPropertyChanged( string propertyName )
        {
            switch( propertyName ) {
                case nameof(ISelectableDeviceProperty<TValue>.AvailableValues):
                    OnDevicePropertyAvailableValuesChanged();
                    break;

                default:
                    base.OnDevicePropertyPropertyChanged( propertyName );
                    break;
            }
        }

        /// <summary>
        /// <see cref="DeviceProperty"/> の <see cref="IDeviceProperty.IsNoFunction"/> の値が変更された時の処理。
        /// </summary>
        protected override void OnDevicePropertyIsNoFunctionChanged()
        {
            UpdateAvailableValues();
            // Repeats the sync already done at the end of UpdateAvailableValues.
            UpdateValueWithDeviceProperty();
        }

        /// <summary>
        /// <see cref="DeviceProperty"/> の <see cref="IDeviceProperty.IsNoData"/> の値が変更された時の処理。
        /// </summary>
        protected override void OnDevicePropertyIsNoDataChanged()
        {
            UpdateAvailableValues();
            UpdateValueWithDeviceProperty();
        }

        /// <summary>
        /// <see cref="DeviceProperty"/> の <see cref="IDeviceProperty{TValue}.Value"/> の値が変更された時の処理。
        /// </summary>
        protected override void OnDevicePropertyValueChanged()
        {
            UpdateValueWithDeviceProperty();
        }

        protected override void OnChangeValueSync()
        {
            // Deferred to the dispatcher so the refresh runs after the current selection change
            // has finished.
            DispatcherHelper.RunAsync(() => {
                UpdateValueWithDeviceProperty();
            });
        }

        #endregion

        #region 仮想メソッド

        /// <summary>
        /// <see cref="DeviceProperty"/> の <see cref="ModelInterfaces.ISelectableDeviceProperty{TValue}.AvailableValues"/> の値が
        /// 変更された時の処理。
        /// </summary>
        protected virtual void OnDevicePropertyAvailableValuesChanged()
        {
            UpdateAvailableValues();
        }

        #endregion 
    }
}
