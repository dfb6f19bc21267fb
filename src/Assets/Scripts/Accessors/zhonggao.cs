using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
public class zhonggao : MonoBehaviour
{
    // Start is called before the first frame update
    void Start()
    {
         // Shows this scene for 2.5 seconds, then loads MainScene by name.
         Invoke("hide", 2.5f);
    }
    void hide()
    {
        SceneManager.LoadScene("MainScene");

    }

    // Update is called once per frame
    void Update()
    {
        
    }
}
