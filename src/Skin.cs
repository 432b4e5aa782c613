/*
 * Inspector entry pairing a name, a skinned mesh renderer and a hidden index.
 */
using System;
using UnityEngine;

[Serializable]
public class Skin
{
    public string name;
    public SkinnedMeshRenderer skinnedMeshRenderer;
    [HideInInspector]
    public int currentIndex;
}
