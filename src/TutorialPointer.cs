/*
 * A tutorial pointer placed on the target object when shown, with its rotation cleared. Translate
 * nudges it in local space and returns it for chaining; SetRotate sets its z angle.
 */
using UnityEngine;

public class TutorialPointer : UI.Element
{
    public override void OnShow(params object[] data)
    {
        var target = (GameObject)data[0];
        transform.position = target.transform.position;
        transform.eulerAngles = Vector3.zero;
    }

    public TutorialPointer Translate(float x, float y)
    {
        transform.localPosition += new Vector3(x, y, 0);
        return this;
    }

    public void SetRotate(float degrees)
    {
        transform.localEulerAngles = new Vector3(0, 0, degrees);
    }
}
