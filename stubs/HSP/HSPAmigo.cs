// Stand-in for the HSP SDK (the sign-in, social and payment service's Unity plugin): mates (Amigo).
// The relations between member numbers are kept here: a proposal waits for the other member to
// accept it (when that member signs in), mates carry a social point and extra data, blocks and
// follows are one way.
using System;
using System.Collections.Generic;

public class HSPAmigo
{
	public enum ProposedType
	{
		FROM_ME,
		TO_ME,
	}

	public enum SocialPointType
	{
		ADD,
		UPDATE,
	}

	public enum FollowingType
	{
		FOLLOWING,
		FOLLOWER,
	}

	public interface HSPAmigoCB
	{
		void OnResult(HSPResult result);
	}

	public interface HSPAmigoMatesCB
	{
		void OnReceive(List<long> memberNos, HSPResult result);
	}

	public interface HSPAmigoMatesCountCB
	{
		void OnReceive(long count, HSPResult result);
	}

	public interface HSPAmigoQueryExtraDataCB
	{
		void OnReceive(string extraData, HSPResult result);
	}

	public interface HSPAmigoQuerySocialPointCB
	{
		void OnReceive(long socialPoint, HSPResult result);
	}

	public interface HSPAmigoRelationResultCB
	{
		void OnReceive(List<HSPAmigoRelationResult> relationResultList, HSPResult result);
	}

	public interface HSPAmigoRelationsCB
	{
		void OnReceive(List<HSPAmigoRelationInfo> relationInfos, HSPResult result);
	}

	public class HSPAmigoRelationResult
	{
		public long	MemberNo;
		public int	Result;
	}

	public class HSPAmigoRelationInfo
	{
		public long		GroudId;
		public long		MemberNo;
		public long		OpponentMemberNo;
		public int		Code;
		public long		SocialPoint;
		public string	ExtraData;
		public string	RegDate;
	}

	const int	MATES_LIMIT	= 50;

	// Relation codes, as RelationInfo.Code gives them.
	const int	PROPOSED	= 1;
	const int	MATE		= 2;
	const int	BLOCK		= 3;
	const int	FOLLOW		= 4;

	// A relation from one member to another; a mate relation holds for both.
	class Relation
	{
		public long		m_id;
		public int		m_kind;
		public long		m_from;
		public long		m_to;
		public long		m_socialPoint;
		public string	m_extraData;
		public DateTime	m_regDate;
	}

	/// <summary>
	/// Every relation is kept only in this static list in process memory, so proposals, mates,
	/// blocks and follows are lost when the process ends, unlike the HSP service, which keeps them
	/// on its server.
	/// </summary>
	static List<Relation>	m_relations = new List<Relation>();
	static long				m_lastId;

	static Relation Find(int kind, long from, long to)
	{
		return m_relations.Find(r => r.m_kind == kind && ((r.m_from == from && r.m_to == to) || (kind == MATE && r.m_from == to && r.m_to == from)));
	}

	static void Add(int kind, long from, long to)
	{
		m_relations.Add(new Relation { m_id = ++m_lastId, m_kind = kind, m_from = from, m_to = to, m_regDate = DateTime.Now });
	}

	static int Remove(int kind, long from, long to)
	{
		Relation r = Find(kind, from, to);
		if (r == null) {
			return HSPResultCode._HSP_ERROR_NOT_FOUND;
		}
		m_relations.Remove(r);
		return HSPResultCode._HSP_SUCCESS;
	}

	static long MateCount(long me)
	{
		return m_relations.FindAll(r => r.m_kind == MATE && (r.m_from == me || r.m_to == me)).Count;
	}

	static int MakeMates(long me, long other)
	{
		if (MateCount(me) >= MATES_LIMIT) {
			return HSPResultCode._HSP_ERROR_LIMIT_EXCEEDED;
		}
		Add(MATE, me, other);
		return HSPResultCode._HSP_SUCCESS;
	}

