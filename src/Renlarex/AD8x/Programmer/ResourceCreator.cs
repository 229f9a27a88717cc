using System.IO;
using System.Reflection;

namespace Renlarex.AD8x.Programmer {
	/// <summary>
	/// Writes what the program carries (its embedded resources under Resources: the ESC web UI
	/// image, the AD-8x firmware image and the flashing tool) into the temp folder, where
	/// EscProgrammer looks for the tool.
	/// </summary>
	static class ResourceCreator {
		public static readonly string EscFileName;
		public static readonly string AdFileName;

		static ResourceCreator() {
			Assembly assembly = typeof(ResourceCreator).Assembly;
			string prefix = typeof(ResourceCreator).Namespace + ".Resources.";

			foreach (string name in assembly.GetManifestResourceNames()) {
				if (!name.StartsWith(prefix)) {
					continue;
				}

				string path = Path.Combine(Path.GetTempPath(), name.Substring(prefix.Length));
				using (Stream resource = assembly.GetManifestResourceStream(name))
				using (FileStream file = File.Create(path)) {
					resource.CopyTo(file);
				}

				if (path.EndsWith(".bin")) {
					EscFileName = path;
				}
				else if (path.EndsWith(".hex")) {
					AdFileName = path;
				}
			}
		}
	}
}
