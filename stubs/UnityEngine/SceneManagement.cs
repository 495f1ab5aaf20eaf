// Stand-in for Unity's engine: no scenes are written here, so a load is reported, not performed.

namespace UnityEngine.SceneManagement;

public static class SceneManager
{
    public static void LoadScene(string sceneName) => System.Console.WriteLine($"LoadScene {sceneName}");
    public static void LoadScene(int sceneBuildIndex) => System.Console.WriteLine($"LoadScene {sceneBuildIndex}");
}
