using System;

namespace Renlarex.AD8x.Programmer {
	/// <summary>
	/// Carries the progress of an update, from 0 to 1000.
	/// </summary>
	public class ProgressEventArgs : EventArgs {
		public readonly int Progress;

		public ProgressEventArgs(int progress) {
			Progress = progress;
		}
	}
}
