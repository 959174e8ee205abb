/*
 * Checks the menu's ranking window against leaderboard entries seeded through Steamworks test
 * hooks. Upload posts a local score, Search walks the menu to a board and a search type, and Rows
 * turns the shown list into "rank name score" strings for comparison.
 */
using System.Linq;
using Steamworks;
using UnityEngine;
using Xunit;

public class RankingTests : MenuSceneTest
{
	/// <summary>Uploads the local score the way the score menu does: find the board, then keep-best upload.</summary>
	static void Upload(string board, int score)
	{
		var rankings = SteamRankingsManager.Instance;
		rankings.FindLeaderboard(board, RecordType.Mission);
		EngineLoop.Step(2);
		// FindLeaderboard fills mission_Leaderboard, which is read here only after two steps. Two
		// more steps then follow the upload.
		rankings.SetScore(rankings.mission_Leaderboard, score);
		EngineLoop.Step(2);
	}

	static string[] Rows(RankingWindowViewModel board)
	{
		return board.ViewReference.ListItem.Select(i => i.RankingText + " " + i.NameText + " " + i.Score).ToArray();
	}

	/// <summary>From the mission list: mission 1 → Easy → the search type `type` steps down → search.</summary>
	static RankingWindowViewModel Search(int type)
	{
		var board = Find<RankingWindowViewModel>();
		Press("S");
		Press("Return");
		Press("Return");
		// type is the number of S presses in the search-type list. In the tests below, 0 gives
		// "Top 100" and 1 gives "My rank".
		for (int i = 0; i < type; i++) { Press("S"); }
		Press("Return");
		Press("Return");
		EngineLoop.Step(90);
		return board;
	}

	[Fact]
	public void UploadedScoresAreRankedOnTheBoard()
	{
		SteamUserStats.AddEntryForTest("Easy_Stage1", 11, "Alice", 5000);
		SteamUserStats.AddEntryForTest("Easy_Stage1", 12, "Bob", 3000);
		LoadMenu();
		Upload("Easy_Stage1", 4000);
		Upload("Easy_Stage1", 2000);
		// The upload keeps the best score, so 2000 after 4000 changes nothing and no change is
		// flagged.
		Assert.False(SteamRankingsManager.Instance.IsScoreChangedFlag);

		Choose(OperationsHeadquartersMenu.Ranking);
		Assert.True(Find<RankingMissionSelectViewModel>().ViewReference.IsOpen);
		var board = Search(0);
		// The uploaded 4000 ranks between the seeded 5000 and 3000, under the local name Player.
		Assert.Equal(new[] { "1 Alice 5000", "2 Player 4000", "3 Bob 3000" }, Rows(board));
		Assert.Equal("", board.ViewReference.InfoText);
		Assert.Equal("Top 100", board.ViewReference.RankingTypeText);
		Assert.Equal("Top 100", TextOf<RankingHeaderRankingTypeTextView>());
		var shown = Object.FindObjectsOfType<RankingWindowItemView>().Where(r => r.NameText.text != "").OrderBy(r => r.Index);
		Assert.Equal(new[] { "Alice", "Player", "Bob" }, shown.Select(r => r.NameText.text));
	}

	[Fact]
	public void AroundTheUserAndAmongFriends()
	{
		// Seeds 200 users scoring 100000 - 2i, so the first has 99998 and the last 99600.
		for (int i = 1; i <= 200; i++) { SteamUserStats.AddEntryForTest("Easy_Stage1", (ulong)i, "U" + i, 100000 - 2 * i); }
		LoadMenu();
		// 99761 falls between the 119th (99762) and the 120th (99760), so the local user ranks
		// 120.
		Upload("Easy_Stage1", 99761);
		Choose(OperationsHeadquartersMenu.Ranking);

		var board = Search(1);
		Assert.Equal(100, board.ViewReference.ListItemCount);
		// The 100 rows around rank 120 start at rank 71: 49 above the user and 50 below. The 71st
		// seeded user has 100000 - 142 = 99858.
		Assert.Equal("71 U71 99858", Rows(board)[0]);
		Assert.Equal("My rank", board.ViewReference.RankingTypeText);

		Press("Escape");
		Press("S");
		Press("Return");
		Press("Return");
		EngineLoop.Step(90);
		// The next search type lists only the local user, at rank 120.
		Assert.Equal(new[] { "120 Player 99761" }, Rows(board));
	}

	[Fact]
	public void AnEmptyBoardOrAnOfflineUserShowsAMessage()
	{
		LoadMenu();
		Choose(OperationsHeadquartersMenu.Ranking);
		var board = Search(2);
		Assert.Empty(Rows(board));
		Assert.Equal("No ranking data", board.ViewReference.InfoText);
		Assert.Equal("No ranking data", TextOf<RankingWindowInfoTextView>());

		Press("Escape");
		// With the persona offline, the search fails and shows a different message from the
		// empty-board one.
		SteamFriends.SetPersonaStateForTest(EPersonaState.k_EPersonaStateOffline);
		Press("Return");
		Press("Return");
		EngineLoop.Step(90);
		Assert.Equal("Could not get the ranking", board.ViewReference.InfoText);
	}
}
