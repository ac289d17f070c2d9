/*
 * Fills a row's three text fields from a RankInfo passed in as an object. Null input leaves the
 * row as it was.
 */
using UnityEngine;
using UnityEngine.UI;
using Google.Protobuf;

public class RankElement : MonoBehaviour 
{
	public Text Position;
	public Text Name;
	public Text Score;

	private void ScrollCellIndex(int idx)
	{

	}

	private void ScrollCellContent(object obj)
	{
		if (obj != null)
		{
			var rankInfo = (RankInfo) obj;

			Position.text = rankInfo.Position.ToString();
			Name.text = rankInfo.Name;
			Score.text = rankInfo.Score.ToString();
		}
	}
}
