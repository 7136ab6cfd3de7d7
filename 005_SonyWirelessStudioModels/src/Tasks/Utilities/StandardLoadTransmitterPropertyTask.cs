using System;
using System.Reflection;
using System.Threading;
using log4net;
using Sony.WirelessStudio.ModelInterfaces;
using Sony.WirelessStudio.Models.Utilities;

namespace Sony.WirelessStudio.Models.Tasks.Utilities
{
	/// <summary>
	/// 
	/// レシーバーの値を変えるタスクの中で標準的なフロー手順 (値書き込み、値反映確認、リトライ) を実装しているクラスです。
	/// 
	/// </summary>
	internal class StandardLoadTransmitterPropertyTask : AbortableTaskBase<ITaskResult>
	{
		private static readonly ILog Log = LogUtility.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);

		private IErrorBagEditor errorBagEditor;

		/// <summary>
		/// 
		/// StandardLoadTransmitterPropertyTask クラスのインスタンスを作成します。
		/// 
		/// </summary>
		/// 
		/// <param name="propertyName">
		/// 
		/// プロパティ名
		/// 
		/// 処理中のプロパティを明示するトレースなどに使われるため、ありのままの値でお願いします。
		/// 
		/// </param>
		/// 
		/// <param name="writeCommand">
		/// 
		/// 値書き込み用コマンド送信を行うメソッド
		/// 
		/// 値反映確認前までを実装してください。
		/// 
		/// 
		/// true:
		/// 成功
		/// 
		/// false:
		/// 失敗
		/// 
		/// </param>
		/// 
		/// <param name="checkValueIsReflected">
		/// 
		/// 値反映確認用に、値を読み出し、変更が確かめられるまでをループで実装するメソッドです。
		/// 
		/// 
		/// true:
		/// 値が書き込まれた
		/// 
		/// false:
		/// 値が書き込まれていない
		/// 
		/// </param>
		/// 
		public StandardLoadTransmitterPropertyTask(string propertyName, Func<bool> writeCommand, Func<bool> checkValueIsReflected)
		{
			if (null == propertyName)
			{
				throw new ArgumentNullException(nameof(propertyName));
			}

			if (null == writeCommand)
			{
				throw new ArgumentNullException(nameof(writeCommand));
			}

			if (null == checkValueIsReflected)
			{
				throw new ArgumentNullException(nameof(checkValueIsReflected));
			}

			//プロパティにセットする
			PropertyName = propertyName;
			WriteCommand = writeCommand;
			CheckValueIsReflected = checkValueIsReflected;
		}

		/// <summary>
		/// プロパティ名
		/// 
		/// 処理中のプロパティを明示するトレースなどに使われるため、ありのままの値でお願いします。
		/// </summary>
		private string PropertyName { get; }

		/// <summary>
		/// 
		/// 値書き込み用コマンド送信を行うメソッド
		/// 
		/// 値反映確認前までを実装してください
		/// 
		/// </summary>
		private Func<bool> WriteCommand { get; }

		/// <summary>
		/// 
		/// 値反映確認用に、値を読み出し、変更が確かめられるまでをループで実装するメソッドです
		/// 
		/// </summary>
		private Func<bool> CheckValueIsReflected { get; }

		#region public properties

		/// <summary>
		/// 
		/// エラー情報の書き込み
		/// 
		/// </summary>
		public IErrorBagEditor ErrorBagEditor
		{
			get
			{
				lock (this)
				{
					return errorBagEditor;
				}
			}
			set
			{
				lock (this)
				{
					if (ReferenceEquals(errorBagEditor, value))
					{
						return;
					}

					errorBagEditor = value;
				}
			}
		}

		#endregion

		#region methods overridden from AbortableTaskBase

		/// <summary>
		/// 
		/// 値書き込み確認処理
		/// 
		/// <para>
		/// 設定した引数を利用して、下記の手順を実施します::
		/// </para>
		/// 
		/// <para>
		/// 1. 値書き込み処理
		/// </para>
		/// 
		/// <para>
		/// 2. 値反映確認処理
		/// </para>
		/// 
		/// <para>
		/// 3. 終了処理、もしくはリトライ
		/// </para>
		/// 
		/// </summary>
		/// 
		/// <param name="async">
		/// 
		/// 呼出し方法が非同期の場合 true
		/// 
		/// </param>
		protected override ITaskResult Process(bool async)
		{
			//タスク終了まで実行する

			for (var i = 0; i < 5; ++i)
			{
				//値書き込み
				if (!WriteCommand())
				{
					// A failed write is only logged; the reflection check still runs, since the
					// value may have been written anyway.
					Log.WarnFormat("WriteCommand ({0})", PropertyName);
				}

				//キャンセルされたら終了
				if (IsAborted)
				{
					break;
				}

				//値が反映されるかどうかの確認
				for (var j = 0; j < 17; ++j)
				{
					//値が変更されているかの確認
					if (CheckValueIsReflected())
					{
						//値が変更されている場合は成功を返す
						return TaskResultUtility.Create(TaskResultCode.Complete);
					}

					//0.1s 毎にタスク中断確認しつつ、値変更確認用にスリープ
					Thread.Sleep(100);
					if (IsAborted)
					{
						// This leaves only the inner loop; the check after it leaves the retry
						// loop.
						break;
					}
				}

				//キャンセルされたら終了
				if (IsAborted)
				{
					break;
				}
			}

			//キャンセルされた
			if (IsAborted)
			{
				return TaskResultUtility.Create(TaskResultCode.Aborted);
			}

			//リトライしても変更されなかったのでタイムアウトを返す
			Log.ErrorFormat("Changing {0} Timeout", PropertyName);
			var error = ErrorUtility.CreateCommonError(CommonError.Code.Timeout);

			// The bag is optional; the error is returned in the result either way.
			ErrorBagEditor?.Add(error);

			return TaskResultUtility.Create(error);
		}

		/// <summary>
		/// 
		/// 値書き込み確認処理の開始処理中に実施される処理
		/// 
		/// </summary>
		protected override void OnStarting()
		{
			//基底の処理
			base.OnStarting();
			Log.InfoFormat("{0}", PropertyName);
		}

		/// <summary>
		/// 
		/// 値書き込み確認処理の終了処理中に実施される処理
		/// 
		/// </summary>
		/// 
		/// <param name="async">
		/// 
		/// 呼出し方法が非同期の場合 true
		/// 
		/// </param>
		protected override void OnFinished(bool async)
		{
			Log.InfoFormat("{0}", PropertyName);

			//基底の処理
			base.OnFinished(async);
		}

		#endregion
	}
}
