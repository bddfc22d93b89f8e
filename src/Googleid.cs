/// <summary>
/// Holds the string identifiers that address achievements and leaderboards on the online game
/// services. GameMaster passes the score achievement ids to Services.INSTANCE.UnlockAchievement and
/// the leaderboard ids to AddScore_Ex. It also uses each score achievement id as a PlayerPrefs key
/// that records a completed unlock. The level achievements run in steps of five from 5 to 90. The
/// fields are static but not readonly, so any code can reassign them at runtime. Changing an
/// achievement id also changes its PlayerPrefs key, so an unlock recorded under the old value would
/// no longer be found.
/// </summary>
public static class Googleid{

    public static string achievement_passed_level_5 = "ACHIEVEMENT_ID_PASSED_LEVEL_5";
    public static string achievement_passed_level_10 = "ACHIEVEMENT_ID_PASSED_LEVEL_10";
    public static string achievement_passed_level_15 = "ACHIEVEMENT_ID_PASSED_LEVEL_15";
    public static string achievement_passed_level_20 = "ACHIEVEMENT_ID_PASSED_LEVEL_20";
    public static string achievement_passed_level_25 = "ACHIEVEMENT_ID_PASSED_LEVEL_25";
    public static string achievement_passed_level_30 = "ACHIEVEMENT_ID_PASSED_LEVEL_30";
    public static string achievement_passed_level_35 = "ACHIEVEMENT_ID_PASSED_LEVEL_35";
    public static string achievement_passed_level_40 = "ACHIEVEMENT_ID_PASSED_LEVEL_40";
    public static string achievement_passed_level_45 = "ACHIEVEMENT_ID_PASSED_LEVEL_45";
    public static string achievement_passed_level_50 = "ACHIEVEMENT_ID_PASSED_LEVEL_50";
    public static string achievement_passed_level_55 = "ACHIEVEMENT_ID_PASSED_LEVEL_55";
    public static string achievement_passed_level_60 = "ACHIEVEMENT_ID_PASSED_LEVEL_60";
    public static string achievement_passed_level_65 = "ACHIEVEMENT_ID_PASSED_LEVEL_65";
    public static string achievement_passed_level_70 = "ACHIEVEMENT_ID_PASSED_LEVEL_70";
    public static string achievement_passed_level_75 = "ACHIEVEMENT_ID_PASSED_LEVEL_75";
    public static string achievement_passed_level_80 = "ACHIEVEMENT_ID_PASSED_LEVEL_80";
    public static string achievement_passed_level_85 = "ACHIEVEMENT_ID_PASSED_LEVEL_85";
    public static string achievement_passed_level_90 = "ACHIEVEMENT_ID_PASSED_LEVEL_90";
    public static string achievement_500000_score = "ACHIEVEMENT_ID_500000_SCORE";
    public static string achievement_1000000_score = "ACHIEVEMENT_ID_1000000_SCORE";
    public static string achievement_2000000_score = "ACHIEVEMENT_ID_2000000_SCORE";
    public static string achievement_4000000_score = "ACHIEVEMENT_ID_4000000_SCORE";
    public static string achievement_8000000_score = "ACHIEVEMENT_ID_8000000_SCORE";

    public static string leaderboard_best_score = "LEADERBOARD_ID_BEST_SCORE";
    public static string leaderboard_top_level_passed = "LEADERBOARD_ID_TOP_LEVEL_PASSED";
}
