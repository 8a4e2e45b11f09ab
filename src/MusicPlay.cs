using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Loads a local mp3 and plays it as background music.
/// </summary>
public class MusicPlay : MonoBehaviour
{
    private AudioSource au;
    private AudioClip Mp3;
    private string Mp3Path;
    public void Awake()
    {
        au = GetComponent<AudioSource>();
        // Path is under the data folder, so the file must sit next to the assets.
        Mp3Path = "file:///" + Application.dataPath + "/高橋李依 - Stay Alive.mp3";
        Debug.Log(Mp3Path);
    }
    void Start()
    {
        StartCoroutine(LoadMp3(Mp3Path));
    }

    private IEnumerator LoadMp3(string path)
    {
        WWW www = new WWW(path);
        yield return www;
        if (www.isDone)
        {
            Debug.Log(www.size);
            Debug.Log("加载完成");
            Mp3 = www.GetAudioClip();
            au.clip = Mp3;
            // The music toggle holds the saved setting, applied before the load ends.
            if (GameObject.Find("Canvas").transform.Find("menu").Find("music_tog").GetComponent<Toggle>().isOn)
            {
                au.Play();
            }
        }
    }
    void Update()
    {

    }
}
