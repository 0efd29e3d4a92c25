// Stand-in for TextMeshPro (TMPro), not TextMeshPro itself: a HUD text is a component holding its string.
namespace TMPro
{
    public class TextMeshProUGUI : UnityEngine.MonoBehaviour
    {
        public string text = "";
    }
}
