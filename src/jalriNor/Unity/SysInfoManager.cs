using System;

namespace jalriNor.Unity
{
	/// <summary>
	/// Device tier from the processor count and the memory the process may use. Heavy content is
	/// only built on high and mid devices.
	/// </summary>
	public static class SysInfoManager
	{
		private enum SysLevel
		{
			Low,
			Mid,
			High
		}

		private static readonly SysLevel level = measure();

		public static bool IsSysLevelHighOrMid
		{
			get
			{
				return level != SysLevel.Low;
			}
		}

		private static SysLevel measure()
		{
			int cores = Environment.ProcessorCount;
			long memoryMb = GC.GetGCMemoryInfo().TotalAvailableMemoryBytes / (1024 * 1024);
			if (cores >= 4 && memoryMb >= 2048)
			{
				return SysLevel.High;
			}
			if (cores >= 2 && memoryMb >= 1024)
			{
				return SysLevel.Mid;
			}
			return SysLevel.Low;
		}
	}
}
