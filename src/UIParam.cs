/// <summary>
/// Base of the values a window or popup gets in Open. It carries nothing itself: each window casts
/// it to the param class it expects, and a window that needs nothing is opened with null.
/// </summary>
public class UIParam
{
}
