/// <summary>
/// Memory keeps a model type's whole table in ModelInfo.Cache; None reads the file on every get.
/// </summary>
public enum DataCacheType
{
    None,
    Memory
}
