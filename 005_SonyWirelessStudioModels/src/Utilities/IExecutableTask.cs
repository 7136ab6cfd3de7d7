/*
 * Task contract adding a parameterless Execute method on top of ITask.
 */
namespace Sony.WirelessStudio.Models.Utilities
{
    using Sony.WirelessStudio.Toolkit;

    internal interface IExecutableTask : ITask
    {
        void Execute();
    }
}
