/*
 * Holds the observable state of a task: progress, a message tied to a progress value, an
 * indeterminate flag, a code, additional information and a free-form detail. Every property locks
 * on the instance. Except for Detail, a setter raises PropertyChanged only after the lock is
 * released and only when the new value differs from the stored one.
 */
using System;
using log4net;
using Sony.WirelessStudio.ModelInterfaces;
using Sony.WirelessStudio.Models.Utilities;
using Sony.WirelessStudio.Toolkit;

namespace Sony.WirelessStudio.Models
{
	/// <summary>
	///     タスクの状態を表します。
	/// </summary>
	internal class TaskStatus : ObservableObject, ITaskStatus
	{
		#region Fields

		private double progress;

		private Tuple<double, string> progressSyncMessage;

		private bool isIndeterminate;

		private int code;

		private object additionalInfo;

		private object detail;

		#endregion

		#region Implementation of ITaskStatus

		/// <summary>
		///     進捗状況を取得または設定します。
		/// </summary>
		/// <remarks>0 以上の値を指定できます。</remarks>
		public double Progress
		{
			get
			{
				lock( this )
				{
					return progress;
				}
			}
			set
			{
				bool changed = false;

				lock( this )
				{
					// Doubles compare exactly. Setting 0.5 twice raises once. Setting NaN always
					// counts as a change, because NaN never equals itself.
					if( progress != value )
					{
						progress = value;
						changed = true;
					}
				}

				if( changed )
				{
					RaisePropertyChanged( "Progress" );
				}
			}
		}

		/// <summary>
		///     進捗状況と同期しているメッセージを取得または設定します。
		/// </summary>
		public Tuple<double, string> ProgressSyncMessage
		{
			get
			{
				lock( this )
				{
					return progressSyncMessage;
				}
			}
			set
			{
				bool changed = false;

				lock( this )
				{
					// Tuples compare here by reference. A new tuple holding the same progress and
					// text still raises a notification.
					if( progressSyncMessage != value )
					{
						progressSyncMessage = value;
						changed = true;
					}
				}

				if( changed )
				{
					RaisePropertyChanged( "ProgressSyncMessage" );
				}
			}
		}

		/// <summary>
		///     進捗状況をインディケータ表示とするのに適切な処理状態をあらわすかを示す値を取得または設定する。
		/// </summary>
		public bool IsIndeterminate
		{
			get
			{
				lock( this )
				{
					return isIndeterminate;
				}
			}
			set
			{
				bool changed = false;

				lock( this )
				{
					if( isIndeterminate != value )
					{
						isIndeterminate = value;
						changed = true;
					}
				}

				if( changed )
				{
					RaisePropertyChanged( "IsIndeterminate" );
				}
			}
		}

		/// <summary>
		/// 処理を識別するコードを取得または設定します。
		/// </summary>
		public int Code
		{
			get
			{
				lock( this )
				{
					return code;
				}
			}
			set
			{
				bool changed = false;

				lock( this )
				{
					// Writing the same code again is silent. Any different integer raises one
					// notification.
					if( code != value )
					{
						code = value;
						changed = true;
					}
				}

				if( changed )
				{
					RaisePropertyChanged( "Code" );
				}
			}
		}

		/// <summary>
		/// 処理で使われた情報や処理中に入手した情報を取得または設定します。
		/// </summary>
		public object AdditionalInfo
		{
			get
			{
				lock( this )
				{
					return additionalInfo;
				}
			}
			set
			{
				bool changed = false;

				lock( this )
				{
					// Objects compare by reference. An equal but separate instance is treated as a
					// new value.
					if( additionalInfo != value )
					{
						additionalInfo = value;
						changed = true;
					}
				}

				if( changed )
				{
					RaisePropertyChanged( "AdditionalInfo" );
				}
			}
		}

		/// <summary>
		/// 任意の値を格納してあるプロパティです。
		/// タスクの状態に関する情報を示すのに使われます。
		/// </summary>
		public object Detail
		{
			get
			{
				lock( this )
				{
					return detail;
				}
			}
			set
			{
				// Detail is stored under the lock like the rest, but this setter raises no
				// PropertyChanged. Listeners only see a new value when they read it again.
				lock( this )
				{
					if( detail != value )
					{
						detail = value;
					}
				}
			}
		}
		#endregion
	}
}
