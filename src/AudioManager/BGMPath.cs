/*
 * Groups background-music resource paths as string constants, each under a "BGM/" prefix, so
 * callers pass one name instead of typing the path text.
 */
namespace AudioManager
{
	/// <summary>
	/// BGM path
	/// </summary>
	public static class BGMPath
	{
		/// <summary>
		/// Being const, each value is copied into any calling assembly at compile time, so changing
		/// one needs those assemblies rebuilt.
		/// </summary>
		public const string GAMEOVER1 = "BGM/game-over1";
		public const string KAZE_NO_UNIFORM = "BGM/kaze_no_uniform";
		public const string MAOU_BGM_ACOUSTIC47 = "BGM/maou_bgm_acoustic47";
		public const string MAOU_BGM_ACOUSTIC49 = "BGM/maou_bgm_acoustic49";
		public const string MAOU_BGM_NEOROCK79 = "BGM/maou_bgm_neorock79";
		public const string MAOU_BGM_NEOROCK80 = "BGM/maou_bgm_neorock80";
		public const string MAOU_BGM_NEOROCK83 = "BGM/maou_bgm_neorock83";
		public const string MAOU_BGM_PIANO34 = "BGM/maou_bgm_piano34";
		public const string MUS_MUS_JGL010A = "BGM/MusMus-JGL-010a";
		public const string YOUKI_NA_ICHINICHI = "BGM/youki_na_ichinichi";
	}
}
