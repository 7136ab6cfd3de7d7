/*
 * A project carries its associated file information and an IsDirty flag.
 */
namespace Sony.WirelessStudio.ModelInterfaces
{
    public interface IProject
    {
        IProjectFileInfo AssociatedFileInfo { get; }
        bool IsDirty { get; }
    }
}
