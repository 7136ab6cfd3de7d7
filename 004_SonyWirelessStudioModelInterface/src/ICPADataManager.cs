using System.Collections.Generic;

namespace Sony.WirelessStudio.ModelInterfaces
{
    /// <summary>
    /// Succeeded is the first member and therefore zero, so an uninitialised result reads as
    /// success. Set the outcome explicitly. Only LoadFromCPAFile returns this type.
    /// </summary>
    public enum CPAFileIOResult
    {
        /// <summary>
        /// 保存成功
        /// </summary>
        Succeeded,
        /// <summary>
        /// ファイルフォーマットが無効
        /// </summary>
        FileFormatError,
        /// <summary>
        /// Region無効
        /// </summary>
        RegionError,
        /// <summary>
        /// 不正エラー
        /// </summary>
        UnknownError
    }

    /// <summary>
    /// CPAのデータにアクセスするためのインターフェースを提供する。
    /// </summary>
    public interface ICPADataManager
    {
        /// <summary>
        /// CPAテーブル情報を提供するインスタンスを取得する。
        /// </summary>
        ICPAChannelPlanDataProvider DataProvider { get; }

        /// <summary>
        /// The result separates format errors from region errors, so branch on the specific value
        /// rather than treating every failure alike.
        /// </summary>
        CPAFileIOResult LoadFromCPAFile(string cpaFilepath);

        /// <summary>
        /// CPAファイルを保存する。
        /// </summary>
        /// <param name="cpaFilepath">[In]ファイルを保存するパス</param>
        void SaveToCPAFile(string cpaFilepath);

        /// <summary>
        /// CPAデータを設定する。
        /// </summary>
        /// <param name="cpaFormatData">[IN]CPAファイルから取り出したCPAプレビューデータ</param>
        void SetCPAFormatData(object cpaFormatData);

        /// <summary>
        /// Pairs with SetCPAFormatData. Both use object, so the caller must know the concrete type
        /// being exchanged and cast accordingly.
        /// </summary>
        object GetCPAFormatData();

        /// <summary>
        /// Starts an edit session. OnFinishedEditCPA closes it, and its isAborted flag tells
        /// whether the edit was cancelled.
        /// </summary>
        void PrepareEditCPA();

        /// <summary>
        /// CPA編集の完了処理
        /// </summary>
        void OnFinishedEditCPA(bool isAborted);

        /// <summary>
        /// The current graph data. The two SPA variants below return edited data and newly built
        /// data separately.
        /// </summary>
        ICPAGraphData GetCPAGraphData();

        /// <summary>
        /// Data as edited for SPA, as opposed to the fresh set from GetNewGraphDataForSPA.
        /// </summary>
        ICPAGraphData GetEditedGraphDataForSPA();

        /// <summary>
        /// Newly built graph data for SPA, separate from the edited set above.
        /// </summary>
        ICPAGraphData GetNewGraphDataForSPA();

        /// <summary>
        /// Replaces the graph data. Its change events are raised by the ICPAGraphData instance
        /// itself.
        /// </summary>
        void SetCPAGraphData(ICPAGraphData cpaGraphData);

        /// <summary>
        /// IsDirty reports new, loaded or changed data, so check it before clearing unsaved edits.
        /// </summary>
        void ClearCPAData();

        /// <summary>
        /// Returns bool rather than CPAFileIOResult, so a failed user plan load gives no reason.
        /// </summary>
        bool LoadUserDefineChannelPlan(string filePath);

        /// <summary>
        /// 使用可能なチャンネルを取得する。
        /// </summary>
        /// <param name="bandCode">Band Code</param>
        /// <param name="cpaFormatItems">[Out]使用可能なチャンネル</param>
        /// <param name="disabledItems">[Out]使用不可が設定可能なチャンネル</param>
        void GetAvailableCPAFormatItems(byte bandCode, ref List<ICPAFormatItem> cpaFormatItems, ref List<ICPAFormatItem> disabledItems);

        /// <summary>
        /// プログレスバーの進捗情報(Step2)を取得する。
        /// </summary>
        /// <returns>進捗反映フラグ</returns>
        bool GetProgressStatusStep2();

        /// <summary>
        /// プログレスバーの進捗情報(Step3)を取得する。
        /// </summary>
        /// <returns>進捗反映フラグ</returns>
        bool GetProgressStatusStep3();

