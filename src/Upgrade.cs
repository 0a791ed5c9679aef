using System;
using UnityEngine;

/// <summary>
/// One node of the upgrade tree: the unit it makes, its sugar cost, whether it is locked, and the
/// unit's prefab. The prefab is not saved; UpgradeManager links it again after loading.
/// </summary>
[Serializable]
public class Upgrade
{
    public UnitNames Identifier;
    public int Cost;
    public bool IsLocked;
    [LitJson.JsonIgnore]
    public GameObject Prefab;
}
