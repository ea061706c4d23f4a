/*
 * Serializable stage record with its id, wave list, and block, position and rotation text.
 */
using System;
using System.Collections.Generic;

[Serializable]
public class StageInfo
{
	public string stageId;

	public string stage_blocks;

	public List<Wave> stage_waves;

	public string start_position;

	public string start_rotation;
}
