/// <summary>
/// The two ways connecting can fail: refused or timed out.
/// </summary>
public enum ConnectError
{
    ConnectFailed,
    Timeout
}
