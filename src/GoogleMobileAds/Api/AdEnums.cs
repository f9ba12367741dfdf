namespace GoogleMobileAds.Api
{
    /// <summary>
    /// Specify the positioning for an ad in the application. An ad can be placed either at the
    /// Top or the Bottom of the screen.
    /// </summary>
    public enum AdPosition
    {
        /// <summary>
        /// Only top and bottom placements exist; there is no custom position.
        /// </summary>
        Top,
        Bottom
    }

    public enum Gender
    {
        Unknown, Male, Female
    }
}
