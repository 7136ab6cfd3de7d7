using System.Windows.Input;

namespace Sony.WirelessStudio.Views.Utilities
{
    /// <summary>
    /// The state of the modifier keys.
    /// </summary>
    public static class KeyboardUtility
    {
        public static bool IsCtrlKeyDown => Keyboard.IsKeyDown(Key.LeftCtrl) || Keyboard.IsKeyDown(Key.RightCtrl);

        public static bool IsShiftKeyDown => Keyboard.IsKeyDown(Key.LeftShift) || Keyboard.IsKeyDown(Key.RightShift);
    }
}
