/*
 * Serializable save state for one slot, stored as an encrypted string in a per-slot file under
 * APPDATA. Save hands the object to a FileWorker on a low-priority background thread. A Save that
 * arrives during a write only sets savePending, and the worker then writes again. Loading decrypts
 * and deserializes the file, falls back to a leftover .old file, and pads levelData to the current
 * level count. An empty or unreadable slot gets a fresh save that is written at once.
 */
using System;
using System.Collections;
using UnityEngine;
using System.IO;
using System.Security.Cryptography;
using System.Text;
using System.Threading;
using System.Runtime.InteropServices;

[Serializable]
public class SaveData
{
	
	[Serializable]
	public class SaveLevelData
	{
		// Was this level finished at least one :)
		public bool isFinished;
		
		// Has this level ever be 100% completed
		public bool isComplete;
		
		public int	seyCount;
		public int  killCount;
		public int  coinCount;
		public float time;
	}
	
	/// <summary>
	/// Writes to a .tmp file first and only then swaps it in, keeping the previous save as .old
	/// until the new file is in place.
	/// </summary>
	public class FileWorker
	{
		public		string		fullPath;
		public		SaveData	currentSaveData;
		
		public void DoWork()
		{
			bool pending;
			try
			{
			do
			{
				string serializedString;
				string newTempPath = fullPath + ".tmp";
				string oldPath = fullPath + ".old";
								
				// The flag is cleared before serializing. A Save that arrives during this pass
				// sets it again and causes another pass with the newer data.
				currentSaveData.savePending = false;
				serializedString = Persist.serializeObjectToString(currentSaveData);
				SimpleAES aes = new SimpleAES();
				serializedString = aes.EncryptToString(serializedString);
				
				FileStream st = new FileStream(newTempPath, FileMode.Create, FileAccess.ReadWrite, FileShare.None, 256, true);
				System.Text.UTF8Encoding enc = new System.Text.UTF8Encoding();
								
				byte[] bytes = enc.GetBytes(serializedString);
				
				try
				{
					IAsyncResult result = st.BeginWrite(bytes, 0, bytes.Length, null, null);
					st.EndWrite(result);
					st.Flush();
				}
				finally
				{
					st.Close();
				}
				
				Thread.BeginCriticalRegion();
				
				// Case 1 : Backup and source are both present (re-usable)
				// Case 2 : Backup is present, but no longer the source (re-usable)
				// Case 3 : Source is present, backup absent
				// Case 4 : Save game is updated successfully
				
				// Source is absent, but old save is present, re-use the old save!
				if(File.Exists(fullPath) == false && File.Exists(oldPath))
					File.Copy(oldPath, fullPath);
				
				if(File.Exists(oldPath))
					File.Delete(oldPath);
				
				// The current save becomes .old before the new file takes its place. File.Move
				// throws if the destination exists, which is why .old was deleted just before
				// this.
				if(File.Exists(fullPath))
					File.Move(fullPath, oldPath);

				File.Move(newTempPath, fullPath);
				
				// In case an old file exists delete it too.
				if(File.Exists(oldPath))
					File.Delete(oldPath);
				

				Thread.EndCriticalRegion();
				
				// A save asked for from here on starts a new thread.
				lock(currentSaveData)
				{
					// Save uses the same lock. Either Save sees the thread still set and marks a
					// pending write, which this check catches, or it sees null and starts its own
					// thread.
					pending = currentSaveData.savePending;
					if(!pending)
						currentSaveData.writeThread = null;
				}
			} while(pending);
			}
			catch(Exception e)
			{
				// Any exception ends the loop. writeThread stays set but the thread has ended, so
				// IsBusy and Save treat it as idle.
				Debug.LogError("Error saving : " + e.Message);
			}
		}		
	}
	
	Thread writeThread;
	/// <summary>
	/// Marked volatile because Save sets it on the calling thread while the worker clears and reads
	/// it.
	/// </summary>
	public volatile bool savePending = false;
	
	public int			slot;
	
	public int 			livesCount	= 0;
	
	public int 			seyCount	= 0;
	public	float		totalTime	= 0;
	
	public 	DateTime	lastPlayer = DateTime.Now;
	
	public	LocalAchievement[]	achievements = new LocalAchievement[]{};
	
	public SaveLevelData[]	levelData;
	
			
	
	/// <summary>
	/// Builds the slot path under APPDATA and creates its folders as needed. Returns null when
	/// APPDATA is unset, and the bare APPDATA value if creating a folder throws.
	/// </summary>
	static string GetCompleteSaveFilePath(int saveIndex)
	{
		string path = string.Empty;
		
		try
		{
			path = Environment.GetEnvironmentVariable("APPDATA");
			if(path != null)
			{
				if(!Directory.Exists(path + "/SyleLix"))
				{
					Directory.CreateDirectory(path + "/SyleLix");
				}
				
				if(!Directory.Exists(path + "/SyleLix/Wooden Sen'Sey"))
				{
					Directory.CreateDirectory(path + "/SyleLix/Wooden Sen'Sey");
				}
				path += "/SyleLix/Wooden Sen'Sey/save" + saveIndex + ".sav";
			}
		}
		catch(Exception e)
		{
			
			Debug.LogWarning("Error : " + e.Message);
		}
		
		return path;
	}
	
