/*
 * Read-write frame size and position, as integer width, height, top and left.
 */
using System;

namespace Sony.WirelessStudio.ModelInterfaces
{
    public interface IDwlNcWindowStatus
    {
        Int32 FrameWidth { get; set; }
        Int32 FrameHeight { get; set; }
        Int32 FrameTop { get; set; }
        Int32 FrameLeft { get; set; }
    }
}
