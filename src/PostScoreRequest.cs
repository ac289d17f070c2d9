/// <summary>
/// Request to the /PostScore path carrying the player, leaderboard and score.
/// </summary>
public class PostScoreRequest : ApiRequest
{
	public PostScoreRequest()
	{
	}

	public long PlayerId { get; set; }
	public long LeaderboardId { get; set; } 
	public int Score { get; set; }

	public override string GetUrl()
	{
		return "/PostScore";
	}
}
