/*
 * Holds a mutable pair of integer x and y coordinates.
 */
namespace Sony.WirelessStudio.Views
{
    public struct POINT
    {
        public int x;
        public int y;

        public POINT(int x, int y)
        {
            this.x = x;
            this.y = y;
        }
    }
}
