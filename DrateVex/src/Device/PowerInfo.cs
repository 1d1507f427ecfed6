/*
 * Exposes battery charge, AC line status and battery status as static properties backed by a
 * plugin loaded in Initialise; until that load yields an implementation, each property returns
 * zero or Unknown.
 */
using DrateVex.Common;

namespace DrateVex.Device
{
	class PowerInfo
	{
		static IPowerInfo _power;

		internal static void Initialise()
		{
			_power = PluginHelper.Load<IPowerInfo>();
		}

		public static byte BatteryLifePercent
		{
			get
			{
				if(_power != null)
					return _power.BatteryLifePercent;
				return 0;
			}
		}

		public static AcLineStatus LineStatus
		{
			get
			{
				if (_power != null)
					return _power.LineStatus;
				return AcLineStatus.Unknown;
			}
		}

		public static BatteryStatus BatteryStatus
		{
			get
			{
				if (_power != null)
					return _power.BatteryStatus;
				return BatteryStatus.Unknown;
			}
		}
	}
}
