/*
 * Reloads the active scene by name, restarting it from its initial state.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class GameReset : MonoBehaviour {
    public void Reset()
    {
        SceneManager.LoadScene(SceneManager.GetActiveScene().name);
    }	
}
