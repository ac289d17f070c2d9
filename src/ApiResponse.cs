/// <summary>
/// Reply model carrying the Error code; ApiRequest treats zero as success.
/// </summary>
public class ApiResponse : BaseModel
{
    public int Error { get; set; }
}
