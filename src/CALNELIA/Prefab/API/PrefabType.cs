namespace CALNELIA.Prefab.API
{
    /// <summary>
    /// Startup pool mode
    /// </summary>
    public enum StartupPoolMode
    {
        /// <summary>
        /// Called at Awake
        /// </summary>
        Awake,

        /// <summary>
        /// Called at Start
        /// </summary>
        Start,

        /// <summary>
        /// Called manually
        /// </summary>
        CallManually
    }

    /// <summary>
    /// Enum listing all prefab types
    /// </summary>
    public enum PrefabType
    {
        /// <summary>
        /// None is 0, so an unset PrefabType field means no prefab.
        /// </summary>
        None = 0,
        /// <summary>
        /// Later members count up from 1, so inserting one renumbers every value after it.
        /// </summary>
        AnimatedFlyingLetter,
        TypeLetter,
        Coin,
        Check,
        AvatarButton,
        TextureLines,
    }
}
