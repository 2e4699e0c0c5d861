namespace lormeRel
{
    /// <summary>
    /// Achievement row indices, as int constants because callers pass them to
    /// PlayerData.setAvhiveValue(int, int) without a cast.
    /// </summary>
    public static class ACHIVETYPE
    {
        // Monsters burned to death.
        public const int ACHIVETYPE_MAX_BURNED = 5;
        // Most monsters killed by one explosion.
        public const int ACHIVETYPE_MAX_BOOM = 17;
    }
}
