using System;

namespace Renlarex.AD8x.Programmer {
	/// <summary>
	/// Carries an error and whether the tool should close once it has been shown.
	/// </summary>
	public class ProgrammerErrorEventArgs : EventArgs {
		public readonly string Error;
		public readonly bool Quit;

		public ProgrammerErrorEventArgs(string error, bool quit) {
			Error = error;
			Quit = quit;
		}
	}
}
