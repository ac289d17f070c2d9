/// <summary>
/// The game server's base address; the console host can override it with --server.
/// </summary>
public static class Constants
{
    public static string ServerUrl = "http://127.0.0.1:5080";
}
