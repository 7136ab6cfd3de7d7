using GalsaVo;

namespace Sony.WirelessStudio.Models
{
    internal static class ProjectExtensions
    {
        /// <summary>
        /// Maps the engine version to the project file format; any other version, including ones
        /// added later, maps to Invalid.
        /// </summary>
        public static ModelInterfaces.ProjectFileFormat ToProjectFileFormat(this DWLVersion @this)
        {
            switch (@this)
            {
                case DWLVersion.DWL_ALPHA:  // 1
                    return ModelInterfaces.ProjectFileFormat.Format20;
                case DWLVersion.DWL_BETA:   // 2
                    return ModelInterfaces.ProjectFileFormat.Format40;
            }
            return ModelInterfaces.ProjectFileFormat.Invalid;
        }
    }
}
