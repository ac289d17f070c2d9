/// <summary>
/// Sound key names, each equal to its constant's name.
/// </summary>
public static class SoundDefine
{
    public const string hangarUpdate = "hangarUpdate";
}
