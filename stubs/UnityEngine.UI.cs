// Stand-in for the engine's UI (UnityEngine.UI): a text and an image that hold their state; nothing is drawn.
namespace UnityEngine.UI
{
    public class Text : Behaviour
    {
        public string text = "";
    }

    public class Image : Behaviour
    {
        /// <summary>Draws nothing here, so the fade has nothing to change.</summary>
        public void CrossFadeAlpha(float alpha, float duration, bool ignoreTimeScale)
        {
        }
    }
}
