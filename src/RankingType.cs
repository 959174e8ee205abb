/// <summary>
/// ランキングの種類.
/// </summary>
public enum RankingType
{
	/// <summary>
	/// dummy_board_0 is 0, outside every difficulty block.
	/// </summary>
	dummy_board_0 = 0,

	/// <summary>
	/// Each value is difficulty × 100 + stage: the hundreds digit picks the difficulty, from Easy 1
	/// to Hell 6, and the last digits are 0 for the total board or the stage number 1 to 6; for
	/// example Hard_Stage4 = 3 × 100 + 4 = 304.
	/// </summary>
	Easy_Total = 100,
	Easy_Stage1 = 101,
	Easy_Stage2 = 102,
	Easy_Stage3 = 103,
	Easy_Stage4 = 104,
	Easy_Stage5 = 105,
	Easy_Stage6 = 106,

	Normal_Total = 200,
	Normal_Stage1 = 201,
	Normal_Stage2 = 202,
	Normal_Stage3 = 203,
	Normal_Stage4 = 204,
	Normal_Stage5 = 205,
	Normal_Stage6 = 206,

	Hard_Total = 300,
	Hard_Stage1 = 301,
	Hard_Stage2 = 302,
	Hard_Stage3 = 303,
	Hard_Stage4 = 304,
	Hard_Stage5 = 305,
	Hard_Stage6 = 306,

	Hardest_Total = 400,
	Hardest_Stage1 = 401,
	Hardest_Stage2 = 402,
	Hardest_Stage3 = 403,
	Hardest_Stage4 = 404,
	Hardest_Stage5 = 405,
	Hardest_Stage6 = 406,

	Inferno_Total = 500,
	Inferno_Stage1 = 501,
	Inferno_Stage2 = 502,
	Inferno_Stage3 = 503,
	Inferno_Stage4 = 504,
	Inferno_Stage5 = 505,
	Inferno_Stage6 = 506,

	Hell_Total = 600,
	Hell_Stage1 = 601,
	Hell_Stage2 = 602,
	Hell_Stage3 = 603,
	Hell_Stage4 = 604,
	Hell_Stage5 = 605,
	Hell_Stage6 = 606,
};
