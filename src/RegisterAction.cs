/// <summary>
/// Fails with a localized message when the nickname is empty. Otherwise it sends a registration
/// request and stores the returned id before reporting success.
/// </summary>
public class RegisterAction : UserAction
{
	public RegisterAction()
	{
	}

	public string Nickname { get; set; }

	protected override void OnExecute()
	{
		if (string.IsNullOrEmpty(Nickname))
		{
			Error(Service<Localize>.Instance.Get("NICKNAME_EMPTY"));
		}
		else
		{
			var request = new RegisterRequest
			{
				Name = Nickname
			};

			request.Request<RegisterResponse>(response =>
			{
				Service<LeaderboardService>.Instance.PlayerId = response.PlayerId;
				Success();
			}, null);
		}
	}
}
