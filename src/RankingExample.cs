/*
 * Runs a test screen for the ranking calls. The left column has one box per call; each box reads
 * its arguments from text fields and passes a new callback object to HSPRanking. The right half
 * shows whatever the last callback wrote. The callbacks are nested classes that overwrite the
 * shared static textString with the result and, on success, append the returned fields. Both score
 * queries depend on the ranking that a successful LoadRanking callback stores in loadedRanking, so
 * until "Load ranking" succeeds they only print a reminder.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// ランキングAPI使用方法を例示したクラスです。
/// <para>当クラスにより各APIの使用方法について確認可能です。</para>
/// <para>参考ファイル： HSPRanking.cs</para>
/// </summary>
public class RankingExample : MonoBehaviour
{
	/// <summary>
	/// Static so the nested CallbackLoadRanking can store it without an instance reference. It
	/// stays null until a LoadRanking succeeds, and each later success replaces it.
	/// </summary>
	private static HSPRanking loadedRanking;
	private Vector2 scrollPosition = Vector2.zero;

	/// <summary>
	/// Static so the nested callbacks can write to it; each callback resets it, and OnGUI draws it
	/// every frame.
	/// </summary>
	private static string textString = string.Empty;
	private string scoreForReport = "0";
	private string factorForReport = "0";
	private string factorForLoadRanking = "0";
	private string indexForQueryScore1 = "1";
	private string countForQueryScore1 = "10";
	/// <summary>
	/// Only exactly "N" or "Y" selects a query; any other text, lower case included, makes the
	/// query button do nothing.
	/// </summary>
	private string isPrev1 = "N";
	private string indexForQueryScore2 = "1";
	private string countForQueryScore2 = "10";
	private string isPrev2 = "N";

	/// <summary>
	/// The component starts inactive, so neither Update nor OnGUI runs until it is enabled from
	/// outside.
	/// </summary>
	void Awake() {
		enabled = false;
	}

	void Update()
	{
		// Escape returns to the main screen the same way as the "Back to main" button: it
		// re-enables HSPExample and disables this component.
		if (Input.GetKeyDown(KeyCode.Escape))
		{
			GetComponent<HSPExample>().enabled = true;
			enabled = false;
		}
	}

	void OnGUI()
	{
		HSPGUI.PresetGUI();
		GUILayout.Space(10);
		GUILayout.BeginHorizontal();
		GUILayout.BeginVertical();
		// Moving the first touch shifts the scroll offset before BeginScrollView reads it; a drag
		// with a delta y of 12 adds 12 to scrollPosition.y.
		if (Input.touchCount > 0) {
			if (Input.GetTouch(0).phase == TouchPhase.Moved) {
				scrollPosition.y += Input.GetTouch(0).deltaPosition.y;
			}
		}	

		scrollPosition = GUILayout.BeginScrollView (scrollPosition, GUILayout.MinWidth(HSPGUI.MenuWidth));
		if (HSPGUI.Button("Back to main"))
		{
			GetComponent<HSPExample>().enabled = true;
			enabled = false;
		}

		GUILayout.Space(10);

		// ## Load rankings
		GUILayout.BeginVertical("Box");
		if (HSPGUI.Button("Load\n ranking info"))
		{
			// The rankings for the current game number are only listed; none of them is kept for
			// the query boxes.
			HSPRanking.LoadRankings(HSPCore.GetInstance().GetGameNo(), new CallbackLoadRankings());
		}
		GUILayout.EndVertical();

		// ## Load ranking
		GUILayout.BeginVertical("Box");
		HSPGUI.LabelAndTextField("Factor", ref factorForLoadRanking);
		if (HSPGUI.Button("Load\n ranking") && ! string.IsNullOrEmpty(factorForLoadRanking))
		{
			// The entered factor selects which ranking to load; on success the callback stores it
			// for the queries below.
			HSPRanking.LoadRanking(HSPCore.GetInstance().GetGameNo(), System.Convert.ToInt32(factorForLoadRanking), new CallbackLoadRanking());
		}
		GUILayout.EndVertical();

		// ## Report ranking score
		GUILayout.BeginVertical("Box");
		HSPGUI.LabelAndTextField("Score", ref scoreForReport);
		HSPGUI.LabelAndTextField("Factor", ref factorForReport);
		if (HSPGUI.Button("Report\n ranking score") && ! string.IsNullOrEmpty(scoreForReport) && ! string.IsNullOrEmpty(factorForReport))
		{
			// Score is parsed as a double and factor as an int, so "3.5" and "2" report score 3.5
			// to factor 2.
			HSPRanking.ReportRankingScore(
				System.Convert.ToDouble(scoreForReport), 
				System.Convert.ToInt32(factorForReport), 
				string.Empty, 
				new CallbackReportRanking()
			);
		}
		GUILayout.EndVertical();

		// ## Query score with all
		GUILayout.BeginVertical("Box");
		HSPGUI.LabelAndTextField("Index", ref indexForQueryScore1);
		HSPGUI.LabelAndTextField("Count", ref countForQueryScore1);
		HSPGUI.LabelAndTextField("Is previous?(Y/N)", ref isPrev1);
		if (HSPGUI.Button("Query\n score with all"))
		{
			// Without a stored ranking the query is skipped and the reminder is shown instead.
			if (loadedRanking != null)
			{
				if (!string.IsNullOrEmpty(indexForQueryScore1) && !string.IsNullOrEmpty(countForQueryScore1))
				{
					if (isPrev1 == "N")
					{
						// Queries scores of all members over all time, starting at the entered
						// index and returning the entered count.
						loadedRanking.QueryScoresByScope(
							HSPRanking.HSPRankingScope.ALLMEMBER, 
							HSPRanking.HSPRankingPeriod.ALLTIME, 
							System.Convert.ToInt32(indexForQueryScore1), 
							System.Convert.ToInt32(countForQueryScore1), 
							new CallbackQueryScore()
						);
					}
					else if (isPrev1 == "Y")
					{
						loadedRanking.QueryPreviousScoresByScope(
							HSPRanking.HSPRankingScope.ALLMEMBER, 
							HSPRanking.HSPRankingPeriod.ALLTIME, 
							System.Convert.ToInt32(indexForQueryScore1), 
							System.Convert.ToInt32(countForQueryScore1), 
							new CallbackQueryScore()
						);
					}
				}
			}
			else
			{
				textString = "LoadRanking must be called.";
			}
		}
		GUILayout.EndVertical();

		// ## Query score with around
		GUILayout.BeginVertical("Box");
		HSPGUI.LabelAndTextField("Index", ref indexForQueryScore2);
		HSPGUI.LabelAndTextField("Count", ref countForQueryScore2);
		HSPGUI.LabelAndTextField("Is previous?(Y/N)", ref isPrev2);
		if (HSPGUI.Button("Query score\n with around"))
		{
			if (loadedRanking != null)
			{
				if (!string.IsNullOrEmpty(indexForQueryScore2) && !string.IsNullOrEmpty(countForQueryScore2))
				{
					if (isPrev2 == "N")
					{
						// Queries scores around the current member number from HSPCore rather than
						// by scope.
						loadedRanking.QueryScoresAroundMemberNo(
							HSPCore.GetInstance().GetMemberNo(), 
							HSPRanking.HSPRankingPeriod.ALLTIME, 
							System.Convert.ToInt32(indexForQueryScore2), 
							System.Convert.ToInt32(countForQueryScore2), 
							new CallbackQueryScoreAround()
						);
					}
					else if (isPrev2 == "Y")
					{
						loadedRanking.QueryPreviousScoresAroundMemberNo(
							HSPCore.GetInstance().GetMemberNo(), 
							HSPRanking.HSPRankingPeriod.ALLTIME, 
							System.Convert.ToInt32(indexForQueryScore2), 
							System.Convert.ToInt32(countForQueryScore2), 
							new CallbackQueryScoreAround()
						);
					}
				}
			}
			else
			{
				textString = "LoadRanking must be called.";
			}
		}
		GUILayout.EndVertical();

		GUILayout.EndScrollView ();
		GUILayout.EndVertical();
		GUILayout.BeginVertical();
		// The output area takes half the screen width and the full screen height beside the scroll
		// column.
		Rect rightGUIRect = GUILayoutUtility.GetRect(Screen.width / 2, Screen.height);
		GUI.TextArea(rightGUIRect, textString);
		GUILayout.EndVertical();
		GUILayout.EndHorizontal();
		HSPGUI.RestoreGUI();
	}

	public class CallbackLoadRankings : HSPRanking.HSPLoadRankingsCB
	{
		/// <summary>
		/// Each ranking is disposed right after its fields are read, so none of them stays usable
		/// afterward.
		/// </summary>
		public void OnRankingsLoad(List<HSPRanking> rankings, int repFactor, HSPRanking.HSPRankingPeriod repPeriod, HSPResult result)
		{
			textString = HSPExampleUtil.GetDisplayHSPResult(result);
			if (result.IsSuccess())
			{
				textString += HSPExampleUtil.GetDisplayCallbackResult("Representing ranking factor", repFactor);
				textString += HSPExampleUtil.GetDisplayCallbackResult("Representing ranking period", repPeriod);
				textString += HSPExampleUtil.GetDisplayCallbackResult("Total count", rankings.Count);
				foreach (HSPRanking ranking in rankings)
				{
					textString += HSPExampleUtil.GetDisplayCallbackResult("Factor", ranking.GetFactor());
					textString += HSPExampleUtil.GetDisplayCallbackResult("Name", ranking.GetName());
					textString += HSPExampleUtil.GetDisplayCallbackResult("Unit", ranking.GetUnit());
					textString += "\n";
					ranking.Dispose();
				}
			}
		}
	}
	
	public class CallbackReportRanking : HSPRanking.HSPReportRankingCB
	{
		public void OnRankingReport(HSPResult result)
		{
			textString = HSPExampleUtil.GetDisplayHSPResult(result);
		}
	}

	public class CallbackLoadRanking : HSPRanking.HSPLoadRankingCB
	{
		public void OnRankingLoad(HSPRanking ranking, HSPResult result)
		{
			textString = HSPExampleUtil.GetDisplayHSPResult(result);
			if (result.IsSuccess())
			{
				// This ranking is not disposed, because both query boxes call methods on it later.
				loadedRanking = ranking;
				textString += HSPExampleUtil.GetDisplayCallbackResult("Factor", ranking.GetFactor());
				textString += HSPExampleUtil.GetDisplayCallbackResult("Name", ranking.GetName());
				textString += HSPExampleUtil.GetDisplayCallbackResult("Unit", ranking.GetUnit());
			}
		}
	}

	public class CallbackQueryScore : HSPRanking.HSPQueryScoresByScopeCB
	{
		public void OnScoresReceive(HSPScore myScore, List<HSPScore> scores, HSPResult result)
		{
			textString = HSPExampleUtil.GetDisplayHSPResult(result);
			if (result.IsSuccess())
			{
				// myScore is read only on success, but it is disposed after the branch, so
				// disposal happens on every call.
				textString += HSPExampleUtil.GetDisplayCallbackResult("My grade", myScore.GetGrade());
				textString += HSPExampleUtil.GetDisplayCallbackResult("My score", myScore.GetScore());
				foreach (HSPScore score in scores)
				{
					textString += HSPExampleUtil.GetDisplayCallbackResult("Grade", score.GetGrade());
					textString += HSPExampleUtil.GetDisplayCallbackResult("Score", score.GetScore());
					textString += HSPExampleUtil.GetDisplayCallbackResult("Member No", score.GetMemberNo());
					textString += "\n";
					score.Dispose();
				}
			}
			myScore.Dispose();
		}
	}

	public class CallbackQueryScoreAround : HSPRanking.HSPQueryScoresAroundMemberNoCB
	{
		public void OnScoresReceive(List<HSPScore> scores, HSPResult result)
		{
			// Unlike the scope query, this callback receives no separate score for the current
			// member, only the list.
			textString = HSPExampleUtil.GetDisplayHSPResult(result);
			if (result.IsSuccess())
			{
				foreach (HSPScore score in scores)
				{
					textString += HSPExampleUtil.GetDisplayCallbackResult("Grade", score.GetGrade());
					textString += HSPExampleUtil.GetDisplayCallbackResult("Score", score.GetScore());
					textString += HSPExampleUtil.GetDisplayCallbackResult("Member No", score.GetMemberNo());
					textString += "\n";
					score.Dispose();
				}
			}
		}
	}
}
