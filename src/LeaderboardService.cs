/*
 * Keeps the player's numeric id in PlayerPrefs as a string. It uses that id to fetch ranks for a
 * score through a cached API request. It also posts scores, but only once the id is positive.
 */
using System;
using Google.Protobuf;
using UnityEngine;

public class LeaderboardService : Service<LeaderboardService>
{
	private ApiCache _apiCache = new ApiCache();
	
	public LeaderboardService()
	{
	}

	public long PlayerId
	{
		get
		{
			long playerId = 0;

			if (PlayerPrefs.HasKey("PlayerId"))
			{
				string playerIdText = PlayerPrefs.GetString("PlayerId");
				// A missing key or unparsable text leaves playerId at 0, which IsRegistered reads
				// as not registered.
				long.TryParse(playerIdText, out playerId);
			}

			return playerId;
		}

		set { PlayerPrefs.SetString("PlayerId", value.ToString()); }
	}

	public bool IsRegistered()
	{
		return PlayerId > 0;
	}

	public void GetRanks(long leaderboardId, int score, Action<GetRanksResponseProto> onSuccess)
	{
		var request = new GetRanksRequestProto
        {
            LeaderboardId = leaderboardId,
            PlayerId = PlayerId,
			Score = score
        };

        // GetRanks sends PlayerId without checking registration, so an unregistered player sends
        // 0.
        _apiCache.Request<GetRanksResponseProto>("/GetRanksProto", request, onSuccess, 30f);
	}

	public void PostScore(long leaderboardId, int score)
	{
		// A zero or negative id posts nothing.
		if (IsRegistered())
		{
			var request = new PostScoreRequest
			{
				PlayerId = PlayerId,
				LeaderboardId = leaderboardId,
				Score = score
			};

			request.SetRequestInBackground(true);
			request.Request(null, null);
		}
	}
}
