// Stand-in for Unity's engine modules: navigation (UnityEngine.AI) and the UI (UnityEngine.UI, TMPro).
namespace UnityEngine.AI
{
    // Walks straight toward the destination on the ground plane, speed × 0.02 a frame; y stays.
    public class NavMeshAgent : MonoBehaviour
    {
        public Vector3 destination;
        public float speed = 3.5f;

        void Awake() => destination = transform.position;

        void FixedUpdate()
        {
            Vector3 p = transform.position, d = new Vector3(destination.x - p.x, 0, destination.z - p.z);
            float step = speed * 0.02f;
            transform.position = d.sqrMagnitude <= step * step ? new Vector3(destination.x, p.y, destination.z) : p + d.normalized * step;
        }
    }
}

namespace UnityEngine.UI
{
    public class Image : Component
    {
        float fill = 1;

        public float fillAmount
        {
            get => fill;
            set => fill = Mathf.Clamp01(value);
        }
    }

    public class Button : Component { }
}

namespace TMPro
{
    public class TextMeshProUGUI : UnityEngine.Component
    {
        public string text;

        public void SetText(string text) => this.text = text;
    }
}
