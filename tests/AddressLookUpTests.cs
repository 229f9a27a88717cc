/*
 * Checks the address look-up in two steps. A neighbour entry made with the ip command on a
 * temporary virtual ethernet pair must map a MAC written with dashes to its address, and a MAC
 * with no entry must map to nothing. Then TestAddress must answer true only for an address with a
 * telnet listener. Running ip link and ip neigh needs network admin rights.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Net;
using System.Net.Sockets;
using Renlarex.AD8x.Programmer;
using Xunit;

public class AddressLookUpTests {
	private static void Ip(string arguments) {
		using (Process ip = Process.Start(new ProcessStartInfo("ip", arguments) { UseShellExecute = false })) {
			ip.WaitForExit();
			// A failing ip call fails the test and names the arguments it was given.
			Assert.True(0 == ip.ExitCode, "ip " + arguments);
		}
	}

	[Fact]
	public void MacLooksUpItsAddressThatAnswersOnTelnet() {
		string arp = Path.GetFullPath(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "../../../../stubs/arp"));
		Environment.SetEnvironmentVariable("PATH", arp + ":" + Environment.GetEnvironmentVariable("PATH"));
		Ip("link add ad8xtest0 type veth peer name ad8xtest1");
		try {
			Ip("neigh add 198.51.100.7 lladdr 02:ad:8a:00:00:42 dev ad8xtest0 nud permanent");
			Assert.Equal(new[] { "198.51.100.7" }, IPInfo.GetIPInfo("02-ad-8a-00-00-42"));
			Assert.Empty(IPInfo.GetIPInfo("02-ad-8a-00-00-43"));
		}
		finally {
			// Deleting one end of a veth pair also removes its peer and the neighbour entry on it.
			Ip("link del ad8xtest0");
		}

		TcpListener telnet = new TcpListener(IPAddress.Parse("127.0.0.5"), 23);
		telnet.Start();
		try {
			Assert.True(AdProgrammer.TestAddress("127.0.0.5"));
			Assert.False(AdProgrammer.TestAddress("127.0.0.6"));
		}
		finally {
			telnet.Stop();
		}
	}
}
