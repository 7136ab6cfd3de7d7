/*
 * Extends the internal marker for mark-alls, which these methods identify by a date-time and
 * description pair rather than by object.
 */
namespace Sony.WirelessStudio.Models.Internal
{
    using System;

    /// <summary>
    /// RFChartのMarkAllの編集に対応した、IRFChartMarkerです。
    /// </summary>
    internal interface IRFChartMarkAllMarker : IRFChartMarker
    {
        /// <summary>
        /// 渡されたdateTime と description に一致するMarkを戻します。
        /// </summary>
        /// <returns>一致するMarkが無ければ null です。</returns>

        IRFChartMark FindIdenticalMark(DateTime dateTime, string description);

        /// <summary>
        /// 渡されたMarkと一致するMarkを戻します
        /// </summary>
        /// <returns>一致するMarkが無ければ null です。</returns>
        IRFChartMark FindIdenticalMark(IRFChartMark mark);

        Boolean ContainsMarkAll(DateTime dateTime, string description);

        /// <summary>
        /// The date-time and description pair selects the mark, and newDateTime is the proposed
        /// replacement, checked here before EditDateTime applies it.
        /// </summary>
        Boolean CanEditDateTime(DateTime dateTime, string description, DateTime newDateTime);
        void EditDateTime(DateTime dateTime, string description, DateTime newDateTime);

        /// <summary>
        /// Uses the same pair to find the mark whose description changes.
        /// </summary>
        void EditDescription(DateTime dateTime, string description, string newDescription);

        /// <summary>
        /// Orders all marks by date and time.
        /// </summary>
        void SortAllMarksByDateTime();
    }
}
