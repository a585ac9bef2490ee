/*
 * Collects sound-effect resource paths as string constants under an "SE/" root, with subfolders
 * for enemies, player voices and extras, and some enemy sounds nested one level deeper. The
 * constants are ordered by name rather than by folder, so sounds from one folder are scattered
 * through the list. Being const, each value is copied into calling assemblies at compile time.
 */
namespace AudioManager
{
	/// <summary>
	/// SE path
	/// </summary>
	public static class SEPath
	{
		/// <summary>
		/// Root-level sounds have no subfolder, for example SE/alert1, while most entries below add
		/// one or two folder levels.
		/// </summary>
		public const string ALERT1 = "SE/alert1";
		public const string ANI_TA_KASAKASA01A = "SE/Enemy/ani_ta_kasakasa01a";
		/// <summary>
		/// This path goes two levels deep, SE/Enemy/Itounus; the same folder reappears at MEN_AA,
		/// MEN_OO and WARA1 because of the name ordering.
		/// </summary>
		public const string AR180_SHOT = "SE/Enemy/Itounus/AR-180_Shot";
		public const string ATTACK6 = "SE/Enemy/attack6";
		public const string ATTACK7 = "SE/Enemy/attack7";
		public const string BIG_PUNCH = "SE/Enemy/big_punch";
		public const string CANCEL4 = "SE/Cancel4";
		public const string COCKADOODLEDOO = "SE/Extra/cock-a-doodle-doo";
		public const string CRACK_IN_ROCK = "SE/crack_in_rock";
		public const string CUT_WITH_SWORD = "SE/cut_with_sword";
		/// <summary>
		/// Path text keeps the asset's own spelling, including capitals, hyphens and parentheses,
		/// while the constant name is upper-cased with punctuation dropped, so Cutter(Click)
		/// becomes CUTTER_CLICK.
		/// </summary>
		public const string CUTTER_CLICK = "SE/Cutter(Click)";
		public const string DECISION29 = "SE/Decision29";
		public const string DRAGON_CRY1 = "SE/Enemy/dragon_cry1";
		public const string DRAGON_CRY2 = "SE/Enemy/dragon_cry2";
		public const string EXPLOSION082_SHORT = "SE/Explosion08-2(Short)";
		/// <summary>
		/// Player voices follow one pattern per voice set: ATTACK1 to ATTACK3, DAMAGED1 and
		/// DAMAGED2, and DEAD, six paths each; five sets are defined, female1 to female3 and male1
		/// to male2.
		/// </summary>
		public const string FEMALE1_ATTACK1 = "SE/Player/female1_attack1";
		public const string FEMALE1_ATTACK2 = "SE/Player/female1_attack2";
		public const string FEMALE1_ATTACK3 = "SE/Player/female1_attack3";
		public const string FEMALE1_DAMAGED1 = "SE/Player/female1_damaged1";
		public const string FEMALE1_DAMAGED2 = "SE/Player/female1_damaged2";
		public const string FEMALE1_DEAD = "SE/Player/female1_dead";
		public const string FEMALE2_ATTACK1 = "SE/Player/female2_attack1";
		public const string FEMALE2_ATTACK2 = "SE/Player/female2_attack2";
		public const string FEMALE2_ATTACK3 = "SE/Player/female2_attack3";
		public const string FEMALE2_DAMAGED1 = "SE/Player/female2_damaged1";
		public const string FEMALE2_DAMAGED2 = "SE/Player/female2_damaged2";
		public const string FEMALE2_DEAD = "SE/Player/female2_dead";
		public const string FEMALE3_ATTACK1 = "SE/Player/female3_attack1";
		public const string FEMALE3_ATTACK2 = "SE/Player/female3_attack2";
		public const string FEMALE3_ATTACK3 = "SE/Player/female3_attack3";
		public const string FEMALE3_DAMAGED1 = "SE/Player/female3_damaged1";
		public const string FEMALE3_DAMAGED2 = "SE/Player/female3_damaged2";
		public const string FEMALE3_DEAD = "SE/Player/female3_dead";
		public const string FROG_VOICE_A = "SE/Enemy/FrogVoice_A";
		public const string GHOST_APPEARS = "SE/Enemy/ghost_appears";
		public const string KEYBOARD = "SE/Keyboard";
		/// <summary>
		/// Male sets continue the same six-path pattern after KEYBOARD, which sits between them
		/// only by name order.
		/// </summary>
		public const string MALE1_ATTACK1 = "SE/Player/male1_attack1";
		public const string MALE1_ATTACK2 = "SE/Player/male1_attack2";
		public const string MALE1_ATTACK3 = "SE/Player/male1_attack3";
		public const string MALE1_DAMAGED1 = "SE/Player/male1_damaged1";
		public const string MALE1_DAMAGED2 = "SE/Player/male1_damaged2";
		public const string MALE1_DEAD = "SE/Player/male1_dead";
		public const string MALE2_ATTACK1 = "SE/Player/male2_attack1";
		public const string MALE2_ATTACK2 = "SE/Player/male2_attack2";
		public const string MALE2_ATTACK3 = "SE/Player/male2_attack3";
		public const string MALE2_DAMAGED1 = "SE/Player/male2_damaged1";
		public const string MALE2_DAMAGED2 = "SE/Player/male2_damaged2";
		public const string MALE2_DEAD = "SE/Player/male2_dead";
		public const string MEN_AA = "SE/Enemy/Itounus/men_aa";
		public const string MEN_OO = "SE/Enemy/Itounus/men_oo";
		public const string MONSTER_FOOTSTEPS = "SE/Enemy/monster_footsteps";
		/// <summary>
		/// The RPG_ entries share the SE/Enemy/Medusa folder, the one enemy subfolder besides
		/// Itounus.
		/// </summary>
		public const string RPG_BOS012_ATTACK_01 = "SE/Enemy/Medusa/rpg_bos012_attack_01";
		public const string RPG_BOS012_DIE_01 = "SE/Enemy/Medusa/rpg_bos012_die_01";
		public const string RPG_BOS012_HURT_01 = "SE/Enemy/Medusa/rpg_bos012_hurt_01";
		public const string RPG_COMMON_BEAT_HURT_03 = "SE/Enemy/Medusa/rpg_commonBeat_hurt_03";
		public const string SNAKE_HISS = "SE/Enemy/snake_hiss";
		public const string SWORD_SWING = "SE/sword_swing";
		/// <summary>
		/// SE/Extra holds sounds outside the enemy and player groups; COCKADOODLEDOO is its other
		/// entry.
		/// </summary>
		public const string TWEET_TWEET = "SE/Extra/tweet_tweet";
		public const string WARA1 = "SE/Enemy/Itounus/wara1";
		public const string ZOMBIE_VOICE_1 = "SE/Enemy/zombie_voice_1";
		public const string ZOMBIE_VOICE_2 = "SE/Enemy/zombie_voice_2";
	}
}
