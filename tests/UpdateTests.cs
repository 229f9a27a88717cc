using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using System.Threading;
using System.Threading.Tasks;
using Renlarex.AD8x.Programmer;
using Xunit;

public class UpdateTests {
	/// <summary>
	/// The unit stand-in (stubs/AD8xDevice), started on a loopback address of the test's own.
	/// </summary>
	private sealed class Unit : IDisposable {
		public readonly string Address;
		public readonly string Folder;
		private readonly Process _process;

		public Unit(string address, string model = "AD-8x", bool powerCycle = false) {
			Address = address;
			// One folder per address keeps the files of units running at the same time apart.
			Folder = Path.Combine(Path.GetTempPath(), "ad8x-unit-" + address);
			ProcessStartInfo start = new ProcessStartInfo(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "AD8xDevice.exe"),
				"--address " + address + " --mac 02-ad-80-00-00-01 --model " + model + " --power-cycle " + powerCycle + " --folder " + Folder);
			start.UseShellExecute = false;
			start.RedirectStandardOutput = true;
			_process = Process.Start(start);
			string line = _process.StandardOutput.ReadLine();
			Assert.StartsWith("listening", line ?? "the unit stand-in did not start");
		}

		public void Dispose() {
			_process.Kill();
			_process.WaitForExit();
			Directory.Delete(Folder, true);
		}
	}

	[Fact]
	public void UpdateWritesBothImagesToTheUnit() {
		using (Unit unit = new Unit("127.0.0.2")) {
			List<string> events = new List<string>();
			int progress = 0;
			using (EscProgrammer esc = new EscProgrammer(unit.Address, "02:AD:80:00:00:01", ResourceCreator.EscFileName)) {
				esc.ProgressUpdate += (sender, e) => progress = e.Progress;
				esc.Completed += (sender, e) => events.Add("esc done");
				esc.Error += (sender, e) => events.Add(e.Error);
				esc.Program();
			}
			Assert.Equal(new[] { "esc done" }, events);
			// 1000 is the top of the progress range.
			Assert.Equal(1000, progress);
			Assert.Equal(File.ReadAllBytes(ResourceCreator.EscFileName), File.ReadAllBytes(Path.Combine(unit.Folder, "webui.bin")));

			progress = 0;
			using (AdProgrammer ad = new AdProgrammer()) {
				ad.ProgressUpdate += (sender, e) => progress = e.Progress;
				ad.Completed += (sender, e) => events.Add("ad done");
				ad.Error += (sender, e) => events.Add(e.Error);
				ad.Program(unit.Address, ResourceCreator.AdFileName, false);
			}
			Assert.Equal(new[] { "esc done", "ad done" }, events);
			Assert.Equal(1000, progress);
			Assert.Equal(File.ReadAllLines(ResourceCreator.AdFileName), File.ReadAllLines(Path.Combine(unit.Folder, "firmware.hex")));
		}
	}

	[Fact]
	public void UnitsThatCantBeUpdatedAreRefused() {
		using (Unit needsPowerCycle = new Unit("127.0.0.3", powerCycle: true))
		using (Unit ad4x = new Unit("127.0.0.4", model: "AD-4x")) {
			Assert.True(AdProgrammer.IsRebootNeeded(needsPowerCycle.Address));
			Assert.False(AdProgrammer.IsRebootNeeded(ad4x.Address));

			List<ProgrammerErrorEventArgs> errors = new List<ProgrammerErrorEventArgs>();
			using (AdProgrammer ad = new AdProgrammer()) {
				ad.Error += (sender, e) => errors.Add(e);
				ad.Program(ad4x.Address, ResourceCreator.AdFileName, false);
			}
			// The refusal is raised from the response thread, which may finish after Program returns.
			Assert.True(SpinWait.SpinUntil(() => errors.Count > 0, 5000));
			Assert.Equal("Use AD4xUpdate to update an AD-4x!", errors[0].Error);
			Assert.True(errors[0].Quit);

			errors.Clear();
			using (EscProgrammer esc = new EscProgrammer(ad4x.Address, "02-ad-80-00-00-02", ResourceCreator.EscFileName)) {
				esc.Error += (sender, e) => errors.Add(e);
				esc.Program();
			}
			Assert.Equal("Unable to connect.", errors[0].Error);
			Assert.False(File.Exists(Path.Combine(ad4x.Folder, "webui.bin")));
		}
	}

	[Fact]
	public void FlashingToolFailuresAreReportedOrRetried() {
		List<string> events = new List<string>();
		// The flashing tool is the copy written into the temp folder, hidden here by renaming it.
		string tool = Path.Combine(Path.GetTempPath(), "eflash.exe"), image = ResourceCreator.EscFileName;
		// File.Move throws if the .hidden file already exists, as after a run stopped before its
		// finally.
		File.Move(tool, tool + ".hidden");
		try {
			using (EscProgrammer esc = new EscProgrammer("127.0.0.7", "02-ad-80-00-00-01", image)) {
				esc.Error += (sender, e) => events.Add(e.Error);
				esc.Program();
			}
		}
		finally {
			File.Move(tool + ".hidden", tool);
		}
		Assert.StartsWith("Error during update.", Assert.Single(events));

		// The first try reaches a port that never answers, so the 20 s timeout kills the tool; with
		// another local address left, the next try reaches the unit.
		events.Clear();
		// This listener accepts the connection but never reads or replies, so the tool waits for
		// its "ok" line.
		TcpListener silent = new TcpListener(IPAddress.Parse("127.0.0.7"), 4950);
		silent.Start();
		using (EscProgrammer esc = new EscProgrammer("127.0.0.7", "02-ad-80-00-00-01", image)) {
			((List<string>)typeof(EscProgrammer).GetField("_hosts", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(esc)).Add("127.0.0.1");
			esc.Completed += (sender, e) => events.Add("esc done");
			esc.Error += (sender, e) => events.Add(e.Error);
			// Runs on another thread so that the test can accept the first connection and start
			// the unit while Program is still waiting.
			Task run = Task.Run(() => esc.Program());
			// The accepted connection stays open until the unit is disposed. Closing it would give
			// the tool an empty line instead of "ok" and end that try with an error instead of the
			// timeout.
			using (TcpClient first = silent.AcceptTcpClient()) {
				silent.Stop();
				using (Unit unit = new Unit("127.0.0.7")) {
					run.Wait();
					Assert.Equal(File.ReadAllBytes(image), File.ReadAllBytes(Path.Combine(unit.Folder, "webui.bin")));
				}
			}
		}
		// Only "esc done": the first, timed-out try must raise no Error event.
		Assert.Equal(new[] { "esc done" }, events);
	}
}
