/*
 * Drives the HSPAmigo social-relation calls from a Unity immediate-mode GUI screen. Each OnGUI
 * pass draws a scrolling left column of boxed forms and a right-hand text area. When a button is
 * pressed, the form's text fields are parsed into longs and the matching HSPAmigo request is sent
 * with a new callback object. Every nested callback class overwrites the shared static textString,
 * which the text area shows on later frames. The component disables itself in Awake, and the
 * Escape key and the Back button both re-enable the HSPExample component on the same GameObject
 * while disabling this one.
 */
using UnityEngine;
using System.Collections.Generic;

public class AmigoExample : MonoBehaviour
{
	/// <summary>
	/// Chosen indices for the selection grids, kept across frames because the GUI is rebuilt on
	/// every pass. Each index is cast straight to an HSPAmigo enum, so the order of a grid's
	/// options must match that enum's numeric values. The two PROPOSED boxes and the two following
	/// boxes each have their own index, so picking an option in one leaves the other unchanged.
	/// </summary>
	private int selectedSocialPointType = 0;
	private int selectedProposedType = 0;
	private int selectedProposedType2 = 0;
	private int selectedFollowingType = 0;
	private int selectedFollowingType2 = 0;

	/// <summary>
	/// Kept across frames so the scroll view remembers its offset. A touch drag adds to its y value
	/// in OnGUI.
	/// </summary>
	private Vector2 scrollPosition = Vector2.zero;

	/// <summary>
	/// Text-field contents are held as strings between frames. An empty string means the field was
	/// left blank and is skipped when requests are built.
	/// </summary>
	private string proposeMemberNo1 = string.Empty;
	private string proposeMemberNo2 = string.Empty;
	private string proposeMemberNo3 = string.Empty;

	private string acceptMemberNo1 = string.Empty;
	private string acceptMemberNo2 = string.Empty;

	private string rejectMemberNo1 = string.Empty;
	private string rejectMemberNo2 = string.Empty;

	private string dismissMemberNo1 = string.Empty;
	private string dismissMemberNo2 = string.Empty;

	private string deleteProposalMemberNo1 = string.Empty;
	private string deleteProposalMemberNo2 = string.Empty;

	private string blockMemberNo1 = string.Empty;
	private string blockMemberNo2 = string.Empty;

	private string relationMemberNo1 = string.Empty;
	private string relationMemberNo2 = string.Empty;

	private string setSocialMemberNo = string.Empty;
	private string setSocialPoint = string.Empty;

	private string socialMemberNo = string.Empty;

	private string setExtraMemberNo = string.Empty;
	private string setExtraData = string.Empty;

	private string extraMemberNo = string.Empty;

	private string relationAllMemberNo1 = string.Empty;
	private string relationAllMemberNo2 = string.Empty;

	private string setFollowMemberNo1 = string.Empty;
	private string setFollowMemberNo2 = string.Empty;

	private string dismissFollowMemberNo1 = string.Empty;
	private string dismissFollowMemberNo2 = string.Empty;

	private string blockProposalMemberNo1 = string.Empty;
	private string blockProposalMemberNo2 = string.Empty;

	private string cancelBlockMemberNo1 = string.Empty;
	private string cancelBlockMemberNo2 = string.Empty;

	private string autoAddMemberNo1 = string.Empty;
	private string autoAddMemberNo2 = string.Empty;

	/// <summary>
	/// Paging inputs for the list queries. A blank index becomes 0 and a blank count becomes 1 when
	/// the button is pressed.
	/// </summary>
	private string queryProposedMateIndex = string.Empty;
	private string queryProposedMateCount = string.Empty;
	private string queryAmigoMateIndex = string.Empty;
	private string queryAmigoMateCount = string.Empty;
	private string queryAmigoBlockingMateIndex = string.Empty;
	private string queryAmigoBlockingMateCount = string.Empty;
	private string queryFollowingListIndex = string.Empty;
	private string queryFollowingListCount = string.Empty;

	/// <summary>
	/// Static so the nested callback classes, which hold no reference to this component, can write
	/// to it. Each callback replaces the whole text, so the last response to arrive is the one
	/// shown.
	/// </summary>
	private static string textString = string.Empty;

	void Awake()
	{
		// Starts disabled, so neither Update nor OnGUI runs until another component enables this
		// one.
		this.enabled = false;
	}

