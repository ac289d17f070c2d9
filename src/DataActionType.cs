/// <summary>
/// Whether a data action writes a model or removes it by id.
/// </summary>
public enum DataActionType
{
    Put,
    Delete
}