	// Runs one change per member number and answers each member's result.
	static void ForEach(List<long> memberNos, HSPAmigoRelationResultCB cb, Func<long, long, int> change)
	{
		HSPAnswer.Later(() => {
			List<HSPAmigoRelationResult> results = new List<HSPAmigoRelationResult>();
			if (!HSPMember.IsLoggedIn) {
				cb.OnReceive(results, HSPMember.NotLoggedIn());
				return;
			}
			long me = HSPMember.Current.m_memberNo;
			foreach (long other in memberNos) {
				int code = other == me ? HSPResultCode._HSP_ERROR_INVALID_PARAMETER : change(me, other);
				results.Add(new HSPAmigoRelationResult { MemberNo = other, Result = code });
			}
			cb.OnReceive(results, HSPResult.Success());
		});
	}

	// A proposal to a member who already proposed makes them mates.
	public static void ProposeMates(List<long> memberNos, HSPAmigoRelationResultCB cb)
	{
		ForEach(memberNos, cb, (me, other) => {
			if (Find(MATE, me, other) != null || Find(PROPOSED, me, other) != null) {
				return HSPResultCode._HSP_ERROR_ALREADY_EXISTS;
			}
			if (Find(BLOCK, other, me) != null) {
				return HSPResultCode._HSP_ERROR_NOT_FOUND;
			}
			if (Find(PROPOSED, other, me) != null) {
				Remove(PROPOSED, other, me);
				return MakeMates(me, other);
			}
			Add(PROPOSED, me, other);
			return HSPResultCode._HSP_SUCCESS;
		});
	}

	public static void AcceptMates(List<long> memberNos, HSPAmigoRelationResultCB cb)
	{
		ForEach(memberNos, cb, (me, other) => {
			if (Find(PROPOSED, other, me) == null) {
				return HSPResultCode._HSP_ERROR_NOT_FOUND;
			}
			Remove(PROPOSED, other, me);
			return MakeMates(me, other);
		});
	}

	public static void RejectMates(List<long> memberNos, HSPAmigoRelationResultCB cb)
	{
		ForEach(memberNos, cb, (me, other) => Remove(PROPOSED, other, me));
	}

	public static void DismissMates(List<long> memberNos, HSPAmigoRelationResultCB cb)
	{
		ForEach(memberNos, cb, (me, other) => Remove(MATE, me, other));
	}

	public static void DeleteMatesProposal(List<long> memberNos, HSPAmigoRelationResultCB cb)
	{
		ForEach(memberNos, cb, (me, other) => Remove(PROPOSED, me, other));
	}

	// A block ends the mate relation and any proposal between the two.
	public static void BlockMates(List<long> memberNos, HSPAmigoRelationResultCB cb)
	{
		ForEach(memberNos, cb, (me, other) => {
			if (Find(BLOCK, me, other) != null) {
				return HSPResultCode._HSP_ERROR_ALREADY_EXISTS;
			}
			Remove(MATE, me, other);
			Remove(PROPOSED, me, other);
			Remove(PROPOSED, other, me);
			Add(BLOCK, me, other);
			return HSPResultCode._HSP_SUCCESS;
		});
	}

	public static void BlockProposalMates(List<long> memberNos, HSPAmigoRelationResultCB cb)
	{
		ForEach(memberNos, cb, (me, other) => {
			if (Remove(PROPOSED, other, me) != HSPResultCode._HSP_SUCCESS) {
				return HSPResultCode._HSP_ERROR_NOT_FOUND;
			}
			Add(BLOCK, me, other);
			return HSPResultCode._HSP_SUCCESS;
		});
	}

	public static void CancelBlockMates(List<long> memberNos, HSPAmigoRelationResultCB cb)
	{
		ForEach(memberNos, cb, (me, other) => Remove(BLOCK, me, other));
	}

	// The member follows each of them.
	public static void RequestSetFollowers(List<long> memberNos, HSPAmigoRelationResultCB cb)
	{
		ForEach(memberNos, cb, (me, other) => {
			if (Find(FOLLOW, me, other) != null) {
				return HSPResultCode._HSP_ERROR_ALREADY_EXISTS;
			}
			Add(FOLLOW, me, other);
			return HSPResultCode._HSP_SUCCESS;
		});
	}

