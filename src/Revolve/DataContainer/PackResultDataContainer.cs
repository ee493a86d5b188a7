/*
 * Singleton that holds the outcome of a pack opening as settable properties: one of five pack
 * types, one of four effect tiers, the card strings received and a list of indices.
 */
using System.Collections.Generic;
using Revolve.Utility.MonoBehaviour;

namespace Revolve.DataContainer
{
    internal class PackResultDataContainer : SingletonMonoBehaviour<PackResultDataContainer>
    {
        public enum PackType
        {
            FreePack,
            FreeBox,
            SharePack,
            ShareBox,
            ShareHalf,
        }
        public PackType ResultType { get; set; }

        public enum EffectTypes
        {
            NormalEffect,
            GoldEffect,
            RainbowEffect,
            SpecialEffect,
        }
        public EffectTypes EffectType { get; set; }

        public List<string> GetCards { get; set; }

        public List<int> ChangeIndices { get; set; } 
    }

}
