/*
 * A load scheme is a tree of items, each naming a target, carrying an untyped settings object, and
 * switched through IsEnabled.
 */
using System;
using System.Collections.Generic;

namespace Sony.WirelessStudio.ModelInterfaces
{
    public interface ILoadSettingsScheme
    {
        IEnumerable<ILoadSettingsSchemeItem> Items { get; }
    }

    public interface ILoadSettingsSchemeItem
    {
        String TargetName { get; }
        Boolean IsEnabled { get; set; }
        IEnumerable<ILoadSettingsSchemeItem> ChildItems { get; }
        Object DeviceSettings { get; }
    }
}