	// Each of them stops following the member.
	public static void DismissFollowers(List<long> memberNos, HSPAmigoRelationResultCB cb)
	{
		ForEach(memberNos, cb, (me, other) => Remove(FOLLOW, other, me));
	}

	// Mates made at once, without a proposal.
	public static void RequestAutoAddMates(List<long> memberNos, HSPAmigoCB cb)
	{
		HSPAnswer.Later(() => {
			if (!HSPMember.IsLoggedIn) {
				cb.OnResult(HSPMember.NotLoggedIn());
				return;
			}
			long me = HSPMember.Current.m_memberNo;
			int code = HSPResultCode._HSP_SUCCESS;
			foreach (long other in memberNos) {
				if (other == me || Find(BLOCK, me, other) != null || Find(BLOCK, other, me) != null) {
					code = HSPResultCode._HSP_ERROR_INVALID_PARAMETER;
				} else if (Find(MATE, me, other) == null) {
					int made = MakeMates(me, other);
					if (made != HSPResultCode._HSP_SUCCESS) {
						code = made;
					}
				}
			}
			cb.OnResult(code == HSPResultCode._HSP_SUCCESS ? HSPResult.Success() : HSPResult.Fail(code, "Some members were not added."));
		});
	}

	// The other ends of the member's relations of one kind: those it made (fromMe) or those made to it;
	// a mate relation counts both ways.
	static List<long> Others(int kind, bool fromMe)
	{
		long me = HSPMember.Current.m_memberNo;
		List<long> list = new List<long>();
		foreach (Relation r in m_relations) {
			if (r.m_kind != kind) {
				continue;
			}
			if (r.m_from == me && (fromMe || kind == MATE)) {
				list.Add(r.m_to);
			} else if (r.m_to == me && (!fromMe || kind == MATE)) {
				list.Add(r.m_from);
			}
		}
		return list;
	}

	static void CountOf(int kind, bool fromMe, HSPAmigoMatesCountCB cb)
	{
		HSPAnswer.Later(() => {
			if (!HSPMember.IsLoggedIn) {
				cb.OnReceive(0, HSPMember.NotLoggedIn());
				return;
			}
			cb.OnReceive(Others(kind, fromMe).Count, HSPResult.Success());
		});
	}

	// index counts from 0.
	static void Page(int kind, bool fromMe, long index, long count, HSPAmigoMatesCB cb)
	{
		HSPAnswer.Later(() => {
			if (!HSPMember.IsLoggedIn) {
				cb.OnReceive(new List<long>(), HSPMember.NotLoggedIn());
				return;
			}
			List<long> all = Others(kind, fromMe);
			List<long> page = new List<long>();
			for (long i = Math.Max(0, index); i < all.Count && i < index + count; i++) {
				page.Add(all[(int)i]);
			}
			cb.OnReceive(page, HSPResult.Success());
		});
	}

	public static void QueryProposedMatesCount(ProposedType type, HSPAmigoMatesCountCB cb)
	{
		CountOf(PROPOSED, type == ProposedType.FROM_ME, cb);
	}

	public static void QueryProposedMates(ProposedType type, long index, long count, HSPAmigoMatesCB cb)
	{
		Page(PROPOSED, type == ProposedType.FROM_ME, index, count, cb);
	}

	public static void QueryAmigoMatesCount(HSPAmigoMatesCountCB cb)
	{
		CountOf(MATE, true, cb);
	}

	public static void QueryAmigoMates(long index, long count, HSPAmigoMatesCB cb)
	{
		Page(MATE, true, index, count, cb);
	}

	public static void QueryAmigoBlockingMembersCount(HSPAmigoMatesCountCB cb)
	{
		CountOf(BLOCK, true, cb);
	}

