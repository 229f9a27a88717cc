// Stand-in for the MetroFramework library: its themed form.
using System.Drawing;
using System.Windows.Forms;

namespace MetroFramework.Forms {
	public class MetroForm : Form {
		private MetroThemeStyle _theme;

		public MetroColorStyle Style { get; set; }

		public MetroThemeStyle Theme {
			get { return _theme; }
			set { _theme = value; MetroPaint.ApplyTheme(this, value); }
		}

		/// <summary>
		/// A form that is not resizable gets a fixed border and no maximise box.
		/// </summary>
		public bool Resizable {
			get { return FormBorderStyle == FormBorderStyle.Sizable; }
			set {
				FormBorderStyle = value ? FormBorderStyle.Sizable : FormBorderStyle.FixedSingle;
				MaximizeBox = value;
			}
		}

		/// <summary>
		/// The designer code sets the title after the client size and the controls: the caption it
		/// brings leaves the client area as it was laid out.
		/// </summary>
		public override string Text {
			get { return base.Text; }
			set {
				Size clientSize = ClientSize;
				base.Text = value;
				ClientSize = clientSize;
			}
		}
	}
}
