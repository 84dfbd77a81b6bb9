/*
 * Boots the game to its main screen and checks what setup leaves behind: the main screen showing
 * in the FrontGarden level, each facade singleton being the very object FacadeManager holds under
 * its path, and placeholder data reaching the avatar hair mesh, a localisation string and the game
 * mode.
 */
using TorroNor;
using UnityEngine;
using Xunit;

/// <summary>The game boots through the example's setup to the main menu.</summary>
public class BootTests : GameTest
{
	[Fact]
	public void BootShowsTheMainScreenWithTheFacadesRegistered()
	{
		GameSetup.Boot();

		Assert.True(GameSetup.RunUntilMainScreen());
		Assert.True(Facades<ScreenFacade>.Instance.isShowing("mainScreen"));
		Assert.Equal("FrontGarden", Application.loadedLevelName);

		FacadeManager facades = FacadeManager.Instance;
		// Assert.Same checks identity, so a second instance registered in place of the singleton
		// fails here.
		Assert.Same(facades.getItem("facades.screenFacade"), Facades<ScreenFacade>.Instance);
		Assert.Same(facades.getItem("facades.audioFacade"), Facades<AudioFacade>.Instance);
		Assert.Same(facades.getItem("facades.gameSceneFacade"), Facades<FriendsGameSceneFacade>.Instance);
		Assert.Same(facades.getItem("facades.gameData.avatarDataFacade"), Facades<AvatarFacade>.Instance);
		Assert.Same(facades.getItem("facades.cutSceneFacade"), Facades<CutSceneFacade>.Instance);
		Assert.Same(facades.getItem("facades.gameData.apparelFacade"), Facades<ApparelFacade>.Instance);
		Assert.Same(facades.getItem("facades.gameData.carouselFacade"), Facades<CarouselFacade>.Instance);
		Assert.Same(facades.getItem("facades.webServiceFacade"), Facades<WebServiceFacade>.Instance);

		// The placeholder art reached the places lookUp files it in.
		Assert.Equal("H_01", Facades<AvatarFacade>.Instance["Default"].Hair.mesh.name);
		Assert.Equal("Dress like...", facades.getItem("localisation.dressUp.compareHeading").Value.String);
		Assert.Equal("menu", Facades<FriendsGameSceneFacade>.Instance.GameMode);
	}
}