	public static void QueryAmigoBlockingMembers(long index, long count, HSPAmigoMatesCB cb)
	{
		Page(BLOCK, true, index, count, cb);
	}

	public static void QueryFollowingCount(FollowingType type, HSPAmigoMatesCountCB cb)
	{
		CountOf(FOLLOW, type == FollowingType.FOLLOWING, cb);
	}

	public static void QueryFollowingList(FollowingType type, long index, long count, HSPAmigoMatesCB cb)
	{
		Page(FOLLOW, type == FollowingType.FOLLOWING, index, count, cb);
	}

	public static void QueryMatesLimitCount(HSPAmigoMatesCountCB cb)
	{
		HSPAnswer.Later(() => cb.OnReceive(MATES_LIMIT, HSPResult.Success()));
	}

	static void Relations(List<long> memberNos, bool all, HSPAmigoRelationsCB cb)
	{
		HSPAnswer.Later(() => {
			List<HSPAmigoRelationInfo> infos = new List<HSPAmigoRelationInfo>();
			if (!HSPMember.IsLoggedIn) {
				cb.OnReceive(infos, HSPMember.NotLoggedIn());
				return;
			}
			long me = HSPMember.Current.m_memberNo;
			foreach (Relation r in m_relations) {
				if (!all && r.m_kind != MATE) {
					continue;
				}
				long other = r.m_from == me ? r.m_to : (r.m_to == me ? r.m_from : 0);
				if (other == 0 || !memberNos.Contains(other)) {
					continue;
				}
				infos.Add(new HSPAmigoRelationInfo {
					GroudId = r.m_id, MemberNo = me, OpponentMemberNo = other, Code = r.m_kind,
					SocialPoint = r.m_socialPoint, ExtraData = r.m_extraData, RegDate = r.m_regDate.ToString("yyyy-MM-dd HH:mm:ss"),
				});
			}
			cb.OnReceive(infos, HSPResult.Success());
		});
	}

	// The mate relations with these members.
	public static void QueryRelations(List<long> memberNos, HSPAmigoRelationsCB cb)
	{
		Relations(memberNos, false, cb);
	}

	// Every relation with these members, in either direction.
	public static void QueryRelationsAll(List<long> memberNos, HSPAmigoRelationsCB cb)
	{
		Relations(memberNos, true, cb);
	}

	// Works on the mate relation with the member; none is an error.
	static void OnMate(long memberNo, Action<Relation> done, Action<HSPResult> fail)
	{
		HSPAnswer.Later(() => {
			if (!HSPMember.IsLoggedIn) {
				fail(HSPMember.NotLoggedIn());
				return;
			}
			Relation r = Find(MATE, HSPMember.Current.m_memberNo, memberNo);
			if (r == null) {
				fail(HSPResult.Fail(HSPResultCode._HSP_ERROR_NOT_FOUND, "Not a mate."));
				return;
			}
			done(r);
		});
	}

	public static void RequestSetSocialPoint(SocialPointType type, long memberNo, long socialPoint, HSPAmigoCB cb)
	{
		OnMate(memberNo, r => {
			r.m_socialPoint = type == SocialPointType.ADD ? r.m_socialPoint + socialPoint : socialPoint;
			cb.OnResult(HSPResult.Success());
		}, cb.OnResult);
	}

	public static void QuerySocialPoint(long memberNo, HSPAmigoQuerySocialPointCB cb)
	{
		OnMate(memberNo, r => cb.OnReceive(r.m_socialPoint, HSPResult.Success()), result => cb.OnReceive(0, result));
	}

	public static void RequestSetExtraData(long memberNo, string extraData, HSPAmigoCB cb)
	{
		OnMate(memberNo, r => {
			r.m_extraData = extraData;
			cb.OnResult(HSPResult.Success());
		}, cb.OnResult);
	}

	public static void QueryExtraData(long memberNo, HSPAmigoQueryExtraDataCB cb)
	{
		OnMate(memberNo, r => cb.OnReceive(r.m_extraData, HSPResult.Success()), result => cb.OnReceive(null, result));
	}
}
