/*
 * Contract for controls that a meter runner redraws through OnDraw.
 */
namespace Sony.WirelessStudio.Controls
{
    /// <summary>
    /// 画面描画用のインタフェース
    /// </summary>
    public interface IMeterRunnerContext
    {
        void OnDraw( object param );
    }
}
