// Stand-in for the MetroFramework library: its themed controls, each on its Windows Forms counterpart.
using System;
using System.Drawing;
using System.Windows.Forms;

namespace MetroFramework.Controls {
	public class MetroTextBox : TextBox {
		private MetroThemeStyle _theme;
		private MetroTextBoxSize _fontSize;

		public MetroColorStyle Style { get; set; }

		public MetroThemeStyle Theme {
			get { return _theme; }
			set { _theme = value; MetroPaint.ApplyTheme(this, value); }
		}

		public MetroTextBoxSize FontSize {
			get { return _fontSize; }
			// The stub stores the size but ignores it and always sets a 16-pixel sans serif font,
			// where MetroFramework picks the font from the size given.
			set { _fontSize = value; Font = new Font(FontFamily.GenericSansSerif, 16F, FontStyle.Regular, GraphicsUnit.Pixel); }
		}

		public bool UseSelectable {
			get { return GetStyle(ControlStyles.Selectable); }
			set { SetStyle(ControlStyles.Selectable, value); }
		}
	}

	public class MetroLabel : Label {
		private MetroThemeStyle _theme;
		private MetroLabelSize _fontSize;
		private MetroLabelWeight _fontWeight;

		public MetroColorStyle Style { get; set; }

		public MetroThemeStyle Theme {
			get { return _theme; }
			set { _theme = value; MetroPaint.ApplyTheme(this, value); }
		}

		public MetroLabelSize FontSize {
			get { return _fontSize; }
			set { _fontSize = value; Font = new Font(FontFamily.GenericSansSerif, 18F, Font.Style, GraphicsUnit.Pixel); }
		}

		public MetroLabelWeight FontWeight {
			get { return _fontWeight; }
			// The stub ignores the weight and always sets a regular style, where MetroFramework
			// takes the font's weight from the value given.
			set { _fontWeight = value; Font = new Font(Font.FontFamily, Font.Size, FontStyle.Regular, Font.Unit); }
		}
	}

	/// <summary>
	/// A flat button whose border carries the accent colour.
	/// </summary>
	public class MetroButton : Button {
		private MetroThemeStyle _theme;
		private MetroColorStyle _style;

		public MetroColorStyle Style {
			get { return _style; }
			set {
				_style = value;
				FlatStyle = FlatStyle.Flat;
				FlatAppearance.BorderColor = MetroPaint.Accent(value);
			}
		}

		public MetroThemeStyle Theme {
			get { return _theme; }
			set { _theme = value; MetroPaint.ApplyTheme(this, value); }
		}

		public bool UseSelectable {
			get { return GetStyle(ControlStyles.Selectable); }
			set { SetStyle(ControlStyles.Selectable, value); }
		}
	}

	/// <summary>
	/// Paints its own bar in the accent colour over the theme's background.
	/// </summary>
	public class MetroProgressBar : ProgressBar {
		private MetroThemeStyle _theme;
		private MetroColorStyle _style;

		public MetroProgressBar() {
			SetStyle(ControlStyles.UserPaint | ControlStyles.AllPaintingInWmPaint | ControlStyles.OptimizedDoubleBuffer, true);
		}

		public new MetroColorStyle Style {
			get { return _style; }
			set { _style = value; Invalidate(); }
		}

		public MetroThemeStyle Theme {
			get { return _theme; }
			set { _theme = value; MetroPaint.ApplyTheme(this, value); }
		}

		protected override void OnPaint(PaintEventArgs e) {
			e.Graphics.Clear(BackColor);
			int width = (int)((long)ClientSize.Width * (Value - Minimum) / Math.Max(1, Maximum - Minimum));
			using (SolidBrush brush = new SolidBrush(MetroPaint.Accent(_style))) {
				e.Graphics.FillRectangle(brush, 0, 0, width, ClientSize.Height);
			}
		}
	}
}
