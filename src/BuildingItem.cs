/*
 * Serializable data holder that pairs a Unity GameObject with an eBuilding value and holds no
 * logic.
 */
using System;

using UnityEngine;

#pragma warning disable 0162
#pragma warning disable 0164
#pragma warning disable 0219
#pragma warning disable 0414

[Serializable]
public class BuildingItem
{
    public GameObject obj;
    
    public eBuilding type;
    
    public Manifest m;
}
