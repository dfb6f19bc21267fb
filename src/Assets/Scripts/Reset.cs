using UnityEngine;
using UnityEngine.SceneManagement;

public class Reset : MonoBehaviour {

    void Start() {

    }

    // Update is called once per frame
    void Update() {
        // Reloads the active scene, which discards all scene state.
        if (Input.GetKeyDown(KeyCode.R)) {
            SceneManager.LoadScene(SceneManager.GetActiveScene().buildIndex);
        }
    }
}
