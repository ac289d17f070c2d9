/// <summary>
/// Declares no members beyond those it gets from MonoReference.
/// </summary>
public class PlayerController : MonoReference<PlayerController>
{
}
