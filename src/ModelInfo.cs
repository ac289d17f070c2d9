/*
 * Holds a model type, its cache type and an initially empty string-keyed model cache.
 */
using System.Collections.Generic;

public class ModelInfo
{
    public ModelInfo()
    {
        Cache = new Dictionary<string, Model>();
    }

    public System.Type ModelType { get; set; }

    public DataCacheType CacheType { get; set; }

    public Dictionary<string, Model> Cache { get; private set; }
}
