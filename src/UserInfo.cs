/// <summary>
/// The player's coins and upgrade levels, stored as one record.
/// </summary>
public class UserInfo : Model
{
    public int Coin { get; set; }

    public int GunLevel { get; set; }

    public int ArmorLevel { get; set; }

    public int DronLevel { get; set; }
}
