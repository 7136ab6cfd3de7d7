/*
 * A selectable EncryptionMode property with a password; SetValue answers at once with a Boolean,
 * while ChangeValue and ChangePassword return tasks, and RunningTask exposes a task.
 */
using System;

namespace Sony.WirelessStudio.ModelInterfaces
{
    public interface IEncryptionProperty : ISelectableDeviceProperty<EncryptionMode>
    {
        String Password { get; }
        Boolean SetValue(EncryptionMode encryptionMode, object additionalInfo);
        ITask<ITaskResult> RunningTask { get; }
        ITask<ITaskResult> ChangeValue(EncryptionMode encryptionMode, object additionalInfo);
        ITask<ITaskResult> ChangePassword(String password);
    }
}
