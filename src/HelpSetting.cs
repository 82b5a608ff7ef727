/*
 * Pages through a list of help images, showing the one-based page number. Start indexes images[0],
 * so the list needs at least one sprite.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class HelpSetting : MonoBehaviour
{
    public List<Sprite> images;
    public Image show;
    public Text pagetext;

    int index = 0;

    void Start()
    {
        pagetext.text = (index + 1).ToString() + " / " + images.Count.ToString();
        show.sprite = images[index];
    }

    public void Next()
    {
        // Next wraps from the last page back to the first, while Previous stops at the first.
        if(index >= (images.Count - 1))
        {
            index = 0;
        }
        else
        {
            index++;
        }
        pagetext.text = (index + 1).ToString() + " / " + images.Count.ToString();
        show.sprite = images[index];
    }

    public void Previous()
    {
        if(index <= 0)
        {
            return;
        }
        index--;
        pagetext.text = (index + 1).ToString() + " / " + images.Count.ToString();
        show.sprite = images[index];
    }

    public void Menu()
    {
        DefaultTrackableEventHandler.ChangeScene("Scene_Select");
        // Destroys the Player-tagged object when leaving for the select scene.
        GameObject player = GameObject.FindWithTag("Player");
        Destroy(player);
    }

    public void Quit()
    {
        Application.Quit();
    }
}