	// Update is called once per frame
	void Update()
	{
		// Escape returns to the main screen. This needs an HSPExample component on the same
		// GameObject, because GetComponent returns null otherwise.
		if (Input.GetKeyDown(KeyCode.Escape)) {
			GetComponent<HSPExample>().enabled = true;
			this.enabled = false;
		}
	}

	void OnGUI()
	{
		HSPGUI.PresetGUI();

		GUILayout.Space(10);
		GUILayout.BeginHorizontal();
		GUILayout.BeginVertical();

		// Touch drag scrolling reads only the first touch, and only while it is in the Moved
		// phase. For example, a finger moving up by 20 pixels raises scrollPosition.y by 20 for
		// that frame.
		if( Input.touchCount > 0 ) {
			if ( Input.GetTouch(0).phase == TouchPhase.Moved ) {
				scrollPosition.y += Input.GetTouch(0).deltaPosition.y;
			}
		}
		// MinWidth keeps the form column at least HSPGUI.MenuWidth wide. Every BeginScrollView and
		// BeginVertical here must be matched by an End call later in this method, or the layout
		// breaks.
		scrollPosition = GUILayout.BeginScrollView( scrollPosition, GUILayout.MinWidth( HSPGUI.MenuWidth ) );

		// Same effect as pressing Escape in Update.
		if (HSPGUI.Button("Back to main")) {
			GetComponent<HSPExample>().enabled = true;
			this.enabled = false;
		}

		GUILayout.Space(10);

		GUILayout.BeginVertical("Box");
		HSPGUI.LabelAndTextField("Member No[1]", ref proposeMemberNo1);
		HSPGUI.LabelAndTextField("Member No[2]", ref proposeMemberNo2);
		HSPGUI.LabelAndTextField("Member No[3]", ref proposeMemberNo3);
		// Only non-empty fields are parsed, and they are added in field order. For example, "12",
		// "" and "40" give the list [12, 40]. Text that is not a whole number, or that falls
		// outside the long range, makes Convert.ToInt64 throw before any request is sent.
		if (HSPGUI.Button("Propose\n mates")) {
			List<long> memberNos = new List<long>();
			if (false == string.IsNullOrEmpty(proposeMemberNo1)) {
				memberNos.Add(System.Convert.ToInt64(proposeMemberNo1));
			}
			if (false == string.IsNullOrEmpty(proposeMemberNo2)) {
				memberNos.Add(System.Convert.ToInt64(proposeMemberNo2));
			}
			if (false == string.IsNullOrEmpty(proposeMemberNo3)) {
				memberNos.Add(System.Convert.ToInt64(proposeMemberNo3));
			}
			// If every field is blank, no request is sent and the text area keeps its previous
			// contents.
			if (0 < memberNos.Count) {
				HSPAmigo.ProposeMates(memberNos, new CallbackAmigoRelationResult());
			}
		}
		GUILayout.EndVertical();

		GUILayout.BeginVertical("Box");
		HSPGUI.LabelAndTextField("Member No[1]", ref acceptMemberNo1);
		HSPGUI.LabelAndTextField("Member No[2]", ref acceptMemberNo2);
		// Same two-field pattern as the propose form. Results come back per member through
		// CallbackAmigoRelationResult.
		if (HSPGUI.Button("Accept\n mates")) {
			List<long> memberNos = new List<long>();
			if (false == string.IsNullOrEmpty(acceptMemberNo1)) {
				memberNos.Add(System.Convert.ToInt64(acceptMemberNo1));
			}
			if (false == string.IsNullOrEmpty(acceptMemberNo2)) {
				memberNos.Add(System.Convert.ToInt64(acceptMemberNo2));
			}
			if (0 < memberNos.Count) {
				HSPAmigo.AcceptMates(memberNos, new CallbackAmigoRelationResult());
			}
		}
		GUILayout.EndVertical();

		GUILayout.BeginVertical("Box");
		HSPGUI.LabelAndTextField("Member No[1]", ref rejectMemberNo1);
		HSPGUI.LabelAndTextField("Member No[2]", ref rejectMemberNo2);
		if (HSPGUI.Button("Reject\n mates")) {
			List<long> memberNos = new List<long>();
			if (false == string.IsNullOrEmpty(rejectMemberNo1)) {
				memberNos.Add(System.Convert.ToInt64(rejectMemberNo1));
			}
			if (false == string.IsNullOrEmpty(rejectMemberNo2)) {
				memberNos.Add(System.Convert.ToInt64(rejectMemberNo2));
			}
			if (0 < memberNos.Count) {
				HSPAmigo.RejectMates(memberNos, new CallbackAmigoRelationResult());
			}
		}
		GUILayout.EndVertical();

		GUILayout.BeginVertical("Box");
		HSPGUI.LabelAndTextField("Member No[1]", ref dismissMemberNo1);
		HSPGUI.LabelAndTextField("Member No[2]", ref dismissMemberNo2);
		// Dismiss, delete-proposal and block below all follow the same parse-then-send steps, and
		// each differs only in the HSPAmigo call it makes.
		if (HSPGUI.Button("Dismiss\n mates")) {
			List<long> memberNos = new List<long>();
			if (false == string.IsNullOrEmpty(dismissMemberNo1)) {
				memberNos.Add(System.Convert.ToInt64(dismissMemberNo1));
			}
			if (false == string.IsNullOrEmpty(dismissMemberNo2)) {
				memberNos.Add(System.Convert.ToInt64(dismissMemberNo2));
			}
			if (0 < memberNos.Count) {
				HSPAmigo.DismissMates(memberNos, new CallbackAmigoRelationResult());
			}
		}
		GUILayout.EndVertical();

		GUILayout.BeginVertical("Box");
		HSPGUI.LabelAndTextField("Member No[1]", ref deleteProposalMemberNo1);
		HSPGUI.LabelAndTextField("Member No[2]", ref deleteProposalMemberNo2);
		if (HSPGUI.Button("Delete mates\n proposal")) {
			List<long> memberNos = new List<long>();
			if (false == string.IsNullOrEmpty(deleteProposalMemberNo1)) {
				memberNos.Add(System.Convert.ToInt64(deleteProposalMemberNo1));
			}
			if (false == string.IsNullOrEmpty(deleteProposalMemberNo2)) {
				memberNos.Add(System.Convert.ToInt64(deleteProposalMemberNo2));
			}
			if (0 < memberNos.Count) {
				HSPAmigo.DeleteMatesProposal(memberNos, new CallbackAmigoRelationResult());
			}
		}
		GUILayout.EndVertical();

		GUILayout.BeginVertical("Box");
		HSPGUI.LabelAndTextField("Member No[1]", ref blockMemberNo1);
		HSPGUI.LabelAndTextField("Member No[2]", ref blockMemberNo2);
		if (HSPGUI.Button("Block\n mates")) {
			List<long> memberNos = new List<long>();
			if (false == string.IsNullOrEmpty(blockMemberNo1)) {
				memberNos.Add(System.Convert.ToInt64(blockMemberNo1));
			}
			if (false == string.IsNullOrEmpty(blockMemberNo2)) {
				memberNos.Add(System.Convert.ToInt64(blockMemberNo2));
			}
			if (0 < memberNos.Count) {
				HSPAmigo.BlockMates(memberNos, new CallbackAmigoRelationResult());
			}
		}
		GUILayout.EndVertical();

		GUILayout.BeginVertical("Box");
		// The options are rebuilt on every frame. Index 0 is FROM_ME and index 1 is TO_ME, and the
		// index is cast to ProposedType by its value.
		string[] proposedType = new string[] { "FROM_ME", "TO_ME" };
		selectedProposedType = HSPGUI.LabelAndSelectionGrid("PROPOSED", selectedProposedType, proposedType, 1, GUILayout.MaxWidth( Screen.width/2 ));
		// Only the count is requested here, so the reply arrives through CallbackAmigoMatesCount.
		if (HSPGUI.Button("Query Proposed\nMatesCount")) {
			HSPAmigo.ProposedType code = (HSPAmigo.ProposedType)selectedProposedType;
			HSPAmigo.QueryProposedMatesCount(code, new CallbackAmigoMatesCount());
		}
		GUILayout.EndVertical();

		GUILayout.BeginVertical("Box");
		string[] proposedType2 = new string[] { "FROM_ME", "TO_ME" };
		selectedProposedType2 = HSPGUI.LabelAndSelectionGrid("PROPOSED", selectedProposedType2, proposedType2, 1, GUILayout.MaxWidth( Screen.width/2 ));
		HSPGUI.LabelAndTextField("index", ref queryProposedMateIndex);
		HSPGUI.LabelAndTextField("count", ref queryProposedMateCount);
		if (HSPGUI.Button("Query\n ProposedMates")) {
			HSPAmigo.ProposedType code = (HSPAmigo.ProposedType)selectedProposedType2;
			// For example, an index of "5" with a blank count sends QueryProposedMates(code, 5,
			// 1).
			long index = 0;
			if (false == string.IsNullOrEmpty(queryProposedMateIndex)) {
				index = System.Convert.ToInt64(queryProposedMateIndex);
			}
			long count = 1;
			if (false == string.IsNullOrEmpty(queryProposedMateCount)) {
				count = System.Convert.ToInt64(queryProposedMateCount);
			}
			HSPAmigo.QueryProposedMates(code, index, count, new CallbackAmigoMates());
		}
		GUILayout.EndVertical();

		GUILayout.BeginVertical("Box");
		// Needs no input. The count is shown through CallbackAmigoMatesCount.
		if (HSPGUI.Button("Query\n AmigoMatesCount")) {
			HSPAmigo.QueryAmigoMatesCount(new CallbackAmigoMatesCount());
		}
		GUILayout.EndVertical();

		GUILayout.BeginVertical("Box");
		HSPGUI.LabelAndTextField("index", ref queryAmigoMateIndex);
		HSPGUI.LabelAndTextField("count", ref queryAmigoMateCount);
		if (HSPGUI.Button("Query\n AmigoMates")) {
			long index = 0;
			if (false == string.IsNullOrEmpty(queryAmigoMateIndex)) {
				index = System.Convert.ToInt64(queryAmigoMateIndex);
			}
			long count = 1;
			if (false == string.IsNullOrEmpty(queryAmigoMateCount)) {
				count = System.Convert.ToInt64(queryAmigoMateCount);
			}
			HSPAmigo.QueryAmigoMates(index, count, new CallbackAmigoMates());
		}
		GUILayout.EndVertical();

		GUILayout.BeginVertical("Box");
		// Reuses the mates-count callback, so the result is labelled "count" like the other count
		// queries.
		if (HSPGUI.Button("Query Blocking\nMemberCount")) {
			HSPAmigo.QueryAmigoBlockingMembersCount(new CallbackAmigoMatesCount());
		}
		GUILayout.EndVertical();

		GUILayout.BeginVertical("Box");
		HSPGUI.LabelAndTextField("index", ref queryAmigoBlockingMateIndex);
		HSPGUI.LabelAndTextField("count", ref queryAmigoBlockingMateCount);
		// Paged like the mate lists: blank index gives 0, blank count gives 1, and the member
		// numbers come back through CallbackAmigoMates.
		if (HSPGUI.Button("Query\n lockingMembers")) {
			long index = 0;
			if (false == string.IsNullOrEmpty(queryAmigoBlockingMateIndex)) {
				index = System.Convert.ToInt64(queryAmigoBlockingMateIndex);
			}
			long count = 1;
			if (false == string.IsNullOrEmpty(queryAmigoBlockingMateCount)) {
				count = System.Convert.ToInt64(queryAmigoBlockingMateCount);
			}
			HSPAmigo.QueryAmigoBlockingMembers(index, count, new CallbackAmigoMates());
		}
		GUILayout.EndVertical();

		GUILayout.BeginVertical("Box");
		HSPGUI.LabelAndTextField("Member No[1]", ref relationMemberNo1);
		HSPGUI.LabelAndTextField("Member No[2]", ref relationMemberNo2);
		// Unlike the relation-changing forms, this form replies with full relation records through
		// CallbackAmigoRelations.
		if (HSPGUI.Button("Query\n Relations")) {
			List<long> memberNos = new List<long>();
			if (false == string.IsNullOrEmpty(relationMemberNo1)) {
				memberNos.Add(System.Convert.ToInt64(relationMemberNo1));
			}
			if (false == string.IsNullOrEmpty(relationMemberNo2)) {
				memberNos.Add(System.Convert.ToInt64(relationMemberNo2));
			}
			if (0 < memberNos.Count) {
				HSPAmigo.QueryRelations(memberNos, new CallbackAmigoRelations());
			}
		}
		GUILayout.EndVertical();

		GUILayout.BeginVertical("Box");
		// ADD maps to index 0 and UPDATE to index 1, and the index is cast to SocialPointType.
		string[] setSocialType = new string[] { "ADD", "UPDATE" };
		selectedSocialPointType = HSPGUI.LabelAndSelectionGrid("PROPOSED", selectedSocialPointType, setSocialType, 1, GUILayout.MaxWidth( Screen.width/2 ));
		HSPGUI.LabelAndTextField("Member No", ref setSocialMemberNo);
		HSPGUI.LabelAndTextField("Social Point", ref setSocialPoint);
		if (HSPGUI.Button("Request\n SetSocialPoint")) {
			HSPAmigo.SocialPointType type = (HSPAmigo.SocialPointType)selectedSocialPointType;
			// Unlike the list forms, a blank member or point field does not stop the request: it
			// is sent as 0.
			long memberNo = 0;
			if (false == string.IsNullOrEmpty(setSocialMemberNo)) {
				memberNo = System.Convert.ToInt64(setSocialMemberNo);
			}
			long socialPoint = 0;
			if (false == string.IsNullOrEmpty(setSocialPoint)) {
				socialPoint = System.Convert.ToInt64(setSocialPoint);
			}
			HSPAmigo.RequestSetSocialPoint(type, memberNo, socialPoint, new CallbackAmigo());
		}
		GUILayout.EndVertical();

		GUILayout.BeginVertical("Box");
		HSPGUI.LabelAndTextField("Member No", ref socialMemberNo);
		if (HSPGUI.Button("Query\n SocialPoint")) {
			// A blank member field is sent as 0.
			long memberNo = 0;
			if (false == string.IsNullOrEmpty(socialMemberNo)) {
				memberNo = System.Convert.ToInt64(socialMemberNo);
			}
			HSPAmigo.QuerySocialPoint(memberNo, new CallbackAmigoQuerySocialPoint());
		}
		GUILayout.EndVertical();

		GUILayout.BeginVertical("Box");
		HSPGUI.LabelAndTextField("Member No", ref setExtraMemberNo);
		HSPGUI.LabelAndTextField("Extra Data", ref setExtraData);
		if (HSPGUI.Button("Request\n SetExtraData")) {
			long memberNo = 0;
			if (false == string.IsNullOrEmpty(setExtraMemberNo)) {
				memberNo = System.Convert.ToInt64(setExtraMemberNo);
			}
			// The extra-data text is passed unchanged, and an empty string is passed as well. Only
			// the member number is parsed.
			HSPAmigo.RequestSetExtraData(memberNo, setExtraData, new CallbackAmigo());
		}
		GUILayout.EndVertical();

		GUILayout.BeginVertical("Box");
		HSPGUI.LabelAndTextField("Member No", ref extraMemberNo);
		if (HSPGUI.Button("Query\n ExtraData")) {
			long memberNo = 0;
			if (false == string.IsNullOrEmpty(extraMemberNo)) {
				memberNo = System.Convert.ToInt64(extraMemberNo);
			}
			HSPAmigo.QueryExtraData(memberNo, new CallbackAmigoQueryExtraData());
		}
		GUILayout.EndVertical();

		GUILayout.BeginVertical("Box");
		HSPGUI.LabelAndTextField("Member No[1]", ref relationAllMemberNo1);
		HSPGUI.LabelAndTextField("Member No[2]", ref relationAllMemberNo2);
		// Takes the same input as Query Relations and uses the same display callback, but calls
		// QueryRelationsAll.
		if (HSPGUI.Button("Query\n RelationsAll")) {
			List<long> memberNos = new List<long>();
			if (false == string.IsNullOrEmpty(relationAllMemberNo1)) {
				memberNos.Add(System.Convert.ToInt64(relationAllMemberNo1));
			}
			if (false == string.IsNullOrEmpty(relationAllMemberNo2)) {
				memberNos.Add(System.Convert.ToInt64(relationAllMemberNo2));
			}
			if (0 < memberNos.Count) {
				HSPAmigo.QueryRelationsAll(memberNos, new CallbackAmigoRelations());
			}
		}
		GUILayout.EndVertical();

		GUILayout.BeginVertical("Box");
		HSPGUI.LabelAndTextField("Member No[1]", ref setFollowMemberNo1);
		HSPGUI.LabelAndTextField("Member No[2]", ref setFollowMemberNo2);
		// Follow requests reuse the relation-result callback, so each member's outcome is listed
		// separately.
		if (HSPGUI.Button("Request\n SetFollowers")) {
			List<long> memberNos = new List<long>();
			if (false == string.IsNullOrEmpty(setFollowMemberNo1)) {
				memberNos.Add(System.Convert.ToInt64(setFollowMemberNo1));
			}
			if (false == string.IsNullOrEmpty(setFollowMemberNo2)) {
				memberNos.Add(System.Convert.ToInt64(setFollowMemberNo2));
			}
			if (0 < memberNos.Count) {
				HSPAmigo.RequestSetFollowers(memberNos, new CallbackAmigoRelationResult());
			}
		}
		GUILayout.EndVertical();

		GUILayout.BeginVertical("Box");
		HSPGUI.LabelAndTextField("Member No[1]", ref dismissFollowMemberNo1);
		HSPGUI.LabelAndTextField("Member No[2]", ref dismissFollowMemberNo2);
		if (HSPGUI.Button("Dismiss\n Followers")) {
			List<long> memberNos = new List<long>();
			if (false == string.IsNullOrEmpty(dismissFollowMemberNo1)) {
				memberNos.Add(System.Convert.ToInt64(dismissFollowMemberNo1));
			}
			if (false == string.IsNullOrEmpty(dismissFollowMemberNo2)) {
				memberNos.Add(System.Convert.ToInt64(dismissFollowMemberNo2));
			}
			if (0 < memberNos.Count) {
				HSPAmigo.DismissFollowers(memberNos, new CallbackAmigoRelationResult());
			}
		}
		GUILayout.EndVertical();

		GUILayout.BeginVertical("Box");
		// Enum.GetNames returns names in order of their underlying values. Casting the chosen
		// index back to the enum therefore picks the matching member only when those values run 0,
		// 1, 2 and so on in step with their position.
		string[] followingType = System.Enum.GetNames(typeof(HSPAmigo.FollowingType));
		// Shown as a bare grid without a label, unlike the PROPOSED boxes.
		selectedFollowingType = HSPGUI.SelectionGrid(selectedFollowingType, followingType, 1, GUILayout.MaxWidth( Screen.width/2 ));
		if (HSPGUI.Button("Query\n FollowingCount")) {
			HSPAmigo.FollowingType code = (HSPAmigo.FollowingType)selectedFollowingType;
			HSPAmigo.QueryFollowingCount(code, new CallbackAmigoMatesCount());
		}
		GUILayout.EndVertical();

		GUILayout.BeginVertical("Box");
		string[] followingType2 = System.Enum.GetNames(typeof(HSPAmigo.FollowingType));
		selectedFollowingType2 = HSPGUI.SelectionGrid(selectedFollowingType2, followingType2, 1, GUILayout.MaxWidth( Screen.width/2 ));
		HSPGUI.LabelAndTextField("index", ref queryFollowingListIndex);
		HSPGUI.LabelAndTextField("count", ref queryFollowingListCount);
		if (HSPGUI.Button("Query\n FollowingList")) {
			// Same paging defaults as the other list queries, combined with the selected following
			// type.
			HSPAmigo.FollowingType code = (HSPAmigo.FollowingType)selectedFollowingType2;
			long index = 0;
			if (false == string.IsNullOrEmpty(queryFollowingListIndex)) {
				index = System.Convert.ToInt64(queryFollowingListIndex);
			}
			long count = 1;
			if (false == string.IsNullOrEmpty(queryFollowingListCount)) {
				count = System.Convert.ToInt64(queryFollowingListCount);
			}
			HSPAmigo.QueryFollowingList(code, index, count, new CallbackAmigoMates());
		}
		GUILayout.EndVertical();

		GUILayout.BeginVertical("Box");
		// The limit is shown through the generic count callback, labelled "count".
		if (HSPGUI.Button("Query\n MateLimitCount")) {
			HSPAmigo.QueryMatesLimitCount(new CallbackAmigoMatesCount());
		}
		GUILayout.EndVertical();

		GUILayout.BeginVertical("Box");
		HSPGUI.LabelAndTextField("Member No[1]", ref blockProposalMemberNo1);
		HSPGUI.LabelAndTextField("Member No[2]", ref blockProposalMemberNo2);
		// Block-proposal and cancel-block use the same member-list form and the relation-result
		// callback.
		if (HSPGUI.Button("Block\n ProposalMates")) {
			List<long> memberNos = new List<long>();
			if (false == string.IsNullOrEmpty(blockProposalMemberNo1)) {
				memberNos.Add(System.Convert.ToInt64(blockProposalMemberNo1));
			}
			if (false == string.IsNullOrEmpty(blockProposalMemberNo2)) {
				memberNos.Add(System.Convert.ToInt64(blockProposalMemberNo2));
			}
			if (0 < memberNos.Count) {
				HSPAmigo.BlockProposalMates(memberNos, new CallbackAmigoRelationResult());
			}
		}
		GUILayout.EndVertical();

		GUILayout.BeginVertical("Box");
		HSPGUI.LabelAndTextField("Member No[1]", ref cancelBlockMemberNo1);
		HSPGUI.LabelAndTextField("Member No[2]", ref cancelBlockMemberNo2);
		if (HSPGUI.Button("Cancel\n BlockMates")) {
			List<long> memberNos = new List<long>();
			if (false == string.IsNullOrEmpty(cancelBlockMemberNo1)) {
				memberNos.Add(System.Convert.ToInt64(cancelBlockMemberNo1));
			}
			if (false == string.IsNullOrEmpty(cancelBlockMemberNo2)) {
				memberNos.Add(System.Convert.ToInt64(cancelBlockMemberNo2));
			}
			if (0 < memberNos.Count) {
				HSPAmigo.CancelBlockMates(memberNos, new CallbackAmigoRelationResult());
			}
		}
		GUILayout.EndVertical();

		GUILayout.BeginVertical("Box");
		HSPGUI.LabelAndTextField("Member No[1]", ref autoAddMemberNo1);
		HSPGUI.LabelAndTextField("Member No[2]", ref autoAddMemberNo2);
		// This request uses the plain CallbackAmigo, so the text area shows only the call's
		// status, with no per-member results.
		if (HSPGUI.Button("Request\n AutoAddMates")) {
			List<long> memberNos = new List<long>();
			if (false == string.IsNullOrEmpty(autoAddMemberNo1)) {
				memberNos.Add(System.Convert.ToInt64(autoAddMemberNo1));
			}
			if (false == string.IsNullOrEmpty(autoAddMemberNo2)) {
				memberNos.Add(System.Convert.ToInt64(autoAddMemberNo2));
			}
			if (0 < memberNos.Count) {
				HSPAmigo.RequestAutoAddMates(memberNos, new CallbackAmigo());
			}
		}
		GUILayout.EndVertical();

		// Closes the scroll view and the left column, then opens the right column for the response
		// text.
		GUILayout.EndScrollView();

		GUILayout.EndVertical();
		GUILayout.BeginVertical();

		// Reserves half the screen width and the full screen height. The string returned by
		// GUI.TextArea is discarded, so any edit typed into it is replaced by textString on the
		// next frame.
		Rect r = GUILayoutUtility.GetRect(Screen.width/2, Screen.height);
		GUI.TextArea(r, textString);

		GUILayout.EndVertical();
		GUILayout.EndHorizontal();

		// Pairs with the PresetGUI call at the start of OnGUI and runs once the layout is closed.
		HSPGUI.RestoreGUI();
	}

