/// <summary>
/// The training building the TRAINING_HERO window works for.
/// </summary>
public class TrainingHeroWindowParam : UIParam
{
	public BuildingObject BuildingObject;
}
