/// <summary>
/// Void callbacks taking no arguments; this one and ClickNoBtn below share the same signature.
/// </summary>
public delegate void ClickYesBtn();
public delegate void ClickNoBtn();