	/// <summary>
	/// Receives results for requests that change relations with several members. The status line
	/// replaces the previous text, and on success one Member No / Result pair is appended per
	/// entry.
	/// </summary>
	public class CallbackAmigoRelationResult : HSPAmigo.HSPAmigoRelationResultCB
	{
		public void OnReceive(List<HSPAmigo.HSPAmigoRelationResult> relationResultList, HSPResult result)
		{
			textString = HSPExampleUtil.GetDisplayHSPResult(result);

			// The list is read only on success, so a failed call shows only its status.
			if (result.IsSuccess()) {
				textString += HSPExampleUtil.GetDisplayCallbackResult("Total count", relationResultList.Count);
				foreach (HSPAmigo.HSPAmigoRelationResult data in relationResultList) {
					textString += HSPExampleUtil.GetDisplayCallbackResult("Member No", data.MemberNo);
					textString += HSPExampleUtil.GetDisplayCallbackResult("Result", data.Result);
					textString += "\n";
				}
			}
		}
	}

	/// <summary>
	/// Shared by every count-style query: mates, proposed mates, blocking members, following and
	/// mate limit. Shows the status and, on success, the count.
	/// </summary>
	public class CallbackAmigoMatesCount : HSPAmigo.HSPAmigoMatesCountCB
	{
		public void OnReceive(long count, HSPResult result)
		{
			textString = HSPExampleUtil.GetDisplayHSPResult(result);

			if (result.IsSuccess()) {
				textString += HSPExampleUtil.GetDisplayCallbackResult("count", count);
			}
		}
	}

