/*
 * The leaderboard popup. A player who is not registered sees the nickname panel first. Once
 * registration succeeds, the panel hides and the ranks load. Each rank from the service is copied
 * into a RankInfo row for the scrolling list.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

public class RankingPopup : UI.Popup
{
    public GameObject nicknamePanel;
    public InputField nicknameInput;
    public LoopVerticalScrollRect scroll;

    public override void OnShow(params object[] data)
    {
        bool registered = Service<LeaderboardService>.Instance.IsRegistered();
        nicknamePanel.SetActive(!registered);
        if (registered)
        {
            LoadRanks();
        }
    }

    public void Register()
    {
        // The panel hides only in the success callback, so a failed registration leaves it open.
        new RegisterAction { Nickname = nicknameInput.text }.Execute(() =>
        {
            nicknamePanel.SetActive(false);
            LoadRanks();
        });
    }

    private void LoadRanks()
    {
        Service<LeaderboardService>.Instance.GetRanks(1, 0, response =>
        {
            scroll.SetList(response.Ranks.Select(x => new RankInfo { Name = x.Name, Score = x.Score, Position = x.Position }).ToList());
        });
    }
}
