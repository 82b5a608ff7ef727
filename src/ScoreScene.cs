using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class ScoreScene : MonoBehaviour
{
    public Text txt;

    // Start is called before the first frame update
    void Start()
    {
        // Shows the result message GameManager left in its static tip before the scene change.
        txt.text = GameManager.tip;
    }

    // Update is called once per frame
    void Update()
    {

    }

    /// <summary>
    /// Loads the scene at build index 0 after three seconds, but only when started as a coroutine.
    /// </summary>
    IEnumerator Back()
    {
        yield return new WaitForSeconds(3);
        SceneManager.LoadScene(0);
    }

    public void GotoScene1_1()
    {
        // Each Goto method loads a stage by name, so the names must match scenes in the build
        // settings.
        SceneManager.LoadScene("Scene1-1");
    }

    public void GotoScene1_2()
    {
        SceneManager.LoadScene("Scene1-2");
    }

    public void GotoScene1_3()
    {
        SceneManager.LoadScene("Scene1-3");
    }

    public void GotoScene1_4()
    {
        SceneManager.LoadScene("Scene1-4");
    }

    public void GotoScene1_5()
    {
        SceneManager.LoadScene("Scene1-5");
    }

    public void GotoScene1_6()
    {
        SceneManager.LoadScene("Scene1-6");
    }

    public void GotoScene1_7()
    {
        SceneManager.LoadScene("Scene1-7");
    }

    public void GotoScene1_8()
    {
        SceneManager.LoadScene("Scene1-8");
    }

    public void GotoScene1_Boss()
    {
        SceneManager.LoadScene("Scene1-Boss");
    }

    public void GotoSceneEx1_1()
    {
        SceneManager.LoadScene("SceneEx1-1");
    }
}
