/*
 * Serializable so Unity can store and edit this garage prefab entry.
 */
using System;
using UnityEngine;

[Serializable]
public class GarageCarList  {
    public GameObject garagePrefab;
}
