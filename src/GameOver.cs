using UnityEngine;

public class GameOver : MonoBehaviour
{
    public GameObject gameOverMenu;
    public GameObject winMenu;

    public static bool isGameover;
    public static bool gameWin;
    // Start is called before the first frame update
    void Start()
    {
        // Statics outlive a scene load, so a new scene starts neither lost nor won.
        isGameover = false;
        gameWin = false;
    }

    // Update is called once per frame
    void Update()
    {
        gameOverMenu.SetActive(isGameover);
        winMenu.SetActive(gameWin);
    }
}
