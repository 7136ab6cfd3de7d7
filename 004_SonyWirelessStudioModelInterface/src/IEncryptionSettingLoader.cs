/*
 * Loads an encryption mode and password together, returning an awaitable task.
 */
using System;

namespace Sony.WirelessStudio.ModelInterfaces
{
    public interface IEncryptionSettingLoader
    {
        ITask<ITaskResult> Load(EncryptionMode encryptionMode, String password);
    }
}
