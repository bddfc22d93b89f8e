namespace AudienceNetwork
{
    /// <summary>
    /// Ad screen position for <see cref="AudienceNetwork.AdView.show"/> and <see
    /// cref="AudienceNetwork.InterstitialAd.show"/>
    /// </summary>
    public enum AdPosition
    {
        /// <summary>
        /// Denotes a custom ad position.
        /// </summary>
        CUSTOM,

        /// <summary>
        /// Top ad of the screen.
        /// </summary>
        TOP,

        /// <summary>
        /// Bottom ad of the screen.
        /// </summary>
        BOTTOM,
    }
}
