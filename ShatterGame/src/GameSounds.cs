namespace ShatterGame
{
    /// <summary>
    /// The sound bank cues the game plays by name; each member's name is the cue's name.
    /// </summary>
    public enum GameSounds
    {
        enemy_fire, getting_hit, D9_death, distortion, distortion2, break_1, break_2, break_3
    }
}
