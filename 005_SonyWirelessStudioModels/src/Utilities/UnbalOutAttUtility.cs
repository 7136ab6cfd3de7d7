using System;
using Sony.WirelessStudio.ModelInterfaces;

namespace Sony.WirelessStudio.Models.Utilities
{
  /// <summary>
  /// アンバランス出力アッテネート <see cref="UnbalOutAtt"/> 型オブジェクトを操作する関数を定義した便利クラスです。
  /// </summary>
  internal static class UnbalOutAttUtility
  {
    #region Methods
    /// <summary>
    /// Unbalance出力アッテネート値を<see cref="Int32"/>型のデシベルに変換する
    /// </summary>
    /// <param name="unbalOutAtt">Unbalance出力アッテネート値</param>
    /// <returns><see cref="Int32"/>型変換処理に失敗した場合は、「-1」を返す。それ以外は、<see cref="Int32"/>型に変換した値</returns>
    public static int ToDecibel( UnbalOutAtt unbalOutAtt )
    {
      // Undefined values give -1, which cannot be confused with a valid dB value, since those are
      // 0 or more.
      if ( !Enum.IsDefined( typeof( UnbalOutAtt ), unbalOutAtt ) )
      {
        return -1;
      }

      // 3倍したらdBになる
      return ( (int)unbalOutAtt * 3 );
    }

    /// <summary>
    /// Int32をUnbalOutAtt [-1(255)or0-10]に変換する
    /// .
    /// </summary>
    /// <param name="value">Int32の設定値</param>
    public static UnbalOutAtt ToUnbalOutAtt( int value )
    {
      // dB値は3倍なので、3で割って変換
      UnbalOutAtt result = (UnbalOutAtt)(byte)( value / 3 );

      // 定義された列挙型以外はすべて未定義に
      if ( !Enum.IsDefined( typeof( UnbalOutAtt ), result ) )
      {
        result = UnbalOutAtt.NoFunction;
      }

      return result;
    }
    #endregion Methods

  }
}
