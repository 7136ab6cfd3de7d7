namespace Sony.WirelessStudio.Toolkit
{
    /// <summary>
    /// 中断可能なタスク。
    /// </summary>
    public interface IAbortableTask : ITask, IAbortable
    {
    }
}
