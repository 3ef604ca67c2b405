/*
 * Describes how a game is launched: a mode plus a metadata dictionary keyed by MetadataKey, which
 * the Mission constructor fills by storing the mission under MetadataKey.Mission.
 */
using System.Collections.Generic;
using App.Models;

namespace EvraVia.Models
{
    public struct GameConfig
    {
        public enum GameMode
        {
            Endless,
            Mission
        }

        public enum MetadataKey
        {
            Mission
        }

        public GameConfig(GameMode mode, Dictionary<MetadataKey, object> metadata)
        {
            this.Mode = mode;
            // The dictionary is kept by reference, so later changes to it show through every copy
            // of this struct.
            this.Metadata = metadata;
        }

        public GameConfig(Mission mission)
            : this(GameMode.Mission, new Dictionary<MetadataKey, object> { { MetadataKey.Mission, mission } })
        {
        }

        public GameMode Mode { get; private set; }

        /// <summary>
        /// Null in a default-constructed GameConfig, whose Mode is then Endless.
        /// </summary>
        public Dictionary<MetadataKey, object> Metadata { get; private set; }
    }
}
