// Stand-in for the game's Google Play Games manager: no sign-in; it keeps the scores and achievement calls it is
// sent in public fields and shows nothing (Show* log a line).
using UnityEngine;
using System.Collections.Generic;

public class GPGSManager
{
	static GPGSManager s_instance;
	public List<long> _rankScoreList = new List<long>();
	public List<int> _nonStopScoreList = new List<int>();
	public int _nAchievementCount;

	public static GPGSManager Instance { get { return s_instance ?? (s_instance = new GPGSManager()); } }

	public void SendRankScore(long lScore) { _rankScoreList.Add(lScore); }
	public void SendNonStopScore(int nScore) { _nonStopScoreList.Add(nScore); }
	public void SendAchievement() { _nAchievementCount++; }
	public void ShowLeaderboard() { Debug.Log("GPGS leaderboard: " + _rankScoreList.Count + " rank and " + _nonStopScoreList.Count + " non-stop scores sent"); }
	public void ShowAchievement() { Debug.Log("GPGS achievements: sent " + _nAchievementCount + " times"); }
}
