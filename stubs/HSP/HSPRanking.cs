// Stand-in for the HSP SDK (the sign-in, social and payment service's Unity plugin): rankings. A
// ranking is made, per factor, from the best score each member reported for it.
using System;
using System.Collections.Generic;

public class HSPRanking
{
	public enum HSPRankingPeriod
	{
		ALLTIME,
	}

	public enum HSPRankingScope
	{
		ALLMEMBER,
	}

	public interface HSPLoadRankingsCB
	{
		void OnRankingsLoad(List<HSPRanking> rankings, int repFactor, HSPRankingPeriod repPeriod, HSPResult result);
	}

	public interface HSPLoadRankingCB
	{
		void OnRankingLoad(HSPRanking ranking, HSPResult result);
	}

	public interface HSPReportRankingCB
	{
		void OnRankingReport(HSPResult result);
	}

	public interface HSPQueryScoresByScopeCB
	{
		void OnScoresReceive(HSPScore myScore, List<HSPScore> scores, HSPResult result);
	}

	public interface HSPQueryScoresAroundMemberNoCB
	{
		void OnScoresReceive(List<HSPScore> scores, HSPResult result);
	}

	// factor -> member number -> best score
	static SortedDictionary<int, Dictionary<long, double>> m_scores = new SortedDictionary<int, Dictionary<long, double>>();

	int		m_factor;

	HSPRanking(int factor)
	{
		m_factor = factor;
	}

	static HSPResult CheckGame(int gameNo)
	{
		if (HSPCore.GetInstance() == null || HSPCore.GetInstance().GetGameNo() != gameNo) {
			return HSPResult.Fail(HSPResultCode._HSP_ERROR_INVALID_PARAMETER, "Unknown game.");
		}
		return HSPResult.Success();
	}

	public static void LoadRankings(int gameNo, HSPLoadRankingsCB callback)
	{
		HSPAnswer.Later(() => {
			List<HSPRanking> rankings = new List<HSPRanking>();
			HSPResult result = CheckGame(gameNo);
			if (result.IsSuccess()) {
				foreach (int factor in m_scores.Keys) {
					rankings.Add(new HSPRanking(factor));
				}
			}
			int repFactor = rankings.Count > 0 ? rankings[0].m_factor : 0;
			callback.OnRankingsLoad(rankings, repFactor, HSPRankingPeriod.ALLTIME, result);
		});
	}

	public static void LoadRanking(int gameNo, int factor, HSPLoadRankingCB callback)
	{
		HSPAnswer.Later(() => {
			HSPResult result = CheckGame(gameNo);
			if (result.IsSuccess() && !m_scores.ContainsKey(factor)) {
				result = HSPResult.Fail(HSPResultCode._HSP_ERROR_NOT_FOUND, "No ranking for this factor.");
			}
			callback.OnRankingLoad(result.IsSuccess() ? new HSPRanking(factor) : null, result);
		});
	}

	// Keeps the member's best score.
	public static void ReportRankingScore(double score, int factor, string extra, HSPReportRankingCB callback)
	{
		HSPAnswer.Later(() => {
			if (!HSPMember.IsLoggedIn) {
				callback.OnRankingReport(HSPMember.NotLoggedIn());
				return;
			}
			if (!m_scores.ContainsKey(factor)) {
				m_scores[factor] = new Dictionary<long, double>();
			}
			long memberNo = HSPMember.Current.m_memberNo;
			double best;
			if (!m_scores[factor].TryGetValue(memberNo, out best) || score > best) {
				m_scores[factor][memberNo] = score;
			}
			callback.OnRankingReport(HSPResult.Success());
		});
	}

	public int GetFactor()
	{
		return m_factor;
	}

	public string GetName()
	{
		return "Ranking " + m_factor;
	}

	public string GetUnit()
	{
		return "score";
	}

	public void Dispose()
	{
	}

