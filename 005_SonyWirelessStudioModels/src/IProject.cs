/*
 * Extends the public project interface with an associated file info, a dirty flag and an untyped
 * core data object.
 */
namespace Sony.WirelessStudio.Models
{
    using ModelInterfaces;

    /// <summary>
    /// Modelのプロジェクトクラスのインターフェースです。
    /// </summary>
    internal interface IProject : ModelInterfaces.IProject
    {
        IProjectFileInfo AssociatedFileInfo { get; set; }

        bool IsDirty { get; set; }

        object CoreData { get; set; }
    }
}