        /// <summary>
        /// プログレスバーの進捗情報(Step4)を取得する。
        /// </summary>
        /// <returns>進捗反映フラグ</returns>
        bool GetProgressStatusStep4();

        /// <summary>
        /// プログレスバーの進捗情報(Step5)を取得する。
        /// </summary>
        /// <returns>進捗反映フラグ</returns>
        bool GetProgressStatusStep5();

        /// <summary>
        /// プログレスバーの進捗情報(Step6)を取得する。
        /// </summary>
        /// <returns>進捗反映フラグ</returns>
        bool GetProgressStatusStep6();

        /// <summary>
        /// プログレスバーの進捗情報(Step7)を取得する。
        /// </summary>
        /// <returns>進捗反映フラグ</returns>
        bool GetProgressStatusStep7();

        /// <summary>
        /// プログレスバーの進捗状態(Step2)を設定する。
        /// </summary>
        /// <param name="isFinished">進捗反映フラグ</param>
        void SetProgressStatusStep2(bool isFinished);

        /// <summary>
        /// プログレスバーの進捗状態(Step3)を設定する。
        /// </summary>
        /// <param name="isFinished">進捗反映フラグ</param>
        void SetProgressStatusStep3(bool isFinished);

        /// <summary>
        /// プログレスバーの進捗状態(Step4)を設定する。
        /// </summary>
        /// <param name="isFinished">進捗反映フラグ</param>
        void SetProgressStatusStep4(bool isFinished);

        /// <summary>
        /// プログレスバーの進捗状態(Step5)を設定する。
        /// </summary>
        /// <param name="isFinished">進捗反映フラグ</param>
        void SetProgressStatusStep5(bool isFinished);

        /// <summary>
        /// プログレスバーの進捗状態(Step6)を設定する。
        /// </summary>
        /// <param name="isFinished">進捗反映フラグ</param>
        void SetProgressStatusStep6(bool isFinished);

        /// <summary>
        /// プログレスバーの進捗状態(Step7)を設定する。
        /// </summary>
        /// <param name="isFinished">進捗反映フラグ</param>
        void SetProgressStatusStep7(bool isFinished);

        // パラメータ参照・設定系のAPI

        /// <summary>
        /// 回避対象条件を取得する。
        /// </summary>
        /// <returns>回避対象条件</returns>
        AvoidCondition GetAvoidCondition();

        /// <summary>
        /// 回避対象条件を設定する。
        /// </summary>
        /// <param name="avoidCondition">回避対象条件</param>
        void SetAvoidCondition(AvoidCondition avoidCondition);

        /// <summary>
        /// テレビチャンネルリストを取得する。
        /// </summary>
        /// <returns>テレビチャンネルリスト</returns>
        List<TVChannel> GetTVChannels();

        /// <summary>
        /// テレビチャンネルリストを設定する。
        /// </summary>
        /// <param name="tvChannels">テレビチャンネルリスト</param>
        void SetTVChannels(List<TVChannel> tvChannels);

        /// <summary>
        /// 他無線機周波数リストを取得する。
        /// </summary>
        /// <returns>他無線機周波数リスト</returns>
        List<int> GetOtherWirelessDeviceFrequencies();

        /// <summary>
        /// 他無線機周波数リストを設定する。
        /// </summary>
        /// <param name="otherWirelessDeviceFrequencies">他無線機周波数リスト</param>
        void SetOtherWirelessDeviceFrequencies(List<int> otherWirelessDeviceFrequencies);

        /// <summary>
        /// 運用帯域プランの指定(プリセット番号、ユーザー登録プラン)を取得する。
        /// </summary>
        /// <returns>運用帯域プランの指定</returns>
        PlanType GetPlanType();

        /// <summary>
        /// 運用帯域プランの指定(プリセット番号、ユーザー登録プラン)を指定する。
        /// </summary>
        /// <param name="planType">プリセット番号</param>
        void SetPlanType(PlanType planType);

        /// <summary>
        /// 現在使っているプリセットがユーザー指定のプリセットかどうかを取得する。
        /// </summary>
        bool CurrentPlanIsLikeUserDefine { get; }

