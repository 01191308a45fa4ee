/*
 * Turns text grids of enemy letters into formations, then serves them to EnemyWaveSpawner.
 * LoadPatternsInEditor reads each listed file under Application.dataPath/EnemyPatternData.
 * LoadFileToPatternInEditor makes the first uppercase letter the leader and every lowercase letter
 * a follower, with an offset from the leader. GetEnemyPatternMetaData finds a pattern by name,
 * ignoring case, and turns its type strings into ids through BaseEnemy.ParseStringToId.
 */
using UnityEngine;
using System.Collections.Generic;

[System.Serializable]
public class EnemyPattern
{
	/// <summary>
	/// Set to the source file name and used as the lookup key in GetEnemyPatternMetaData.
	/// </summary>
	public string name;	//for clear mark
	public EnemyPatternUnit leader;
	public List<EnemyPatternUnit> followers;
	
	public EnemyPattern()
	{
		name = string.Empty;
		leader = new EnemyPatternUnit();
		followers = new List<EnemyPatternUnit>();
	}
}

[System.Serializable]
public class EnemyPatternUnit
{
	public string enemyType;
	/// <summary>
	/// Position relative to the leader. The leader's own offset is ignored and sent as zero.
	/// </summary>
	public Vector3 offset;
}

public class EnemyPatternData : MonoBehaviour {
	public string[] fileNames;
    public int nouseful;
	public List<EnemyPattern> patterns = new List<EnemyPattern>();

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}
	
	public void LoadPatternsInEditor()
	{
		// Cleared first, so reloading replaces the patterns instead of appending to them.
		patterns.Clear();
		
		for (int i = 0; i < fileNames.Length; ++i)
		{
			string strFilePath = Application.dataPath + "/EnemyPatternData/" + fileNames[i];	//Only for Editor mode
			
			System.IO.StreamReader streamFile = null;
			try
			{
				streamFile = System.IO.File.OpenText(strFilePath);
			}
			catch (System.Exception)
			{
				Debug.LogError("OpenFile error,can't find:" + strFilePath);
				
				// The first file that cannot be opened stops the whole load. Patterns from earlier
				// files stay in the list.
				return;
			}
			
			string strAllText = streamFile.ReadToEnd();
			
			// A file that fails to parse is logged and skipped, and loading goes on with the next
			// one.
			if (false == LoadFileToPatternInEditor(strAllText,fileNames[i]))
			{
				Debug.LogError("LoadFileToPattern error");
			}
			else
			{
				Debug.Log(strFilePath);
			}
		}
		
		Debug.Log("Load Pattern Complete. Count:" + patterns.Count);
	}
	
	//I have assume the data is legal
	//Given the target fast please use offline test or write the data loader by yourself.We just for test
	private bool LoadFileToPatternInEditor(string data, string name)
	{
		int lineCount = 0;
		int oneLineCount = 0;
		data = data.Trim();
		string[] separatingStrings = { ";" ,"\r","\n" };
		// Rows may be separated by semicolons or by line breaks. The empty pieces left between CR
		// and LF are dropped by the check below.
		string[] lines = data.Split( separatingStrings ,System.StringSplitOptions.None);
		
		string[] lineStr = new string[lines.Length];
		
		for (int i = 0; i < lines.Length; i++ )
		{
			lines[ i ] = lines[i].Trim();
			if (false == string.IsNullOrEmpty(lines[i]))
			{
				int countLength = lines[i].Length;
				if (countLength>0)
				{
					// Every non-empty row must be as long as the first one, otherwise the whole
					// file is rejected.
					if (0==oneLineCount || (oneLineCount == countLength))
					{
						oneLineCount = countLength;
						lineStr[lineCount] = lines[i];
						lineCount++;
					}
					else
					{
						//Illegal
						return false;
					}
				}
			}
		}
		
		if ((lineCount <= 0) || (oneLineCount <= 0))
		{
			return false;
		}
		
		
		EnemyPattern newPattern = new EnemyPattern(); // temp pattern
		Vector3 leaderPos = Vector3.zero;   //Save original posss to cal
		bool isFindLeaderBoss = false;
		//find leader
		for (int i=0; i<lineCount;++i)
		{
			if (isFindLeaderBoss)
			{
				break;
			}
			
			for (int j = 0 ; j < oneLineCount ; j++)
			{
				//check upper character
				string cell = lineStr[i];
				cell = cell.Substring(j,1);
				char c = System.Char.Parse(cell);
				
				if (System.Char.IsLetter(c) && (!System.Char.IsLower(c)))
				{
					isFindLeaderBoss = true;
					// Lowercased so the leader goes through the same id parsing as the followers.
					newPattern.leader.enemyType = cell.ToLower();   //Leader hate low case
					leaderPos = new Vector3(i,0,j);
					break;
				}
			}
		}
		
		if (!isFindLeaderBoss)
		{
			return false;
		}
		
		//find follwers
		for (int i = 0 ; i < lineCount ; i++)
		{
			for (int j = 0 ; j < oneLineCount ; j++)
			{
				string cell = lineStr[i];
				cell = cell.Substring(j,1);
				char c = System.Char.Parse(cell);
				
				if (System.Char.IsLetter(c) && (System.Char.IsLower(c)))
				{
					Vector3 curPos = new Vector3(i,0,j);
					Vector3 dir = curPos - leaderPos;
					// Columns map to +x and rows map to -z. A leader at row 0, column 1 and a
					// follower at row 1, column 3 give dir (1,0,2) and offset (2,0,-1).
					Vector3 offset = new Vector3(dir.z,0,dir.x * -1);
					
					EnemyPatternUnit newUnit = new EnemyPatternUnit();
					
					newUnit.enemyType = cell.ToLower();
					newUnit.offset = offset;
					newPattern.followers.Add(newUnit);
				}
			}
		}
		
		newPattern.name = name;
		patterns.Add(newPattern);
		return true;
	}
	
	public bool GetEnemyPatternMetaData ( string name, out EnemyWaveSpawner.EnemyPatternMetaData metaData)
	{
		// Always assigned, so the caller gets a default value when the method returns false.
		metaData = new EnemyWaveSpawner.EnemyPatternMetaData();
		
		for (int i = 0; i < patterns.Count; ++i)
		{
			// The first name match wins, so a later pattern with the same name is never returned.
			if (0 == patterns[i].name.ToLower().CompareTo(name.ToLower()))
			{
				EnemyPattern pattern = patterns[i];
				EnemyPatternUnit leaders = pattern.leader;
				
				metaData.leader.type = BaseEnemy.ParseStringToId(leaders.enemyType);
				
				metaData.leader.offset = Vector3.zero;
				
				metaData.follower = new EnemyWaveSpawner.EnemyKey[pattern.followers.Count];
				for (int j = 0 ; j < pattern.followers.Count; ++j)
				{
					EnemyPatternUnit follower = pattern.followers[j];
					
					metaData.follower[j].type = BaseEnemy.ParseStringToId(follower.enemyType);
					metaData.follower[j].offset = follower.offset;
				}
				return true;
			}
		}
		
		return false;
	}
}
