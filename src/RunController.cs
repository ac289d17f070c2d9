/// <summary>
/// Empty auto-created singleton; reading Instance spawns a persistent GameObject for it.
/// </summary>
public class RunController : AutoCreateInstance<RunController> {

}
