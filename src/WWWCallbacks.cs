/*
 * Four callback delegate types; three have optional parameters that callers may omit.
 */
using UnityEngine;

public delegate void VoidCallback();
public delegate void WWWCallBack(string RequestedString = "");
public delegate void WWWCallBackTexture(Texture2D RequestedString = null);
public delegate void WWWErrorCallBack(string RequestedString = "");
