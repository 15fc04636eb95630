namespace AngryBarry
{
	using System;
	using System.Collections.Generic;
	using System.Linq;
	using System.IO;

	using System.Xml.Serialization;
	/// <summary>
	/// This stores all of the scores.  All screens can access this static class
	/// to retrieve information about the scores.
	/// 
	/// Score Boards are written to a file using xml serialization.
	/// </summary>
	class ScoreBoardManager
	{
		#region Properties

		// This scoreboard is saved and loaded from disk
		public static ScoreBoard[] mScoreBoards;

		#endregion

		#region Initialization

		/// <summary>
		/// Creates the score boards with empty scores.
		/// </summary>
		public static void Initalize()
		{
			// One board means the file holds 10 entries. Save and load walk every board, so adding
			// a board changes the file layout and older files stop lining up.
			mScoreBoards = new ScoreBoard[1];

			// LOW (Default)
			mScoreBoards[0] = new ScoreBoard();
		}
		#endregion

		#region IO Data Methods or Functions

		static string mContainerName = "AngryBarryScores4";
		static string mFileName = "barryscores.xml";

		static IAsyncResult result;
		static Microsoft.Xna.Framework.GraphicsDeviceManager graphics;

		static bool GameIORequested = false;
		static bool StorageDeviceSelectorShowed = false;
		static Microsoft.Xna.Framework.Storage.StorageContainer container;
		static Microsoft.Xna.Framework.Storage.StorageDevice device = null;
		/// <summary>
		/// Handles IO
		/// </summary>
		/// <param name="action">"load" or "save"</param>
		/// <param name="mSettings"></param>
		public static void FileIO(string action, Dictionary <string, int> mSettings)
		{
			if(TelneRia.Engine.Engine.mStorageManager != null)
				if(TelneRia.Engine.Engine.mGamerServices != null)
				{
					// Trial mode blocks only saving; loading still goes ahead.
					if (Microsoft.Xna.Framework.GamerServices.Guide.IsTrialMode && action == "save")
					{

					}
					else
					{
						// While the Guide is open, nothing is read or written and nothing is
						// queued for later, so the caller has to ask again.
						if (!Microsoft.Xna.Framework.GamerServices.Guide.IsVisible)
						{
							StorageDeviceSelectorShowed = false;

							// The settings must contain "main_controller", or the indexer throws
							// before any IO happens.
							int i = mSettings["main_controller"];

							device = TelneRia.Engine.Engine.mStorageManager.Device;

							// With no device or a disconnected one, the request is dropped without
							// any message.
							if (device != null && device.IsConnected)
							{
								System.Console.WriteLine("IO Operation");
 
								if (action == "load")
								{
									LoadData(device, mContainerName, mFileName);
								}

								if (action == "save")
								{
									SaveData(device, mContainerName, mFileName);
								}
							}
						}
					}
				}
		}

		/// <summary>
		/// Write Data to device.
		/// </summary>
		/// <param name="device"></param>
		/// <param name="containerName"></param>
		/// <param name="fileName"></param>
		private static void SaveData(Microsoft.Xna.Framework.Storage.StorageDevice device, string containerName, string fileName)
		{
			if (device.IsConnected && !Microsoft.Xna.Framework.GamerServices.Guide.IsVisible)
			{
				try
				{
					container = device.OpenContainer(containerName);
					string filePath = Path.Combine(container.Path, fileName);
					// FileMode.Create truncates an existing file, so a failed serialize can leave
					// it empty or partial.
					FileStream stream = File.Open(filePath, FileMode.Create, FileAccess.Write);
					XmlSerializer serializer = new XmlSerializer(typeof(GameScore[]));

					//Get ALllIO
					GameScore[] gsLib = new GameScore[mScoreBoards.Length * 10];
					// Boards are flattened in order at 10 entries each, so board j slot i lands at
					// j*10+i. GetScores must return at least 10 entries.
					int counter = 0;

					for(int j = 0; j < mScoreBoards.Length; j++)
					{
						GameScore[] gsSubLib = mScoreBoards[j].GetScores();
						for(int i = 0; i < 10; i++)
						{
							gsLib[counter++] = gsSubLib[i];
						}
					}

					serializer.Serialize(stream, gsLib);
					stream.Close();
					container.Dispose();
				}catch(Exception theEception)
				{
					System.Console.WriteLine("Save Failed: " + theEception);
				}
			}
		}


		/// <summary>
		/// Retrieve the device's container and file information.
		/// </summary>
		private static void LoadData(Microsoft.Xna.Framework.Storage.StorageDevice device, string containerName, string fileName)
		{
			// Open the container where the saved game resides.
			container = device.OpenContainer(containerName);

			// Check for the existence of the save file.
			string filePath = Path.Combine(container.Path, fileName);
			// When no file exists, the boards keep their current scores.
			if (!File.Exists(filePath))
			{
				System.Console.WriteLine("IO: No existing save game found.");
				container.Dispose();
				return;
			}

			// Open the file.
			FileStream stream = File.Open(filePath, FileMode.Open, FileAccess.Read);

			try
			{
				// Read the data from the file.
				XmlSerializer serializer = new XmlSerializer(typeof(GameScore[]));
				GameScore[] serial = (GameScore[])serializer.Deserialize(stream);

				int counter = 0;

				for(int j = 0; j < mScoreBoards.Length; j++)
				{
					GameScore[] gsSubLib = mScoreBoards[j].GetScores();

					for(int i = 0; i < 10; i++)
					{
						// This reads back in the order SaveData wrote, so entry 13 would go to
						// board 1, slot 3. A file with fewer entries than boards*10 throws here.
						mScoreBoards[j].SetScore(serial[counter++], i);
					
					}
				}

			}
			catch (Exception ex)
			{
				System.Console.WriteLine(ex);
				stream.Close();
				container.Dispose();
			}

			stream.Close();
			container.Dispose();
			System.Console.WriteLine("IO: Save Data");
		}

		#endregion

	}
}
