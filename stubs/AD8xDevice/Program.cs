// Stand-in for the AD-8x unit, which can't be had here. It answers the updater's HTTP checks on
// port 80, its telnet download on port 23 and the eflash stand-in's ESC flash on EscPort, on one
// address only, and stores the images it receives in its folder. It prints a line for each thing
// it does.
//
// AD8xDevice.exe [--address 127.0.0.1] [--mac 02-ad-80-00-00-01] [--model AD-8x]
//                [--power-cycle false] [--folder .]
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;

namespace AD8xDevice {
	static class Program {
		// The port the eflash stand-in sends the ESC web UI image to.
		public const int EscPort = 4950;

		static readonly Dictionary<string, string> Settings = new Dictionary<string, string> {
			{ "--address", "127.0.0.1" }, { "--mac", "02-ad-80-00-00-01" }, { "--model", "AD-8x" },
			{ "--power-cycle", "false" }, { "--folder", "." }
		};

		static void Main(string[] args) {
			for (int i = 0; i + 1 < args.Length; i += 2) {
				if (!Settings.ContainsKey(args[i])) {
					Console.Error.WriteLine("unknown setting " + args[i]);
					Environment.Exit(2);
				}
				Settings[args[i]] = args[i + 1];
			}
			IPAddress address = IPAddress.Parse(Settings["--address"]);
			Directory.CreateDirectory(Settings["--folder"]);

			HttpListener http = new HttpListener();
			http.Prefixes.Add("http://" + address + ":80/");
			http.Start();
			TcpListener telnet = new TcpListener(address, 23);
			telnet.Start();
			TcpListener esc = new TcpListener(address, EscPort);
			esc.Start();

			Start(() => { while (true) Serve(http.GetContext()); });
			Start(() => { while (true) { TcpClient client = telnet.AcceptTcpClient(); Start(() => Telnet(client)); } });
			Start(() => { while (true) { TcpClient client = esc.AcceptTcpClient(); Start(() => Flash(client)); } });
			Log("listening on " + address + " (ports 80, 23, " + EscPort + "), MAC " + Settings["--mac"] + ", model " + Settings["--model"]);
			Thread.Sleep(Timeout.Infinite);
		}

		static void Start(ThreadStart work) {
			new Thread(work) { IsBackground = true }.Start();
		}

		static void Log(string text) {
			Console.WriteLine(text);
			Console.Out.Flush();
		}

		static string Store(string name, byte[] image) {
			string path = Path.GetFullPath(Path.Combine(Settings["--folder"], name));
			File.WriteAllBytes(path, image);
			return path + " (" + image.Length + " bytes)";
		}

		/// <summary>
		/// The status page has the power cycle flag at character 31; the download flag page answers
		/// ok.
		/// </summary>
		static void Serve(HttpListenerContext context) {
			string page = null;
			if (context.Request.Url.AbsolutePath == "/rtidlstatus.shtml") {
				bool powerCycle = bool.Parse(Settings["--power-cycle"]);
				page = "<html><body>power cycle needed:" + (powerCycle ? '1' : '0') + "</body></html>";
				Log("status page served, power cycle " + (powerCycle ? "needed" : "not needed"));
			}
			else if (context.Request.Url.AbsolutePath == "/renlarex_dl_start.cgi") {
				page = "<!--ok-->";
				Log("download flag set");
			}
			else {
				context.Response.StatusCode = 404;
			}
			byte[] body = Encoding.ASCII.GetBytes(page ?? "not found");
			context.Response.OutputStream.Write(body, 0, body.Length);
			context.Response.Close();
		}

		static void Send(Stream stream, string text) {
			byte[] bytes = Encoding.ASCII.GetBytes(text);
			stream.Write(bytes, 0, bytes.Length);
		}

