/// <summary>
/// Scene-independent loader object. It lives across scene loads like every MonoSingleton and is
/// destroyed when the connection is lost and the game goes back to GameStartScene.
/// </summary>
public class BaseLoader : MonoSingleton<BaseLoader>
{
}
