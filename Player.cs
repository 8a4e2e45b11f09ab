// Stands in for the Unity scene and its input: builds the objects the scripts look up, runs the
// engine's loop and takes each typed line as a click.
using System;
using System.Threading.Tasks;
using UnityEngine;
using UnityEngine.UI;
using UnityStandardAssets.ImageEffects;

public static class Player
{
    public static void Main()
    {
        // A fresh ReData gives the starting value of every particle system and menu control built
        // below.
        ReData defaults = new ReData();
        GameObject music = new GameObject("MusicPlay");
        music.AddComponent<AudioSource>();
        music.AddComponent<MusicPlay>();
        GameObject clock = new GameObject("Clock");
        clock.AddComponent<AudioSource>();
        clock.AddComponent<Clock>();
        foreach (string name in new[] { "butterfly_l", "butterfly_r", "flower_l", "flower_c" })
        {
            ParticleSystem.MainModule main = new GameObject(name).AddComponent<ParticleSystem>().main;
            bool flower = name.StartsWith("flower");
            // Flowers take the full size and butterflies a tenth, and flowers get twice the
            // quantity: Size 3 and Quantity 50 give flower_l 3 and 100, butterfly_l 0.3 and 50.
            main.startSize = flower ? defaults.Size : defaults.Size * 0.1f;
            main.maxParticles = flower ? defaults.Quantity * 2 : defaults.Quantity;
        }
        GameObject camera = new GameObject("Main Camera");
        camera.AddComponent<Camera>();
        camera.AddComponent<VignetteAndChromaticAberration>().enabled = defaults.Is3D;
        GameObject canvas = new GameObject("Canvas");
        canvas.AddComponent<ReController>();
        new GameObject("Re", canvas).AddComponent<Button>();
        GameObject menu = new GameObject("menu", canvas);
        // GameObject.Find skips objects under an inactive parent, so no typed line reaches the
        // menu controls until something activates the menu.
        menu.SetActive(false);
        new GameObject("music_tog", menu).AddComponent<Toggle>().isOn = defaults.Isplay;
        new GameObject("butterfly_tog", menu).AddComponent<Toggle>().isOn = defaults.Butterfly;
        new GameObject("flower_tog", menu).AddComponent<Toggle>().isOn = defaults.Flower;
        new GameObject("3D_tog", menu).AddComponent<Toggle>().isOn = defaults.Is3D;
        new GameObject("Size_slider", menu).AddComponent<Slider>().value = defaults.Size;
        new GameObject("q_slider", menu).AddComponent<Slider>().value = defaults.Quantity;

        // Reading runs on a worker task so the frame loop keeps ticking while no line has been
        // typed.
        Task<string> typed = Task.Run(Console.ReadLine);
        Engine.Run(() =>
        {
            if (!typed.IsCompleted)
            {
                return true;
            }
            // A null result means standard input has closed, which ends the loop and with it the
            // program.
            if (typed.Result == null)
            {
                return false;
            }
            Click(typed.Result);
            // A new read starts only after the line is handled, so each line is clicked once and
            // in order.
            typed = Task.Run(Console.ReadLine);
            return true;
        });
    }

    // "Re" clicks the button, "music_tog False" sets a toggle, "Size_slider 5" sets a slider.
    private static void Click(string line)
    {
        // Words are split on single spaces, so two spaces in a row make an empty word and a
        // three-word line that falls through to the log.
        string[] words = line.Split(' ');
        GameObject control = GameObject.Find(words[0]);
        if (words.Length == 1 && control?.GetComponent<Button>() is Button button)
        {
            button.onClick.Invoke();
        }
        else if (words.Length == 2 && control?.GetComponent<Toggle>() is Toggle toggle && bool.TryParse(words[1], out bool on))
        {
            toggle.isOn = on;
        }
        else if (words.Length == 2 && control?.GetComponent<Slider>() is Slider slider && float.TryParse(words[1], out float value))
        {
            slider.value = value;
        }
        else
        {
            // This also catches known controls that Find cannot see because their menu is
            // inactive.
            Debug.Log("no such control: " + line);
        }
    }
}
