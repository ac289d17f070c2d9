/// <summary>
/// Model adds the string Id that DataBatch records for each action.
/// </summary>
public class BaseModel
{
    public BaseModel()
    {
    }
}

public class Model : BaseModel
{
    public Model() : base()
    {
    }

    public string Id { get; set; }
}
