/*
 * Runs the built Player.dll as a child process for each case and checks the log lines the stubs
 * print for each play, pause, activation and property change. Run prepares Setting.json, can fake
 * the local clock through a compiled time zone, types the lines and reads all output once the
 * program exits. The program ends when its standard input closes, so the seconds argument sets how
 * long coroutines and timers get to run.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Threading;
using Xunit;

// Each test runs the built program as a user does; one class, so they take turns over one Setting.json.
public class PlayerTests
{
    private const string Defaults = "{\"Is3D\":false,\"Isplay\":true,\"Butterfly\":true,\"Flower\":true,\"Size\":3,\"Quantity\":50}";
    private static string assets = Path.Combine(AppContext.BaseDirectory, "Assets");
    private static string settingFile = Path.Combine(assets, "Setting.json");

    // Starts the program with Setting.json as given (none where null) and the local time at hh:mm
    // where given, types the lines, keeps standard input open for that many seconds, and returns
    // what it printed.
    private static List<string> Run(string setting, string lines, int seconds = 0, int? minutes = null)
    {
        // Deleting first means a null setting leaves no file, which the program treats as a first
        // run.
        File.Delete(settingFile);
        if (setting != null)
        {
            File.WriteAllText(settingFile, setting);
        }
        ProcessStartInfo start = new ProcessStartInfo("dotnet", "Player.dll") { RedirectStandardInput = true, RedirectStandardOutput = true, WorkingDirectory = AppContext.BaseDirectory };
        if (minutes != null)
        {
            DateTime now = DateTime.UtcNow;
            // Minutes to add to UTC so local time reads the wanted hh:mm, folded into -720..719:
            // wanting 08:30 (510) at 10:00 UTC (600) gives (-90 % 1440 + 2160) % 1440 - 720 = 630
            // - 720 = -90, so UTC-1:30.
            int offset = ((minutes.Value - now.Hour * 60 - now.Minute) % 1440 + 2160) % 1440 - 720;
            string zones = Directory.CreateTempSubdirectory().FullName;
            // zic compiles a one-line zone X with that fixed offset into a file, and TZ points the
            // child at it as its local zone.
            File.WriteAllText(Path.Combine(zones, "X.zone"), $"Zone X {(offset < 0 ? "-" : "")}{Math.Abs(offset) / 60}:{Math.Abs(offset) % 60:00} - X\n");
            Process.Start("/usr/sbin/zic", $"-d {zones} {zones}/X.zone").WaitForExit();
            start.Environment["TZ"] = Path.Combine(zones, "X");
        }
        using Process player = Process.Start(start);
        player.StandardInput.Write(lines);
        // Closing input after the wait makes ReadLine return null, so all typed lines are handled
        // first and the program then stops.
        Thread.Sleep(seconds * 1000);
        player.StandardInput.Close();
        return player.StandardOutput.ReadToEnd().Split('\n').ToList();
    }

    [Fact]
    public void GreetsByTimeOfDay()
    {
        Assert.Contains("Clock: play lemm_startA", Run(Defaults, "", 0, 8 * 60 + 30));
        Assert.Contains("Clock: play lemm_startB", Run(Defaults, "", 0, 18 * 60 + 30));
        Assert.DoesNotContain(Run(Defaults, "", 0, 14 * 60 + 30), line => line.StartsWith("Clock: play"));
    }

    [Theory]
    [InlineData(21 * 60 + 59, "Clock: play lemm_22")]
    [InlineData(22 * 60 + 29, "Clock: play lemm_bath")]
    public void AnnouncesWhileTheMusicPauses(int minutes, string announcement)
    {
        // The offset is whole minutes, so seconds stay real: starting at second 57, the fake clock
        // reads 21:59:57 and turns to 22:00 about three seconds into the six-second run.
        while (DateTime.UtcNow.Second != 57)
        {
            Thread.Sleep(100);
        }
        List<string> output = Run(Defaults, "", 6, minutes);
        int pause = output.IndexOf("MusicPlay: pause");
        Assert.True(pause > 0 && output.IndexOf(announcement) == pause + 1);
        Assert.Equal("MusicPlay: play 高橋李依 - Stay Alive", output[pause + 2]);
    }

    [Fact]
    public void PlaysTheLoadedMp3()
    {
        string mp3 = Path.Combine(assets, "高橋李依 - Stay Alive.mp3");
        List<string> output = Run(Defaults, "", 1);
        int path = output.IndexOf("file:///" + mp3);
        Assert.True(path >= 0);
        Assert.Equal(new FileInfo(mp3).Length.ToString(), output[path + 1]);
        Assert.Equal("加载完成", output[path + 2]);
        Assert.Equal("MusicPlay: play 高橋李依 - Stay Alive", output[path + 3]);
    }

    [Fact]
    public void MenuOpensClosesAndSavesOnClose()
    {
        // q_slider comes before the first Re, while the menu is still inactive, so only the Size
        // change reaches the saved file.
        List<string> output = Run(null, "q_slider 30\nRe\nSize_slider 5\nRe\n");
        Assert.Contains("no such control: q_slider 30", output);
        Assert.True(output.LastIndexOf("menu: active False") > output.IndexOf("menu: active True"));
        Assert.Equal(Defaults.Replace("\"Size\":3", "\"Size\":5"), File.ReadAllText(settingFile));
    }

    [Fact]
    public void ControlsChangeTheScene()
    {
        List<string> output = Run(null, "Re\nmusic_tog False\nbutterfly_tog False\nflower_tog False\nSize_slider 5\nq_slider 30\n3D_tog True\n");
        foreach (string line in new[] { "MusicPlay: pause", "butterfly_l: active False", "butterfly_r: active False", "flower_l: active False", "flower_c: active False",
            "flower_l: startSize 5", "flower_c: startSize 5", "butterfly_l: startSize 0.5", "butterfly_r: startSize 0.5",
            "butterfly_l: maxParticles 30", "butterfly_r: maxParticles 30", "flower_l: maxParticles 60", "flower_c: maxParticles 60",
            "Main Camera: VignetteAndChromaticAberration enabled True" })
        {
            Assert.Contains(line, output);
        }
    }

    [Fact]
    public void SettingsAreWrittenOnFirstRunAndAppliedAtStart()
    {
        Assert.Contains("文件不存在", Run(null, ""));
        Assert.Equal(Defaults, File.ReadAllText(settingFile));
        List<string> output = Run("{\"Is3D\":true,\"Isplay\":false,\"Butterfly\":false,\"Flower\":true,\"Size\":5,\"Quantity\":50}", "", 1);
        Assert.DoesNotContain("文件不存在", output);
        Assert.DoesNotContain("MusicPlay: play 高橋李依 - Stay Alive", output);
        foreach (string line in new[] { "加载完成", "flower_l: startSize 5", "butterfly_r: startSize 0.5", "butterfly_l: active False", "Main Camera: VignetteAndChromaticAberration enabled True" })
        {
            Assert.Contains(line, output);
        }
    }
}
