using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;

namespace Oops.Xna.Framework.Audio
{
    /// <summary>
    /// The audio service: holds the audio engine that the screens' banks play through, updated
    /// each frame.
    /// </summary>
    public class AudioComponent : GameComponent
    {
        public AudioComponent(Game game, string settingsFile) : base(game)
        {
            AudioEngine = new AudioEngine(settingsFile);
            game.Services.AddService(typeof(AudioComponent), this);
        }

        public AudioEngine AudioEngine { get; private set; }

        public override void Update(GameTime gameTime)
        {
            AudioEngine.Update();
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing) AudioEngine.Dispose();
            base.Dispose(disposing);
        }
    }
}