		/// <summary>
		/// One telnet session. In service mode it answers MODEL and enters the bootloader on *BOOT;
		/// anything else, a lone autobaud 'U' too, is unknown (#?). In the bootloader the first 'U'
		/// gets the banner, pf starts a download of Intel HEX records (a pf repeated while it is open
		/// gets no second answer), each acknowledged with '.', and g returns to service mode; an
		/// unknown command comes back with '-'.
		/// </summary>
		static void Telnet(TcpClient client) {
			using (client)
			using (NetworkStream stream = client.GetStream()) {
				bool bootloader = false, banner = false;
				List<string> records = null;
				StringBuilder line = new StringBuilder();
				int read;
				while ((read = ReadByte(stream)) >= 0) {
					char c = (char)read;
					if ('U' == c && 0 == line.Length) {
						if (!bootloader) {
							Send(stream, "#?\r");
						}
						else if (!banner) {
							banner = true;
							Send(stream, "c45b2 v1.0 bootloader\r");
						}
						continue;
					}
					if ('\n' != c) {
						if ('\r' != c) line.Append(c);
						continue;
					}
					string command = line.ToString();
					line.Length = 0;

					if (!bootloader) {
						if ("MODEL" == command) {
							Log("model asked");
							Send(stream, Settings["--model"] + "\r");
						}
						else if ("*BOOT" == command) {
							Log("bootloader entered");
							bootloader = true;
							banner = false;
						}
						else {
							Send(stream, "#?\r");
						}
					}
					else if ("pf" == command) {
						if (null == records) {
							records = new List<string>();
							Send(stream, "pf+\r");
						}
					}
					else if (null != records && command.StartsWith(":")) {
						byte[] record = HexRecord(command);
						if (null == record) {
							Log("bad line refused: " + command);
							continue;
						}
						records.Add(command);
						Send(stream, ".");
						if (1 == record[3]) {
							string stored = Store("firmware.hex", Encoding.ASCII.GetBytes(string.Join("\n", records) + "\n"));
							Log(records.Count + " lines received, firmware image stored at " + stored);
							records = null;
							Thread.Sleep(1000);     // As a flash write would take.
							Send(stream, ">");
						}
					}
					else if ("g" == command) {
						Log("firmware started, back in service mode");
						bootloader = false;
						Send(stream, "g+\r");
					}
					else {
						Send(stream, command + "-\r");
					}
				}
			}
		}

		static int ReadByte(Stream stream) {
			try {
				return stream.ReadByte();
			}
			catch (IOException) {
				return -1;
			}
		}

		/// <summary>
		/// The bytes of an Intel HEX record, or null when its format, length or checksum is wrong.
		/// </summary>
		static byte[] HexRecord(string line) {
			if (line.Length < 11 || 0 == line.Length % 2) {
				return null;
			}
			byte[] bytes = new byte[(line.Length - 1) / 2];
			int sum = 0;
			for (int i = 0; i < bytes.Length; i++) {
				if (!byte.TryParse(line.Substring(1 + 2 * i, 2), NumberStyles.AllowHexSpecifier, null, out bytes[i])) {
					return null;
				}
				sum += bytes[i];
			}
			return (bytes[0] + 5 == bytes.Length && 0 == (sum & 0xff)) ? bytes : null;
		}

		static string CleanMac(string mac) {
			return mac.Replace(":", "").Replace("-", "").Replace(" ", "").ToLowerInvariant();
		}

		/// <summary>
		/// The ESC flash: the tool sends its MAC line, which must be this unit's, then the size line
		/// and the image; each chunk of at most 512 bytes is acknowledged with the count received.
		/// </summary>
		static void Flash(TcpClient client) {
			using (client)
			using (NetworkStream stream = client.GetStream()) {
				string mac = ReadLine(stream);
				if (CleanMac(mac) != CleanMac(Settings["--mac"])) {
					Log("ESC flash refused for MAC " + mac);
					Send(stream, "wrong MAC\n");
					return;
				}
				Send(stream, "ok\n");
				byte[] image = new byte[int.Parse(ReadLine(stream))];
				int received = 0;
				while (received < image.Length) {
					for (int chunk = Math.Min(512, image.Length - received), n; chunk > 0; chunk -= n, received += n) {
						n = stream.Read(image, received, chunk);
						if (0 == n) {
							Log("ESC flash broken off after " + received + " bytes");
							return;
						}
					}
					Send(stream, received + "\n");
				}
				Log("ESC web UI image stored at " + Store("webui.bin", image));
			}
		}

		static string ReadLine(Stream stream) {
			StringBuilder line = new StringBuilder();
			for (int c = ReadByte(stream); c >= 0 && '\n' != c; c = ReadByte(stream)) {
				line.Append((char)c);
			}
			return line.ToString();
		}
	}
}
