/*
 * Wraps a device property's display text in a bindable object whose equality and hash code both go
 * by that text. The static Empty, NoFunction and NoData instances give shared values for the
 * states that have no real value. The generic subclass adds a typed Value and two delegates:
 * ValueToString builds the text on every read, and ValuesEqual, when set, decides equality between
 * two instances of the same closed type. Without ValuesEqual, the values are compared with
 * object.Equals.
 */
using System;
using GalaSoft.MvvmLight;
using Sony.WirelessStudio.ViewModels.Constants;

namespace Sony.WirelessStudio.ViewModels.DataSources
{
    /// <summary>
    /// <see cref="GalaSoft.MvvmLight.ViewModelBase"/> が実装されていないクラスをプロパティに持つ
    /// <see cref="IDevicePropertySource"/> のプロパティに使う型。
    /// </summary>
    public class DevicePropertyValueSource : ViewModelBase
    {
        /// <summary>
        /// Because equality goes by StringValue alone, any instance built with the same text equals
        /// these shared instances; for example new DevicePropertyValueSource(string.Empty) equals
        /// Empty.
        /// </summary>
        public static readonly DevicePropertyValueSource Empty = new DevicePropertyValueSource( string.Empty );
        public static readonly DevicePropertyValueSource NoFunction = new DevicePropertyValueSource( CommonConstants.NoFunction );
        public static readonly DevicePropertyValueSource NoData = new DevicePropertyValueSource( CommonConstants.NoData );

        /// <summary>
        /// Leaves StringValue null unless a subclass overrides it.
        /// </summary>
        public DevicePropertyValueSource() { }

        /// <summary>
        /// 指定した文字列表現でインスタンスを初期化する。
        /// </summary>
        /// <param name="stringValue">オブジェクトの文字列表現。</param>
        public DevicePropertyValueSource(string stringValue)
        {
            StringValue = stringValue;
        }

        /// <summary>
        /// オブジェクトの文字列表現を返す。
        /// </summary>
        public virtual string StringValue { get; private set; }

        /// <summary>
        /// 現在のオブジェクトを表す文字列を返します。
        /// </summary>
        public override string ToString()
        {
            return StringValue;
        }

        /// <summary>
        /// 指定したオブジェクトが現在のオブジェクトと等しいかどうかを判断します。
        /// </summary>
        public override bool Equals( object obj )
        {
            // Any DevicePropertyValueSource, a generic one included, passes the type check and is
            // then compared by text; other objects and null give false.
            return ( obj is DevicePropertyValueSource ) && Equals( (DevicePropertyValueSource)obj );
        }

        /// <summary>
        /// 指定した<see cref="DevicePropertyValueSource"/>が現在の<see cref="DevicePropertyValueSource"/>と等しいかどうかを判断します。
        /// </summary>
        public bool Equals( DevicePropertyValueSource obj )
        {
            // The static string.Equals treats two null texts as equal, and a null text against a
            // non-null one as unequal.
            return string.Equals( StringValue, obj.StringValue );
        }

        /// <summary>
        /// 既定のハッシュ関数として機能します。
        /// </summary>
        public override int GetHashCode()
        {
            // Hashing the same text that Equals compares gives equal instances the same hash code.
            return StringValue.GetHashCode();
        }
    }

    /// <summary>
    /// 型情報を持つ <see cref="DevicePropertyValueSource"/>。
    /// </summary>
    /// <typeparam name="T">
    /// 値の型。
    /// </typeparam>
    public class DevicePropertyValueSource<T> : DevicePropertyValueSource
    {
        #region コンストラクタ

        /// <summary>
        /// 初期化する。
        /// </summary>
        public DevicePropertyValueSource()
        {}

        #region プロパティ

        /// <summary>
        /// 値。
        /// </summary>
        public T Value { get; set; }

        /// <summary>
        /// オブジェクトの文字列表現。
        /// </summary>
        public override string StringValue
        {
            // The text is recomputed on every read from the current Value, so changing Value or
            // ValueToString changes it at once; for example Value 3 with ValueToString v => v + "
            // dB" gives "3 dB". With no converter set, the text is empty.
            get {
                if( ValueToString == null ) {
                    return string.Empty;
                }
                else {
                    return ValueToString( Value );
                }
            }
        }

        /// <summary>
        /// 値を文字列に変換する処理。
        /// </summary>
        public Func<T, string> ValueToString { get; set; }

        /// <summary>
        /// 値を同等比較する処理。
        /// </summary>
        public Func<T, T, bool> ValuesEqual { get; set; }

        #endregion //プロパティ

        #endregion //コンストラクタ

        #region Object の実装オーバーライドの型固有実装オーバーロード

        /// <summary>
        /// 指定したオブジェクトが現在のオブジェクトと等しいかどうかを判断します。
        /// </summary>
        public override bool Equals( object obj )
        {
            // Only instances of the same closed generic type can be equal here; a plain
            // DevicePropertyValueSource with matching text gives false.
            return ( obj is DevicePropertyValueSource<T> ) && Equals( (DevicePropertyValueSource<T>)obj );
        }

        /// <summary>
        /// 指定した<see cref="DevicePropertyValueSource"/>が現在の<see cref="DevicePropertyValueSource"/>と等しいかどうかを判断します。
        /// </summary>
        public bool Equals( DevicePropertyValueSource<T> obj )
        {
            // A ValuesEqual delegate, when set, replaces the default comparison, so two instances
            // can be equal even when their rendered texts differ.
            if( ValuesEqual != null ) {
                return ValuesEqual( Value, obj.Value );
            }

            // The static object.Equals treats two nulls as equal and otherwise uses the value's
            // own Equals.
            return Equals( Value, obj.Value );
        }

        /// <summary>
        /// 既定のハッシュ関数として機能します。
        /// </summary>
        public override int GetHashCode()
        {
            // The hash comes from the rendered text, not from Value itself.
            return StringValue.GetHashCode();
        }

        #endregion
    }
}
