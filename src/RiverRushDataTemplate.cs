/// <summary>
/// The save data: connection flags, the last run, the lifetime totals, the best run and the shop's
/// upgrades. JsonFxRiverRush keeps it in one file.
/// </summary>
[System.Serializable]
public class RiverRushDataTemplate {
	
	public bool FBConnect;
	public bool EListConnect;
	public bool FbPageLiked;
	public bool FbFriendsPosted;
	public bool PlayCutscene;
	public string PlayerFBName = "Player";
	
	//last run
	public int CoinsCollected;
	public int DistanceTravelled;
	public int TimeElapsed;
	public int GameScore;
	public int PowerUpsUsed;
	public int RiverRushWordCompleted;
	
	//lifetime
	public int LifetimeCoins;
	public int LifetimeDistance;
	
	//best run
	public int BestScore;
	public int HighestCoins;
	public int LongestDistance;
	public int MostPowerUpsUsed;
	public int MostRiverRushWordCompleted;
	
	//shop
	public int BoostSliderValue = 0;
	public int MagnetSliderValue = 0;
	public int BoostUpgradeValue = 500;
	public int MagnetUpgradeValue = 500;
	public int MagnetPowerUpTime = 10;
	public int BoostPowerUpTime = 10;
	public int InvisiblePowerUpTime = 10;
}
