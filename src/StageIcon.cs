/*
 * A stage button that holds its number; selecting any stage opens the upgrade screen.
 */
using System;
using UnityEngine;

[Serializable]
public class StageData
{
    public int Number;
}

public class StageIcon : MonoBehaviour
{
    public StageData Data;

    public void Select()
    {
        UIController.Instance.SwitchScreen<UpgradeScreen>();
    }
}
