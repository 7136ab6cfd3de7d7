using System;
using log4net;
using Sony.WirelessStudio.ModelInterfaces;
using Sony.WirelessStudio.Models.Internal;
using Sony.WirelessStudio.Models.Utilities;

namespace Sony.WirelessStudio.Models
{
	/// <summary>
	/// おすすめGpCh情報を更新するクラス。
	/// 
	/// <para>
	/// 当クラスのインスタンスを生成した際、CPADataManagerのデータ更新通知に対してイベント
	/// ハンドラを投入する。イベントハンドラ内で、CPADataが取得出来次第RecommendedGpChを更新する。
	/// </para>
	/// 
	/// <para>
	/// おすすめGpChの更新有無の通知はRecommendedGpChの機能を流用する。
	/// </para>
	/// 
	/// </summary>
	/// 
	/// <seealso cref="Sony.WirelessStudio.ModelInterfaces.IRecommendedGpChManager"/>
	internal class RecommendedGpChManager : IRecommendedGpChManager
	{
		private static readonly ILog Log = LogUtility.GetLogger(System.Reflection.MethodBase.GetCurrentMethod().DeclaringType);

		/// <summary>
		/// 既定のコンストラクタ
		/// </summary>
		public RecommendedGpChManager() : this(ServiceLocator.GetInstance<Sony.WirelessStudio.Models.Internal.IRecommendedGpCh>())
		{

		}
		/// <summary>
		/// おすすめGpCh情報を更新するクラスの
		/// インスタンスを初期化する。
		/// </summary>
		/// <param name="recommendedGpCh">
		/// 当クラスが要求するおすすめGpCh情報。
		/// </param>
		public RecommendedGpChManager(Sony.WirelessStudio.Models.Internal.IRecommendedGpCh recommendedGpCh) : this(recommendedGpCh, ServiceLocator.GetInstance<ICPADataManager>())
		{
		}

		/// <summary>
		/// おすすめGpCh情報を更新するクラスの
		/// インスタンスを初期化する。
		/// </summary>
		/// <param name="recommendedGpCh">
		/// 当クラスが要求するおすすめGpCh情報。
		/// </param>
		/// <param name="cpaDataManager">
		/// CPADataManager。
		/// </param>
		public RecommendedGpChManager(Sony.WirelessStudio.Models.Internal.IRecommendedGpCh recommendedGpCh, ICPADataManager cpaDataManager)
		{
			if (recommendedGpCh == null)
			{
				throw new ArgumentNullException(nameof(recommendedGpCh));
			}
			if (cpaDataManager == null)
			{
				throw new ArgumentNullException(nameof(cpaDataManager));
			}
			this.RecommendedGpCh = recommendedGpCh;
			this.CPADataManager = cpaDataManager;
			// A weak event subscription is used so that the data manager does not keep this
			// manager alive; the manager must therefore be held elsewhere for updates to keep
			// arriving.
			System.Windows.WeakEventManager<ICPADataManager, EventArgs>.AddHandler(this.CPADataManager, "DataLoaded", CPADataManager_DataLoaded);
		}

		/// <summary>
		/// PLAY解析結果を参照し、おすすめGpCh情報を更新する。
		/// </summary>
		public void UpdateRecommendedGpChWithCPAResult()
		{
			var data = this.CPADataManager.GetAvailableChannelPlanSummaries();
			// A null result is logged and the current recommendations are left as they are,
			// neither cleared nor raised as Updated.
			if (data == null)
			{
				Log.Fatal("CPADataManager.GetAvailableChannelPlanSummaries returned null");
				return;
			}
			// Update clears every previous recommendation first, so each load fully replaces the
			// plan and does not add to it.
			this.RecommendedGpCh.Update(data);
		}

		/// <summary>
		/// おすすめGpCh情報をクリアする。
		/// </summary>
		public void ClearRecommendedGpCh()
		{
			// Clear raises Updated as well, so listeners refresh after a clear the same way as
			// after an update.
			this.RecommendedGpCh.Clear();
		}

		/// <summary>
		/// CPAデータを取得した際のイベントハンドラ。
		/// </summary>
		/// 
		/// <param name="sender">CPADataManagerのインスタンス。</param>
		/// <param name="e">イベント。</param>
		private void CPADataManager_DataLoaded(object sender, EventArgs e)
		{
			// この時点でのPLAY解析結果にはBandのみの情報しか存在しないため、
			// PLAY解析結果からおすすめBand、おすすめBandに含まれるおすすめGP/CHを下記の
			// データ構成になることを期待し算出する。
			// - おすすめGpChない：下記表示例のBand、Gp、ChをPlayで解析し取得する
			// - おすすめGpChあり：おすすめとなるBandに所属するGp/ChがChannelPlanDataProviderに無いので
			//　おすすめGpChなし状態と同じ。
			// - PLAYによる解析準備中受信機に無い：Warningから解析してしまうため、おすすめGpChなし扱い
			//
			// おすすめGpChなしPLAY解析結果イメージ
			// {Band[s1u2075d], Gp[1], Ch[0]}
			// {Band[s1u2075d], Gp[1], Ch[26]}
			// {Band[s1u2075d], Gp[1], Ch[27]}
			// {Band[s1u2075d], Gp[1], Ch[28]}
			// {Band[s1u2075d], Gp[1], Ch[29]}
			// {Band[s1u2075d], Gp[1], Ch[30]}
			// {Band[s1u2075d], Gp[1], Ch[37]}
			// {Band[s1u2075d], Gp[2], Ch[0]}
			// {Band[s1u2075d], Gp[2], Ch[16]}
			// {Band[s1u2075d], Gp[2], Ch[17]}
			// {Band[s1u2075d], Gp[2], Ch[18]}
			// {Band[s1u2075d], Gp[2], Ch[19]}
			// {Band[s1u2075d], Gp[2], Ch[20]}
			// {Band[s1u2075d], Gp[3], Ch[26]}
			// {Band[s1u2075d], Gp[3], Ch[27]}
			// {Band[s1u2075d], Gp[3], Ch[28]}
			// {Band[s1u2075d], Gp[3], Ch[29]}
			// {Band[s1u2075d], Gp[3], Ch[30]}
			// {Band[s1u2075d], Gp[3], Ch[37]}

			this.UpdateRecommendedGpChWithCPAResult();
		}
		/// <summary>
		///
		/// おすすめGpChを供給するオブジェクト。
		/// 
		/// <para>が返送するBand、Gp、Chのおすすめ情報をイベントハンドラ側が保持する
		/// 形でCPADataManagerとRecommendedGpChを仲介する役割を担う。</para>
		/// </summary>
		/// 
		/// <seealso cref="Sony.WirelessStudio.Models.Internal.IRecommendedGpCh"/>
		private Sony.WirelessStudio.Models.Internal.IRecommendedGpCh RecommendedGpCh
		{ 
			get; 
		}

		/// <summary>
		/// Play解析結果保存場所。
		/// </summary>
		private ICPADataManager CPADataManager
		{
			get;
		}
	}
}