	/// <summary>
	/// Shared by the paged list queries. On success it appends the number of returned members and
	/// then each member number on its own line.
	/// </summary>
	public class CallbackAmigoMates : HSPAmigo.HSPAmigoMatesCB
	{
		public void OnReceive(List<long> memberNos, HSPResult result)
		{
			textString = HSPExampleUtil.GetDisplayHSPResult(result);

			if (result.IsSuccess()) {
				textString += HSPExampleUtil.GetDisplayCallbackResult("member count", memberNos.Count);
				foreach (long no in memberNos) {
					textString += HSPExampleUtil.GetDisplayCallbackResult("Member No", no);
					textString += "\n";
				}
			}
		}
	}

	/// <summary>
	/// Used by both relation queries. For each record it appends seven labelled fields, reading the
	/// group id from the GroudId property as named.
	/// </summary>
	public class CallbackAmigoRelations : HSPAmigo.HSPAmigoRelationsCB
	{
		public void OnReceive(List<HSPAmigo.HSPAmigoRelationInfo> relationInfos, HSPResult result)
		{
			textString = HSPExampleUtil.GetDisplayHSPResult(result);

			if (result.IsSuccess()) {
				textString += HSPExampleUtil.GetDisplayCallbackResult("Total count", relationInfos.Count);
				foreach (HSPAmigo.HSPAmigoRelationInfo data in relationInfos) {
					textString += HSPExampleUtil.GetDisplayCallbackResult("Group Id", data.GroudId);
					textString += HSPExampleUtil.GetDisplayCallbackResult("Member No", data.MemberNo);
					textString += HSPExampleUtil.GetDisplayCallbackResult("Opponent Member No", data.OpponentMemberNo);
					textString += HSPExampleUtil.GetDisplayCallbackResult("RelationCode", data.Code);
					textString += HSPExampleUtil.GetDisplayCallbackResult("SocialPoint", data.SocialPoint);
					textString += HSPExampleUtil.GetDisplayCallbackResult("ExtraData", data.ExtraData);
					textString += HSPExampleUtil.GetDisplayCallbackResult("RegDate", data.RegDate);
					textString += "\n";
				}
			}
		}
	}

