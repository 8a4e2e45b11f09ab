/*
 * Runs the settings menu for the scene. Awake looks up the toggles, sliders, music source,
 * particle systems and camera effect by name, and Start hooks each control to what it drives.
 * Start then reads Setting.json from the data folder and pushes its values into the controls so
 * their listeners apply them, or writes the file if it is absent. Hiding the menu with the Re
 * button saves the controls' state back to the file, with ReData as the serialized form.
 */
using UnityEngine;
using UnityEngine.UI;
using System.IO;
using UnityStandardAssets.ImageEffects;

public class ReController : MonoBehaviour
{
    private GameObject menu;
    private Toggle Ismusic, IsButterfly, IsFlower;
    private Slider Size,quantity;
    private Button re;
    private AudioSource music;
    /// <summary>
    /// These main-module handles stay tied to their particle systems, so the listeners below change
    /// the live systems through them.
    /// </summary>
    private ParticleSystem.MainModule butterfly_lq, butterfly_rq;
    private GameObject butterfly_l, butterfly_r,flower_l,flower_c;
    private ParticleSystem.MainModule flower_lq, flower_cq;
    private string dataPath;
    /// <summary>
    /// Stays at its defaults only until Start loads the file or a save copies the controls into it.
    /// </summary>
    private ReData reData=new ReData();
    private Toggle Mode3D;

    private VignetteAndChromaticAberration vaa;

    public void Awake()
    {
        dataPath = Path.Combine(Application.dataPath, "Setting.json");
        butterfly_l = GameObject.Find("butterfly_l");
        butterfly_r= GameObject.Find("butterfly_r");
        vaa = Camera.main.GetComponent<VignetteAndChromaticAberration>();
        flower_l= GameObject.Find("flower_l");
        flower_c= GameObject.Find("flower_c");
        re= GameObject.Find("Canvas").transform.Find("Re").GetComponent<Button>();
        menu= GameObject.Find("Canvas").transform.Find("menu").gameObject;
        Ismusic = menu.transform.Find("music_tog").GetComponent<Toggle>();
        IsButterfly = menu.transform.Find("butterfly_tog").GetComponent<Toggle>();
        IsFlower = menu.transform.Find("flower_tog").GetComponent<Toggle>();
        Size = menu.transform.Find("Size_slider").GetComponent<Slider>();
        quantity= menu.transform.Find("q_slider").GetComponent<Slider>();
        Mode3D = menu.transform.Find("3D_tog").GetComponent<Toggle>();
        music = GameObject.Find("MusicPlay").GetComponent<AudioSource>();
        butterfly_lq = butterfly_l.GetComponent<ParticleSystem>().main;
        butterfly_rq = butterfly_r.GetComponent<ParticleSystem>().main;
        flower_cq= flower_c.GetComponent<ParticleSystem>().main;
        flower_lq= flower_l.GetComponent<ParticleSystem>().main;
    }
    // Start is called before the first frame update
    void Start()
    {
        re.onClick.AddListener(() => {
            menu.SetActive(!menu.activeSelf);
            // Saves only when this click hides the menu, so opening it writes nothing.
            if (!menu.activeSelf)
            {
                SaveJson(dataPath);
            }
        });
        Ismusic.onValueChanged.AddListener((bool b) => {
            if (b)
            {
                music.Play();
            }
            else
            {
                music.Pause();
            }
        });
        IsButterfly.onValueChanged.AddListener(delegate (bool b) {
            butterfly_l.SetActive(b);
            butterfly_r.SetActive(b);
        });
        IsFlower.onValueChanged.AddListener(delegate (bool b) {
            flower_c.SetActive(b);
            flower_l.SetActive(b);
        });
        Size.onValueChanged.AddListener((float e) => {
            // Flowers take the slider value and butterflies a tenth of it, so 3 gives 3 and 0.3.
            flower_lq.startSize = flower_cq.startSize = Size.value;
            butterfly_lq.startSize = butterfly_rq.startSize = Size.value * 0.1f;
        });
        quantity.onValueChanged.AddListener((float e) => {
            butterfly_lq.maxParticles = butterfly_rq.maxParticles =(int)quantity.value;
            // The cast truncates, and flowers get twice the butterfly cap: 50 gives 50 per
            // butterfly system and 100 per flower system.
            flower_lq.maxParticles = flower_cq.maxParticles = (int)quantity.value*2;
        });
        Mode3D.onValueChanged.AddListener(b=> {
            vaa.enabled = b;
        });
        // Listeners are added before this so loaded values take effect; a listener runs only when
        // the assigned value differs from the control's current one.
        if (File.Exists(dataPath))
        {
            reData = LoadJson(dataPath);
            SetSetting();
        }
        else
        {
            // The new file records the controls' current states, since saving first copies them
            // into reData.
            CreateJson();
            print("文件不存在");
        }
    }

    private void SetSetting()
    {
        quantity.value = reData.Quantity;
        Size.value = reData.Size;
        IsButterfly.isOn = reData.Butterfly;
        IsFlower.isOn = reData.Flower;
        Ismusic.isOn = reData.Isplay;
        Mode3D.isOn = reData.Is3D;
    }
    private void GetSetting()
    {
        reData.Quantity=(int)quantity.value;
        reData.Size = Size.value;
        reData.Butterfly = IsButterfly.isOn;
        reData.Flower= IsFlower.isOn ;
        reData.Isplay= Ismusic.isOn;
        reData.Is3D = Mode3D.isOn;
    }
    void CreateJson() { 
        SaveJson(dataPath);
    }
    void SaveJson(string path)
    {
        // The writer replaces any existing file.
        StreamWriter sw = new StreamWriter(path);
        GetSetting();
        string json = JsonUtility.ToJson(reData);
        sw.Write(json);
        sw.Close();
    }
    ReData LoadJson(string path)
    {
        StreamReader sr=new StreamReader(path);
        string json = sr.ReadToEnd();
        sr.Close();
        return JsonUtility.FromJson<ReData>(json);
    }

    // Update is called once per frame
    void Update()
    {
        
    }
}

public class ReData
{
    public bool Is3D = false;
    public bool Isplay=true;
    public bool Butterfly=true;
    public bool Flower=true;
    public float Size=3;
    public int Quantity=50;
}
