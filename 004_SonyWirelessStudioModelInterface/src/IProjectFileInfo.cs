/*
 * Identifies a project file by its path and the format it is stored in.
 */
namespace Sony.WirelessStudio.ModelInterfaces
{
    public interface IProjectFileInfo
    {
        string FilePath { get; }
        ProjectFileFormat Format { get; }
    }
}
