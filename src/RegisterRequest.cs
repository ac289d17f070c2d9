/*
 * Registration request to /Register with a name and an avatar number.
 */
using Google.Protobuf;

public class RegisterRequest : ApiRequest
{
	public RegisterRequest()
	{
	}

	public string Name { get; set; }

	public int Avatar { get; set; }

	public override string GetUrl()
	{
		return "/Register";
	}
}
