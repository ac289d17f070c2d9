/// <summary>
/// Rank entry with a name and score under short keys, plus a position.
/// </summary>
public class RankInfo : BaseModel 
{
	[KeyName("N")]
	public string Name { get; set; }

	[KeyName("S")]
	public long Score { get; set; }

	public int Position;
}
