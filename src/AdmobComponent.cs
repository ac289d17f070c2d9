/*
 * Unity component base holding per-platform ad unit ids; subclasses read the trimmed Android id.
 */
using UnityEngine;

public class AdmobComponent : MonoBehaviour
{
    public string iOSUnitId;
    public string AdrUnitId;

    protected string GetUnitId()
    {
        AdUtil.Trim(ref iOSUnitId);
        AdUtil.Trim(ref AdrUnitId);
        return AdrUnitId;
    }
}