	public bool IsBusy()
	{
		// Check if the writing thread is still busy
		lock(this)
		{
			if(writeThread != null && writeThread.IsAlive)
				return true;
		}
		
		return false;
	}
	
	public void Save()
	{		
		// Are we already disk busy ?
		lock(this)
		{
			// A write is running, so this flags it to repeat with the latest state instead of
			// starting a second thread.
			if(writeThread != null && writeThread.IsAlive)
			{
				savePending = true;
				return;
			}
		}
		try
		{
			
		string fullPath = GetCompleteSaveFilePath(this.slot);
		
		
		FileWorker worker = new FileWorker();
		worker.fullPath = fullPath;
		worker.currentSaveData = this;
		
		writeThread = new Thread(worker.DoWork);
		writeThread.IsBackground = true;
		writeThread.Priority = System.Threading.ThreadPriority.Lowest;
		
		writeThread.Start();
	
		}
		catch(Exception e)
		{
			Debug.LogError("Error saving : " + e.Message);
		}
		
	}
	
	
	public static string GetSlotDescription(int slotIndex)
	{
		
		// A missing or unreadable slot gets localized string 601. Otherwise it gets string 602
		// followed by the one-based slot number, so slot 0 shows as 1.
		SaveData data = _LoadInternal(slotIndex);
		
		if(data == null)
			return Localization.GetString(601);
			
		return Localization.GetString(602) + " " + (slotIndex+1);
		
	}
	
	public static bool DoesSaveAlreadyExist(int slotIndex)
	{
		// Runs the full decrypt and deserialize, so a corrupt file counts as absent.
		SaveData data = _LoadInternal(slotIndex);
		
		if(data == null)
			return false;
		
		return true;
	}
	
	public static SaveData Load(int slotIndex)
	{
		SaveData tempData = _LoadInternal(slotIndex);
		
		if(tempData == null)
		{
			// A missing or unreadable slot gets a fresh save that is written straight away,
			// replacing whatever file was there.
			tempData = CreateNewSave(slotIndex);
			tempData.Save();
		}
		
		return tempData;
	}
	
	static SaveData _LoadInternal(int slotIndex)
	{

		string rawSaveData = GetSaveFromDisk(slotIndex);
		
		// An empty string marks a slot with nothing to load.
		if(rawSaveData == string.Empty)
			return null;
		
		SaveData retVal = (SaveData)Persist.deserializeObjectFromString(rawSaveData, typeof(SaveData));
		
		if(retVal != null)
		{
			retVal.slot = slotIndex;
			
			// Pads saves that have fewer level entries than LevelNames has values.
			retVal.CheckIntegrity();
					            
			return retVal;
		}
		
		// Let's do nothing in the case it fails at the moment. 
		// Just do nothing and return null, same if there are no file present.
		return null;
	}
	
	private static SaveData CreateNewSave(int slotIndex)
	{

		
		SaveData tempData = new SaveData();
		tempData.slot = slotIndex;
		tempData.levelData = new SaveLevelData[Enum.GetNames(typeof(LevelNames)).Length];
	
		for(int i=0; i<tempData.levelData.Length; i++)
			tempData.levelData[i] = new SaveLevelData();
		
		return tempData;
	}
	
	public void Implode()
	{
		string fullPath = GetCompleteSaveFilePath(this.slot);
		if(File.Exists(fullPath))
		{
			File.Delete(fullPath);
		}		
		
	}
	
	
	/// <summary>
	/// For example, with 5 level names and 3 saved entries, entries 0 to 2 are kept and 3 to 4 are
	/// fresh. A longer array is kept unchanged.
	/// </summary>
	void CheckIntegrity()
	{
		int levelCount = Enum.GetNames(typeof(LevelNames)).Length;
		
		if(this.levelData.Length < levelCount)
		{
			Debug.Log("Save does not have enough levels. Correcting.");
			SaveLevelData[] newLevelData = new SaveLevelData[levelCount];
			for(int i=0; i<this.levelData.Length; i++)
			{
				newLevelData[i] = this.levelData[i];
			}
			for(int i=this.levelData.Length; i <newLevelData.Length; i++)
			{
				// Fill the rest with fresh values.
				SaveLevelData rebuild = new SaveLevelData();
				newLevelData[i] = rebuild;
			}
			
			this.levelData = newLevelData;
		}
		else if(this.levelData.Length > levelCount)
		{
			Debug.Log("Save has too much levels. Doing nothing.");
		}
		else
		{
			Debug.Log("Save looks OK.");
		}
	}
	
