/*
 * Lists the minigame kinds, numbered implicitly from zero in declaration order.
 */
namespace Jalnolin.Framework.Minigames
{
    public enum GameTypes
    {
        PrefixSuffix,
        WordGame,
        TextImage,
        StoryMapping,
        SegmentedWords,
        RhymingWords,
        MatchTheBlocks
    }
}
