// Stand-in for the MetroFramework library: the enums and the message box that MainForm uses.
using System.Drawing;
using System.Windows.Forms;

namespace MetroFramework {
	public enum MetroColorStyle { Purple }
	public enum MetroThemeStyle { Dark }
	public enum MetroTextBoxSize { Tall }
	public enum MetroLabelSize { Tall }
	public enum MetroLabelWeight { Regular }

	/// <summary>
	/// The colours behind a theme and a style.
	/// </summary>
	internal static class MetroPaint {
		public static Color Accent(MetroColorStyle style) {
			return Color.FromArgb(124, 65, 153);
		}

		public static void ApplyTheme(Control control, MetroThemeStyle theme) {
			control.BackColor = Color.FromArgb(17, 17, 17);
			control.ForeColor = Color.FromArgb(204, 204, 204);
		}
	}

	public static class MetroMessageBox {
		/// <summary>
		/// Modal, as the plain message box: returns the button the user chose.
		/// </summary>
		public static DialogResult Show(IWin32Window owner, string text, string caption, MessageBoxButtons buttons, MessageBoxIcon icon) {
			return MessageBox.Show(owner, text, caption, buttons, icon);
		}
	}
}