	public void SetHighScore(LevelNames levelName, Levels.LevelDescription levelDesc, int _seyCount, int _killCount, float _time)
	{
		Debug.Log("SaveData::SetHighScore(" + _time + ")");
		if (this.levelData == null || ((int)levelName) >= this.levelData.Length)
			return;
		
		// Update the isFinished flag
		this.levelData[(int)levelName].isFinished = true;
		
		this.levelData[(int)levelName].seyCount = Mathf.Max(this.levelData[(int)levelName].seyCount, _seyCount);
		this.levelData[(int)levelName].killCount = Mathf.Max(this.levelData[(int)levelName].killCount, _killCount);
		// A stored time of zero or less means no record yet. Without this branch, Min would keep
		// the zero forever.
		if(this.levelData[(int)levelName].time <= 0)
		{
			Debug.Log("Setting first time record.");
			this.levelData[(int)levelName].time = _time;
		}
		else
		{
			this.levelData[(int)levelName].time = Mathf.Min(this.levelData[(int)levelName].time, _time);
		}
				
		// Update the completion.
		if(!this.levelData[(int)levelName].isComplete)
			this.levelData[(int)levelName].isComplete = (this.levelData[(int)levelName].seyCount >= levelDesc.seyCount && this.levelData[(int)levelName].killCount >= levelDesc.enemyCount);

	}
	
	public SaveLevelData GetLevelData(LevelNames levelName)
	{
		SaveLevelData retVal = null;
		if(this.levelData != null && ((int)levelName) < this.levelData.Length)
		{
			retVal = this.levelData[(int)levelName];
		}
		
		return retVal;
	}
	
	public static bool IsDrunkenMaster(LevelNames levelName)
	{
		// These static checks compare the live save against the level targets. Each one expects
		// save data, level data and a description to exist for the level.
		return StaticLoader.GetInstance().GetSaveData().GetLevelData(levelName).seyCount >= StaticLoader.GetInstance().levels.descriptions[(int)levelName].seyCount;
	}
	
	public static bool IsWarrior(LevelNames levelName)
	{
		return StaticLoader.GetInstance().GetSaveData().GetLevelData(levelName).killCount >= StaticLoader.GetInstance().levels.descriptions[(int)levelName].enemyCount;
	}
	
	public static bool IsMasterOfTime(LevelNames levelName)
	{
		return StaticLoader.GetInstance().GetSaveData().GetLevelData(levelName).isFinished && StringUtils.IsTimeLessThan(StaticLoader.GetInstance().GetSaveData().GetLevelData(levelName).time, StaticLoader.GetInstance().levels.descriptions[(int)levelName].UBTime);
	}
	
	static string GetSaveFromDisk(int slotIndex)
	{
		string serializedString = string.Empty;
		
		try
		{
			
		string fullPath = GetCompleteSaveFilePath(slotIndex);
		Debug.Log (fullPath);
		
		if(File.Exists(fullPath))
		{
			// Only .old exists when a write stopped between moving the save aside and moving the
			// new file in, so .old is moved back and read.
			serializedString = File.ReadAllText(fullPath);
		}
		else if(File.Exists(fullPath + ".old"))
		{
			File.Move(fullPath + ".old", fullPath);
			serializedString = File.ReadAllText(fullPath);
		}
		else
		{
			serializedString = string.Empty;
		}

		
		}
		catch(Exception e)
		{
			Debug.LogWarning("Error loading file : " + e.Message);
		}
		
		try
		{
			SimpleAES aes = new SimpleAES();
			return aes.DecryptString(serializedString);
		}
		catch(Exception e)
		{
			Debug.LogWarning("Error loading file : " + e.Message);
		}		
		
		
		return string.Empty;
		
	}
	
	public int GetTotalSeYCount()
	{
		int totalCount = 0;
		
		// Each level's count is capped at its target, so 7 collected against a target of 5 adds 5.
		// Levels without a description add their full count.
		for(int i=0; i<this.levelData.Length; i++)
		{
			SaveLevelData slData = this.levelData[i];
			int levelSeyCount = slData.seyCount;
			
			if(i < StaticLoader.GetInstance().levels.descriptions.Length)
				levelSeyCount = StaticLoader.GetInstance().levels.descriptions[i].seyCount;
			
			totalCount += Mathf.Min(slData.seyCount, levelSeyCount);
		}
		
		return totalCount;
		
	}
	
	public void ReportProgress(Achievements id, double progress)
	{
		LocalAchievement targetAchievement = null;
		// Find the local achievement
		for(int i=0; i<achievements.Length; i++)
		{
			if(achievements[i].id == id)
			{
				targetAchievement = achievements[i];
				break;
			}
		}
		
		// If not found, create one.
		if(targetAchievement == null)
		{
			targetAchievement = new LocalAchievement();
			targetAchievement.id = id;
			
			ArrayList newArray = new ArrayList(this.achievements);
			newArray.Add(targetAchievement);
			
			achievements = (LocalAchievement[])newArray.ToArray(typeof(LocalAchievement));
		}
		
		targetAchievement.percentCompleted = progress;
		targetAchievement.lastReportDate = DateTime.Now;
		
		// Only reaching 100 triggers a disk write. Smaller progress stays in memory until the next
		// Save.
		if(progress >= 100.0)
		{
			Save();
		}

	}
	
}
