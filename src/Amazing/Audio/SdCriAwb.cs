/*
 * Holds a nested enum whose member values are sound cue IDs.
 */
namespace Amazing.Audio
{
    // SD キャラ用キュー ID
    public static class SdCriAwb
    {
        public enum SeId
        {
            SdJumpLv = 1,
            SeLittlePresentAddFrendshipParam = 2,
        }
    }
}
