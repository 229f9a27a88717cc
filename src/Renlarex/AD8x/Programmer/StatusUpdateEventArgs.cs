using System;

namespace Renlarex.AD8x.Programmer {
	/// <summary>
	/// Carries the status text to show while an update runs.
	/// </summary>
	public class StatusUpdateEventArgs : EventArgs {
		public readonly string Status;

		public StatusUpdateEventArgs(string status) {
			Status = status;
		}
	}
}
