using System;
using GalaSoft.MvvmLight.Ioc;
using Sony.WirelessStudio.Toolkit;

namespace Sony.WirelessStudio.Main
{
    /// <summary>
    /// サービスロケータクラスです。
    /// GalaSoft.MvvmLight.Ioc.SimpleIoc クラスの実装をラップします。
    /// </summary>
    internal class ServiceLocator : IServiceRegistry, IServiceLocator
    {
        #region コンストラクタ

        /// <summary>
        /// 新しいインスタンスを生成します。
        /// </summary>
        public ServiceLocator()
        {
        }

        #endregion

        /// <summary>
        /// 型 T の登録済みインスタンスを取得します。
        /// </summary>
        /// <typeparam name="T">オブジェクトへの参照を取得する型T。</typeparam>
        /// <returns>登録済みのオブジェクトへの参照。</returns>
        public T GetInstance<T>() where T : class
        {
            // Every call goes to the process-wide SimpleIoc.Default container, so all
            // ServiceLocator instances share one registry.
            return SimpleIoc.Default.GetInstance<T>();
        }

        /// <summary>
        /// 型 T の登録済みインスタンスを取得します。
        /// 同じ型のインスタンスが複数存在する場合、マッチするオブジェクトへの参照を key で返します。
        /// </summary>
        /// <typeparam name="T">オブジェクトへの参照を取得する型T。</typeparam>
        /// <param name="key">登録時に呼んだ Register メソッドの key パラメータ。</param>
        /// <returns>登録済みのオブジェクトへの参照。</returns>
        public T GetInstance<T>(string key) where T : class
        {
            // The key selects one of several instances registered for the same T.
            return SimpleIoc.Default.GetInstance<T>(key);
        }

        /// <summary>
        /// 型 T が登録済みかどうかを返します。
        /// </summary>
        /// <typeparam name="T">オブジェクトへの参照を取得する型T。</typeparam>
        /// <returns>型 T が登録済みの場合は true を、それ以外の場合は false を返します。</returns>
        public bool IsRegistered<T>()
        {
            // This checks the shared default container, not any state held by this instance.
            return SimpleIoc.Default.IsRegistered<T>();
        }

        /// <summary>
        /// 型 T が登録済みかどうかを返します。
        /// 同じ型のインスタンスが複数存在する場合に key で指定された型 T の登録状態を判定します。
        /// </summary>
        /// <typeparam name="T">オブジェクトへの参照を取得する対象の型。</typeparam>
        /// <param name="key">登録時に呼んだ Register メソッドの key パラメータ。</param>
        /// <returns>型 T が登録済みの場合は true を、それ以外の場合は false を返します。</returns>
        public bool IsRegistered<T>(string key)
        {
            return SimpleIoc.Default.IsRegistered<T>(key);
        }

        /// <summary>
        /// パラメータなしのコンストラクタを持つクラスをサービスとして登録します。
        /// このメソッドは、このクラスをインターフェイスまたは抽象クラスのパブリックファクトリとして関連付ける処理も
        /// 実行します。
        /// </summary>
        /// <typeparam name="T">登録するサービスの型。通常はインターフェイスまたは抽象クラス。</typeparam>
        /// <param name="factory">サービスのファクトリメソッド。</param>
        public void Register<T>(Func<T> factory) where T : class
        {
            // Registration goes to the shared default container; SimpleIoc rejects a second
            // factory for the same type and key.
            SimpleIoc.Default.Register<T>(factory);
        }

        /// <summary>
        /// パラメータなしのコンストラクタを持つクラスを、指定されたキーとサービスを使用して登録します。
        /// このメソッドは、このクラスをインターフェイスまたは抽象クラスのパブリックファクトリとして関連付ける処理も
        /// 実行します。
        /// </summary>
        /// <typeparam name="T">登録するサービスの型。通常はインターフェイスまたは抽象クラス。</typeparam>
        /// <param name="key">インスタンス作成に使用される名前付きファクトリメソッドを取得するのに使用するキー。</param>
        /// <param name="factory">サービスのファクトリメソッド。</param>
        public void Register<T>(Func<T> factory, string key) where T : class
        {
            // The key is passed through unchanged, and lookups must use the same key.
            SimpleIoc.Default.Register<T>(factory, key);
        }
    }
}
