// Stand-in for Microsoft.WindowsAPICodePack.Taskbar: the Windows taskbar button's progress display.
// There is no Windows taskbar here, so it only keeps the last state and value it was given.
namespace Microsoft.WindowsAPICodePack.Taskbar
{
	public enum TaskbarProgressBarState
	{
		NoProgress = 0,
		Indeterminate = 1,
		Normal = 2,
		Error = 4,
		Paused = 8
	}

	public class TaskbarManager
	{
		private static readonly TaskbarManager instance = new TaskbarManager();

		public static TaskbarManager Instance { get { return instance; } }

		public TaskbarProgressBarState ProgressState { get; private set; }
		public int ProgressValue { get; private set; }
		public int ProgressMaximum { get; private set; }

		private TaskbarManager()
		{
		}

		public void SetProgressState(TaskbarProgressBarState state)
		{
			ProgressState = state;
		}

		public void SetProgressValue(int currentValue, int maximumValue)
		{
			ProgressValue = currentValue;
			ProgressMaximum = maximumValue;
		}
	}
}
