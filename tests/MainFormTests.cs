/*
 * Tests the main form in two ways. Building the form must show the paths of the two images written
 * to the temp folder, and their bytes must match the Resources files that sit beside the tests.
 * Validating the IP and MAC boxes must set and clear the error providers' texts as the boxes
 * change. Validation goes through ValidateChildren with no constraints, so every child control is
 * validated whatever its state.
 */
using System.IO;
using System.Reflection;
using System.Windows.Forms;
using Renlarex.AD8x.Programmer;
using Xunit;

public class MainFormTests {
	private static T Field<T>(MainForm form, string name) {
		// Reads a private field by reflection. A name that is not an instance field of MainForm
		// makes GetField return null, and the call then throws.
		return (T)typeof(MainForm).GetField(name, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(form);
	}

	[Fact]
	public void StartLoadsIconAndWritesTheImages() {
		using (MainForm form = new MainForm()) {
			Assert.Equal(16, form.Icon.Width);
			Assert.Equal(ResourceCreator.EscFileName, form.Controls["uxEscFileTextBox"].Text);
			Assert.Equal(ResourceCreator.AdFileName, form.Controls["uxAdFileTextBox"].Text);
			// These are relative paths, so the test needs the Resources folder in its working
			// directory.
			Assert.Equal(File.ReadAllBytes("Resources/ESC-AD.bin"), File.ReadAllBytes(ResourceCreator.EscFileName));
			Assert.Equal(File.ReadAllBytes("Resources/AD-8x.hex"), File.ReadAllBytes(ResourceCreator.AdFileName));
		}
	}

	[Fact]
	public void InputChecksRefuseBadAddresses() {
		using (MainForm form = new MainForm()) {
			Control ip = form.Controls["uxTargetIpTextBox"], mac = form.Controls["uxTargetMacTextBox"];
			ErrorProvider ipError = Field<ErrorProvider>(form, "uxTargetIpErrorProvider");
			ErrorProvider macError = Field<ErrorProvider>(form, "uxTargetMacErrorProvider");

			// The MAC box comes first among the form's controls.
			ip.Text = "300.1.2.3";
			mac.Text = "00:1a-2b 3c4d5e";
			// A false result only says that some control failed; the error texts below show which
			// one.
			Assert.False(form.ValidateChildren(ValidationConstraints.None));
			Assert.Equal("Please enter a valid IP address", ipError.GetError(ip));
			// A MAC with colon, dash and space separators mixed gets no error here, while the
			// five-byte one below does.
			Assert.Equal("", macError.GetError(mac));

			ip.Text = "";
			Assert.False(form.ValidateChildren(ValidationConstraints.None));
			Assert.Equal("Please enter a valid IP address", ipError.GetError(ip));

			// Four numbers in range that IPAddress still refuses, as a pasted address with a space.
			ip.Text = "192.0.2.10 ";
			Assert.False(form.ValidateChildren(ValidationConstraints.None));
			Assert.Equal("Please enter a valid IP address", ipError.GetError(ip));

			ip.Text = "192.0.2.10";
			// Five bytes, one short of a MAC.
			mac.Text = "00-1a-2b-3c-4d";
			Assert.False(form.ValidateChildren(ValidationConstraints.None));
			Assert.Equal("Please enter a valid MAC address", macError.GetError(mac));

			mac.Text = "00:1a-2b 3c4d5e";
			// Errors set in earlier rounds must be cleared once both texts are valid.
			Assert.True(form.ValidateChildren(ValidationConstraints.None));
			Assert.Equal("", ipError.GetError(ip));
			Assert.Equal("", macError.GetError(mac));
		}
	}
}
