/// <summary>
/// Callback type that takes no arguments and returns nothing.
/// </summary>
public delegate void AdUnitReady();
