using GalaSoft.MvvmLight;
using System;
namespace Sony.WirelessStudio.ViewModels
{
    /// <summary>
    /// Object For Override MVVMLight's Object
    /// </summary>
    public class Object { }
}
