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
        // Each Goto method records the stage's index for RandomUnlock and loads the stage by name,
        // so the names must match scenes in the build settings.
        GameManager.stagenum = 0;
        SceneManager.LoadScene("Scene1-1");
    }

    public void GotoScene1_2()
    {
        GameManager.stagenum = 1;
        SceneManager.LoadScene("Scene1-2");
    }

    public void GotoScene1_3()
    {
        GameManager.stagenum = 2;
        SceneManager.LoadScene("Scene1-3");
    }

    public void GotoScene1_4()
    {
        GameManager.stagenum = 3;
        SceneManager.LoadScene("Scene1-4");
    }

    public void GotoScene1_5()
    {
        GameManager.stagenum = 4;
        SceneManager.LoadScene("Scene1-5");
    }

    public void GotoScene1_6()
    {
        GameManager.stagenum = 5;
        SceneManager.LoadScene("Scene1-6");
    }

    public void GotoScene1_7()
    {
        GameManager.stagenum = 6;
        SceneManager.LoadScene("Scene1-7");
    }

    public void GotoScene1_8()
    {
        GameManager.stagenum = 7;
        SceneManager.LoadScene("Scene1-8");
    }

    public void GotoScene1_Boss()
    {
        GameManager.stagenum = 8;
        SceneManager.LoadScene("Scene1-Boss");
    }

    public void GotoSceneEx1_1()
    {
        GameManager.stagenum = 9;
        SceneManager.LoadScene("SceneEx1-1");
    }
}
