/// <summary>
/// Delegate signatures for variadic, link (returns bool) and trail callbacks.
/// </summary>
public delegate void GalvelioEvent(params object[] param);

public delegate bool GalvelioLinkEvent(bool state);

public delegate void GalvelioTrailEvent(bool state);
