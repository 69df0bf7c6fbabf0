// Stand-in for Unity's Application and AsyncOperation (engine): level loads recorded and handed to the host, quit flag, data folder.
using System;
using System.IO;

namespace UnityEngine
{
	/// <summary>
	/// Always reports done with progress 1, unlike Unity, where an asynchronous load reports
	/// progress until it has finished.
	/// </summary>
	public class AsyncOperation : YieldInstruction
	{
		public bool isDone { get { return true; } }
		public float progress { get { return 1f; } }
	}

	public static class Application
	{
		static string dataFolder = Path.Combine(Path.GetTempPath(), "UnityPersistentData");

		public static string loadedLevelName { get; private set; } = "";
		public static int targetFrameRate { get; set; } = -1;
		public static bool isQuitting { get; private set; }

		public static event Action<string, bool> levelRequested;
		public static event Action quitRequested;

		public static string persistentDataPath
		{
			get
			{
				Directory.CreateDirectory(dataFolder);
				return dataFolder;
			}
		}
		public static void SetPersistentDataPath(string folder) { dataFolder = folder; }

		static AsyncOperation Load(string name, bool additive)
		{
			if (!additive)
			{
				loadedLevelName = name;
				PlayerLoop.UnloadScene();
			}
			levelRequested?.Invoke(name, additive);
			return new AsyncOperation();
		}
		public static void LoadLevel(string name) { Load(name, false); }
		public static void LoadLevelAdditive(string name) { Load(name, true); }
		public static AsyncOperation LoadLevelAsync(string name) { return Load(name, false); }
		public static AsyncOperation LoadLevelAdditiveAsync(string name) { return Load(name, true); }

		public static void Quit()
		{
			isQuitting = true;
			quitRequested?.Invoke();
		}
	}
}
