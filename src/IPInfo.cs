/*
 * Finds the IP addresses listed for a MAC address by running "arp -a" and scanning its text
 * output; GetIPInfo parses what GetARPResult returns.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;

public class IPInfo {

	public static List<string> GetIPInfo(string macAddress) {
		List<string> ret = new List<string>();

		// Any exception, including the one GetARPResult wraps, is swallowed, so an empty list can
		// mean either failure or no match.
		try {
			string arpResult = GetARPResult();
			string[] arpResultLines = arpResult.Split(new Char[] { '\n', '\r' });

			foreach (string line in arpResultLines) {
				if (!string.IsNullOrEmpty(line)) {
					string[] fields = line.Split(new Char[] { ' ', '\t' }, StringSplitOptions.RemoveEmptyEntries);

					// Only rows of exactly three fields are matched, and the MAC must equal the
					// second field exactly, case included.
					if (fields != null && fields.Length == 3) {
						if (macAddress == fields[1])
							ret.Add(fields[0]);
					}
				}
			}
		} catch (Exception) {

		}

		return ret;
	}

	private static string GetARPResult() {
		Process p = null;
		string output = string.Empty;

		try {
			ProcessStartInfo procStartInfo = new ProcessStartInfo("arp", "-a");
			procStartInfo.CreateNoWindow = true;
			procStartInfo.UseShellExecute = false;
			procStartInfo.RedirectStandardOutput = true;
			p = Process.Start(procStartInfo);
			output = p.StandardOutput.ReadToEnd();
			p.Close();
		} catch (Exception ex) {
			throw new Exception("IPInfo: Error Retrieving 'arp -a' Results", ex);
		} finally {
			if (p != null)
				p.Close();
		}

		return output;
	}

}
