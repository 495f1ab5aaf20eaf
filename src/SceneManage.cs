/*
 * Pressing Escape flips a shared pause flag, shows or hides the pause menu and freezes or restores
 * time through Time.timeScale. Resume undoes a pause, and the other methods load a scene or quit.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class SceneManage : MonoBehaviour
{
    public GameObject pauseMenu;

    /// <summary>
    /// Being static, this flag is shared by every instance and keeps its value across scene loads,
    /// as does Time.timeScale, so Start resets both.
    /// </summary>
    public static bool isPaused;
    // Start is called before the first frame update
    void Start()
    {
        Time.timeScale = 1.0f;
        isPaused = false;
    }

    // Update is called once per frame
    void Update()
    {
        if (Input.GetKeyDown(KeyCode.Escape)) {
            isPaused = !isPaused;
            pauseMenu.SetActive(isPaused);
            if (isPaused)
            {
                Time.timeScale = 0f;
            }
            else {
                Time.timeScale = 1.0f;
            }
                
        }
    }

    public static void SceneChange(string scenename)
    {
        SceneManager.LoadScene(scenename);
    }

    public void QuitGame() {
        Application.Quit();
    }

    public void Resume() {
        Time.timeScale = 1.0f;
        isPaused = false;
        pauseMenu.SetActive(false);
    }

    public void Main() {
        // Index 0 is the first scene in the build settings.
        SceneManager.LoadScene(0);
    }
}
