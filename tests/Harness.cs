using Microsoft.Xna.Framework;
using Oops.Xna.Framework;
using Oops.Xna.Framework.GameState;
using Oops.Xna.Framework.Physics;
using Oops.Xna.Framework.Testing.App;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Runs TestGame with its frames back to back, its keyboard fed from a script of lines and its
/// printed screen kept; a check after each frame's update decides whether it goes on.
/// </summary>
internal sealed class Harness : TestGame
{
    private readonly Func<Harness, bool> check;

    private Harness(Func<Harness, bool> check)
    {
        IsFixedTimeStep = false;
        this.check = check;
    }

    public int Frame { get; private set; }

    public GameStateComponent GameState => this.GetService<GameStateComponent>();

    /// <summary>
    /// Steps: a string is one frame's line of keys, a number that many frames with no key.
    /// </summary>
    public static string Script(params object[] steps) =>
        string.Concat(steps.Select(step => step is int frames ? new string('\n', frames) : step + "\n"));

    /// <summary>
    /// Keys that open the main list and enter the numbered example from it.
    /// </summary>
    public static string EnterExample(int number) =>
        Script("Enter", 60) + string.Concat(Enumerable.Repeat(Script("Down", 1), number - 1)) + Script("Enter", 60, "Enter", 30);

    public static string Run(string keys, Func<Harness, bool> check)
    {
        StringWriter output = new StringWriter();
        TextReader input = Console.In;
        TextWriter standardOutput = Console.Out;
        Console.SetIn(new StringReader(keys));
        Console.SetOut(output);
        try
        {
            using (Harness game = new Harness(check)) game.Run();
        }
        finally
        {
            Console.SetIn(input);
            Console.SetOut(standardOutput);
        }
        return output.ToString();
    }

    /// <summary>
    /// Enters the numbered example, then runs its frames, counted from one, while the check on its
    /// physics, waited for, says to go on; keys follow once the example is entered.
    /// </summary>
    public static string RunExample(int number, Func<Harness, PhysicsComponent, int, bool> check, string keys = "")
    {
        int frame = 0;
        return Run(EnterExample(number) + keys, game =>
            game.GameState.CurrentScreen.Name != "Example" + number ? frame == 0 && game.Frame < 600 : check(game, game.Physics("Example" + number), ++frame));
    }

    public static string Repeat(string keys, int frames) => string.Concat(Enumerable.Repeat(keys + "\n", frames));

    public PhysicsComponent Physics(string screen)
    {
        PhysicsComponent physics = GameState.Screens[screen].Components.OfType<PhysicsComponent>().Single();
        physics.EndUpdate();
        return physics;
    }

    protected override void Update(GameTime gameTime)
    {
        base.Update(gameTime);
        Frame++;
        if (!check(this)) Exit();
    }
}
