/*
 * Names the tutorial progress checkpoints; only these values have names here.
 */
namespace Allavo.Domain.Tutorial
{
    // チュートリアル進行度（m_tutorial_progress の progress）
    public enum TutorialProgress
    {
        AllavoMapOpenEnd = 31,
        AllavoMapOpen = 51,
        CHALLENGE = 81,
    }
}
