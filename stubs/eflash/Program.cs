// Stand-in for the maker's flashing tool eflash.exe, which can't be had here; the real build of the
// updater carries the maker's tool in its place. It sends the ESC web UI image to the AD-8x unit
// stand-in (stubs/AD8xDevice) on its ESC port and prints the progress as the updater reads it.
//
// eflash.exe -i IP -m MAC FILE
using System;
using System.IO;
using System.Net.Sockets;
using System.Text;

namespace Eflash {
	static class Program {
		// The port the AD-8x unit stand-in takes the image on.
		const int EscPort = 4950;

		static int Main(string[] args) {
			string ip = null, mac = null, file = null;
			for (int i = 0; i < args.Length; i++) {
				if ("-i" == args[i] && i + 1 < args.Length) ip = args[++i];
				else if ("-m" == args[i] && i + 1 < args.Length) mac = args[++i];
				else file = args[i];
			}
			if (null == ip || null == mac || null == file) {
				Console.WriteLine("usage: eflash.exe -i IP -m MAC FILE");
				return 2;
			}

			try {
				byte[] image = File.ReadAllBytes(file);
				using (TcpClient client = new TcpClient(ip, EscPort))
				using (NetworkStream stream = client.GetStream()) {
					Send(stream, mac + "\n");
					if ("ok" != ReadLine(stream)) {
						Console.WriteLine("Error: the unit at " + ip + " does not have MAC " + mac);
						return 1;
					}
					Send(stream, image.Length + "\n");
					int sent = 0;
					while (sent < image.Length) {
						int chunk = Math.Min(512, image.Length - sent);
						stream.Write(image, sent, chunk);
						sent += chunk;
						int acknowledged = int.Parse(ReadLine(stream));
						Console.WriteLine("% Complete:\b\b " + (100L * acknowledged / image.Length) + "%");
					}
				}
				return 0;
			}
			catch (Exception ex) {
				Console.WriteLine("Error: " + ex.Message);
				return 1;
			}
		}

		static void Send(Stream stream, string text) {
			byte[] bytes = Encoding.ASCII.GetBytes(text);
			stream.Write(bytes, 0, bytes.Length);
		}

		static string ReadLine(Stream stream) {
			StringBuilder line = new StringBuilder();
			for (int c = stream.ReadByte(); c >= 0 && '\n' != c; c = stream.ReadByte()) {
				line.Append((char)c);
			}
			return line.ToString();
		}
	}
}
