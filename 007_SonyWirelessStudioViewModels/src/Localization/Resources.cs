namespace Sony.WirelessStudio.Localization.Properties
{
    /// <summary>
    /// The localized strings of the status viewer's page menu ({0} is the selected page's name).
    /// </summary>
    public static class Resources
    {
        public static string StatusViewerMenuCaptionAddPage => "Add Page";

        public static string StatusViewerMenuCaptionDeletePage => "Delete Page \"{0}\"";

        public static string StatusViewerMenuCaptionChangePageName => "Change Page Name \"{0}\"";

        public static string StatusViewerWarningBeforeDeletingPage => "Are you sure you want to delete the page?";
    }
}
