namespace Allavo
{
    // Allavo.* の画面部品から見える基底クラス（Amazing.ViewMonoBehaviour と同じもの）
    public class ViewMonoBehaviour : Amazing.ViewMonoBehaviour
    {
    }
}
