/*
 * Declares five delegate types, each taking no arguments and returning nothing.
 */
using UnityEngine;
using UnityEngine.Events;

public delegate void AdLoaded();
public delegate void AdFailed();
public delegate void AdRequested();
public delegate void AdShown();
public delegate void InterstitialShownInlineCallback();
