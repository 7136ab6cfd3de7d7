namespace Sony.WirelessStudio.Views
{
    internal enum AreaType
    {
        Left,
        Right
    }
}
