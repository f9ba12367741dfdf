using System;
using UnityEngine;

namespace zneGIF
{
    /// <summary>
    /// A method to load GIFs.
    /// </summary>
    public enum LOAD_METHOD
    {
        /// <summary>
        /// For the performance of mobile (Android & iOS), this method will not proceed any frames at first. All frames will be proceeded at playing.
        /// </summary>
        NO_FRAME_AT_FIRST,

        /// <summary>
        /// This method will create one frame at first. It prevent questions at initialize, that this makes sense in the case of using it as a thumbnail.
        /// </summary>
        ONE_FRAME_AT_FIRST,

        /// <summary>
        /// Convert all frames as a tetxure at first. This is the conventional method. Low performance on mobile.
        /// </summary>
        ALL_FRAME_AT_FIRST
    }
}
