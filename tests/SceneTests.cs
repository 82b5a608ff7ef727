/*
 * Covers three scenes' scripts: the frame rate set when the Vuforia start callbacks run, the help
 * pages' navigation, and the intro video's timed camera and knights.
 */
using System;
using System.IO;
using UnityEngine;
using Xunit;

public class SceneTests
{
    [Fact]
    public void FrameRateSettings_takes_the_recommended_rate_when_vuforia_starts_and_only_when_it_differs()
    {
        // Console output is captured so the frame-rate message can be read, and it is restored in
        // finally even if an assertion fails.
        TextWriter console = Console.Out;
        var log = new StringWriter();
        Console.SetOut(log);
        try
        {
            Game.Load("Scene1-1");
            // Two frames let the started callback be registered and then run on the next frame.
            Game.Run(2 * Program.frame);
            Assert.Equal(60, Application.targetFrameRate);
            Assert.Contains("Setting frame rate to 60fps", log.ToString());

            Game.Load("Scene1-1");
            // Presetting the recommended 60 means no change is made and nothing is logged.
            Application.targetFrameRate = 60;
            log.GetStringBuilder().Clear();
            Game.Run(2 * Program.frame);
            Assert.Equal("", log.ToString());
        }
        finally
        {
            Console.SetOut(console);
        }
    }

    [Fact]
    public void Help_pages_next_wraps_previous_stops_at_1_menu_goes_to_select_and_quit_quits()
    {
        Game.Load("Scene_Help");
        Game.Run(Program.frame);
        HelpSetting help = Host.Find<HelpSetting>();
        Player player = Host.Find<Player>();
        Assert.Equal("1 / 3", help.pagetext.text);
        help.Previous();
        Assert.Equal(("1 / 3", help.images[0]), (help.pagetext.text, help.show.sprite));
        help.Next();
        help.Next();
        Assert.Equal(("3 / 3", help.images[2]), (help.pagetext.text, help.show.sprite));
        // Next on the last page wraps to page 1, while Previous on page 1 stayed put.
        help.Next();
        Assert.Equal(("1 / 3", help.images[0]), (help.pagetext.text, help.show.sprite));

        help.Quit();
        Assert.True(Host.quit);
        help.Menu();
        Game.Run(Program.frame);
        Assert.Equal("Scene_Select", Host.scene);
        // Leaving the help scene destroys its player.
        Assert.True(player == null);
    }

    [Fact]
    public void Intro_camera_steps_in_knights_run_after_their_wait_and_go_past_z_0_and_the_view_hands_over_after_3_s()
    {
        Game.Load("Scene_Video");
        Game.Run(2 * Program.frame);
        video_cam cam = Host.Find<video_cam>();
        Assert.Equal(0.295f, cam.transform.position.z, 4);

        video_knight knight = Host.Find<video_knight>();
        Assert.Equal(0.5f, knight.wait);
        // 0.3 s and then 0.2 s brackets the knight's 0.5 s wait before running.
        Game.Run(0.3f);
        Assert.False(knight.GetComponent<Animator>().GetBool("Run"));
        Game.Run(0.2f);
        Assert.True(knight.GetComponent<Animator>().GetBool("Run"));
        knight.transform.localPosition = new Vector3(0, 0, 0.1f);
        Game.Run(Program.frame);
        Assert.True(knight == null);

        // The rig's camera is still on at this point, and 0.3 s later it has handed over to the
        // rig's cam object.
        Game.Run(2.3f);
        Assert.True(cam.man.GetComponentInChildren<Camera>().enabled);
        Assert.False(cam.man.cam.activeSelf);
        Game.Run(0.3f);
        Assert.False(cam.man.GetComponentInChildren<Camera>().enabled);
        Assert.True(cam.man.cam.activeSelf);
    }
}
