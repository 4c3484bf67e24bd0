public class AppConfig {

    // define what build you are doing
    public enum BuildEnum { Release, Debug  };
	/// <summary>
	/// Build settings are const, so changing them means recompiling.
	/// </summary>
	public const BuildEnum Build = BuildEnum.Release;
	
	// define the game mode
	public enum GameModeEnum { Auto, Normal, Hardcore, Extreme = 4  };
	public const GameModeEnum GameMode = GameModeEnum.Normal;
	
	// define your targeted platform
	public enum PlatformEnum { None = 0, AndroidGoogle=1001, AndroidAmazon, AndroidOuya, iOS=2001, MacOS, WindowPhone8=3001,Windows8  };
	public const PlatformEnum Platform = PlatformEnum.AndroidGoogle;
	
	// define if we keep or not all preferences
	public enum PrefEnum { Keep, Clear };
	public const PrefEnum Preferences = PrefEnum.Keep;
	
	public enum CheatEnum { None, UnlockLevels };
	public const CheatEnum Cheats = CheatEnum.None;
	
}
