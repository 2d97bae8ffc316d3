// Stand-in for the cloud-save plug-in. The cloud copy is one file, cloud.txt, in
// Application.persistentDataPath: Load reads it (null when there is none), Save writes it.
using System.IO;
using UnityEngine;

namespace CloudSave
{
	public static class Cloud
	{
		public static string path
		{
			get { return Path.Combine(Application.persistentDataPath, "cloud.txt"); }
		}

		public static string Load()
		{
			if (!File.Exists(path)) return null;
			return File.ReadAllText(path);
		}

		public static void Save(string data)
		{
			Directory.CreateDirectory(Application.persistentDataPath);
			File.WriteAllText(path, data);
		}
	}
}
