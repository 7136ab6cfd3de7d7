/*
 * Keeps a selectable device setting as a list of available values plus the index of the entry that
 * matches the device's present state, both rebuilt lazily. Each half carries a Dirty, Updated or
 * Default state. Dirtying the list also dirties the value, and reading Value rebuilds whatever is
 * dirty. UpdateDirtyProperties, CollectUpdatedPropertyNames and MakeUpdatedPropertiesDefault let
 * the base class refresh both halves, report "AvailableValues" and "Value" as changed, and then
 * clear the Updated marks. Writes go through SettingLoader_Load, which rejects or short-circuits a
 * request before CreateLoadTask sends the value.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Sony.WirelessStudio.ModelInterfaces;
using Sony.WirelessStudio.Models.Constants;
using Sony.WirelessStudio.Models.Utilities;

namespace Sony.WirelessStudio.Models.DeviceProperties
{
  /// <summary>
  /// 選択したキーの値を返却するクラス
  /// </summary>
  /// <typeparam name="TValue">返却するキーの型</typeparam>
  /// <typeparam name="TDeviceStatus">ModelInterfaces.IDeviceStatusを実装したインターフェース</typeparam>
  internal abstract class SelectableDevicePropertyBase<TValue, TDeviceStatus> : DevicePropertyBase<TDeviceStatus>, ISelectableDeviceProperty<TValue> where TDeviceStatus : IDeviceStatus
  {
    private static readonly log4net.ILog Log = LogUtility.GetLogger(System.Reflection.MethodBase.GetCurrentMethod().DeclaringType);

    /// <summary>
    /// GetCurrentValueIndex takes the first list entry for which this is true, and
    /// SettingLoader_Load uses it to skip sending the value already in effect.
    /// </summary>
    protected abstract bool ValueIsCurrentValue(TValue value);
    /// <summary>
    /// Value returns this whenever the index is -1 or outside the list, for example when the list
    /// is empty.
    /// </summary>
    protected abstract TValue InvalidValue();
    /// <summary>
    /// Called on every rebuild of the list; UpdateAvailableValues keeps the old list object when
    /// the new one compares equal element by element.
    /// </summary>
    protected abstract List<TValue> CreateAvailableValues();
    
    public SelectableDevicePropertyBase(IConfiguration configuration, TDeviceStatus deviceStatus)
        : base(configuration, deviceStatus)
    {
      this.ValueState = ValueState.Dirty;
      this.AvailableValuesState = ValueState.Dirty;
    }

    protected override void InitializeProperties()
    {
      base.InitializeProperties();
      // The list is built before the index because the index is a position in that list. Both
      // states are then forced to Default so the initial values are not reported as updates.
      this.UpdateAvailableValues();
      this.UpdateValue();
      this.AvailableValuesState = ValueState.Default;
      this.ValueState = ValueState.Default;
    }

    public TValue Value
    {
      get
      {
        lock (this)
        {
          // Reading ValueIndex runs the lazy rebuild of the list and the index. The bounds check
          // catches -1 and any out-of-range index from AdjustCurrentValue. Example: with list [A,
          // B, C] and B matching the device, the index is 1 and Value is B.
          if (0 <= this.ValueIndex && this.ValueIndex < this.AvailableValues.Count)
          {
            return this.AvailableValues[this.ValueIndex];
          }
          return this.InvalidValue();
        }
      }
    }

    IEnumerable<TValue> ISelectableDeviceProperty<TValue>.AvailableValues
    {
      get
      {
        lock (this)
        {
          // ToArray hands the caller a copy taken under the lock.
          return this.AvailableValues.ToArray();
        }
      }
    }


    private int valueIndex = -1;
    private int ValueIndex
    {
      get
      {
        this.UpdateValue();
        return this.valueIndex;
      }
    }

    private ValueState ValueState { get; set; }
    protected void MakeValueDirty()
    {
      lock (this)
      {
        this.MakeValueDirtyWithoutLock();
      }
    }

    protected virtual void MakeValueDirtyWithoutLock()
    {
      this.ValueState = ValueState.Dirty;
    }

    private void UpdateValue()
    {
      // Only a Dirty value is recomputed, so repeated reads do no work until something dirties it
      // again.
      if (this.ValueState != ValueState.Dirty)
      {
        return;
      }
      bool adjusted = false;
      var currentIndex = this.GetCurrentValueIndex(ref adjusted);
      // The value counts as Updated if the index moved, or if AdjustCurrentValue supplied it even
      // at the same index. Otherwise the state drops back to Default and no change is reported.
      if (this.valueIndex != currentIndex || adjusted)
      {
        this.valueIndex = currentIndex;
        this.ValueState = ValueState.Updated;
        return;
      }
      this.ValueState = ValueState.Default;
    }

    private int GetCurrentValueIndex(ref bool adjusted)
    {
      var availableValues = this.AvailableValues;
      if (availableValues.Count <= 0)
      {
        return -1;
      }
      var availableValueIndex = 0;
      foreach (var availableValue in availableValues)
      {
        if (this.ValueIsCurrentValue(availableValue))
        {
          return availableValueIndex;
        }
        availableValueIndex++;
      }
      // This runs only when no entry matches. Any result other than -1 is flagged as adjusted; an
      // empty list never reaches this hook.
      var index = this.AdjustCurrentValue(availableValues);
      if (index != -1)
      {
        // Adjustしてなかった場合、-1が返る
        adjusted = true;
      }
      return index;
    }

    /// <summary>
    /// The default finds no substitute, so the index stays -1 and Value returns InvalidValue().
    /// </summary>
    protected virtual int AdjustCurrentValue(IReadOnlyList<TValue> availableValues)
    {
      return -1;
    }

    /// <summary>
    /// 値が現在の利用可能な値に含まれているかどうかを確認する。
    /// </summary>
    protected bool ValueIsAvailable(TValue value)
    {
      foreach (var availableValue in this.AvailableValues)
      {
        if (this.ValuesEqual(availableValue, value))
        {
          return true;
        }
      }
      return false;
    }

    /// <summary>
    /// object.Equals treats two nulls as equal and otherwise uses the first value's Equals. It
    /// drives both ValueIsAvailable and the list comparison.
    /// </summary>
    protected virtual bool ValuesEqual(TValue value1, TValue value2)
    {
      return object.Equals(value1, value2);
    }

    protected List<TValue> AvailableValues
    {
      get
      {
        this.UpdateAvailableValues();
        return this.availableValues;
      }
    }

    private ValueState AvailableValuesState { get; set; }
    protected void MakeAvailableValuesDirty()
    {
      lock (this)
      {
        this.MakeAvailableValuesDirtyWithoutLock();
      }
    }

    /// <summary>
    /// A new list can move the position of the current value, so dirtying the list also dirties the
    /// value.
    /// </summary>
    protected virtual void MakeAvailableValuesDirtyWithoutLock()
    {
      this.AvailableValuesState = ValueState.Dirty;
      this.MakeValueDirtyWithoutLock();
    }

    private List<TValue> availableValues;
    private void UpdateAvailableValues()
    {
      if (this.AvailableValuesState != ValueState.Dirty)
      {
        return;
      }
      var newValues = this.CreateAvailableValues();
      // If the rebuilt list equals the old one, the old object is kept and nothing is reported.
      // The first build, while availableValues is still null, is always Updated.
      if (this.availableValues != null && this.AvailableValueCollectionsEqual(this.availableValues, newValues))
      {
        this.AvailableValuesState = ValueState.Default;
        return;
      }
      this.availableValues = newValues;
      this.AvailableValuesState = ValueState.Updated;
    }

    protected virtual bool AvailableValueCollectionsEqual(List<TValue> availableValues1, List<TValue> availableValues2)
    {
      if (availableValues1.Count != availableValues2.Count)
      {
        return false;
      }
      for (var index = 0; index < availableValues1.Count; index++)
      {
        if (!this.ValuesEqual(availableValues1[index], availableValues2[index]))
        {
          return false;
        }
      }
      return true;
    }

    /// <summary>
    /// A change of the no-function state dirties the available values, and with them the value.
    /// </summary>
    protected override void MakeIsNoFunctionDirtyWithoutLock()
    {
      base.MakeIsNoFunctionDirtyWithoutLock();
      this.MakeAvailableValuesDirtyWithoutLock();
    }

    protected override void UpdateDirtyProperties()
    {
      base.UpdateDirtyProperties();
      if (this.AvailableValuesState == ValueState.Dirty)
      {
        this.UpdateAvailableValues();
      }
      if (this.ValueState == ValueState.Dirty)
      {
        this.UpdateValue();
      }
    }
    
    protected override void CollectUpdatedPropertyNames(ISet<string> updatedPropertyNames)
    {
      base.CollectUpdatedPropertyNames(updatedPropertyNames);
      // Only Updated states are reported. MakeUpdatedPropertiesDefault then returns them to
      // Default.
      if (this.AvailableValuesState == ValueState.Updated)
      {
        updatedPropertyNames.Add("AvailableValues");
      }
      if (this.ValueState == ValueState.Updated)
      {
        updatedPropertyNames.Add("Value");
      }
    }

    protected override void MakeUpdatedPropertiesDefault()
    {
      base.MakeUpdatedPropertiesDefault();
      if (this.AvailableValuesState == ValueState.Updated)
      {
        this.AvailableValuesState = ValueState.Default;
      }
      if (this.ValueState == ValueState.Updated)
      {
        this.ValueState = ValueState.Default;
      }
    }

    protected virtual ITask<ITaskResult> SettingLoader_Load(TValue value, object additionalInfo, bool compareWithCurrentValue = true)
    {
      // Checks run in this order: offline, a task already running, value not in the list, property
      // disabled. Each returns a ready-made result task without contacting the device, and only
      // the offline case logs nothing.
      if (!this.DeviceStatus.OnlineMode)
      {
        return PseudoTaskConstants.UndefinedErrorTask;
      }
      if (this.TaskContainer.RunningTask != null)
      {
        Log.ErrorFormat("Busy : ID=[{0}]", this.PropertyID);
        return PseudoTaskConstants.BusyErrorTask;
      }
      if (!this.ValueIsAvailable(value))
      {
        Log.ErrorFormat("Value is not available : ID=[{0}]", this.PropertyID);
        return PseudoTaskConstants.UndefinedErrorTask;
      }
      if (!this.IsEnabled)
      {
        Log.ErrorFormat("Disabled : ID=[{0}]", this.PropertyID);
        return PseudoTaskConstants.UndefinedErrorTask;
      }
      // When compareWithCurrentValue is false, the value is sent even if it already matches.
      if (compareWithCurrentValue && this.ValueIsCurrentValue(value))
      {
        Log.InfoFormat("Values equal : ID=[{0}]", this.PropertyID);
        return PseudoTaskConstants.CompleteTask;
      }
      return this.CreateLoadTask(value, additionalInfo);
    }

    protected virtual ITask<ITaskResult> CreateLoadTask(TValue value, object additionalInfo)
    {
      // The base SendValueToRemove throws NotSupportedException. A failure result maps to
      // ConnectionErrorTask and anything else to CompleteTask, and additionalInfo is not used
      // here.
      if (SendValueToRemove(value).IsFailure())
      {
        Log.ErrorFormat("Connection error : ID=[{0}]", this.PropertyID);
        return PseudoTaskConstants.ConnectionErrorTask;
      }
      return PseudoTaskConstants.CompleteTask;
    }

    protected virtual CommonResult SetLocalValue(TValue value)
    {
      throw new NotSupportedException();
    }
    protected virtual CommonResult SendValueToRemove(TValue value)
    {
      throw new NotSupportedException();
    }
  }
}