        /// <summary>
        /// チャンネル推奨スキャン条件を取得する。
        /// </summary>
        /// <returns>チャンネル推奨スキャン条件</returns>
        ScanCondition GetScanCondition();

        /// <summary>
        /// チャンネル推奨スキャン条件を設定する。
        /// </summary>
        /// <param name="scanCondition">チャンネル推奨スキャン条件</param>
        void SetScanCondition(ScanCondition scanCondition);

        /// <summary>
        /// チャンネル推奨スキャン結果リストを取得する。
        /// </summary>
        /// <returns>チャンネル推奨スキャン結果リスト</returns>
        List<ScanResult> GetScanResults();

        /// <summary>
        /// チャンネル推奨スキャン結果リストを設定する。
        /// </summary>
        /// <param name="scanResults">チャンネル推奨スキャン結果リスト</param>
        void SetScanResults(List<ScanResult> scanResults);

        /// <summary>
        /// 選択対象周波数を取得する。
        /// </summary>
        /// <returns>選択対象周波数リスト</returns>
        List<TargetBand> GetTargetBands();

        /// <summary>
        /// 選択対象周波数を設定する。
        /// </summary>
        /// <param name="targetBands">選択対象周波数リスト</param>
        void SetTargetBands(List<TargetBand> targetBands);

        /// <summary>
        /// 使用可能なチャンネルリストを取得する。
        /// </summary>
        /// <returns>チャンネルプランリスト</returns>
        List<ChannelPlanSummary> GetAvailableChannelPlanSummaries();

        /// <summary>
        /// チャンネルプランリストをクリアする。
        /// </summary>
        void ClearChannelPlanSummaries();

        /// <summary>
        /// 使用可能なチャンネルを生成する。
        /// </summary>
        IEnumerable<ICPAChannelContext> GenerateAvailableChannels();

        /// <summary>
        /// チャンネルプランリストに使用可能なCPAフォーマットデータを設定する。
        /// </summary>
        /// <param name="cpaFormatItems">CPAフォーマットデータ</param>
        void SetAvailableChannelPlanByCPAFormatItems(List<ICPAFormatItem> cpaFormatItems);

        /// <summary>
        /// CPAフォーマットデータで使用可能なチャンネルリストを追加する
        /// </summary>
        /// <param name="cpaFormatItems">CPAフォーマットデータ</param>
        void SetAllChannelPlanSummariesByCPAFormatItems(List<ICPAFormatItem> cpaFormatItems);

        /// <summary>
        /// 対象バンド一覧(CheckList)に変更があるかどうかを確認する。
        /// </summary>
        /// <param name="configuration">システム設定プリセットのプロパティ(設定ファイルの読み込み、保存)</param>
        /// <param name="targetBandDatabase">対象バンド情報のデータベース</param>
        /// <returns>変更の有無</returns>
        bool IsChangedCheckedBandCodeList(IConfiguration configuration, ITargetBandDatabase targetBandDatabase);

        /// <summary>
        /// 対象バンド一覧(CheckList)を更新する。
        /// </summary>
        /// <param name="configuration">システム設定プリセットのプロパティ(設定ファイルの読み込み、保存)</param>
        /// <param name="targetBandDatabase">対象バンド情報のデータベース</param>
        void UpdateCheckedBandCodeList(IConfiguration configuration, ITargetBandDatabase targetBandDatabase);

        /// <summary>
        /// 新規に生成されたか、設定ファイルから読み込んだか、変更されたか、を確認する。
        /// </summary>
        /// <returns>データの更新有無</returns>
        bool IsDirty();


        /// <summary>
        /// FIND FREE CHANNELの対象バンドリスト
        /// </summary>
        List<byte> ShouldCheckedBandCodeList { get; set; }

        /// <summary>
        /// FIND FREE CHANNELの対象バンドオブジェクト更新フラグ
        /// </summary>
        bool IsNeedUpdateTargetBandItems { get; set; }

        /// <summary>
        /// ユーザー定義ファイル名
        /// </summary>
        string UserDefineFileName { get; }

        /// <summary>
        /// CPAファイル名
        /// </summary>
        string CPAFileNameForWindowTitle { get; set; }

        /// <summary>
        /// CPAファイル名バックアップ
        /// </summary>
        string CPAFileNameForWindowTitleBackup { get; set; }
    }
}
