/*
 * Four callback delegate types; two take no arguments, two take one.
 */
using UnityEngine;

public delegate void UserHitRetrieved(UserHit data);
public delegate void RewardedCallback();
public delegate void RewardedCloseCallback();
public delegate void RequestResponse(string response);
