using UnityEngine;
using Xunit;

// J1: the start, from GameStartScene through the splash and the login to the territory.
public class StartTests
{
	[Fact]
	public void ReturningPlayerTouchesToStartAndReachesTheTerritory()
	{
		TestGame.ToLoginScreen();
		string id = Util.GetUniqueID();
		if (TestGame.Server.Players.Find(id) == null)
			TestGame.Server.Players.Create(id, "Returning").TutorialGrade = 12;

		TestGame.Find<Login>().ClickPressTouch();
		TestGame.RunUntil(() => ClassSingleton<BuildingManger>.Instance._IsInit && TestGame.Find<LoadingSceneMain>() == null, 60, "the territory");

		// the buildings are the server's structures: a castle, a builder, a farm...
		Assert.Equal(1, ClassSingleton<BuildingManger>.Instance.GetTypeCount((int)Constant.STRUCTURE_TYPE.CASTLE));
		Assert.Equal(1, ClassSingleton<BuildingManger>.Instance.GetTypeCount((int)Constant.STRUCTURE_TYPE.TYPE_FARM));
		Assert.Equal("Returning", GSingleton<UserManager>.UniqueInstance.UserInfo.StrGameName);
	}
}
