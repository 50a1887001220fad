/*
 * Stores a stage id and a level index and round-trips them as the text "stage,level"; setting
 * StageId resets LevelIdx to -1.
 */
using System;
using UnityEngine;

public class WorldMapCursor
{
	private int _stageId = -1;
	public	int StageId
	{
		get { return _stageId; }
		set { _stageId = value; _levelIdx = -1; }
	} 

	private int _levelIdx = -1;
	public	int	LevelIdx
	{
		get { return _levelIdx; }
		set { _levelIdx = value; }
	}

	public override string ToString ()
	{
		return string.Format ("{0},{1}", _stageId, _levelIdx);
	}

	public static WorldMapCursor Parse(string str)
	{
		try
		{
			// Any parse failure, such as a null string, too few parts or a non-number, returns
			// null instead of throwing; parts after the second are ignored.
			string[] split = str.Split(',');

			int stage_id = Convert.ToInt32(split[0]);
			int level_idx = Convert.ToInt32(split[1]);

			// StageId is set first because its setter clears LevelIdx.
			return new WorldMapCursor() { StageId = stage_id, LevelIdx = level_idx };
		}
		catch(Exception)
		{
			return null;
		}
	}
}