	/// <summary>
	/// Used where only success or failure is reported: setting social points, setting extra data
	/// and auto-adding mates.
	/// </summary>
	public class CallbackAmigo : HSPAmigo.HSPAmigoCB
	{
		public void OnResult(HSPResult result)
		{
			textString = HSPExampleUtil.GetDisplayHSPResult(result);
		}
	}

	/// <summary>
	/// Shows the queried member's social point, but only when the call succeeds.
	/// </summary>
	public class CallbackAmigoQuerySocialPoint : HSPAmigo.HSPAmigoQuerySocialPointCB
	{
		public void OnReceive(long socialPoint, HSPResult result)
		{
			textString = HSPExampleUtil.GetDisplayHSPResult(result);

			if (result.IsSuccess()) {
				textString += HSPExampleUtil.GetDisplayCallbackResult("Social Point", socialPoint);
			}
		}
	}

	/// <summary>
	/// Appends the returned extra-data string under the status when the call succeeds.
	/// </summary>
	public class CallbackAmigoQueryExtraData : HSPAmigo.HSPAmigoQueryExtraDataCB
	{
		public void OnReceive(string extraData, HSPResult result)
		{
			textString = HSPExampleUtil.GetDisplayHSPResult(result);

			if (result.IsSuccess()) {
				textString += HSPExampleUtil.GetDisplayCallbackResult("Extra Data", extraData);
			}
		}
	}
}
