/// <summary>
/// Callback with one argument, as the ad helpers report ready and played results.
/// </summary>
public delegate void Callback<T>(T arg);
