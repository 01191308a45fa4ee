/*
 * Maps front-end pages to scene names and starts a fade to the chosen scene. A change is refused
 * while bundles for the next level are still missing, or while an earlier change is in progress.
 * Cached resources are released before either check.
 */
using UnityEngine;

public class FE_GUI {
	
	public static bool isChangeingPage = false;
	
	public delegate void GeneralDelegate();
	
	/// <summary>
	/// Returns null for any page value without a case here.
	/// </summary>
	public static string GetSceneName(PAGES page)
	{
		switch(page)
		{
		case PAGES.MainMenu:
			return "FE_Mainmenu";
		
		case PAGES.PlayMenu:
			return "FE_MainmenuPlay";
		
		case PAGES.StorePage:
			return "FE_FangStore";
		
		case PAGES.LeaderboardPage:
			return "FE_LeaderBoard";
		
		case PAGES.LairPage:
			return "FE_MyLair";
		
		case PAGES.SettingPage:
			return "FE_Option";
		
		case PAGES.LevelPage:
			return "FE_MainMap";
		
		case PAGES.LoadingPage:
			return "FE_Loading";
		
		case PAGES.StoryEndPage:
			return "FE_StoryEnd";
		
		case PAGES.UpgradePage:
			return "FE_Upgrade";

		case PAGES.BootUpPage:
			return "FE_Bootup";
			
		}
		
		return null;
	}
	
	public static bool ChangePage(FadeInOut fadeObj, PAGES page)
	{
		Resources.UnloadUnusedAssets();
		ReferenceToLoadedBundleInGame.DestoryCurrentInstance();
		ObjectResourceLoader.DestoryCurrentInstance();
		// Only the loading page checks bundles. Survival mode checks the level from
		// survivalUnlockAfterLevel instead of the current night index.
		if(page == PAGES.LoadingPage)
		{
			int nextLevelIndex= GameConfiguration.nightIndexGlobal;
			if(GameConfiguration.isSurvivalMode)
			{
				nextLevelIndex = SharedDataBase.Instance.levelData.survivalUnlockAfterLevel;
			}
				
			if(!AssetBundlesUtility.CheckHaveAllBundlesForLevel(nextLevelIndex))
			{
				Debug.LogWarning("asset bundle is still downloading now");
				return false;
			}
		}
		
		// This method only sets the flag. While it stays true, every later call returns false
		// without fading.
		if(!isChangeingPage)
		{
			isChangeingPage = true;
			fadeObj.FadeOut(GetSceneName(page));

			GameConfiguration.isPauseGame = false;
			return true;
		}
		return false;
	}
	
	public enum PAGES
	{
		MainMenu,
		PlayMenu,
		StorePage,
		LeaderboardPage,
		LairPage,
		SettingPage,
		LevelPage,
		LoadingPage,
		StoryEndPage,
		UpgradePage,
		BootUpPage
	}
}
