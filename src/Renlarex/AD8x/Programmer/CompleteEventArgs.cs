/*
 * Event data carrying a single success message, set once at construction.
 */
using System;

namespace Renlarex.AD8x.Programmer {
	public class CompleteEventArgs : EventArgs {
		public readonly string SuccessMessage;

		public CompleteEventArgs(string successMessage) {
			SuccessMessage = successMessage;
		}
	}
}
