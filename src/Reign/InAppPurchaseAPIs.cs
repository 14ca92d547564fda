namespace Reign
{
    /// <summary>
    /// Represents possibilities for the API acting as the in app purchase system.
    /// </summary>
    public enum InAppPurchaseAPIs
    { 
        /// <summary>
        /// Used when there is no In App Purchase API, and will always fail responses.
        /// </summary>
        None = 0,
        
        /// <summary>
        /// Microsoft in app purchase API.
        /// </summary>
        MicrosoftStore = 1,

        /// <summary>
        /// Blackberry in app purchase API.
        /// </summary>
        BlackBerryWorld = 2,

        /// <summary>
        /// Apple App Store in app purchase API.
        /// </summary>
        AppleStore = 3,

        /// <summary>
        /// Google Play in app purchase API.
        /// </summary>
        GooglePlay = 4,

        /// <summary>
        /// Amazon in app purchase API.
        /// </summary>
        Amazon = 5,

        /// <summary>
        /// Samsung in app purchase API.
        /// </summary>
        Samsung = 6,

        /// <summary>
        /// OS X native in app purchase API.
        /// </summary>
        OSXNative = 7,

        /// <summary>
        /// Steam in app purchase API.
        /// </summary>
        Steam = 8
    }
}
