using UnityEngine;

/// <summary>
/// The visual offset and input response time a device starts with: the values listed for its model
/// in _knownDeviceDefaultsSetting (the first entry whose model name the device's contains), else
/// the general defaults.
/// </summary>
public partial class GameplayMgr
{
	public float DefaultVisualOffset
	{
		get
		{
			if (!_hasDeterminedVisualOffset)
			{
				DefaultDeviceSetting setting;
				if (FindDeviceDefaults(out setting))
				{
					_visualOffset = setting.visualOffset;
				}
				_hasDeterminedVisualOffset = true;
			}
			return _visualOffset;
		}
	}

	public float DefaultInputResponseTime
	{
		get
		{
			if (!_hasDeterminedInputResponseTime)
			{
				DefaultDeviceSetting setting;
				if (FindDeviceDefaults(out setting))
				{
					_inputResponseTimeStatic = setting.inputOffset;
				}
				_hasDeterminedInputResponseTime = true;
			}
			return _inputResponseTimeStatic;
		}
	}

	private bool FindDeviceDefaults(out DefaultDeviceSetting found)
	{
		string model = SystemInfo.deviceModel ?? string.Empty;
		foreach (DefaultDeviceSetting setting in _knownDeviceDefaultsSetting)
		{
			if (model.Contains(setting.deviceModel))
			{
				found = setting;
				return true;
			}
		}
		found = new DefaultDeviceSetting();
		return false;
	}
}
