/// <summary>
/// Registration reply carrying the player id that RegisterAction stores.
/// </summary>
public class RegisterResponse : ApiResponse
{
	public RegisterResponse()
	{
	}

	public long PlayerId { get; set; }
}