	// Scores from the highest down; equal scores share a grade.
	List<HSPScore> Ranked()
	{
		List<HSPScore> list = new List<HSPScore>();
		foreach (KeyValuePair<long, double> pair in m_scores[m_factor]) {
			int grade = 1;
			foreach (double other in m_scores[m_factor].Values) {
				if (other > pair.Value) {
					grade++;
				}
			}
			list.Add(new HSPScore(pair.Key, pair.Value, grade));
		}
		list.Sort((a, b) => a.GetGrade() != b.GetGrade() ? a.GetGrade() - b.GetGrade() : a.GetMemberNo().CompareTo(b.GetMemberNo()));
		return list;
	}

	// count scores from place start (0 is the top); the queries' index counts from 1.
	static List<HSPScore> Page(List<HSPScore> list, int start, int count)
	{
		start = Math.Max(0, start);
		if (start >= list.Count || count <= 0) {
			return new List<HSPScore>();
		}
		return list.GetRange(start, Math.Min(count, list.Count - start));
	}

	public void QueryScoresByScope(HSPRankingScope scope, HSPRankingPeriod period, int index, int count, HSPQueryScoresByScopeCB callback)
	{
		HSPAnswer.Later(() => {
			if (!HSPMember.IsLoggedIn) {
				callback.OnScoresReceive(new HSPScore(0, 0, 0), new List<HSPScore>(), HSPMember.NotLoggedIn());
				return;
			}
			List<HSPScore> ranked = Ranked();
			HSPScore myScore = ranked.Find(s => s.GetMemberNo() == HSPMember.Current.m_memberNo);
			if (myScore == null) {
				myScore = new HSPScore(HSPMember.Current.m_memberNo, 0, 0);
			}
			callback.OnScoresReceive(myScore, Page(ranked, index - 1, count), HSPResult.Success());
		});
	}

	// The stand-in keeps a single period, so the previous one holds no scores.
	public void QueryPreviousScoresByScope(HSPRankingScope scope, HSPRankingPeriod period, int index, int count, HSPQueryScoresByScopeCB callback)
	{
		HSPAnswer.Later(() => {
			HSPResult result = HSPMember.IsLoggedIn ? HSPResult.Success() : HSPMember.NotLoggedIn();
			callback.OnScoresReceive(new HSPScore(HSPCore.GetInstance().GetMemberNo(), 0, 0), new List<HSPScore>(), result);
		});
	}

	// count scores centred on the member's place, moved by index - 1.
	public void QueryScoresAroundMemberNo(long memberNo, HSPRankingPeriod period, int index, int count, HSPQueryScoresAroundMemberNoCB callback)
	{
		HSPAnswer.Later(() => {
			List<HSPScore> ranked = Ranked();
			int place = ranked.FindIndex(s => s.GetMemberNo() == memberNo);
			if (place < 0) {
				callback.OnScoresReceive(new List<HSPScore>(), HSPResult.Fail(HSPResultCode._HSP_ERROR_NOT_FOUND, "The member has no score."));
				return;
			}
			callback.OnScoresReceive(Page(ranked, place - count / 2 + index - 1, count), HSPResult.Success());
		});
	}

	public void QueryPreviousScoresAroundMemberNo(long memberNo, HSPRankingPeriod period, int index, int count, HSPQueryScoresAroundMemberNoCB callback)
	{
		HSPAnswer.Later(() => callback.OnScoresReceive(new List<HSPScore>(), HSPResult.Fail(HSPResultCode._HSP_ERROR_NOT_FOUND, "The member has no score.")));
	}
}

public class HSPScore
{
	long	m_memberNo;
	double	m_score;
	int		m_grade;

	internal HSPScore(long memberNo, double score, int grade)
	{
		m_memberNo = memberNo;
		m_score = score;
		m_grade = grade;
	}

	public long GetMemberNo()
	{
		return m_memberNo;
	}

	public double GetScore()
	{
		return m_score;
	}

	public int GetGrade()
	{
		return m_grade;
	}

	public void Dispose()
	{
	}
}
