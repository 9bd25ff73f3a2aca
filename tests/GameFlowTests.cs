/*
 * Drives the test game through its menus with scripted keys and checks the printed screen text,
 * and in one test the physics of the screen under a prompt. Harness turns each script into console
 * input, one line of keys per frame, and runs the game until the check returns false. Carriage
 * returns are stripped so the expected text can use "\n". Each IndexOf starts from the previous
 * match, so the asserts check the order of the screens as well as their presence.
 */
using Microsoft.Xna.Framework;
using Oops.Xna.Framework.GameState;
using Oops.Xna.Framework.Physics;
using Xunit;

public class GameFlowTests
{
    private const string MainList = "1. Collision with Plane [Yellow]\n2. Box of Balls\n";

    [Fact]
    public void StartEnterAnExampleQuitToTheMenuAndExit()
    {
        // Enter example 1, Escape for the quit prompt with Yes lit, Enter on Yes to go back to the
        // list, Up to wrap the highlight from the first entry to Exit, Enter for the exit prompt,
        // then Enter on Yes.
        string keys = Harness.EnterExample(1) + Harness.Script("Escape", 60, "Enter", 60, "Up", 1, "Enter", 60, "Enter", 60);
        int frames = 0;
        // The check stops the run at 2000 updates, so a count below that means the game exited on
        // its own.
        string output = Harness.Run(keys, game => ++frames < 2000).Replace("\r", "");

        Assert.True(frames < 2000, "Exit then Yes ends the program");
        int list = output.IndexOf(MainList);
        int example = output.IndexOf("Free Look Camera\nPress \"H\" for help\n", list);
        int quit = output.IndexOf("Are you sure that you want to quit?\nYes [Yellow]\nNo\n", example);
        int listAgain = output.IndexOf(MainList, quit);
        // Searched from where Exit is lit after the list returns, so this finds the exit prompt
        // that Up and Enter opened.
        int exit = output.IndexOf("Are you sure that you want to exit?\nYes [Yellow]\nNo\n", output.IndexOf("Exit [Yellow]", listAgain));
        Assert.True(list >= 0 && example > list && quit > example && listAgain > quit && exit > listAgain, output);
        Assert.Contains("1. Collision with Plane\nJust a bunch of shapes dropped\nfrom a random distance\nOK [Yellow]\n", output);
    }

    [Fact]
    public void ThePromptWrapsAroundBothWaysAndACancelHidesTheMainList()
    {
        // Up from the first entry lights Exit, and Down from Exit lights the first entry again.
        string keys = Harness.Script("Enter", 60, "Up", 1, "Down", 1, "Escape", 120, "Space", 60);
        string output = Harness.Run(keys, game => game.Frame < 300).Replace("\r", "");

        int up = output.IndexOf("Exit [Yellow]");
        int down = output.IndexOf(MainList, up);
        Assert.True(up > output.IndexOf(MainList) && down > up, output);
        // Cancelling calls back with -1: the menu leaves the list hidden until Space brings it back
        // once, and opens neither an example's description nor the exit prompt.
        string afterCancel = output.Substring(down + MainList.Length);
        Assert.Single(afterCancel.Split(MainList).Skip(1));
        Assert.DoesNotContain("Just a bunch", afterCancel);
        Assert.DoesNotContain("Are you sure", afterCancel);
    }

    [Fact]
    public void ScreensBeneathThePromptAreDrawnAndTheEnabledOnesUpdated()
    {
        bool? menuBodyMoved = null, exampleBodyMoved = null;
        Matrix menuBody = Matrix.Identity, exampleBody = Matrix.Identity;
        string output = Harness.Run(Harness.EnterExample(1) + Harness.Script("Escape", 60), game =>
        {
            if (game.GameState.CurrentScreen is Oops.Xna.Framework.Testing.App.PromptScreen)
            {
                GameScreen beneath = game.GameState.CurrentScreen.PreviousScreen;
                RigidBody body = game.Physics(beneath.Name).RigidBodies[0];
                // The bodies start turning, so an updated screen turns them between two frames.
                Matrix pose = body.CollisionGroup.Orientation * Matrix.CreateTranslation(body.Position);
                // Sampled once, after frame 30, against the pose kept on the previous prompt
                // frame. The list is itself a prompt from the first Enter on.
                if (beneath.Name == "MainMenu" && menuBodyMoved == null && game.Frame > 30) menuBodyMoved = pose != menuBody;
                // After frame 360 the quit prompt has long covered Example1, so each later frame
                // compares against the frame before it.
                if (beneath.Name == "Example1" && game.Frame > 360) exampleBodyMoved = pose != exampleBody;
                if (beneath.Name == "MainMenu") menuBody = pose; else exampleBody = pose;
            }
            return game.Frame < 420;
        }).Replace("\r", "");

        Assert.True(menuBodyMoved);
        Assert.False(exampleBodyMoved);
        Assert.Contains("Free Look Camera\nPress \"H\" for help\nAre you sure that you want to quit?\n", output);
    }
}
