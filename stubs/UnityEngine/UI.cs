// A stand-in for Unity's UI text and scene loading.
namespace UnityEngine.SceneManagement
{
    public static class SceneManager
    {
        /// <summary>
        /// Ignores the index, unlike Unity; reloads the one scene.
        /// </summary>
        public static void LoadScene(int sceneBuildIndex) => Player.s_Reload = true;
    }
}

namespace UnityEngine.UI
{
    public class Text : Component
    {
        public string text;
    }
}
