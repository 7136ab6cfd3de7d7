using GalsaVo;

namespace Sony.WirelessStudio.Models
{
    internal static class ProjectExtensions
    {
        /// <summary>
        /// Maps the engine version to the project file format; any other version, including ones
        /// added later, maps to Unknown.
        /// </summary>
        public static ModelInterfaces.ProjectFileFormat ToProjectFileFormat(this DWLVersion @this)
        {
            switch (@this)
            {
                case DWLVersion.DWL2:  // 1
                    return ModelInterfaces.ProjectFileFormat.DWL2;
                case DWLVersion.DWL3:   // 2
                    return ModelInterfaces.ProjectFileFormat.DWL3;
            }
            return ModelInterfaces.ProjectFileFormat.Unknown;
        }
    }
}
