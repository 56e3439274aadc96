using System;
using UnityEngine;
using UnityEngine.SocialPlatforms;
#if !UNITY_WEBGL
using GooglePlayGames;
using GooglePlayGames.BasicApi;
#endif

public class SocialManager : MonoBehaviour
{
	public SocialManager()
	{
		PlayGamesPlatform.Activate();
	}
	// Login Methods
	public void SignIn()
	{
		Social.localUser.Authenticate((bool success) => {


			if(success)
			{
				// Login Sucess
				Debug.Log("Login Sucess");
				GameObject.Find("SocialLogButton").GetComponent<ButtonToggle>().SetImage(
					GameObject.Find("SocialLogButton").GetComponent<ButtonToggle>().g_plus_loginImage);

			}
			else
			{
				Debug.Log("Login failed");
				GameObject.Find("SocialLogButton").GetComponent<ButtonToggle>().SetImage(
					GameObject.Find("SocialLogButton").GetComponent<ButtonToggle>().g_plus_logoutImage);
			}

		});
	}

	public void SignOut()
	{
		PlayGamesPlatform.Instance.SignOut();
		GameObject.Find("SocialLogButton").GetComponent<ButtonToggle>().SetImage(
			GameObject.Find("SocialLogButton").GetComponent<ButtonToggle>().g_plus_logoutImage);
	}

	public bool IsConnected()
	{
		return Social.localUser.authenticated;
	}

	// Post Score to leaderboard
	public void PostScore(long score,string gamecenterID, string googleID)
	{
		Debug.Log ("Reporting score " + score +" on gamecenterID "+gamecenterID+ " or googleID "+googleID);

		string leaderboard_ID = gamecenterID;
		#if UNITY_ANDROID
		leaderboard_ID = googleID;
		#endif
		Social.ReportScore(score,leaderboard_ID,(bool success) => {
			// handle success or failure
			Debug.Log(success ? "Reported score successfully" : "Failed to report score");
		});
	}


	// Unlock achievement
	public void UnlockAchievement(string achievementID, string googleID)
	{
		Debug.Log ("Reporting on achievement " + achievementID);
		string ach_googleID = achievementID;
		#if UNITY_ANDROID
		ach_googleID = googleID;
		#endif
		Social.ReportProgress(ach_googleID, 100.0f, (bool success) => {
			// handle success or failure
			Debug.Log(success ? "Reported achievement successfully" : "Failed to report achievement");
		});
	}

	// Show Leaderboard
	public void ShowLeaderboard()
	{
		Social.ShowLeaderboardUI();
	}

	// Show Achievements
	public void ShowAchievements()
	{
		Social.ShowAchievementsUI();
	}
}
