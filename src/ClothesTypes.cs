/*
 * Inspector entry grouping named clothing objects with a default index.
 */
using System;
using UnityEngine;

[Serializable]
public class ClothesTypes
{
    public string name;
    public int defaultID;
    public GameObject[] clothes;
}
