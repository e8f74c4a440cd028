// Stand-in for the Unity engine: QualitySettings, the quality levels of the project settings and the one in force.
namespace UnityEngine
{
	public static class QualitySettings
	{
		private static int currentLevel = -1;

		/// <summary>
		/// The quality level names, in level order.
		/// </summary>
		public static string[] names
		{
			get
			{
				return ProjectSettings.QualityNames;
			}
		}

		public static int GetQualityLevel()
		{
			if (currentLevel < 0)
			{
				currentLevel = ProjectSettings.DefaultQualityLevel;
			}
			return currentLevel;
		}

		public static void SetQualityLevel(int index)
		{
			SetQualityLevel(index, true);
		}

		/// <summary>
		/// An index outside the levels is clamped to the nearest one.
		/// </summary>
		public static void SetQualityLevel(int index, bool applyExpensiveChanges)
		{
			int count = ProjectSettings.QualityNames.Length;
			if (index < 0)
			{
				index = 0;
			}
			if (index >= count)
			{
				index = count - 1;
			}
			currentLevel = index;
		}
	}
}
