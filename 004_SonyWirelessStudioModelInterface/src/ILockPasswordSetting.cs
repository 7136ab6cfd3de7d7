/*
 * A read-write lock password beside PutDwlNc and GetDwlNc methods.
 */
using System;

namespace Sony.WirelessStudio.ModelInterfaces
{
    public interface ILockPasswordSetting
    {
        void PutDwlNc();
        void GetDwlNc();
        String LockPassword { get; set; }
    }
}
