/// <summary>
/// Holds string constants for eleven achievements and two leaderboards, so callers refer to them by
/// name rather than by literal. The achievement names cover ice-cube counts from 10 to 50 plus six
/// named ranks, and the leaderboard names refer to attempts and ice cubes.
/// </summary>
public static class GPGSIds
{
    public const string achievement_10_ice_cubes = "ACHIEVEMENT_10_ICE_CUBES_ID";
    public const string achievement_20_ice_cubes = "ACHIEVEMENT_20_ICE_CUBES_ID";
    public const string achievement_30_ice_cubes = "ACHIEVEMENT_30_ICE_CUBES_ID";
    public const string achievement_40_ice_cubes = "ACHIEVEMENT_40_ICE_CUBES_ID";
    public const string achievement_50_ice_cubes = "ACHIEVEMENT_50_ICE_CUBES_ID";
    public const string achievement_hard_work = "ACHIEVEMENT_HARD_WORK_ID";
    public const string achievement_persistent = "ACHIEVEMENT_PERSISTENT_ID";
    public const string achievement_undefeated = "ACHIEVEMENT_UNDEFEATED_ID";
    public const string achievement_godlike = "ACHIEVEMENT_GODLIKE_ID";
    public const string achievement_legendary = "ACHIEVEMENT_LEGENDARY_ID";
    public const string achievement_divine = "ACHIEVEMENT_DIVINE_ID";
    public const string leaderboard_attempt = "LEADERBOARD_ATTEMPT_ID";
    public const string leaderboard_ice_cube = "LEADERBOARD_ICE_CUBE_ID";
}
