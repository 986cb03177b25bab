// Stand-in for Unity's scene loading (UnityEngine.SceneManagement): at the end of the frame every
// object not kept by DontDestroyOnLoad goes and the scene that the host registered is built.
namespace UnityEngine.SceneManagement
{
    public static class SceneManager
    {
        public static void LoadScene(string sceneName)
        {
            Host.loading = sceneName;
        }
    }
}
